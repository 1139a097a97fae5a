// The message contracts of the D1_PES service contract (the part of the svcutil-generated Reference.cs that was lost).
namespace cyviRix.Framework.InterfaceEngine.PersiviaService {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=1)]
        public RCMR_IN000002UV01 RCMR_IN000002UV01;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public MCCI_MT002300Message MCCIMT002300Message;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class suspendProviderOrgQualityProgramEnrollment {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string organizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class suspendProviderOrgQualityProgramEnrollmentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class enrollProviderInQualityProgram {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public ProviderEnrollment providerEnrollment;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class enrollProviderInQualityProgramResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class updateOrganizationQualityProgramEnrollment {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public OrganizationEnrollment organizationEnrollment;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class updateOrganizationQualityProgramEnrollmentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public submitPatient_hl7_v3_cda_r2RCMRIN000002UV01 RCMRIN000002UV01;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public MCCI_MT002300Message MCCIMT002300Message;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_batch_xmlOptions {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public submitPatient_hl7_v3_cda_r2_batch_xmlOptionsMCCIIN200100 MCCIIN200100;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_batch_xmlOptionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public submitPatient_hl7_v3_cda_r2_batch_xmlOptionsResponseMCCIIN200101 MCCIIN200101;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class removePatient {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public RemovePatientReq removePatientReq;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class removePatientResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] QRDAI_CDA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public XMLOptions XMLOptions;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string comma_separated_measures_codes;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateQRDAI_Batch_MeasureList_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public BatchEvaluationMeasureListResp BatchEvaluationMeasureListResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class isOrganizationEnrolledInQualityProgram {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string organizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class isOrganizationEnrolledInQualityProgramResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public IsOrganizationEnrolledResp IsOrganizationEnrolledResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class cancelEnrollmentToRegistry {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string patientId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string registryId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string enterpriseId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class cancelEnrollmentToRegistryResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateEnterprisePatient_hl7_v3_cda_r2 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string enterpriseId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=2)]
        public RCMR_IN000002UV01 RCMR_IN000002UV01;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateEnterprisePatient_hl7_v3_cda_r2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public MCCI_MT002300Message MCCIMT002300Message;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class isDebugOn {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class isDebugOnResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public onOffType isDebugOn;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public byte[] RCMR_IN000002UV01Stream;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIMT002300MessageStream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string measureCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=1)]
        public evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsMCCIIN200100 MCCIIN200100;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsResponseMCCIIN200101 MCCIIN200101;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class retrievePublicCatalog {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string catalogCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class retrievePublicCatalogResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_public_catalogmessage d1_public_catalog;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderQPEnrollments {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderQPEnrollmentsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public D1ProviderQPEnrollmentResp D1ProviderQPEnrollment;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getKnowledgeEntryContentByCode {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string entryCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getKnowledgeEntryContentByCodeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public D1KnowledgeContentResp D1KnowledgeContentResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getOrganizationQualityProgramSubscription {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string organizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getOrganizationQualityProgramSubscriptionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public SubscribedMeasureResp SubscribedMeasureResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string[] measureCodeList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public byte[] MCCIIN200101Stream;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public BatchEvaluationMeasureListResp BatchEvaluationMeasureListResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=1)]
        public evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsMCCIIN200100 MCCIIN200100;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsResponseMCCIIN200101 MCCIIN200101;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_batch_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIIN200100Stream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_batch_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIMT002300MessageStream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class suspendOrganizationQualityProgramEnrollment {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string organizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class suspendOrganizationQualityProgramEnrollmentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class updateProviderOrgQualityProgramEnrollment {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public ProviderEnrollment providerEnrollment;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class updateProviderOrgQualityProgramEnrollmentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class terminateEnrollmentToRegistry {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string patientId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string registryId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string enterpriseId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class terminateEnrollmentToRegistryResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_xmlOptions {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=1)]
        public RCMR_IN000002UV01 RCMR_IN000002UV01;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_xmlOptionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public MCCI_MT002300Message MCCIMT002300Message;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_measureList_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string[] measureCodeList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public byte[] RCMR_IN000002UV01Stream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_measureList_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public EvaluateMeasureListResp EvaluateMeasureListResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class deleteEnterpriseVariableValue {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public variableToDelete VariableToDelete;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class deleteEnterpriseVariableValueResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class reinstateProviderQualityProgramEnrollment {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class reinstateProviderQualityProgramEnrollmentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getKnowledgeEntryContentById {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string entryId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getKnowledgeEntryContentByIdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public D1KnowledgeContentResp D1KnowledgeContentResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_measure_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string measureCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public byte[] RCMR_IN000002UV01Stream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_measure_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIMT002300MessageStream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string[] measureCodeList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string patientId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string enterpriseId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=3)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=4)]
        public string organizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=5)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public BatchEvaluationMeasureListResp BatchEvaluationMeasureListResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submit_and_Transform_QRDAI_batch_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] qrda_I;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string testID;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submit_and_Transform_QRDAI_batch_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MRIM_CDA;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class cancelScheduledJobProcessing {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string jobId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class cancelScheduledJobProcessingResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderOrgQualityProgramSubscriptions {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string organizationId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderOrgQualityProgramSubscriptionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public SubscribedMeasureResp SubscribedMeasureResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class resumeEnrollmentToRegistry {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string patientId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string registryId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string enterpriseId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class resumeEnrollmentToRegistryResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class enrollPatientToRegistry {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string patientId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string registryId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string enterpriseId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class enrollPatientToRegistryResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setProviderOrgQualityProgramSubscription {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string organizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string programCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=3)]
        public string[] measureCodeList;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setProviderOrgQualityProgramSubscriptionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class reinstateProviderOrganizationQualityProgramEnrollment {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string organizationId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class reinstateProviderOrganizationQualityProgramEnrollmentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getKnowledgeEntryByCode {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string entryCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getKnowledgeEntryByCodeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public D1KnowledgeResp D1KnowledgeResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string enterpriseId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string[] measureCodeList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public byte[] RCMR_IN000002UV01Stream;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=3)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public EvaluateMeasureListResp EvaluateMeasureListResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class enrollProvidersOrgInQualityPrograms {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public ProviderProgramEnrollmentsProviderProgramEnrollment[] providerProgramEnrollments;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class enrollProvidersOrgInQualityProgramsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public ProviderProgramEnrollmentsResponseProviderProgramEnrollmentAck[] providerProgramEnrollmentsResponse;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitQRDAI {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] QRDA_I;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string arg1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitQRDAIResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MRIM_CDA;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string measureCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public byte[] RCMR_IN000002UV01Stream;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIMT002300MessageStream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public byte[] RCMR_IN000002UV01Stream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIMT002300MessageStream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setCCDValidation {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public onOffType ON_OFF;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setCCDValidationResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class publishPublicSimpleCatalog {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_public_simple_catalog d1_public_simple_catalog;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class publishPublicSimpleCatalogResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack d1_ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderOrganizationQualityProgramSubscriptions {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string organizationId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderOrganizationQualityProgramSubscriptionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public SubscribedMeasureResp SubscribedMeasureResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class enrollOrganizationInQualityProgram {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public OrganizationEnrollment organizationEnrollment;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class enrollOrganizationInQualityProgramResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderOrgQualityProgramEnrollments {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string organizationId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderOrgQualityProgramEnrollmentsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public EnrolledProgramRespForDup EnrolledProgramRespForDup;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setEnterpriseVariableValue {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public variableToSet VariableToSet;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setEnterpriseVariableValueResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class publishPublicCatalog {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_public_catalog d1_public_catalog;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class publishPublicCatalogResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack d1_ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class pes_ping {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class pes_pingResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string ping;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIIN200100Stream;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIMT002300MessageStream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getLogLevel {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getLogLevelResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public logLevelType LogLevel;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_batch {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=1)]
        public evaluatePatient_hl7_v3_cda_r2_batchMCCIIN200100 MCCIIN200100;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_batchResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public evaluatePatient_hl7_v3_cda_r2_batchResponseMCCIIN200101 MCCIIN200101;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] RCMR_IN000002UV01Stream;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIMT002300MessageStream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_batch_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public byte[] MCCIIN200101;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_batch_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIIN200101;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getOrganizationQualityProgramEnrollments {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string organizationId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getOrganizationQualityProgramEnrollmentsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public EnrolledProgramResp EnrolledProgramResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateEnterprisePatient_hl7_v3_cda_r2_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string enterpriseId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public byte[] RCMR_IN000002UV01Stream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateEnterprisePatient_hl7_v3_cda_r2_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIMT002300MessageStream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class checkPatientEligibility {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public RCMR_IN000002UV01 RCMR_IN000002UV01;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string autoEnrollFlag;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=3)]
        public string enterpriseId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class checkPatientEligibilityResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class enrollProvidersInQualityPrograms {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public ProviderProgramEnrollmentsProviderProgramEnrollment[] providerProgramEnrollments;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class enrollProvidersInQualityProgramsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public ProviderProgramEnrollmentsResponseProviderProgramEnrollmentAck[] providerProgramEnrollmentsResponse;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class updateScheduledJobProcessing {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string jobId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string jobDescription;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=3)]
        public string organizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=4)]
        public string payerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=5)]
        public string[] qpCodeList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=6)]
        public string jobMessage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=7)]
        public string jobScheduleDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=8)]
        public string populationFromDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=9)]
        public string populationToDate;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class updateScheduledJobProcessingResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string[] measureCodeList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public byte[] MCCIIN200101Stream;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string enterpriseId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=3)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=4)]
        public string organizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=5)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public BatchEvaluationMeasureListResp BatchEvaluationMeasureListResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setLogLevel {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public logLevelType DEBUG_INFO_WARN_ERROR;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setLogLevelResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatientForCatalogList_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string[] catalogCodeList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public byte[] RCMR_IN000002UV01Stream;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatientForCatalogList_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIMT002300MessageStream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class suspendProviderOrganizationQualityProgramEnrollment {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string organizationId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class suspendProviderOrganizationQualityProgramEnrollmentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setProviderQualityProgramSubscription {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string[] measureCodeList;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setProviderQualityProgramSubscriptionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public byte[] MCCIIN200101;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIIN200101;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string patientId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIMT002300MessageStream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderOrganizationQualityProgramEnrollments {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string organizationId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderOrganizationQualityProgramEnrollmentsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public EnrolledProgramRespForDup EnrolledProgramRespForDup;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class isProviderEnrolledInQualityProgram {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class isProviderEnrolledInQualityProgramResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public IsProviderEnrolledResp IsProviderEnrolledResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getVariablesForEnterprise {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string enterpriseId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getVariablesForEnterpriseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public variablesForEnterpriseResp VariablesForEnterpriseResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getJobScheduleDetails {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string jobId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getJobScheduleDetailsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public JobScheduleDetailsResp JobScheduleDetailsResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string measureCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=1)]
        public RCMR_IN000002UV01 RCMR_IN000002UV01;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public MCCI_MT002300Message MCCIMT002300Message;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string[] measureCodeList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public byte[] RCMR_IN000002UV01Stream;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public EvaluateMeasureListResp EvaluateMeasureListResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class checkPatientEligibility_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] RCMR_IN000002UV01Stream;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string autoEnrollFlag;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=3)]
        public string enterpriseId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class checkPatientEligibility_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack @return;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class reScheduleJobProcessing {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string jobId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string jobScheduleDate;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class reScheduleJobProcessingResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setProviderOrganizationQualityProgramSubscription {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string organizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=3)]
        public string[] measureCodeList;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setProviderOrganizationQualityProgramSubscriptionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getQualityPrograms {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getQualityProgramsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public D1QualityProgramResp D1QualityProgram;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class suspendProviderQualityProgramEnrollment {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class suspendProviderQualityProgramEnrollmentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getKnowledgeEntryById {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string entryId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getKnowledgeEntryByIdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public D1KnowledgeResp D1KnowledgeResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setProviderReportAnchorVariablesValues {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string enterpriseId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string reportStartDateVarName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string reportEndDateVarName;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setProviderReportAnchorVariablesValuesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class checkPatientEligibilityForCM_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] RCMR_IN000002UV01Stream;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string autoEnrollFlag;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=3)]
        public string enterpriseId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=4)]
        public string practiceId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=5)]
        public string patientId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class checkPatientEligibilityForCM_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack @return;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getKnowledgeEntryList {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getKnowledgeEntryListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public D1KnowledgeResp D1KnowledgeResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class isCCDValidationOn {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class isCCDValidationOnResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public onOffType isCCDValidationOn;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class isProviderOrganizationEnrolledInQualityProgram {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string organizationId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class isProviderOrganizationEnrolledInQualityProgramResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public IsProviderEnrolledResp IsProviderEnrolledResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class pesVersionDetails {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class pesVersionDetailsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string versionInfo;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class reinstateProviderOrgQualityProgramEnrollment {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string organizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class reinstateProviderOrgQualityProgramEnrollmentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submit_and_Transform_QRDAItoCCDA_batch_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] qrda_I;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submit_and_Transform_QRDAItoCCDA_batch_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public BatchQRDA1Resp BatchQRDA1Resp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class checkPatientEligibilityForCM {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public RCMR_IN000002UV01 RCMR_IN000002UV01;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string catalogCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string autoEnrollFlag;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=3)]
        public string enterpriseId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=4)]
        public string practiceId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=5)]
        public string patientId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class checkPatientEligibilityForCMResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setProviderProgramReportAnchorVariablesValues {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string enterpriseId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string reportStartDateVarName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=3)]
        public string reportEndDateVarName;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setProviderProgramReportAnchorVariablesValuesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_batch_measureList_xmlOptions_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string[] measureCodeList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public byte[] MCCIIN200101Stream;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class evaluatePatient_batch_measureList_xmlOptions_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public BatchEvaluationMeasureListResp BatchEvaluationMeasureListResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setDebug {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public onOffType ON_OFF;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setDebugResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getEnterpriseVariableValues {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string enterpriseId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string variableId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getEnterpriseVariableValuesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public variablesForEnterpriseResp VariablesForEnterpriseResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class suspendEnrollmentToRegistry {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string patientId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string registryId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string enterpriseId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class suspendEnrollmentToRegistryResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_batch {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public submitPatient_hl7_v3_cda_r2_batchMCCIIN200100 MCCIIN200100;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_batchResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public submitPatient_hl7_v3_cda_r2_batchResponseMCCIIN200101 MCCIIN200101;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_mtom {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] RCMR_IN000002UV01Stream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_mtomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public byte[] MCCIMT002300MessageStream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class scheduleJobProcessing {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string jobDescription;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string organizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=3)]
        public string payerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=4)]
        public string[] qpCodeList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=5)]
        public string jobMessage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=6)]
        public string jobScheduleDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=7)]
        public string populationFromDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=8)]
        public string populationToDate;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class scheduleJobProcessingResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public ScheduleJobProcessingResp ScheduleJobProcessingResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class isProviderOrgEnrolledInQualityProgram {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string organizationId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class isProviderOrgEnrolledInQualityProgramResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public IsProviderEnrolledResp IsProviderEnrolledResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderQualityProgramSubscription {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string providerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderQualityProgramSubscriptionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public SubscribedMeasureResp SubscribedMeasureResp;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class reinstateOrganizationQualityProgramEnrollment {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string organizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class reinstateOrganizationQualityProgramEnrollmentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class reactivateEnrollmentToRegistry {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string patientId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string registryId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=2)]
        public string enterpriseId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class reactivateEnrollmentToRegistryResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class enrollProviderOrgInQualityProgram {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public ProviderEnrollment providerEnrollment;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class enrollProviderOrgInQualityProgramResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public d1_ack D1Ack;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getQualityProgram {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public string programCode;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getQualityProgramResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=0)]
        public D1QualityProgramResp D1QualityProgram;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_xmlOptions {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public submitPatient_hl7_v3_cda_r2_xmlOptionsRCMRIN000002UV01 RCMRIN000002UV01;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.d1/", Order=1)]
        public XMLOptions XMLOptions;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitPatient_hl7_v3_cda_r2_xmlOptionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:hl7-org:v3", Order=0)]
        public MCCI_MT002300Message MCCIMT002300Message;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setOrganizationQualityProgramSubscription {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class setOrganizationQualityProgramSubscriptionResponse {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderQualityProgramEnrollments {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getProviderQualityProgramEnrollmentsResponse {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class updateProviderQualityProgramEnrollment {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class updateProviderQualityProgramEnrollmentResponse {
    }
}
