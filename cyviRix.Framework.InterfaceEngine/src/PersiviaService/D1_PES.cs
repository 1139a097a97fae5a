namespace cyviRix.Framework.InterfaceEngine.PersiviaService {
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ws.d1/", ConfigurationName="PersiviaService.D1_PES")]
    public interface D1_PES {
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2 is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300Message")]
        evaluatePatient_hl7_v3_cda_r2Response evaluatePatient_hl7_v3_cda_r2(evaluatePatient_hl7_v3_cda_r2 request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2 is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2Response> evaluatePatient_hl7_v3_cda_r2Async(evaluatePatient_hl7_v3_cda_r2 request);
        
        // CODEGEN: Generating message contract since the operation suspendProviderOrgQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        suspendProviderOrgQualityProgramEnrollmentResponse suspendProviderOrgQualityProgramEnrollment(suspendProviderOrgQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation suspendProviderOrgQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<suspendProviderOrgQualityProgramEnrollmentResponse> suspendProviderOrgQualityProgramEnrollmentAsync(suspendProviderOrgQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation enrollProviderInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        enrollProviderInQualityProgramResponse enrollProviderInQualityProgram(enrollProviderInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation enrollProviderInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<enrollProviderInQualityProgramResponse> enrollProviderInQualityProgramAsync(enrollProviderInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation updateOrganizationQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        updateOrganizationQualityProgramEnrollmentResponse updateOrganizationQualityProgramEnrollment(updateOrganizationQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation updateOrganizationQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<updateOrganizationQualityProgramEnrollmentResponse> updateOrganizationQualityProgramEnrollmentAsync(updateOrganizationQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2 is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300Message")]
        submitPatient_hl7_v3_cda_r2Response submitPatient_hl7_v3_cda_r2(submitPatient_hl7_v3_cda_r2 request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2 is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2Response> submitPatient_hl7_v3_cda_r2Async(submitPatient_hl7_v3_cda_r2 request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_batch_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIIN200101")]
        submitPatient_hl7_v3_cda_r2_batch_xmlOptionsResponse submitPatient_hl7_v3_cda_r2_batch_xmlOptions(submitPatient_hl7_v3_cda_r2_batch_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_batch_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_batch_xmlOptionsResponse> submitPatient_hl7_v3_cda_r2_batch_xmlOptionsAsync(submitPatient_hl7_v3_cda_r2_batch_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation removePatient is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        removePatientResponse removePatient(removePatient request);
        
        // CODEGEN: Generating message contract since the operation removePatient is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<removePatientResponse> removePatientAsync(removePatient request);
        
        // CODEGEN: Generating message contract since the operation evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="BatchEvaluationMeasureListResp")]
        evaluateQRDAI_Batch_MeasureList_xmlOptions_mtomResponse evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom(evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluateQRDAI_Batch_MeasureList_xmlOptions_mtomResponse> evaluateQRDAI_Batch_MeasureList_xmlOptions_mtomAsync(evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation isOrganizationEnrolledInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="IsOrganizationEnrolledResp")]
        isOrganizationEnrolledInQualityProgramResponse isOrganizationEnrolledInQualityProgram(isOrganizationEnrolledInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation isOrganizationEnrolledInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<isOrganizationEnrolledInQualityProgramResponse> isOrganizationEnrolledInQualityProgramAsync(isOrganizationEnrolledInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation cancelEnrollmentToRegistry is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        cancelEnrollmentToRegistryResponse cancelEnrollmentToRegistry(cancelEnrollmentToRegistry request);
        
        // CODEGEN: Generating message contract since the operation cancelEnrollmentToRegistry is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<cancelEnrollmentToRegistryResponse> cancelEnrollmentToRegistryAsync(cancelEnrollmentToRegistry request);
        
        // CODEGEN: Generating message contract since the operation evaluateEnterprisePatient_hl7_v3_cda_r2 is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300Message")]
        evaluateEnterprisePatient_hl7_v3_cda_r2Response evaluateEnterprisePatient_hl7_v3_cda_r2(evaluateEnterprisePatient_hl7_v3_cda_r2 request);
        
        // CODEGEN: Generating message contract since the operation evaluateEnterprisePatient_hl7_v3_cda_r2 is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluateEnterprisePatient_hl7_v3_cda_r2Response> evaluateEnterprisePatient_hl7_v3_cda_r2Async(evaluateEnterprisePatient_hl7_v3_cda_r2 request);
        
        // CODEGEN: Generating message contract since the operation isDebugOn is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="isDebugOn")]
        isDebugOnResponse isDebugOn(isDebugOn request);
        
        // CODEGEN: Generating message contract since the operation isDebugOn is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<isDebugOnResponse> isDebugOnAsync(isDebugOn request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300MessageStream")]
        evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtomResponse evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom(evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtomResponse> evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtomAsync(evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIIN200101")]
        evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsResponse evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions(evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsResponse> evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsAsync(evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation retrievePublicCatalog is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="d1_public_catalog")]
        retrievePublicCatalogResponse retrievePublicCatalog(retrievePublicCatalog request);
        
        // CODEGEN: Generating message contract since the operation retrievePublicCatalog is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<retrievePublicCatalogResponse> retrievePublicCatalogAsync(retrievePublicCatalog request);
        
        // CODEGEN: Generating message contract since the operation getProviderQPEnrollments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1ProviderQPEnrollment")]
        getProviderQPEnrollmentsResponse getProviderQPEnrollments(getProviderQPEnrollments request);
        
        // CODEGEN: Generating message contract since the operation getProviderQPEnrollments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getProviderQPEnrollmentsResponse> getProviderQPEnrollmentsAsync(getProviderQPEnrollments request);
        
        // CODEGEN: Generating message contract since the operation getKnowledgeEntryContentByCode is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1KnowledgeContentResp")]
        getKnowledgeEntryContentByCodeResponse getKnowledgeEntryContentByCode(getKnowledgeEntryContentByCode request);
        
        // CODEGEN: Generating message contract since the operation getKnowledgeEntryContentByCode is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getKnowledgeEntryContentByCodeResponse> getKnowledgeEntryContentByCodeAsync(getKnowledgeEntryContentByCode request);
        
        // CODEGEN: Generating message contract since the operation getOrganizationQualityProgramSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="SubscribedMeasureResp")]
        getOrganizationQualityProgramSubscriptionResponse getOrganizationQualityProgramSubscription(getOrganizationQualityProgramSubscription request);
        
        // CODEGEN: Generating message contract since the operation getOrganizationQualityProgramSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getOrganizationQualityProgramSubscriptionResponse> getOrganizationQualityProgramSubscriptionAsync(getOrganizationQualityProgramSubscription request);
        
        // CODEGEN: Generating message contract since the operation evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="BatchEvaluationMeasureListResp")]
        evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtomResponse evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom(evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtomResponse> evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtomAsync(evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIIN200101")]
        evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsResponse evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions(evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsResponse> evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsAsync(evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_batch_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300MessageStream")]
        submitPatient_hl7_v3_cda_r2_batch_mtomResponse submitPatient_hl7_v3_cda_r2_batch_mtom(submitPatient_hl7_v3_cda_r2_batch_mtom request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_batch_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_batch_mtomResponse> submitPatient_hl7_v3_cda_r2_batch_mtomAsync(submitPatient_hl7_v3_cda_r2_batch_mtom request);
        
        // CODEGEN: Generating message contract since the operation suspendOrganizationQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        suspendOrganizationQualityProgramEnrollmentResponse suspendOrganizationQualityProgramEnrollment(suspendOrganizationQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation suspendOrganizationQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<suspendOrganizationQualityProgramEnrollmentResponse> suspendOrganizationQualityProgramEnrollmentAsync(suspendOrganizationQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation updateProviderOrgQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        updateProviderOrgQualityProgramEnrollmentResponse updateProviderOrgQualityProgramEnrollment(updateProviderOrgQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation updateProviderOrgQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<updateProviderOrgQualityProgramEnrollmentResponse> updateProviderOrgQualityProgramEnrollmentAsync(updateProviderOrgQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation terminateEnrollmentToRegistry is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        terminateEnrollmentToRegistryResponse terminateEnrollmentToRegistry(terminateEnrollmentToRegistry request);
        
        // CODEGEN: Generating message contract since the operation terminateEnrollmentToRegistry is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<terminateEnrollmentToRegistryResponse> terminateEnrollmentToRegistryAsync(terminateEnrollmentToRegistry request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300Message")]
        evaluatePatient_hl7_v3_cda_r2_xmlOptionsResponse evaluatePatient_hl7_v3_cda_r2_xmlOptions(evaluatePatient_hl7_v3_cda_r2_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_xmlOptionsResponse> evaluatePatient_hl7_v3_cda_r2_xmlOptionsAsync(evaluatePatient_hl7_v3_cda_r2_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_measureList_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="EvaluateMeasureListResp")]
        evaluatePatient_hl7_v3_cda_r2_measureList_mtomResponse evaluatePatient_hl7_v3_cda_r2_measureList_mtom(evaluatePatient_hl7_v3_cda_r2_measureList_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_measureList_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_measureList_mtomResponse> evaluatePatient_hl7_v3_cda_r2_measureList_mtomAsync(evaluatePatient_hl7_v3_cda_r2_measureList_mtom request);
        
        // CODEGEN: Generating message contract since the operation deleteEnterpriseVariableValue is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        deleteEnterpriseVariableValueResponse deleteEnterpriseVariableValue(deleteEnterpriseVariableValue request);
        
        // CODEGEN: Generating message contract since the operation deleteEnterpriseVariableValue is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<deleteEnterpriseVariableValueResponse> deleteEnterpriseVariableValueAsync(deleteEnterpriseVariableValue request);
        
        // CODEGEN: Generating message contract since the operation reinstateProviderQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        reinstateProviderQualityProgramEnrollmentResponse reinstateProviderQualityProgramEnrollment(reinstateProviderQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation reinstateProviderQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<reinstateProviderQualityProgramEnrollmentResponse> reinstateProviderQualityProgramEnrollmentAsync(reinstateProviderQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation getKnowledgeEntryContentById is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1KnowledgeContentResp")]
        getKnowledgeEntryContentByIdResponse getKnowledgeEntryContentById(getKnowledgeEntryContentById request);
        
        // CODEGEN: Generating message contract since the operation getKnowledgeEntryContentById is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getKnowledgeEntryContentByIdResponse> getKnowledgeEntryContentByIdAsync(getKnowledgeEntryContentById request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_measure_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300MessageStream")]
        evaluatePatient_hl7_v3_cda_r2_measure_mtomResponse evaluatePatient_hl7_v3_cda_r2_measure_mtom(evaluatePatient_hl7_v3_cda_r2_measure_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_measure_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_measure_mtomResponse> evaluatePatient_hl7_v3_cda_r2_measure_mtomAsync(evaluatePatient_hl7_v3_cda_r2_measure_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="BatchEvaluationMeasureListResp")]
        evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptionsResponse evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions(evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptionsResponse> evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptionsAsync(evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation submit_and_Transform_QRDAI_batch_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MRIM_CDA")]
        submit_and_Transform_QRDAI_batch_mtomResponse submit_and_Transform_QRDAI_batch_mtom(submit_and_Transform_QRDAI_batch_mtom request);
        
        // CODEGEN: Generating message contract since the operation submit_and_Transform_QRDAI_batch_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<submit_and_Transform_QRDAI_batch_mtomResponse> submit_and_Transform_QRDAI_batch_mtomAsync(submit_and_Transform_QRDAI_batch_mtom request);
        
        // CODEGEN: Generating message contract since the operation cancelScheduledJobProcessing is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        cancelScheduledJobProcessingResponse cancelScheduledJobProcessing(cancelScheduledJobProcessing request);
        
        // CODEGEN: Generating message contract since the operation cancelScheduledJobProcessing is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<cancelScheduledJobProcessingResponse> cancelScheduledJobProcessingAsync(cancelScheduledJobProcessing request);
        
        // CODEGEN: Generating message contract since the operation getProviderOrgQualityProgramSubscriptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="SubscribedMeasureResp")]
        getProviderOrgQualityProgramSubscriptionsResponse getProviderOrgQualityProgramSubscriptions(getProviderOrgQualityProgramSubscriptions request);
        
        // CODEGEN: Generating message contract since the operation getProviderOrgQualityProgramSubscriptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getProviderOrgQualityProgramSubscriptionsResponse> getProviderOrgQualityProgramSubscriptionsAsync(getProviderOrgQualityProgramSubscriptions request);
        
        // CODEGEN: Generating message contract since the operation resumeEnrollmentToRegistry is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        resumeEnrollmentToRegistryResponse resumeEnrollmentToRegistry(resumeEnrollmentToRegistry request);
        
        // CODEGEN: Generating message contract since the operation resumeEnrollmentToRegistry is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<resumeEnrollmentToRegistryResponse> resumeEnrollmentToRegistryAsync(resumeEnrollmentToRegistry request);
        
        // CODEGEN: Generating message contract since the operation enrollPatientToRegistry is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        enrollPatientToRegistryResponse enrollPatientToRegistry(enrollPatientToRegistry request);
        
        // CODEGEN: Generating message contract since the operation enrollPatientToRegistry is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<enrollPatientToRegistryResponse> enrollPatientToRegistryAsync(enrollPatientToRegistry request);
        
        // CODEGEN: Generating message contract since the operation setProviderOrgQualityProgramSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        setProviderOrgQualityProgramSubscriptionResponse setProviderOrgQualityProgramSubscription(setProviderOrgQualityProgramSubscription request);
        
        // CODEGEN: Generating message contract since the operation setProviderOrgQualityProgramSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<setProviderOrgQualityProgramSubscriptionResponse> setProviderOrgQualityProgramSubscriptionAsync(setProviderOrgQualityProgramSubscription request);
        
        // CODEGEN: Generating message contract since the operation reinstateProviderOrganizationQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        reinstateProviderOrganizationQualityProgramEnrollmentResponse reinstateProviderOrganizationQualityProgramEnrollment(reinstateProviderOrganizationQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation reinstateProviderOrganizationQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<reinstateProviderOrganizationQualityProgramEnrollmentResponse> reinstateProviderOrganizationQualityProgramEnrollmentAsync(reinstateProviderOrganizationQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation getKnowledgeEntryByCode is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1KnowledgeResp")]
        getKnowledgeEntryByCodeResponse getKnowledgeEntryByCode(getKnowledgeEntryByCode request);
        
        // CODEGEN: Generating message contract since the operation getKnowledgeEntryByCode is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getKnowledgeEntryByCodeResponse> getKnowledgeEntryByCodeAsync(getKnowledgeEntryByCode request);
        
        // CODEGEN: Generating message contract since the operation evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="EvaluateMeasureListResp")]
        evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom(evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse> evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomAsync(evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation enrollProvidersOrgInQualityPrograms is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="providerProgramEnrollmentsResponse")]
        enrollProvidersOrgInQualityProgramsResponse enrollProvidersOrgInQualityPrograms(enrollProvidersOrgInQualityPrograms request);
        
        // CODEGEN: Generating message contract since the operation enrollProvidersOrgInQualityPrograms is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<enrollProvidersOrgInQualityProgramsResponse> enrollProvidersOrgInQualityProgramsAsync(enrollProvidersOrgInQualityPrograms request);
        
        // CODEGEN: Generating message contract since the operation submitQRDAI is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MRIM_CDA")]
        submitQRDAIResponse submitQRDAI(submitQRDAI request);
        
        // CODEGEN: Generating message contract since the operation submitQRDAI is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<submitQRDAIResponse> submitQRDAIAsync(submitQRDAI request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300MessageStream")]
        evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtomResponse evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom(evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtomResponse> evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtomAsync(evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300MessageStream")]
        evaluatePatient_hl7_v3_cda_r2_mtomResponse evaluatePatient_hl7_v3_cda_r2_mtom(evaluatePatient_hl7_v3_cda_r2_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_mtomResponse> evaluatePatient_hl7_v3_cda_r2_mtomAsync(evaluatePatient_hl7_v3_cda_r2_mtom request);
        
        // CODEGEN: Generating message contract since the operation setCCDValidation is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        setCCDValidationResponse setCCDValidation(setCCDValidation request);
        
        // CODEGEN: Generating message contract since the operation setCCDValidation is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<setCCDValidationResponse> setCCDValidationAsync(setCCDValidation request);
        
        // CODEGEN: Generating message contract since the operation publishPublicSimpleCatalog is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="d1_ack")]
        publishPublicSimpleCatalogResponse publishPublicSimpleCatalog(publishPublicSimpleCatalog request);
        
        // CODEGEN: Generating message contract since the operation publishPublicSimpleCatalog is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<publishPublicSimpleCatalogResponse> publishPublicSimpleCatalogAsync(publishPublicSimpleCatalog request);
        
        // CODEGEN: Generating message contract since the operation getProviderOrganizationQualityProgramSubscriptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="SubscribedMeasureResp")]
        getProviderOrganizationQualityProgramSubscriptionsResponse getProviderOrganizationQualityProgramSubscriptions(getProviderOrganizationQualityProgramSubscriptions request);
        
        // CODEGEN: Generating message contract since the operation getProviderOrganizationQualityProgramSubscriptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getProviderOrganizationQualityProgramSubscriptionsResponse> getProviderOrganizationQualityProgramSubscriptionsAsync(getProviderOrganizationQualityProgramSubscriptions request);
        
        // CODEGEN: Generating message contract since the operation enrollOrganizationInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        enrollOrganizationInQualityProgramResponse enrollOrganizationInQualityProgram(enrollOrganizationInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation enrollOrganizationInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<enrollOrganizationInQualityProgramResponse> enrollOrganizationInQualityProgramAsync(enrollOrganizationInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation getProviderOrgQualityProgramEnrollments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="EnrolledProgramRespForDup")]
        getProviderOrgQualityProgramEnrollmentsResponse getProviderOrgQualityProgramEnrollments(getProviderOrgQualityProgramEnrollments request);
        
        // CODEGEN: Generating message contract since the operation getProviderOrgQualityProgramEnrollments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getProviderOrgQualityProgramEnrollmentsResponse> getProviderOrgQualityProgramEnrollmentsAsync(getProviderOrgQualityProgramEnrollments request);
        
        // CODEGEN: Generating message contract since the operation setEnterpriseVariableValue is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        setEnterpriseVariableValueResponse setEnterpriseVariableValue(setEnterpriseVariableValue request);
        
        // CODEGEN: Generating message contract since the operation setEnterpriseVariableValue is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<setEnterpriseVariableValueResponse> setEnterpriseVariableValueAsync(setEnterpriseVariableValue request);
        
        // CODEGEN: Generating message contract since the operation publishPublicCatalog is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="d1_ack")]
        publishPublicCatalogResponse publishPublicCatalog(publishPublicCatalog request);
        
        // CODEGEN: Generating message contract since the operation publishPublicCatalog is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<publishPublicCatalogResponse> publishPublicCatalogAsync(publishPublicCatalog request);
        
        // CODEGEN: Generating message contract since the operation pes_ping is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="ping")]
        pes_pingResponse pes_ping(pes_ping request);
        
        // CODEGEN: Generating message contract since the operation pes_ping is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<pes_pingResponse> pes_pingAsync(pes_ping request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300MessageStream")]
        submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom(submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse> submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtomAsync(submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation getLogLevel is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="LogLevel")]
        getLogLevelResponse getLogLevel(getLogLevel request);
        
        // CODEGEN: Generating message contract since the operation getLogLevel is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getLogLevelResponse> getLogLevelAsync(getLogLevel request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_batch is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIIN200101")]
        evaluatePatient_hl7_v3_cda_r2_batchResponse evaluatePatient_hl7_v3_cda_r2_batch(evaluatePatient_hl7_v3_cda_r2_batch request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_batch is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_batchResponse> evaluatePatient_hl7_v3_cda_r2_batchAsync(evaluatePatient_hl7_v3_cda_r2_batch request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300MessageStream")]
        submitPatient_hl7_v3_cda_r2_xmlOptions_mtomResponse submitPatient_hl7_v3_cda_r2_xmlOptions_mtom(submitPatient_hl7_v3_cda_r2_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_xmlOptions_mtomResponse> submitPatient_hl7_v3_cda_r2_xmlOptions_mtomAsync(submitPatient_hl7_v3_cda_r2_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_batch_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        evaluatePatient_hl7_v3_cda_r2_batch_mtomResponse evaluatePatient_hl7_v3_cda_r2_batch_mtom(evaluatePatient_hl7_v3_cda_r2_batch_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_batch_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_batch_mtomResponse> evaluatePatient_hl7_v3_cda_r2_batch_mtomAsync(evaluatePatient_hl7_v3_cda_r2_batch_mtom request);
        
        // CODEGEN: Generating message contract since the operation getOrganizationQualityProgramEnrollments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="EnrolledProgramResp")]
        getOrganizationQualityProgramEnrollmentsResponse getOrganizationQualityProgramEnrollments(getOrganizationQualityProgramEnrollments request);
        
        // CODEGEN: Generating message contract since the operation getOrganizationQualityProgramEnrollments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getOrganizationQualityProgramEnrollmentsResponse> getOrganizationQualityProgramEnrollmentsAsync(getOrganizationQualityProgramEnrollments request);
        
        // CODEGEN: Generating message contract since the operation evaluateEnterprisePatient_hl7_v3_cda_r2_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300MessageStream")]
        evaluateEnterprisePatient_hl7_v3_cda_r2_mtomResponse evaluateEnterprisePatient_hl7_v3_cda_r2_mtom(evaluateEnterprisePatient_hl7_v3_cda_r2_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluateEnterprisePatient_hl7_v3_cda_r2_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluateEnterprisePatient_hl7_v3_cda_r2_mtomResponse> evaluateEnterprisePatient_hl7_v3_cda_r2_mtomAsync(evaluateEnterprisePatient_hl7_v3_cda_r2_mtom request);
        
        // CODEGEN: Generating message contract since the operation checkPatientEligibility is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        checkPatientEligibilityResponse checkPatientEligibility(checkPatientEligibility request);
        
        // CODEGEN: Generating message contract since the operation checkPatientEligibility is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<checkPatientEligibilityResponse> checkPatientEligibilityAsync(checkPatientEligibility request);
        
        // CODEGEN: Generating message contract since the operation enrollProvidersInQualityPrograms is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="providerProgramEnrollmentsResponse")]
        enrollProvidersInQualityProgramsResponse enrollProvidersInQualityPrograms(enrollProvidersInQualityPrograms request);
        
        // CODEGEN: Generating message contract since the operation enrollProvidersInQualityPrograms is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<enrollProvidersInQualityProgramsResponse> enrollProvidersInQualityProgramsAsync(enrollProvidersInQualityPrograms request);
        
        // CODEGEN: Generating message contract since the operation updateScheduledJobProcessing is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        updateScheduledJobProcessingResponse updateScheduledJobProcessing(updateScheduledJobProcessing request);
        
        // CODEGEN: Generating message contract since the operation updateScheduledJobProcessing is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<updateScheduledJobProcessingResponse> updateScheduledJobProcessingAsync(updateScheduledJobProcessing request);
        
        // CODEGEN: Generating message contract since the operation evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="BatchEvaluationMeasureListResp")]
        evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtomResponse evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom(evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtomResponse> evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtomAsync(evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation setLogLevel is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        setLogLevelResponse setLogLevel(setLogLevel request);
        
        // CODEGEN: Generating message contract since the operation setLogLevel is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<setLogLevelResponse> setLogLevelAsync(setLogLevel request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatientForCatalogList_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300MessageStream")]
        evaluatePatientForCatalogList_xmlOptions_mtomResponse evaluatePatientForCatalogList_xmlOptions_mtom(evaluatePatientForCatalogList_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatientForCatalogList_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatientForCatalogList_xmlOptions_mtomResponse> evaluatePatientForCatalogList_xmlOptions_mtomAsync(evaluatePatientForCatalogList_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation suspendProviderOrganizationQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        suspendProviderOrganizationQualityProgramEnrollmentResponse suspendProviderOrganizationQualityProgramEnrollment(suspendProviderOrganizationQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation suspendProviderOrganizationQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<suspendProviderOrganizationQualityProgramEnrollmentResponse> suspendProviderOrganizationQualityProgramEnrollmentAsync(suspendProviderOrganizationQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation setProviderQualityProgramSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        setProviderQualityProgramSubscriptionResponse setProviderQualityProgramSubscription(setProviderQualityProgramSubscription request);
        
        // CODEGEN: Generating message contract since the operation setProviderQualityProgramSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<setProviderQualityProgramSubscriptionResponse> setProviderQualityProgramSubscriptionAsync(setProviderQualityProgramSubscription request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom(evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse> evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtomAsync(evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300MessageStream")]
        evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomResponse evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom(evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomResponse> evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomAsync(evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation getProviderOrganizationQualityProgramEnrollments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="EnrolledProgramRespForDup")]
        getProviderOrganizationQualityProgramEnrollmentsResponse getProviderOrganizationQualityProgramEnrollments(getProviderOrganizationQualityProgramEnrollments request);
        
        // CODEGEN: Generating message contract since the operation getProviderOrganizationQualityProgramEnrollments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getProviderOrganizationQualityProgramEnrollmentsResponse> getProviderOrganizationQualityProgramEnrollmentsAsync(getProviderOrganizationQualityProgramEnrollments request);
        
        // CODEGEN: Generating message contract since the operation isProviderEnrolledInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="IsProviderEnrolledResp")]
        isProviderEnrolledInQualityProgramResponse isProviderEnrolledInQualityProgram(isProviderEnrolledInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation isProviderEnrolledInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<isProviderEnrolledInQualityProgramResponse> isProviderEnrolledInQualityProgramAsync(isProviderEnrolledInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation getVariablesForEnterprise is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="VariablesForEnterpriseResp")]
        getVariablesForEnterpriseResponse getVariablesForEnterprise(getVariablesForEnterprise request);
        
        // CODEGEN: Generating message contract since the operation getVariablesForEnterprise is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getVariablesForEnterpriseResponse> getVariablesForEnterpriseAsync(getVariablesForEnterprise request);
        
        // CODEGEN: Generating message contract since the operation getJobScheduleDetails is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="JobScheduleDetailsResp")]
        getJobScheduleDetailsResponse getJobScheduleDetails(getJobScheduleDetails request);
        
        // CODEGEN: Generating message contract since the operation getJobScheduleDetails is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getJobScheduleDetailsResponse> getJobScheduleDetailsAsync(getJobScheduleDetails request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300Message")]
        evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsResponse evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions(evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsResponse> evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsAsync(evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="EvaluateMeasureListResp")]
        evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom(evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse> evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomAsync(evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation checkPatientEligibility_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="return")]
        checkPatientEligibility_mtomResponse checkPatientEligibility_mtom(checkPatientEligibility_mtom request);
        
        // CODEGEN: Generating message contract since the operation checkPatientEligibility_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<checkPatientEligibility_mtomResponse> checkPatientEligibility_mtomAsync(checkPatientEligibility_mtom request);
        
        // CODEGEN: Generating message contract since the operation reScheduleJobProcessing is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        reScheduleJobProcessingResponse reScheduleJobProcessing(reScheduleJobProcessing request);
        
        // CODEGEN: Generating message contract since the operation reScheduleJobProcessing is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<reScheduleJobProcessingResponse> reScheduleJobProcessingAsync(reScheduleJobProcessing request);
        
        // CODEGEN: Generating message contract since the operation setProviderOrganizationQualityProgramSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        setProviderOrganizationQualityProgramSubscriptionResponse setProviderOrganizationQualityProgramSubscription(setProviderOrganizationQualityProgramSubscription request);
        
        // CODEGEN: Generating message contract since the operation setProviderOrganizationQualityProgramSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<setProviderOrganizationQualityProgramSubscriptionResponse> setProviderOrganizationQualityProgramSubscriptionAsync(setProviderOrganizationQualityProgramSubscription request);
        
        // CODEGEN: Generating message contract since the operation getQualityPrograms is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1QualityProgram")]
        getQualityProgramsResponse getQualityPrograms(getQualityPrograms request);
        
        // CODEGEN: Generating message contract since the operation getQualityPrograms is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getQualityProgramsResponse> getQualityProgramsAsync(getQualityPrograms request);
        
        // CODEGEN: Generating message contract since the operation suspendProviderQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        suspendProviderQualityProgramEnrollmentResponse suspendProviderQualityProgramEnrollment(suspendProviderQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation suspendProviderQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<suspendProviderQualityProgramEnrollmentResponse> suspendProviderQualityProgramEnrollmentAsync(suspendProviderQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation getKnowledgeEntryById is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1KnowledgeResp")]
        getKnowledgeEntryByIdResponse getKnowledgeEntryById(getKnowledgeEntryById request);
        
        // CODEGEN: Generating message contract since the operation getKnowledgeEntryById is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getKnowledgeEntryByIdResponse> getKnowledgeEntryByIdAsync(getKnowledgeEntryById request);
        
        // CODEGEN: Generating message contract since the operation setProviderReportAnchorVariablesValues is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        setProviderReportAnchorVariablesValuesResponse setProviderReportAnchorVariablesValues(setProviderReportAnchorVariablesValues request);
        
        // CODEGEN: Generating message contract since the operation setProviderReportAnchorVariablesValues is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<setProviderReportAnchorVariablesValuesResponse> setProviderReportAnchorVariablesValuesAsync(setProviderReportAnchorVariablesValues request);
        
        // CODEGEN: Generating message contract since the operation checkPatientEligibilityForCM_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="return")]
        checkPatientEligibilityForCM_mtomResponse checkPatientEligibilityForCM_mtom(checkPatientEligibilityForCM_mtom request);
        
        // CODEGEN: Generating message contract since the operation checkPatientEligibilityForCM_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<checkPatientEligibilityForCM_mtomResponse> checkPatientEligibilityForCM_mtomAsync(checkPatientEligibilityForCM_mtom request);
        
        // CODEGEN: Generating message contract since the operation getKnowledgeEntryList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1KnowledgeResp")]
        getKnowledgeEntryListResponse getKnowledgeEntryList(getKnowledgeEntryList request);
        
        // CODEGEN: Generating message contract since the operation getKnowledgeEntryList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getKnowledgeEntryListResponse> getKnowledgeEntryListAsync(getKnowledgeEntryList request);
        
        // CODEGEN: Generating message contract since the operation isCCDValidationOn is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="isCCDValidationOn")]
        isCCDValidationOnResponse isCCDValidationOn(isCCDValidationOn request);
        
        // CODEGEN: Generating message contract since the operation isCCDValidationOn is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<isCCDValidationOnResponse> isCCDValidationOnAsync(isCCDValidationOn request);
        
        // CODEGEN: Generating message contract since the operation isProviderOrganizationEnrolledInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="IsProviderEnrolledResp")]
        isProviderOrganizationEnrolledInQualityProgramResponse isProviderOrganizationEnrolledInQualityProgram(isProviderOrganizationEnrolledInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation isProviderOrganizationEnrolledInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<isProviderOrganizationEnrolledInQualityProgramResponse> isProviderOrganizationEnrolledInQualityProgramAsync(isProviderOrganizationEnrolledInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation pesVersionDetails is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="versionInfo")]
        pesVersionDetailsResponse pesVersionDetails(pesVersionDetails request);
        
        // CODEGEN: Generating message contract since the operation pesVersionDetails is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<pesVersionDetailsResponse> pesVersionDetailsAsync(pesVersionDetails request);
        
        // CODEGEN: Generating message contract since the operation reinstateProviderOrgQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        reinstateProviderOrgQualityProgramEnrollmentResponse reinstateProviderOrgQualityProgramEnrollment(reinstateProviderOrgQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation reinstateProviderOrgQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<reinstateProviderOrgQualityProgramEnrollmentResponse> reinstateProviderOrgQualityProgramEnrollmentAsync(reinstateProviderOrgQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation submit_and_Transform_QRDAItoCCDA_batch_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="BatchQRDA1Resp")]
        submit_and_Transform_QRDAItoCCDA_batch_mtomResponse submit_and_Transform_QRDAItoCCDA_batch_mtom(submit_and_Transform_QRDAItoCCDA_batch_mtom request);
        
        // CODEGEN: Generating message contract since the operation submit_and_Transform_QRDAItoCCDA_batch_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<submit_and_Transform_QRDAItoCCDA_batch_mtomResponse> submit_and_Transform_QRDAItoCCDA_batch_mtomAsync(submit_and_Transform_QRDAItoCCDA_batch_mtom request);
        
        // CODEGEN: Generating message contract since the operation checkPatientEligibilityForCM is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        checkPatientEligibilityForCMResponse checkPatientEligibilityForCM(checkPatientEligibilityForCM request);
        
        // CODEGEN: Generating message contract since the operation checkPatientEligibilityForCM is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<checkPatientEligibilityForCMResponse> checkPatientEligibilityForCMAsync(checkPatientEligibilityForCM request);
        
        // CODEGEN: Generating message contract since the operation setProviderProgramReportAnchorVariablesValues is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        setProviderProgramReportAnchorVariablesValuesResponse setProviderProgramReportAnchorVariablesValues(setProviderProgramReportAnchorVariablesValues request);
        
        // CODEGEN: Generating message contract since the operation setProviderProgramReportAnchorVariablesValues is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<setProviderProgramReportAnchorVariablesValuesResponse> setProviderProgramReportAnchorVariablesValuesAsync(setProviderProgramReportAnchorVariablesValues request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_batch_measureList_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="BatchEvaluationMeasureListResp")]
        evaluatePatient_batch_measureList_xmlOptions_mtomResponse evaluatePatient_batch_measureList_xmlOptions_mtom(evaluatePatient_batch_measureList_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation evaluatePatient_batch_measureList_xmlOptions_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<evaluatePatient_batch_measureList_xmlOptions_mtomResponse> evaluatePatient_batch_measureList_xmlOptions_mtomAsync(evaluatePatient_batch_measureList_xmlOptions_mtom request);
        
        // CODEGEN: Generating message contract since the operation setDebug is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        setDebugResponse setDebug(setDebug request);
        
        // CODEGEN: Generating message contract since the operation setDebug is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<setDebugResponse> setDebugAsync(setDebug request);
        
        // CODEGEN: Generating message contract since the operation getEnterpriseVariableValues is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="VariablesForEnterpriseResp")]
        getEnterpriseVariableValuesResponse getEnterpriseVariableValues(getEnterpriseVariableValues request);
        
        // CODEGEN: Generating message contract since the operation getEnterpriseVariableValues is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getEnterpriseVariableValuesResponse> getEnterpriseVariableValuesAsync(getEnterpriseVariableValues request);
        
        // CODEGEN: Generating message contract since the operation suspendEnrollmentToRegistry is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        suspendEnrollmentToRegistryResponse suspendEnrollmentToRegistry(suspendEnrollmentToRegistry request);
        
        // CODEGEN: Generating message contract since the operation suspendEnrollmentToRegistry is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<suspendEnrollmentToRegistryResponse> suspendEnrollmentToRegistryAsync(suspendEnrollmentToRegistry request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_batch is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIIN200101")]
        submitPatient_hl7_v3_cda_r2_batchResponse submitPatient_hl7_v3_cda_r2_batch(submitPatient_hl7_v3_cda_r2_batch request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_batch is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_batchResponse> submitPatient_hl7_v3_cda_r2_batchAsync(submitPatient_hl7_v3_cda_r2_batch request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300MessageStream")]
        submitPatient_hl7_v3_cda_r2_mtomResponse submitPatient_hl7_v3_cda_r2_mtom(submitPatient_hl7_v3_cda_r2_mtom request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_mtom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_mtomResponse> submitPatient_hl7_v3_cda_r2_mtomAsync(submitPatient_hl7_v3_cda_r2_mtom request);
        
        // CODEGEN: Generating message contract since the operation scheduleJobProcessing is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="ScheduleJobProcessingResp")]
        scheduleJobProcessingResponse scheduleJobProcessing(scheduleJobProcessing request);
        
        // CODEGEN: Generating message contract since the operation scheduleJobProcessing is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<scheduleJobProcessingResponse> scheduleJobProcessingAsync(scheduleJobProcessing request);
        
        // CODEGEN: Generating message contract since the operation isProviderOrgEnrolledInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="IsProviderEnrolledResp")]
        isProviderOrgEnrolledInQualityProgramResponse isProviderOrgEnrolledInQualityProgram(isProviderOrgEnrolledInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation isProviderOrgEnrolledInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<isProviderOrgEnrolledInQualityProgramResponse> isProviderOrgEnrolledInQualityProgramAsync(isProviderOrgEnrolledInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation getProviderQualityProgramSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="SubscribedMeasureResp")]
        getProviderQualityProgramSubscriptionResponse getProviderQualityProgramSubscription(getProviderQualityProgramSubscription request);
        
        // CODEGEN: Generating message contract since the operation getProviderQualityProgramSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getProviderQualityProgramSubscriptionResponse> getProviderQualityProgramSubscriptionAsync(getProviderQualityProgramSubscription request);
        
        // CODEGEN: Generating message contract since the operation reinstateOrganizationQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        reinstateOrganizationQualityProgramEnrollmentResponse reinstateOrganizationQualityProgramEnrollment(reinstateOrganizationQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation reinstateOrganizationQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<reinstateOrganizationQualityProgramEnrollmentResponse> reinstateOrganizationQualityProgramEnrollmentAsync(reinstateOrganizationQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation reactivateEnrollmentToRegistry is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        reactivateEnrollmentToRegistryResponse reactivateEnrollmentToRegistry(reactivateEnrollmentToRegistry request);
        
        // CODEGEN: Generating message contract since the operation reactivateEnrollmentToRegistry is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<reactivateEnrollmentToRegistryResponse> reactivateEnrollmentToRegistryAsync(reactivateEnrollmentToRegistry request);
        
        // CODEGEN: Generating message contract since the operation enrollProviderOrgInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        enrollProviderOrgInQualityProgramResponse enrollProviderOrgInQualityProgram(enrollProviderOrgInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation enrollProviderOrgInQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<enrollProviderOrgInQualityProgramResponse> enrollProviderOrgInQualityProgramAsync(enrollProviderOrgInQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation getQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1QualityProgram")]
        getQualityProgramResponse getQualityProgram(getQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation getQualityProgram is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getQualityProgramResponse> getQualityProgramAsync(getQualityProgram request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="MCCIMT002300Message")]
        submitPatient_hl7_v3_cda_r2_xmlOptionsResponse submitPatient_hl7_v3_cda_r2_xmlOptions(submitPatient_hl7_v3_cda_r2_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation submitPatient_hl7_v3_cda_r2_xmlOptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_xmlOptionsResponse> submitPatient_hl7_v3_cda_r2_xmlOptionsAsync(submitPatient_hl7_v3_cda_r2_xmlOptions request);
        
        // CODEGEN: Generating message contract since the operation setOrganizationQualityProgramSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        setOrganizationQualityProgramSubscriptionResponse setOrganizationQualityProgramSubscription(setOrganizationQualityProgramSubscription request);
        
        // CODEGEN: Generating message contract since the operation setOrganizationQualityProgramSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<setOrganizationQualityProgramSubscriptionResponse> setOrganizationQualityProgramSubscriptionAsync(setOrganizationQualityProgramSubscription request);
        
        // CODEGEN: Generating message contract since the operation getProviderQualityProgramEnrollments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="EnrolledProgramResp")]
        getProviderQualityProgramEnrollmentsResponse getProviderQualityProgramEnrollments(getProviderQualityProgramEnrollments request);
        
        // CODEGEN: Generating message contract since the operation getProviderQualityProgramEnrollments is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<getProviderQualityProgramEnrollmentsResponse> getProviderQualityProgramEnrollmentsAsync(getProviderQualityProgramEnrollments request);
        
        // CODEGEN: Generating message contract since the operation updateProviderQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200101Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(MCCI_MT200100Batch))]
        [System.ServiceModel.ServiceKnownType(typeof(BIN))]
        [System.ServiceModel.ServiceKnownType(typeof(RCMR_IN000002UV01MCCI_MT000100UV01Message))]
        [return: System.ServiceModel.MessageParameter(Name="D1Ack")]
        updateProviderQualityProgramEnrollmentResponse updateProviderQualityProgramEnrollment(updateProviderQualityProgramEnrollment request);
        
        // CODEGEN: Generating message contract since the operation updateProviderQualityProgramEnrollment is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<updateProviderQualityProgramEnrollmentResponse> updateProviderQualityProgramEnrollmentAsync(updateProviderQualityProgramEnrollment request);
    }
}
