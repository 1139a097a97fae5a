namespace cyviRix.Framework.InterfaceEngine.FAXCOM_WS {
    using System.Diagnostics;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="www.biscom.com")]
    public class ResultMessage {
        
        private bool resultField;
        
        private string detailField;
        
        private LOGENTRYTYPE typeField;
        
        private string dataField;
        
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public string Detail {
            get {
                return this.detailField;
            }
            set {
                this.detailField = value;
            }
        }
        
        public LOGENTRYTYPE Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="www.biscom.com")]
    public class ReceivedMessageMetadata {
        
        private string faxIDInFolderField;
        
        private System.DateTime receiveTimeField;
        
        private System.DateTime completionTimeField;
        
        private string tSIField;
        
        private string callerIDField;
        
        private long numberOfPagesField;
        
        private long statusField;
        
        private string statusNameField;
        
        private string statusTextField;
        
        private long connectTimeField;
        
        private string dIDField;
        
        private string fileExtensionField;
        
        public string FaxIDInFolder {
            get {
                return this.faxIDInFolderField;
            }
            set {
                this.faxIDInFolderField = value;
            }
        }
        
        public System.DateTime ReceiveTime {
            get {
                return this.receiveTimeField;
            }
            set {
                this.receiveTimeField = value;
            }
        }
        
        public System.DateTime CompletionTime {
            get {
                return this.completionTimeField;
            }
            set {
                this.completionTimeField = value;
            }
        }
        
        public string TSI {
            get {
                return this.tSIField;
            }
            set {
                this.tSIField = value;
            }
        }
        
        public string CallerID {
            get {
                return this.callerIDField;
            }
            set {
                this.callerIDField = value;
            }
        }
        
        public long NumberOfPages {
            get {
                return this.numberOfPagesField;
            }
            set {
                this.numberOfPagesField = value;
            }
        }
        
        public long Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string StatusName {
            get {
                return this.statusNameField;
            }
            set {
                this.statusNameField = value;
            }
        }
        
        public string StatusText {
            get {
                return this.statusTextField;
            }
            set {
                this.statusTextField = value;
            }
        }
        
        public long ConnectTime {
            get {
                return this.connectTimeField;
            }
            set {
                this.connectTimeField = value;
            }
        }
        
        public string DID {
            get {
                return this.dIDField;
            }
            set {
                this.dIDField = value;
            }
        }
        
        public string FileExtension {
            get {
                return this.fileExtensionField;
            }
            set {
                this.fileExtensionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="www.biscom.com")]
    public class ReceivedMessageData {
        
        private ReceivedMessageMetadata metadataField;
        
        private byte[] imagedataField;
        
        public ReceivedMessageMetadata Metadata {
            get {
                return this.metadataField;
            }
            set {
                this.metadataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Imagedata {
            get {
                return this.imagedataField;
            }
            set {
                this.imagedataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="www.biscom.com")]
    public class PendingMessage {
        
        private short idField;
        
        private short assignedIDField;
        
        private System.DateTime deliveryTimeField;
        
        private short statusField;
        
        private short holdValueField;
        
        private PRIORITY priorityField;
        
        private short attemptsField;
        
        private string faxNumberField;
        
        private string senderNameField;
        
        private bool isSelectedField;
        
        private bool previewAllowedField;
        
        private bool authorizeAllowedField;
        
        private string previewPathField;
        
        private bool isSenderField;
        
        private bool isAuthorizorField;
        
        private string iDTagField;
        
        private string uniqueIDField;
        
        private long recipientIndexField;
        
        public short ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public short AssignedID {
            get {
                return this.assignedIDField;
            }
            set {
                this.assignedIDField = value;
            }
        }
        
        public System.DateTime DeliveryTime {
            get {
                return this.deliveryTimeField;
            }
            set {
                this.deliveryTimeField = value;
            }
        }
        
        public short Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public short HoldValue {
            get {
                return this.holdValueField;
            }
            set {
                this.holdValueField = value;
            }
        }
        
        public PRIORITY Priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        public short Attempts {
            get {
                return this.attemptsField;
            }
            set {
                this.attemptsField = value;
            }
        }
        
        public string FaxNumber {
            get {
                return this.faxNumberField;
            }
            set {
                this.faxNumberField = value;
            }
        }
        
        public string SenderName {
            get {
                return this.senderNameField;
            }
            set {
                this.senderNameField = value;
            }
        }
        
        public bool IsSelected {
            get {
                return this.isSelectedField;
            }
            set {
                this.isSelectedField = value;
            }
        }
        
        public bool PreviewAllowed {
            get {
                return this.previewAllowedField;
            }
            set {
                this.previewAllowedField = value;
            }
        }
        
        public bool AuthorizeAllowed {
            get {
                return this.authorizeAllowedField;
            }
            set {
                this.authorizeAllowedField = value;
            }
        }
        
        public string PreviewPath {
            get {
                return this.previewPathField;
            }
            set {
                this.previewPathField = value;
            }
        }
        
        public bool IsSender {
            get {
                return this.isSenderField;
            }
            set {
                this.isSenderField = value;
            }
        }
        
        public bool IsAuthorizor {
            get {
                return this.isAuthorizorField;
            }
            set {
                this.isAuthorizorField = value;
            }
        }
        
        public string IDTag {
            get {
                return this.iDTagField;
            }
            set {
                this.iDTagField = value;
            }
        }
        
        public string UniqueID {
            get {
                return this.uniqueIDField;
            }
            set {
                this.uniqueIDField = value;
            }
        }
        
        public long RecipientIndex {
            get {
                return this.recipientIndexField;
            }
            set {
                this.recipientIndexField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="www.biscom.com")]
    public class MessageStatus {
        
        private short idField;
        
        private System.DateTime transmitTimeField;
        
        private string faxNumberField;
        
        private short numberOfAttemptsField;
        
        private string recipientNameField;
        
        private string subjectField;
        
        private int pagesTransmittedField;
        
        private int transferRateField;
        
        private bool fallBackField;
        
        private int transmissionStatusField;
        
        private string statusTextField;
        
        private string statusNameField;
        
        private int connectTimeField;
        
        private string cSIField;
        
        private int portNumberField;
        
        private int totalPagesField;
        
        private int attachmentCountField;
        
        private string envelopeNameField;
        
        private string renderedImagePathField;
        
        private int indexField;
        
        private string iDTagField;

        private short assignedIDField;

        private string uniqueJobIDField;

        private bool isSelectedField;

        public short ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public System.DateTime TransmitTime {
            get {
                return this.transmitTimeField;
            }
            set {
                this.transmitTimeField = value;
            }
        }
        
        public string FaxNumber {
            get {
                return this.faxNumberField;
            }
            set {
                this.faxNumberField = value;
            }
        }
        
        public short NumberOfAttempts {
            get {
                return this.numberOfAttemptsField;
            }
            set {
                this.numberOfAttemptsField = value;
            }
        }
        
        public string RecipientName {
            get {
                return this.recipientNameField;
            }
            set {
                this.recipientNameField = value;
            }
        }
        
        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        public int PagesTransmitted {
            get {
                return this.pagesTransmittedField;
            }
            set {
                this.pagesTransmittedField = value;
            }
        }
        
        public int TransferRate {
            get {
                return this.transferRateField;
            }
            set {
                this.transferRateField = value;
            }
        }
        
        public bool FallBack {
            get {
                return this.fallBackField;
            }
            set {
                this.fallBackField = value;
            }
        }
        
        public int TransmissionStatus {
            get {
                return this.transmissionStatusField;
            }
            set {
                this.transmissionStatusField = value;
            }
        }
        
        public string StatusText {
            get {
                return this.statusTextField;
            }
            set {
                this.statusTextField = value;
            }
        }
        
        public string StatusName {
            get {
                return this.statusNameField;
            }
            set {
                this.statusNameField = value;
            }
        }
        
        public int ConnectTime {
            get {
                return this.connectTimeField;
            }
            set {
                this.connectTimeField = value;
            }
        }
        
        public string CSI {
            get {
                return this.cSIField;
            }
            set {
                this.cSIField = value;
            }
        }
        
        public int PortNumber {
            get {
                return this.portNumberField;
            }
            set {
                this.portNumberField = value;
            }
        }
        
        public int TotalPages {
            get {
                return this.totalPagesField;
            }
            set {
                this.totalPagesField = value;
            }
        }
        
        public int AttachmentCount {
            get {
                return this.attachmentCountField;
            }
            set {
                this.attachmentCountField = value;
            }
        }
        
        public string EnvelopeName {
            get {
                return this.envelopeNameField;
            }
            set {
                this.envelopeNameField = value;
            }
        }
        
        public string RenderedImagePath {
            get {
                return this.renderedImagePathField;
            }
            set {
                this.renderedImagePathField = value;
            }
        }
        
        public int Index {
            get {
                return this.indexField;
            }
            set {
                this.indexField = value;
            }
        }
        
        public string IDTag {
            get {
                return this.iDTagField;
            }
            set {
                this.iDTagField = value;
            }
        }
        
        public short AssignedID {
            get {
                return this.assignedIDField;
            }
            set {
                this.assignedIDField = value;
            }
        }
        
        public string UniqueJobID {
            get {
                return this.uniqueJobIDField;
            }
            set {
                this.uniqueJobIDField = value;
            }
        }
        
        public bool IsSelected {
            get {
                return this.isSelectedField;
            }
            set {
                this.isSelectedField = value;
            }
        }
    }
}
