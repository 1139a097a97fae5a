namespace cyviRix.Framework.InterfaceEngine.com.premiereglobal.pt.xoa {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class JobListRequestFilterType {
        
        private string domainField;
        
        private JobIdType[] startJobIdField;
        
        private uint numToRetrieveField;
        
        private bool numToRetrieveFieldSpecified;
        
        private bool excludeGroupChildrenField;
        
        private bool excludeGroupChildrenFieldSpecified;
        
        private EncodableStringType billingCodeField;
        
        private EncodableStringType customerReferenceField;
        
        private string[] jobStateField;
        
        private JobDateTimeWindowType itemField;
        
        private ItemChoiceType itemElementNameField;
        
        public string Domain {
            get {
                return this.domainField;
            }
            set {
                this.domainField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("StartJobId")]
        public JobIdType[] StartJobId {
            get {
                return this.startJobIdField;
            }
            set {
                this.startJobIdField = value;
            }
        }
        
        public uint NumToRetrieve {
            get {
                return this.numToRetrieveField;
            }
            set {
                this.numToRetrieveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumToRetrieveSpecified {
            get {
                return this.numToRetrieveFieldSpecified;
            }
            set {
                this.numToRetrieveFieldSpecified = value;
            }
        }
        
        public bool ExcludeGroupChildren {
            get {
                return this.excludeGroupChildrenField;
            }
            set {
                this.excludeGroupChildrenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExcludeGroupChildrenSpecified {
            get {
                return this.excludeGroupChildrenFieldSpecified;
            }
            set {
                this.excludeGroupChildrenFieldSpecified = value;
            }
        }
        
        public EncodableStringType BillingCode {
            get {
                return this.billingCodeField;
            }
            set {
                this.billingCodeField = value;
            }
        }
        
        public EncodableStringType CustomerReference {
            get {
                return this.customerReferenceField;
            }
            set {
                this.customerReferenceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("JobState")]
        public string[] JobState {
            get {
                return this.jobStateField;
            }
            set {
                this.jobStateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("JobActiveWindow", typeof(JobDateTimeWindowType))]
        [System.Xml.Serialization.XmlElementAttribute("JobCompleteWindow", typeof(JobDateTimeWindowType))]
        [System.Xml.Serialization.XmlElementAttribute("JobEntryWindow", typeof(JobDateTimeWindowType))]
        [System.Xml.Serialization.XmlElementAttribute("JobStartWindow", typeof(JobDateTimeWindowType))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public JobDateTimeWindowType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
    }
}
