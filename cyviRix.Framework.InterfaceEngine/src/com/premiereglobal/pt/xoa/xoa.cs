#pragma warning disable 1591

namespace cyviRix.Framework.InterfaceEngine.com.premiereglobal.pt.xoa {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class ReportOptionsTypeDeliveryReport {
        
        private MainReportTypeEnum deliveryReportTypeField;
        
        private DeliveryItemType[] reportAddressField;
        
        private string reportTemplateField;
        
        public MainReportTypeEnum DeliveryReportType {
            get {
                return this.deliveryReportTypeField;
            }
            set {
                this.deliveryReportTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("DeliveryItemGeneric", typeof(DeliveryItemGenericType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Fax", typeof(FaxType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Fod", typeof(FodType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Internet", typeof(InternetType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("List", typeof(ListType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Mbox", typeof(MboxType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("SmQuery", typeof(SmQueryType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Sms", typeof(SmsType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Table", typeof(TableType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Telex", typeof(TelexType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Voice", typeof(VoiceType), IsNullable=false)]
        public DeliveryItemType[] ReportAddress {
            get {
                return this.reportAddressField;
            }
            set {
                this.reportAddressField = value;
            }
        }
        
        public string ReportTemplate {
            get {
                return this.reportTemplateField;
            }
            set {
                this.reportTemplateField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class ReportOptionsTypeFriendReport {
        
        private FriendReportTypeEnum friendReportTypeField;
        
        private DeliveryItemType[] reportAddressField;
        
        private string friendReportTemplateField;
        
        public FriendReportTypeEnum FriendReportType {
            get {
                return this.friendReportTypeField;
            }
            set {
                this.friendReportTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("DeliveryItemGeneric", typeof(DeliveryItemGenericType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Fax", typeof(FaxType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Fod", typeof(FodType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Internet", typeof(InternetType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("List", typeof(ListType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Mbox", typeof(MboxType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("SmQuery", typeof(SmQueryType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Sms", typeof(SmsType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Table", typeof(TableType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Telex", typeof(TelexType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Voice", typeof(VoiceType), IsNullable=false)]
        public DeliveryItemType[] ReportAddress {
            get {
                return this.reportAddressField;
            }
            set {
                this.reportAddressField = value;
            }
        }
        
        public string FriendReportTemplate {
            get {
                return this.friendReportTemplateField;
            }
            set {
                this.friendReportTemplateField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class ReportOptionsTypeFinalReport {
        
        private AllReportTypeEnum reportTypeField;
        
        private DeliveryItemType[] reportAddressField;
        
        private string reportTemplateField;
        
        public AllReportTypeEnum ReportType {
            get {
                return this.reportTypeField;
            }
            set {
                this.reportTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("DeliveryItemGeneric", typeof(DeliveryItemGenericType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Fax", typeof(FaxType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Fod", typeof(FodType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Internet", typeof(InternetType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("List", typeof(ListType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Mbox", typeof(MboxType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("SmQuery", typeof(SmQueryType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Sms", typeof(SmsType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Table", typeof(TableType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Telex", typeof(TelexType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Voice", typeof(VoiceType), IsNullable=false)]
        public DeliveryItemType[] ReportAddress {
            get {
                return this.reportAddressField;
            }
            set {
                this.reportAddressField = value;
            }
        }
        
        public string ReportTemplate {
            get {
                return this.reportTemplateField;
            }
            set {
                this.reportTemplateField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class ReportOptionsTypeProgressReport {
        
        private AllReportTypeEnum progressReportTypeField;
        
        private DeliveryItemType[] reportAddressField;
        
        private string progressReportTemplateField;
        
        private string progressReportIntervalsField;
        
        private System.DateTime progressReportBaseField;
        
        private bool progressReportBaseFieldSpecified;
        
        public AllReportTypeEnum ProgressReportType {
            get {
                return this.progressReportTypeField;
            }
            set {
                this.progressReportTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("DeliveryItemGeneric", typeof(DeliveryItemGenericType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Fax", typeof(FaxType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Fod", typeof(FodType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Internet", typeof(InternetType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("List", typeof(ListType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Mbox", typeof(MboxType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("SmQuery", typeof(SmQueryType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Sms", typeof(SmsType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Table", typeof(TableType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Telex", typeof(TelexType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Voice", typeof(VoiceType), IsNullable=false)]
        public DeliveryItemType[] ReportAddress {
            get {
                return this.reportAddressField;
            }
            set {
                this.reportAddressField = value;
            }
        }
        
        public string ProgressReportTemplate {
            get {
                return this.progressReportTemplateField;
            }
            set {
                this.progressReportTemplateField = value;
            }
        }
        
        public string ProgressReportIntervals {
            get {
                return this.progressReportIntervalsField;
            }
            set {
                this.progressReportIntervalsField = value;
            }
        }
        
        public System.DateTime ProgressReportBase {
            get {
                return this.progressReportBaseField;
            }
            set {
                this.progressReportBaseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProgressReportBaseSpecified {
            get {
                return this.progressReportBaseFieldSpecified;
            }
            set {
                this.progressReportBaseFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class SmsOptionsType {
        
        private decimal expirationDaysField;
        
        private bool expirationDaysFieldSpecified;
        
        private string characterSetField;
        
        private string deliveryRetryPatternField;
        
        private SegmentType[] smsJobExtensionsField;
        
        public decimal ExpirationDays {
            get {
                return this.expirationDaysField;
            }
            set {
                this.expirationDaysField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpirationDaysSpecified {
            get {
                return this.expirationDaysFieldSpecified;
            }
            set {
                this.expirationDaysFieldSpecified = value;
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
        
        public string DeliveryRetryPattern {
            get {
                return this.deliveryRetryPatternField;
            }
            set {
                this.deliveryRetryPatternField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Segment", IsNullable=false)]
        public SegmentType[] SmsJobExtensions {
            get {
                return this.smsJobExtensionsField;
            }
            set {
                this.smsJobExtensionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class CallControlType {
        
        private string controlKeyActionField;
        
        private DTMFKey controlKeyField;
        
        private string controlKeyInfoField;
        
        public string ControlKeyAction {
            get {
                return this.controlKeyActionField;
            }
            set {
                this.controlKeyActionField = value;
            }
        }
        
        public DTMFKey ControlKey {
            get {
                return this.controlKeyField;
            }
            set {
                this.controlKeyField = value;
            }
        }
        
        public string ControlKeyInfo {
            get {
                return this.controlKeyInfoField;
            }
            set {
                this.controlKeyInfoField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class CallControlOptionsType {
        
        private bool useCallControlField;
        
        private bool useCallControlFieldSpecified;
        
        private string callControlMenuPositionField;
        
        private YesNo optOutConfirmationField;
        
        private bool optOutConfirmationFieldSpecified;
        
        private string optOutLevelField;
        
        private int pauseTimeoutField;
        
        private bool pauseTimeoutFieldSpecified;
        
        private int replayLimitField;
        
        private bool replayLimitFieldSpecified;
        
        private int rewindLimitField;
        
        private bool rewindLimitFieldSpecified;
        
        private int transferSilenceField;
        
        private bool transferSilenceFieldSpecified;
        
        private CallControlType[] callControlField;
        
        public bool UseCallControl {
            get {
                return this.useCallControlField;
            }
            set {
                this.useCallControlField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseCallControlSpecified {
            get {
                return this.useCallControlFieldSpecified;
            }
            set {
                this.useCallControlFieldSpecified = value;
            }
        }
        
        public string CallControlMenuPosition {
            get {
                return this.callControlMenuPositionField;
            }
            set {
                this.callControlMenuPositionField = value;
            }
        }
        
        public YesNo OptOutConfirmation {
            get {
                return this.optOutConfirmationField;
            }
            set {
                this.optOutConfirmationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OptOutConfirmationSpecified {
            get {
                return this.optOutConfirmationFieldSpecified;
            }
            set {
                this.optOutConfirmationFieldSpecified = value;
            }
        }
        
        public string OptOutLevel {
            get {
                return this.optOutLevelField;
            }
            set {
                this.optOutLevelField = value;
            }
        }
        
        public int PauseTimeout {
            get {
                return this.pauseTimeoutField;
            }
            set {
                this.pauseTimeoutField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PauseTimeoutSpecified {
            get {
                return this.pauseTimeoutFieldSpecified;
            }
            set {
                this.pauseTimeoutFieldSpecified = value;
            }
        }
        
        public int ReplayLimit {
            get {
                return this.replayLimitField;
            }
            set {
                this.replayLimitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReplayLimitSpecified {
            get {
                return this.replayLimitFieldSpecified;
            }
            set {
                this.replayLimitFieldSpecified = value;
            }
        }
        
        public int RewindLimit {
            get {
                return this.rewindLimitField;
            }
            set {
                this.rewindLimitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RewindLimitSpecified {
            get {
                return this.rewindLimitFieldSpecified;
            }
            set {
                this.rewindLimitFieldSpecified = value;
            }
        }
        
        public int TransferSilence {
            get {
                return this.transferSilenceField;
            }
            set {
                this.transferSilenceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransferSilenceSpecified {
            get {
                return this.transferSilenceFieldSpecified;
            }
            set {
                this.transferSilenceFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CallControl")]
        public CallControlType[] CallControl {
            get {
                return this.callControlField;
            }
            set {
                this.callControlField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class VoiceOptionsType {
        
        private VoiceDeliveryMethodType voiceDeliveryMethodField;
        
        private bool voiceDeliveryMethodFieldSpecified;
        
        private YesNo recipientTimezoneOptionField;
        
        private bool recipientTimezoneOptionFieldSpecified;
        
        private string aNIField;
        
        private int forcePlayTimerField;
        
        private bool forcePlayTimerFieldSpecified;
        
        private CallControlOptionsType callControlOptionsField;
        
        private string deliveryRetryPatternField;
        
        private SegmentType[] voiceJobExtensionsField;
        
        public VoiceDeliveryMethodType VoiceDeliveryMethod {
            get {
                return this.voiceDeliveryMethodField;
            }
            set {
                this.voiceDeliveryMethodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VoiceDeliveryMethodSpecified {
            get {
                return this.voiceDeliveryMethodFieldSpecified;
            }
            set {
                this.voiceDeliveryMethodFieldSpecified = value;
            }
        }

        public YesNo RecipientTimezoneOption {
            get {
                return this.recipientTimezoneOptionField;
            }
            set {
                this.recipientTimezoneOptionField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecipientTimezoneOptionSpecified {
            get {
                return this.recipientTimezoneOptionFieldSpecified;
            }
            set {
                this.recipientTimezoneOptionFieldSpecified = value;
            }
        }
        
        public string ANI {
            get {
                return this.aNIField;
            }
            set {
                this.aNIField = value;
            }
        }
        
        public int ForcePlayTimer {
            get {
                return this.forcePlayTimerField;
            }
            set {
                this.forcePlayTimerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ForcePlayTimerSpecified {
            get {
                return this.forcePlayTimerFieldSpecified;
            }
            set {
                this.forcePlayTimerFieldSpecified = value;
            }
        }

        public CallControlOptionsType CallControlOptions {
            get {
                return this.callControlOptionsField;
            }
            set {
                this.callControlOptionsField = value;
            }
        }

        public string DeliveryRetryPattern
        {
            get
            {
                return this.deliveryRetryPatternField;
            }
            set
            {
                this.deliveryRetryPatternField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Segment", IsNullable = false)]
        public SegmentType[] VoiceJobExtensions
        {
            get
            {
                return this.voiceJobExtensionsField;
            }
            set
            {
                this.voiceJobExtensionsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class EnhancedEmailOptionsType {
        
        private decimal expirationDaysField;
        
        private bool expirationDaysFieldSpecified;
        
        private EncodableStringType subjectField;
        
        private YesNo autoSendFriendField;
        
        private bool autoSendFriendFieldSpecified;
        
        private string characterSetField;
        
        private string pullPasswordField;
        
        private string fromAddressField;
        
        private string fromDisplayNameField;
        
        private string replyToField;
        
        private HTMLOpenTrackingType hTMLOpenTrackingField;
        
        private bool hTMLOpenTrackingFieldSpecified;
        
        private string passwordLifetimeField;
        
        private string deliveryRetryPatternField;
        
        private SegmentType[] enhancedEmailJobExtensionsField;
        
        public decimal ExpirationDays {
            get {
                return this.expirationDaysField;
            }
            set {
                this.expirationDaysField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpirationDaysSpecified {
            get {
                return this.expirationDaysFieldSpecified;
            }
            set {
                this.expirationDaysFieldSpecified = value;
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
        
        public YesNo AutoSendFriend {
            get {
                return this.autoSendFriendField;
            }
            set {
                this.autoSendFriendField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutoSendFriendSpecified {
            get {
                return this.autoSendFriendFieldSpecified;
            }
            set {
                this.autoSendFriendFieldSpecified = value;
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
        
        public string PullPassword {
            get {
                return this.pullPasswordField;
            }
            set {
                this.pullPasswordField = value;
            }
        }
        
        public string FromAddress {
            get {
                return this.fromAddressField;
            }
            set {
                this.fromAddressField = value;
            }
        }
        
        public string FromDisplayName {
            get {
                return this.fromDisplayNameField;
            }
            set {
                this.fromDisplayNameField = value;
            }
        }
        
        public string ReplyTo {
            get {
                return this.replyToField;
            }
            set {
                this.replyToField = value;
            }
        }
        
        public HTMLOpenTrackingType HTMLOpenTracking {
            get {
                return this.hTMLOpenTrackingField;
            }
            set {
                this.hTMLOpenTrackingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HTMLOpenTrackingSpecified {
            get {
                return this.hTMLOpenTrackingFieldSpecified;
            }
            set {
                this.hTMLOpenTrackingFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string PasswordLifetime {
            get {
                return this.passwordLifetimeField;
            }
            set {
                this.passwordLifetimeField = value;
            }
        }
        
        public string DeliveryRetryPattern {
            get {
                return this.deliveryRetryPatternField;
            }
            set {
                this.deliveryRetryPatternField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Segment", IsNullable=false)]
        public SegmentType[] EnhancedEmailJobExtensions {
            get {
                return this.enhancedEmailJobExtensionsField;
            }
            set {
                this.enhancedEmailJobExtensionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class EmailOptionsType {
        
        private EncodableStringType subjectField;
        
        private string deliveryRetryPatternField;
        
        private SegmentType[] emailJobExtensionsField;
        
        public EncodableStringType Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        public string DeliveryRetryPattern {
            get {
                return this.deliveryRetryPatternField;
            }
            set {
                this.deliveryRetryPatternField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Segment", IsNullable=false)]
        public SegmentType[] EmailJobExtensions {
            get {
                return this.emailJobExtensionsField;
            }
            set {
                this.emailJobExtensionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class MailMergeFaxOptionsType {
        
        private EncodableStringType subjectField;
        
        private FaxPilotlineOptionType pilotlineField;
        
        private FaxModeType faxModeField;
        
        private bool faxModeFieldSpecified;
        
        private PageOrientationType pageOrientationField;
        
        private bool pageOrientationFieldSpecified;
        
        private FieldMappingTypeMap[] fieldMappingField;
        
        private string deliveryRetryPatternField;
        
        private SegmentType[] mailMergeFaxJobExtensionsField;
        
        public EncodableStringType Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        public FaxPilotlineOptionType Pilotline {
            get {
                return this.pilotlineField;
            }
            set {
                this.pilotlineField = value;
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
        
        public PageOrientationType PageOrientation {
            get {
                return this.pageOrientationField;
            }
            set {
                this.pageOrientationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageOrientationSpecified {
            get {
                return this.pageOrientationFieldSpecified;
            }
            set {
                this.pageOrientationFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Map", IsNullable=false)]
        public FieldMappingTypeMap[] FieldMapping {
            get {
                return this.fieldMappingField;
            }
            set {
                this.fieldMappingField = value;
            }
        }
        
        public string DeliveryRetryPattern {
            get {
                return this.deliveryRetryPatternField;
            }
            set {
                this.deliveryRetryPatternField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Segment", IsNullable=false)]
        public SegmentType[] MailMergeFaxJobExtensions {
            get {
                return this.mailMergeFaxJobExtensionsField;
            }
            set {
                this.mailMergeFaxJobExtensionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class FaxPilotlineOptionType {
        
        private PilotlineStyleType pilotlineStyleField;
        
        private bool pilotlineStyleFieldSpecified;
        
        private string pilotlineTextField;
        
        public PilotlineStyleType PilotlineStyle {
            get {
                return this.pilotlineStyleField;
            }
            set {
                this.pilotlineStyleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PilotlineStyleSpecified {
            get {
                return this.pilotlineStyleFieldSpecified;
            }
            set {
                this.pilotlineStyleFieldSpecified = value;
            }
        }
        
        public string PilotlineText {
            get {
                return this.pilotlineTextField;
            }
            set {
                this.pilotlineTextField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class FaxBannerFxOptionType {
        
        private YesNo useBannerFxField;
        
        private bool useBannerFxFieldSpecified;
        
        private string bannerFxNameField;
        
        private FaxBannerFxPlacementType bannerFxPlacementField;
        
        private bool bannerFxPlacementFieldSpecified;
        
        private YesNo bannerFxOnCoverField;
        
        private bool bannerFxOnCoverFieldSpecified;
        
        public YesNo UseBannerFx {
            get {
                return this.useBannerFxField;
            }
            set {
                this.useBannerFxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseBannerFxSpecified {
            get {
                return this.useBannerFxFieldSpecified;
            }
            set {
                this.useBannerFxFieldSpecified = value;
            }
        }
        
        public string BannerFxName {
            get {
                return this.bannerFxNameField;
            }
            set {
                this.bannerFxNameField = value;
            }
        }
        
        public FaxBannerFxPlacementType BannerFxPlacement {
            get {
                return this.bannerFxPlacementField;
            }
            set {
                this.bannerFxPlacementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BannerFxPlacementSpecified {
            get {
                return this.bannerFxPlacementFieldSpecified;
            }
            set {
                this.bannerFxPlacementFieldSpecified = value;
            }
        }
        
        public YesNo BannerFxOnCover {
            get {
                return this.bannerFxOnCoverField;
            }
            set {
                this.bannerFxOnCoverField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BannerFxOnCoverSpecified {
            get {
                return this.bannerFxOnCoverFieldSpecified;
            }
            set {
                this.bannerFxOnCoverFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://premconn.premiereconnect.com/2007/02")]
    public partial class FaxCoversheetOptionType {
        
        private YesNo useCoversheetField;
        
        private string coversheetNameField;
        
        private EncodableStringType coversheetToField;
        
        private EncodableStringType coversheetFromField;
        
        private EncodableStringType coversheetAttnField;
        
        public YesNo UseCoversheet {
            get {
                return this.useCoversheetField;
            }
            set {
                this.useCoversheetField = value;
            }
        }
        
        public string CoversheetName {
            get {
                return this.coversheetNameField;
            }
            set {
                this.coversheetNameField = value;
            }
        }
        
        public EncodableStringType CoversheetTo {
            get {
                return this.coversheetToField;
            }
            set {
                this.coversheetToField = value;
            }
        }
        
        public EncodableStringType CoversheetFrom {
            get {
                return this.coversheetFromField;
            }
            set {
                this.coversheetFromField = value;
            }
        }
        
        public EncodableStringType CoversheetAttn {
            get {
                return this.coversheetAttnField;
            }
            set {
                this.coversheetAttnField = value;
            }
        }
    }
}
#pragma warning restore 1591
