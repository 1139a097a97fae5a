namespace cyviRix.Framework.InterfaceEngine.com.premiereglobal.pt.xoa {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class StateType {
        
        private int codeField;
        
        private int gammacodeField;
        
        private bool gammacodeFieldSpecified;
        
        private StateStringType valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int gammacode {
            get {
                return this.gammacodeField;
            }
            set {
                this.gammacodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool gammacodeSpecified {
            get {
                return this.gammacodeFieldSpecified;
            }
            set {
                this.gammacodeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public StateStringType Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
