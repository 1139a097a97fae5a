namespace cyviRix.Framework.InterfaceEngine.com.premiereglobal.pt.xoa {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class RemovalEventType {
        
        private System.DateTime removalTimeField;
        
        private string reasonField;
        
        public System.DateTime RemovalTime {
            get {
                return this.removalTimeField;
            }
            set {
                this.removalTimeField = value;
            }
        }
        
        public string Reason {
            get {
                return this.reasonField;
            }
            set {
                this.reasonField = value;
            }
        }
    }
}
