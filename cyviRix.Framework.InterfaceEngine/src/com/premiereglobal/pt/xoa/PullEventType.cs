namespace cyviRix.Framework.InterfaceEngine.com.premiereglobal.pt.xoa {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class PullEventType {
        
        private System.DateTime pullTimeField;
        
        private int attachmentNumField;
        
        public System.DateTime PullTime {
            get {
                return this.pullTimeField;
            }
            set {
                this.pullTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int attachmentNum {
            get {
                return this.attachmentNumField;
            }
            set {
                this.attachmentNumField = value;
            }
        }
    }
}
