namespace cyviRix.Framework.InterfaceEngine.com.premiereglobal.pt.xoa {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class EventsType {
        
        private ArrivalEventType[] arrivalEventField;
        
        private RemovalEventType removalEventField;
        
        private PullEventType[] pullEventField;
        
        [System.Xml.Serialization.XmlElementAttribute("ArrivalEvent")]
        public ArrivalEventType[] ArrivalEvent {
            get {
                return this.arrivalEventField;
            }
            set {
                this.arrivalEventField = value;
            }
        }
        
        public RemovalEventType RemovalEvent {
            get {
                return this.removalEventField;
            }
            set {
                this.removalEventField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("PullEvent")]
        public PullEventType[] PullEvent {
            get {
                return this.pullEventField;
            }
            set {
                this.pullEventField = value;
            }
        }
    }
}
