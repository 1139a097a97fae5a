namespace cyviRix.Framework.InterfaceEngine.com.premiereglobal.pt.xoa {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml;
    using log4net;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class DeliveryDetailType {
        
        private EncodableStringType refField;
        
        private DestinationType inputDestinationField;
        
        private DestinationType destinationField;
        
        private StateType stateField;
        
        private int primeAltField;
        
        private bool primeAltFieldSpecified;
        
        private ListIdType listIdField;
        
        private int coverPageCountField;
        
        private bool coverPageCountFieldSpecified;
        
        private int documentPageCountField;
        
        private bool documentPageCountFieldSpecified;
        
        private System.DateTime firstAttemptTimeField;
        
        private bool firstAttemptTimeFieldSpecified;
        
        private System.DateTime lastAttemptTimeField;
        
        private bool lastAttemptTimeFieldSpecified;
        
        private int attemptsField;
        
        private bool attemptsFieldSpecified;
        
        private DeliveryDetailTypeDeliveryUnits deliveryUnitsField;
        
        private DeliveryDetailTypeRawDeliveryUnits rawDeliveryUnitsField;
        
        private DeliveryDetailTypeCumulativeUnits cumulativeUnitsField;
        
        private DeliveryDetailTypeRawCumulativeUnits rawCumulativeUnitsField;
        
        private int baudRateField;
        
        private bool baudRateFieldSpecified;
        
        private EncodableStringType attField;
        
        private EncodableStringType faxToField;
        
        private LocalizedDestinationType localizedDestinationField;
        
        private int messageReplayCountField;
        
        private bool messageReplayCountFieldSpecified;
        
        private int fastForwardCountField;
        
        private bool fastForwardCountFieldSpecified;
        
        private int rewindCountField;
        
        private bool rewindCountFieldSpecified;
        
        private int voicePauseCountField;
        
        private bool voicePauseCountFieldSpecified;
        
        private string voiceOptOutField;
        
        private string transferNumberField;
        
        private string alternateTransferNumberField;
        
        private string hotKeyTransferTimeToConnectField;
        
        private string[] matchStatusField;
        
        private ExtDataTypeExtSegment[] extendedDeliveryDataField;
        
        private EventsType eventsField;
        
        private int xqnField;
        
        public EncodableStringType Ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
        
        public DestinationType InputDestination {
            get {
                return this.inputDestinationField;
            }
            set {
                this.inputDestinationField = value;
            }
        }

        public DestinationType Destination {
            get {
                return this.destinationField;
            }
            set {
                this.destinationField = value;
            }
        }
        
        public StateType State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        public int PrimeAlt {
            get {
                return this.primeAltField;
            }
            set {
                this.primeAltField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrimeAltSpecified {
            get {
                return this.primeAltFieldSpecified;
            }
            set {
                this.primeAltFieldSpecified = value;
            }
        }
        
        public ListIdType ListId {
            get {
                return this.listIdField;
            }
            set {
                this.listIdField = value;
            }
        }
        
        public int CoverPageCount {
            get {
                return this.coverPageCountField;
            }
            set {
                this.coverPageCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CoverPageCountSpecified {
            get {
                return this.coverPageCountFieldSpecified;
            }
            set {
                this.coverPageCountFieldSpecified = value;
            }
        }
        
        public int DocumentPageCount {
            get {
                return this.documentPageCountField;
            }
            set {
                this.documentPageCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DocumentPageCountSpecified {
            get {
                return this.documentPageCountFieldSpecified;
            }
            set {
                this.documentPageCountFieldSpecified = value;
            }
        }
        
        public System.DateTime FirstAttemptTime {
            get {
                return this.firstAttemptTimeField;
            }
            set {
                this.firstAttemptTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FirstAttemptTimeSpecified {
            get {
                return this.firstAttemptTimeFieldSpecified;
            }
            set {
                this.firstAttemptTimeFieldSpecified = value;
            }
        }
        
        public System.DateTime LastAttemptTime {
            get {
                return this.lastAttemptTimeField;
            }
            set {
                this.lastAttemptTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastAttemptTimeSpecified {
            get {
                return this.lastAttemptTimeFieldSpecified;
            }
            set {
                this.lastAttemptTimeFieldSpecified = value;
            }
        }
        
        public int Attempts {
            get {
                return this.attemptsField;
            }
            set {
                this.attemptsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AttemptsSpecified {
            get {
                return this.attemptsFieldSpecified;
            }
            set {
                this.attemptsFieldSpecified = value;
            }
        }
        
        public DeliveryDetailTypeDeliveryUnits DeliveryUnits {
            get {
                return this.deliveryUnitsField;
            }
            set {
                this.deliveryUnitsField = value;
            }
        }
        
        public DeliveryDetailTypeRawDeliveryUnits RawDeliveryUnits {
            get {
                return this.rawDeliveryUnitsField;
            }
            set {
                this.rawDeliveryUnitsField = value;
            }
        }
        
        public DeliveryDetailTypeCumulativeUnits CumulativeUnits {
            get {
                return this.cumulativeUnitsField;
            }
            set {
                this.cumulativeUnitsField = value;
            }
        }
        
        public DeliveryDetailTypeRawCumulativeUnits RawCumulativeUnits {
            get {
                return this.rawCumulativeUnitsField;
            }
            set {
                this.rawCumulativeUnitsField = value;
            }
        }
        
        public int BaudRate {
            get {
                return this.baudRateField;
            }
            set {
                this.baudRateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BaudRateSpecified {
            get {
                return this.baudRateFieldSpecified;
            }
            set {
                this.baudRateFieldSpecified = value;
            }
        }
        
        public EncodableStringType Att {
            get {
                return this.attField;
            }
            set {
                this.attField = value;
            }
        }
        
        public EncodableStringType FaxTo {
            get {
                return this.faxToField;
            }
            set {
                this.faxToField = value;
            }
        }
        
        public LocalizedDestinationType LocalizedDestination {
            get {
                return this.localizedDestinationField;
            }
            set {
                this.localizedDestinationField = value;
            }
        }
        
        public int MessageReplayCount {
            get {
                return this.messageReplayCountField;
            }
            set {
                this.messageReplayCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessageReplayCountSpecified {
            get {
                return this.messageReplayCountFieldSpecified;
            }
            set {
                this.messageReplayCountFieldSpecified = value;
            }
        }
        
        public int FastForwardCount {
            get {
                return this.fastForwardCountField;
            }
            set {
                this.fastForwardCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FastForwardCountSpecified {
            get {
                return this.fastForwardCountFieldSpecified;
            }
            set {
                this.fastForwardCountFieldSpecified = value;
            }
        }
        
        public int RewindCount {
            get {
                return this.rewindCountField;
            }
            set {
                this.rewindCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RewindCountSpecified {
            get {
                return this.rewindCountFieldSpecified;
            }
            set {
                this.rewindCountFieldSpecified = value;
            }
        }
        
        public int VoicePauseCount {
            get {
                return this.voicePauseCountField;
            }
            set {
                this.voicePauseCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VoicePauseCountSpecified {
            get {
                return this.voicePauseCountFieldSpecified;
            }
            set {
                this.voicePauseCountFieldSpecified = value;
            }
        }
        
        public string VoiceOptOut {
            get {
                return this.voiceOptOutField;
            }
            set {
                this.voiceOptOutField = value;
            }
        }
        
        public string TransferNumber {
            get {
                return this.transferNumberField;
            }
            set {
                this.transferNumberField = value;
            }
        }
        
        public string AlternateTransferNumber {
            get {
                return this.alternateTransferNumberField;
            }
            set {
                this.alternateTransferNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string HotKeyTransferTimeToConnect {
            get {
                return this.hotKeyTransferTimeToConnectField;
            }
            set {
                this.hotKeyTransferTimeToConnectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MatchStatus")]
        public string[] MatchStatus {
            get {
                return this.matchStatusField;
            }
            set {
                this.matchStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ExtSegment", IsNullable=false)]
        public ExtDataTypeExtSegment[] ExtendedDeliveryData {
            get {
                return this.extendedDeliveryDataField;
            }
            set {
                this.extendedDeliveryDataField = value;
            }
        }
        
        public EventsType Events {
            get {
                return this.eventsField;
            }
            set {
                this.eventsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int xqn {
            get {
                return this.xqnField;
            }
            set {
                this.xqnField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class DeliveryDetailTypeDeliveryUnits {
        
        private DeliveryUnitType unitField;
        
        private int valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DeliveryUnitType unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public int Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class DeliveryDetailTypeRawDeliveryUnits {
        
        private DeliveryUnitType unitField;
        
        private bool unitFieldSpecified;
        
        private int valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DeliveryUnitType unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool unitSpecified {
            get {
                return this.unitFieldSpecified;
            }
            set {
                this.unitFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public int Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class DeliveryDetailTypeCumulativeUnits {
        
        private DeliveryUnitType unitField;
        
        private int valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DeliveryUnitType unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public int Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class DeliveryDetailTypeRawCumulativeUnits {
        
        private DeliveryUnitType unitField;
        
        private bool unitFieldSpecified;
        
        private int valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DeliveryUnitType unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool unitSpecified {
            get {
                return this.unitFieldSpecified;
            }
            set {
                this.unitFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public int Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class DeliveryGroupType {
        
        private int deliveryGroupIdField;
        
        private EncodableStringType attField;
        
        private AttachmentInfoType[] attachmentInfoField;
        
        private DeliveryDetailType[] deliveryDetailField;
        
        private DGroupType typeField;
        
        public int DeliveryGroupId {
            get {
                return this.deliveryGroupIdField;
            }
            set {
                this.deliveryGroupIdField = value;
            }
        }
        
        public EncodableStringType Att {
            get {
                return this.attField;
            }
            set {
                this.attField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("AttachmentInfo")]
        public AttachmentInfoType[] AttachmentInfo {
            get {
                return this.attachmentInfoField;
            }
            set {
                this.attachmentInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("DeliveryDetail")]
        public DeliveryDetailType[] DeliveryDetail {
            get {
                return this.deliveryDetailField;
            }
            set {
                this.deliveryDetailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DGroupType type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class JobDataType {
        
        private JobIdType jobIdField;
        
        private EncodableStringType billingCodeField;
        
        private EncodableStringType customerReferenceField;
        
        private string deliveryPriorityField;
        
        private System.DateTime startTimeField;
        
        private bool startTimeFieldSpecified;
        
        private System.DateTime entryTimeField;
        
        private System.DateTime expirationTimeField;
        
        private bool expirationTimeFieldSpecified;
        
        private EncodableStringType subjectField;
        
        private TransferNumType[] transferNumField;
        
        private ListIdType[] listsUsedField;
        
        private string userIdField;
        
        private System.DateTime postedTimeField;
        
        private bool postedTimeFieldSpecified;
        
        private System.DateTime completionTimeField;
        
        private bool completionTimeFieldSpecified;
        
        private string[] jobStateField;
        
        private string destinationCountField;
        
        private string serviceTypeField;
        
        private string fax2MailServiceField;
        
        private JobGroupStatusTypeType jobGroupStatusField;
        
        private bool jobGroupStatusFieldSpecified;
        
        private bool previewField;
        
        private bool previewFieldSpecified;
        
        private string previewResultField;
        
        private string complianceResultField;
        
        private string jobFlagsField;
        
        private string jobFlags2Field;
        
        private bool jobWasPausedField;
        
        private bool jobWasPausedFieldSpecified;
        
        private bool faxCoverSheetField;
        
        private bool faxCoverSheetFieldSpecified;
        
        private EncodableStringType attField;
        
        private EncodableStringType faxToField;
        
        private EncodableStringType emailFromField;
        
        private EncodableStringType filenameField;
        
        private FaxModeType faxModeField;
        
        private bool faxModeFieldSpecified;
        
        private string classField;
        
        private string groupNameField;
        
        private string characterSetField;
        
        private bool pacedField;
        
        private bool pacedFieldSpecified;
        
        private string deliveryPacesField;
        
        private string faxInFaxIDField;
        
        private string faxInDNISField;
        
        private int faxInConnectTimeField;
        
        private bool faxInConnectTimeFieldSpecified;
        
        private int faxInPageCountField;
        
        private bool faxInPageCountFieldSpecified;
        
        private string areaCodeRecipOmittedField;
        
        private string retryAlgorithmField;
        
        private System.DateTime recipientLocaleStartTimeField;
        
        private bool recipientLocaleStartTimeFieldSpecified;
        
        private ExtDataTypeExtSegment[] extendedJobDataField;
        
        private DeliveryGroupType[] deliveryGroupField;
        
        public JobIdType JobId {
            get {
                return this.jobIdField;
            }
            set {
                this.jobIdField = value;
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
        
        public string DeliveryPriority {
            get {
                return this.deliveryPriorityField;
            }
            set {
                this.deliveryPriorityField = value;
            }
        }
        
        public System.DateTime StartTime {
            get {
                return this.startTimeField;
            }
            set {
                this.startTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StartTimeSpecified {
            get {
                return this.startTimeFieldSpecified;
            }
            set {
                this.startTimeFieldSpecified = value;
            }
        }
        
        public System.DateTime EntryTime {
            get {
                return this.entryTimeField;
            }
            set {
                this.entryTimeField = value;
            }
        }
        
        public System.DateTime ExpirationTime {
            get {
                return this.expirationTimeField;
            }
            set {
                this.expirationTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpirationTimeSpecified {
            get {
                return this.expirationTimeFieldSpecified;
            }
            set {
                this.expirationTimeFieldSpecified = value;
            }
        }
        
        public EncodableStringType Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("TransferNum")]
        public TransferNumType[] TransferNum {
            get {
                return this.transferNumField;
            }
            set {
                this.transferNumField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ListId", IsNullable=false)]
        public ListIdType[] ListsUsed {
            get {
                return this.listsUsedField;
            }
            set {
                this.listsUsedField = value;
            }
        }
        
        public string UserId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
        
        public System.DateTime PostedTime {
            get {
                return this.postedTimeField;
            }
            set {
                this.postedTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostedTimeSpecified {
            get {
                return this.postedTimeFieldSpecified;
            }
            set {
                this.postedTimeFieldSpecified = value;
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
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompletionTimeSpecified {
            get {
                return this.completionTimeFieldSpecified;
            }
            set {
                this.completionTimeFieldSpecified = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string DestinationCount {
            get {
                return this.destinationCountField;
            }
            set {
                this.destinationCountField = value;
            }
        }
        
        public string ServiceType {
            get {
                return this.serviceTypeField;
            }
            set {
                this.serviceTypeField = value;
            }
        }
        
        public string Fax2MailService {
            get {
                return this.fax2MailServiceField;
            }
            set {
                this.fax2MailServiceField = value;
            }
        }
        
        public JobGroupStatusTypeType JobGroupStatus {
            get {
                return this.jobGroupStatusField;
            }
            set {
                this.jobGroupStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool JobGroupStatusSpecified {
            get {
                return this.jobGroupStatusFieldSpecified;
            }
            set {
                this.jobGroupStatusFieldSpecified = value;
            }
        }
        
        public bool Preview {
            get {
                return this.previewField;
            }
            set {
                this.previewField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PreviewSpecified {
            get {
                return this.previewFieldSpecified;
            }
            set {
                this.previewFieldSpecified = value;
            }
        }
        
        public string PreviewResult {
            get {
                return this.previewResultField;
            }
            set {
                this.previewResultField = value;
            }
        }
        
        public string ComplianceResult {
            get {
                return this.complianceResultField;
            }
            set {
                this.complianceResultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string JobFlags {
            get {
                return this.jobFlagsField;
            }
            set {
                this.jobFlagsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string JobFlags2 {
            get {
                return this.jobFlags2Field;
            }
            set {
                this.jobFlags2Field = value;
            }
        }
        
        public bool JobWasPaused {
            get {
                return this.jobWasPausedField;
            }
            set {
                this.jobWasPausedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool JobWasPausedSpecified {
            get {
                return this.jobWasPausedFieldSpecified;
            }
            set {
                this.jobWasPausedFieldSpecified = value;
            }
        }
        
        public bool FaxCoverSheet {
            get {
                return this.faxCoverSheetField;
            }
            set {
                this.faxCoverSheetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FaxCoverSheetSpecified {
            get {
                return this.faxCoverSheetFieldSpecified;
            }
            set {
                this.faxCoverSheetFieldSpecified = value;
            }
        }
        
        public EncodableStringType Att {
            get {
                return this.attField;
            }
            set {
                this.attField = value;
            }
        }
        
        public EncodableStringType FaxTo {
            get {
                return this.faxToField;
            }
            set {
                this.faxToField = value;
            }
        }
        
        public EncodableStringType EmailFrom {
            get {
                return this.emailFromField;
            }
            set {
                this.emailFromField = value;
            }
        }
        
        public EncodableStringType Filename {
            get {
                return this.filenameField;
            }
            set {
                this.filenameField = value;
            }
        }
        
        public FaxModeType FaxMode {
            get {
                return this.faxModeField;
            }
            set {
                this.faxModeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FaxModeSpecified {
            get {
                return this.faxModeFieldSpecified;
            }
            set {
                this.faxModeFieldSpecified = value;
            }
        }
        
        public string Class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
            }
        }
        
        public string GroupName {
            get {
                return this.groupNameField;
            }
            set {
                this.groupNameField = value;
            }
        }
        
        public string CharacterSet {
            get {
                return this.characterSetField;
            }
            set {
                this.characterSetField = value;
            }
        }
        
        public bool Paced {
            get {
                return this.pacedField;
            }
            set {
                this.pacedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PacedSpecified {
            get {
                return this.pacedFieldSpecified;
            }
            set {
                this.pacedFieldSpecified = value;
            }
        }
        
        public string DeliveryPaces {
            get {
                return this.deliveryPacesField;
            }
            set {
                this.deliveryPacesField = value;
            }
        }
        
        public string FaxInFaxID {
            get {
                return this.faxInFaxIDField;
            }
            set {
                this.faxInFaxIDField = value;
            }
        }
        
        public string FaxInDNIS {
            get {
                return this.faxInDNISField;
            }
            set {
                this.faxInDNISField = value;
            }
        }
        
        public int FaxInConnectTime {
            get {
                return this.faxInConnectTimeField;
            }
            set {
                this.faxInConnectTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FaxInConnectTimeSpecified {
            get {
                return this.faxInConnectTimeFieldSpecified;
            }
            set {
                this.faxInConnectTimeFieldSpecified = value;
            }
        }
        
        public int FaxInPageCount {
            get {
                return this.faxInPageCountField;
            }
            set {
                this.faxInPageCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FaxInPageCountSpecified {
            get {
                return this.faxInPageCountFieldSpecified;
            }
            set {
                this.faxInPageCountFieldSpecified = value;
            }
        }
        
        public string AreaCodeRecipOmitted {
            get {
                return this.areaCodeRecipOmittedField;
            }
            set {
                this.areaCodeRecipOmittedField = value;
            }
        }
        
        public string RetryAlgorithm {
            get {
                return this.retryAlgorithmField;
            }
            set {
                this.retryAlgorithmField = value;
            }
        }
        
        public System.DateTime RecipientLocaleStartTime {
            get {
                return this.recipientLocaleStartTimeField;
            }
            set {
                this.recipientLocaleStartTimeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecipientLocaleStartTimeSpecified {
            get {
                return this.recipientLocaleStartTimeFieldSpecified;
            }
            set {
                this.recipientLocaleStartTimeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ExtSegment", IsNullable=false)]
        public ExtDataTypeExtSegment[] ExtendedJobData {
            get {
                return this.extendedJobDataField;
            }
            set {
                this.extendedJobDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("DeliveryGroup")]
        public DeliveryGroupType[] DeliveryGroup {
            get {
                return this.deliveryGroupField;
            }
            set {
                this.deliveryGroupField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class JobDeliveryStatusType {
        
        private JobIdType jobIdField;
        
        private RecStatusType recStatusField;
        
        private JobDataType[] jobDataField;
        
        public JobIdType JobId {
            get {
                return this.jobIdField;
            }
            set {
                this.jobIdField = value;
            }
        }
        
        public RecStatusType RecStatus {
            get {
                return this.recStatusField;
            }
            set {
                this.recStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("JobData")]
        public JobDataType[] JobData {
            get {
                return this.jobDataField;
            }
            set {
                this.jobDataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class StatusOptionsType {
        
        private bool allDeliveryGroupsField;
        
        private bool allDeliveryGroupsFieldSpecified;
        
        private bool useBase64Field;
        
        private bool useBase64FieldSpecified;
        
        private bool useBinaryField;
        
        private bool useBinaryFieldSpecified;
        
        private ExtDataFilterTypeExtSegmentFilter[] includeExtendedJobDataField;

        private ExtDataFilterTypeExtSegmentFilter[] includeExtendedDeliveryDataField;

        public bool AllDeliveryGroups {
            get {
                return this.allDeliveryGroupsField;
            }
            set {
                this.allDeliveryGroupsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllDeliveryGroupsSpecified {
            get {
                return this.allDeliveryGroupsFieldSpecified;
            }
            set {
                this.allDeliveryGroupsFieldSpecified = value;
            }
        }
        
        public bool UseBase64 {
            get {
                return this.useBase64Field;
            }
            set {
                this.useBase64Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseBase64Specified {
            get {
                return this.useBase64FieldSpecified;
            }
            set {
                this.useBase64FieldSpecified = value;
            }
        }
        
        public bool UseBinary {
            get {
                return this.useBinaryField;
            }
            set {
                this.useBinaryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseBinarySpecified {
            get {
                return this.useBinaryFieldSpecified;
            }
            set {
                this.useBinaryFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ExtSegmentFilter", IsNullable=false)]
        public ExtDataFilterTypeExtSegmentFilter[] IncludeExtendedJobData {
            get {
                return this.includeExtendedJobDataField;
            }
            set {
                this.includeExtendedJobDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ExtSegmentFilter", IsNullable=false)]
        public ExtDataFilterTypeExtSegmentFilter[] IncludeExtendedDeliveryData {
            get {
                return this.includeExtendedDeliveryDataField;
            }
            set {
                this.includeExtendedDeliveryDataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class ExtDataFilterTypeExtSegmentFilter {
        
        private ExtDataFilterTypeExtSegmentFilterExtPropFilter[] extPropFilterField;
        
        private string nameField;
        
        [System.Xml.Serialization.XmlElementAttribute("ExtPropFilter")]
        public ExtDataFilterTypeExtSegmentFilterExtPropFilter[] ExtPropFilter {
            get {
                return this.extPropFilterField;
            }
            set {
                this.extPropFilterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class ExtDataFilterTypeExtSegmentFilterExtPropFilter {
        
        private string nameField;
        
        private string idnumField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string idnum {
            get {
                return this.idnumField;
            }
            set {
                this.idnumField = value;
            }
        }
    }
}
