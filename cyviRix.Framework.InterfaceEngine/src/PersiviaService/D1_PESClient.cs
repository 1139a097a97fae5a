namespace cyviRix.Framework.InterfaceEngine.PersiviaService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class D1_PESClient : System.ServiceModel.ClientBase<D1_PES>, D1_PES {
        
        public D1_PESClient() {
        }
        
        public D1_PESClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public D1_PESClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public D1_PESClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public D1_PESClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        evaluatePatient_hl7_v3_cda_r2Response D1_PES.evaluatePatient_hl7_v3_cda_r2(evaluatePatient_hl7_v3_cda_r2 request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2(request);
        }
        
        public MCCI_MT002300Message evaluatePatient_hl7_v3_cda_r2(string catalogCode, RCMR_IN000002UV01 RCMR_IN000002UV01) {
            evaluatePatient_hl7_v3_cda_r2 inValue = new evaluatePatient_hl7_v3_cda_r2();
            inValue.catalogCode = catalogCode;
            inValue.RCMR_IN000002UV01 = RCMR_IN000002UV01;
            evaluatePatient_hl7_v3_cda_r2Response retVal = ((D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2(inValue);
            return retVal.MCCIMT002300Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2Response> D1_PES.evaluatePatient_hl7_v3_cda_r2Async(evaluatePatient_hl7_v3_cda_r2 request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2Async(request);
        }
        
        public System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2Response> evaluatePatient_hl7_v3_cda_r2Async(string catalogCode, RCMR_IN000002UV01 RCMR_IN000002UV01) {
            evaluatePatient_hl7_v3_cda_r2 inValue = new evaluatePatient_hl7_v3_cda_r2();
            inValue.catalogCode = catalogCode;
            inValue.RCMR_IN000002UV01 = RCMR_IN000002UV01;
            return ((D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        suspendProviderOrgQualityProgramEnrollmentResponse D1_PES.suspendProviderOrgQualityProgramEnrollment(suspendProviderOrgQualityProgramEnrollment request) {
            return base.Channel.suspendProviderOrgQualityProgramEnrollment(request);
        }
        
        public d1_ack suspendProviderOrgQualityProgramEnrollment(string providerId, string organizationId, string programCode) {
            suspendProviderOrgQualityProgramEnrollment inValue = new suspendProviderOrgQualityProgramEnrollment();
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            suspendProviderOrgQualityProgramEnrollmentResponse retVal = ((D1_PES)(this)).suspendProviderOrgQualityProgramEnrollment(inValue);
            return retVal.D1Ack;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<suspendProviderOrgQualityProgramEnrollmentResponse> D1_PES.suspendProviderOrgQualityProgramEnrollmentAsync(suspendProviderOrgQualityProgramEnrollment request) {
            return base.Channel.suspendProviderOrgQualityProgramEnrollmentAsync(request);
        }
        
        public System.Threading.Tasks.Task<suspendProviderOrgQualityProgramEnrollmentResponse> suspendProviderOrgQualityProgramEnrollmentAsync(string providerId, string organizationId, string programCode) {
            suspendProviderOrgQualityProgramEnrollment inValue = new suspendProviderOrgQualityProgramEnrollment();
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            return ((D1_PES)(this)).suspendProviderOrgQualityProgramEnrollmentAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        enrollProviderInQualityProgramResponse D1_PES.enrollProviderInQualityProgram(enrollProviderInQualityProgram request) {
            return base.Channel.enrollProviderInQualityProgram(request);
        }
        
        public d1_ack enrollProviderInQualityProgram(ProviderEnrollment providerEnrollment, string programCode) {
            enrollProviderInQualityProgram inValue = new enrollProviderInQualityProgram();
            inValue.providerEnrollment = providerEnrollment;
            inValue.programCode = programCode;
            enrollProviderInQualityProgramResponse retVal = ((D1_PES)(this)).enrollProviderInQualityProgram(inValue);
            return retVal.D1Ack;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<enrollProviderInQualityProgramResponse> D1_PES.enrollProviderInQualityProgramAsync(enrollProviderInQualityProgram request) {
            return base.Channel.enrollProviderInQualityProgramAsync(request);
        }
        
        public System.Threading.Tasks.Task<enrollProviderInQualityProgramResponse> enrollProviderInQualityProgramAsync(ProviderEnrollment providerEnrollment, string programCode) {
            enrollProviderInQualityProgram inValue = new enrollProviderInQualityProgram();
            inValue.providerEnrollment = providerEnrollment;
            inValue.programCode = programCode;
            return ((D1_PES)(this)).enrollProviderInQualityProgramAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateOrganizationQualityProgramEnrollmentResponse D1_PES.updateOrganizationQualityProgramEnrollment(updateOrganizationQualityProgramEnrollment request) {
            return base.Channel.updateOrganizationQualityProgramEnrollment(request);
        }
        
        public d1_ack updateOrganizationQualityProgramEnrollment(OrganizationEnrollment organizationEnrollment, string programCode) {
            updateOrganizationQualityProgramEnrollment inValue = new updateOrganizationQualityProgramEnrollment();
            inValue.organizationEnrollment = organizationEnrollment;
            inValue.programCode = programCode;
            updateOrganizationQualityProgramEnrollmentResponse retVal = ((D1_PES)(this)).updateOrganizationQualityProgramEnrollment(inValue);
            return retVal.D1Ack;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<updateOrganizationQualityProgramEnrollmentResponse> D1_PES.updateOrganizationQualityProgramEnrollmentAsync(updateOrganizationQualityProgramEnrollment request) {
            return base.Channel.updateOrganizationQualityProgramEnrollmentAsync(request);
        }
        
        public System.Threading.Tasks.Task<updateOrganizationQualityProgramEnrollmentResponse> updateOrganizationQualityProgramEnrollmentAsync(OrganizationEnrollment organizationEnrollment, string programCode) {
            updateOrganizationQualityProgramEnrollment inValue = new updateOrganizationQualityProgramEnrollment();
            inValue.organizationEnrollment = organizationEnrollment;
            inValue.programCode = programCode;
            return ((D1_PES)(this)).updateOrganizationQualityProgramEnrollmentAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        submitPatient_hl7_v3_cda_r2Response D1_PES.submitPatient_hl7_v3_cda_r2(submitPatient_hl7_v3_cda_r2 request) {
            return base.Channel.submitPatient_hl7_v3_cda_r2(request);
        }
        
        public MCCI_MT002300Message submitPatient_hl7_v3_cda_r2(submitPatient_hl7_v3_cda_r2RCMRIN000002UV01 RCMRIN000002UV01) {
            submitPatient_hl7_v3_cda_r2 inValue = new submitPatient_hl7_v3_cda_r2();
            inValue.RCMRIN000002UV01 = RCMRIN000002UV01;
            submitPatient_hl7_v3_cda_r2Response retVal = ((D1_PES)(this)).submitPatient_hl7_v3_cda_r2(inValue);
            return retVal.MCCIMT002300Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2Response> D1_PES.submitPatient_hl7_v3_cda_r2Async(submitPatient_hl7_v3_cda_r2 request) {
            return base.Channel.submitPatient_hl7_v3_cda_r2Async(request);
        }
        
        public System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2Response> submitPatient_hl7_v3_cda_r2Async(submitPatient_hl7_v3_cda_r2RCMRIN000002UV01 RCMRIN000002UV01) {
            submitPatient_hl7_v3_cda_r2 inValue = new submitPatient_hl7_v3_cda_r2();
            inValue.RCMRIN000002UV01 = RCMRIN000002UV01;
            return ((D1_PES)(this)).submitPatient_hl7_v3_cda_r2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        submitPatient_hl7_v3_cda_r2_batch_xmlOptionsResponse D1_PES.submitPatient_hl7_v3_cda_r2_batch_xmlOptions(submitPatient_hl7_v3_cda_r2_batch_xmlOptions request) {
            return base.Channel.submitPatient_hl7_v3_cda_r2_batch_xmlOptions(request);
        }
        
        public submitPatient_hl7_v3_cda_r2_batch_xmlOptionsResponseMCCIIN200101 submitPatient_hl7_v3_cda_r2_batch_xmlOptions(submitPatient_hl7_v3_cda_r2_batch_xmlOptionsMCCIIN200100 MCCIIN200100, XMLOptions XMLOptions) {
            submitPatient_hl7_v3_cda_r2_batch_xmlOptions inValue = new submitPatient_hl7_v3_cda_r2_batch_xmlOptions();
            inValue.MCCIIN200100 = MCCIIN200100;
            inValue.XMLOptions = XMLOptions;
            submitPatient_hl7_v3_cda_r2_batch_xmlOptionsResponse retVal = ((D1_PES)(this)).submitPatient_hl7_v3_cda_r2_batch_xmlOptions(inValue);
            return retVal.MCCIIN200101;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_batch_xmlOptionsResponse> D1_PES.submitPatient_hl7_v3_cda_r2_batch_xmlOptionsAsync(submitPatient_hl7_v3_cda_r2_batch_xmlOptions request) {
            return base.Channel.submitPatient_hl7_v3_cda_r2_batch_xmlOptionsAsync(request);
        }
        
        public System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_batch_xmlOptionsResponse> submitPatient_hl7_v3_cda_r2_batch_xmlOptionsAsync(submitPatient_hl7_v3_cda_r2_batch_xmlOptionsMCCIIN200100 MCCIIN200100, XMLOptions XMLOptions) {
            submitPatient_hl7_v3_cda_r2_batch_xmlOptions inValue = new submitPatient_hl7_v3_cda_r2_batch_xmlOptions();
            inValue.MCCIIN200100 = MCCIIN200100;
            inValue.XMLOptions = XMLOptions;
            return ((D1_PES)(this)).submitPatient_hl7_v3_cda_r2_batch_xmlOptionsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removePatientResponse D1_PES.removePatient(removePatient request) {
            return base.Channel.removePatient(request);
        }
        
        public d1_ack removePatient(RemovePatientReq removePatientReq) {
            removePatient inValue = new removePatient();
            inValue.removePatientReq = removePatientReq;
            removePatientResponse retVal = ((D1_PES)(this)).removePatient(inValue);
            return retVal.D1Ack;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removePatientResponse> D1_PES.removePatientAsync(removePatient request) {
            return base.Channel.removePatientAsync(request);
        }
        
        public System.Threading.Tasks.Task<removePatientResponse> removePatientAsync(RemovePatientReq removePatientReq) {
            removePatient inValue = new removePatient();
            inValue.removePatientReq = removePatientReq;
            return ((D1_PES)(this)).removePatientAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        evaluateQRDAI_Batch_MeasureList_xmlOptions_mtomResponse D1_PES.evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom(evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom request) {
            return base.Channel.evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom(request);
        }
        
        public BatchEvaluationMeasureListResp evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom(byte[] QRDAI_CDA, XMLOptions XMLOptions, string comma_separated_measures_codes) {
            evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom inValue = new evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom();
            inValue.QRDAI_CDA = QRDAI_CDA;
            inValue.XMLOptions = XMLOptions;
            inValue.comma_separated_measures_codes = comma_separated_measures_codes;
            evaluateQRDAI_Batch_MeasureList_xmlOptions_mtomResponse retVal = ((D1_PES)(this)).evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom(inValue);
            return retVal.BatchEvaluationMeasureListResp;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<evaluateQRDAI_Batch_MeasureList_xmlOptions_mtomResponse> D1_PES.evaluateQRDAI_Batch_MeasureList_xmlOptions_mtomAsync(evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom request) {
            return base.Channel.evaluateQRDAI_Batch_MeasureList_xmlOptions_mtomAsync(request);
        }
        
        public System.Threading.Tasks.Task<evaluateQRDAI_Batch_MeasureList_xmlOptions_mtomResponse> evaluateQRDAI_Batch_MeasureList_xmlOptions_mtomAsync(byte[] QRDAI_CDA, XMLOptions XMLOptions, string comma_separated_measures_codes) {
            evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom inValue = new evaluateQRDAI_Batch_MeasureList_xmlOptions_mtom();
            inValue.QRDAI_CDA = QRDAI_CDA;
            inValue.XMLOptions = XMLOptions;
            inValue.comma_separated_measures_codes = comma_separated_measures_codes;
            return ((D1_PES)(this)).evaluateQRDAI_Batch_MeasureList_xmlOptions_mtomAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isOrganizationEnrolledInQualityProgramResponse D1_PES.isOrganizationEnrolledInQualityProgram(isOrganizationEnrolledInQualityProgram request) {
            return base.Channel.isOrganizationEnrolledInQualityProgram(request);
        }
        
        public IsOrganizationEnrolledResp isOrganizationEnrolledInQualityProgram(string organizationId, string programCode) {
            isOrganizationEnrolledInQualityProgram inValue = new isOrganizationEnrolledInQualityProgram();
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            isOrganizationEnrolledInQualityProgramResponse retVal = ((D1_PES)(this)).isOrganizationEnrolledInQualityProgram(inValue);
            return retVal.IsOrganizationEnrolledResp;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<isOrganizationEnrolledInQualityProgramResponse> D1_PES.isOrganizationEnrolledInQualityProgramAsync(isOrganizationEnrolledInQualityProgram request) {
            return base.Channel.isOrganizationEnrolledInQualityProgramAsync(request);
        }
        
        public System.Threading.Tasks.Task<isOrganizationEnrolledInQualityProgramResponse> isOrganizationEnrolledInQualityProgramAsync(string organizationId, string programCode) {
            isOrganizationEnrolledInQualityProgram inValue = new isOrganizationEnrolledInQualityProgram();
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            return ((D1_PES)(this)).isOrganizationEnrolledInQualityProgramAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cancelEnrollmentToRegistryResponse D1_PES.cancelEnrollmentToRegistry(cancelEnrollmentToRegistry request) {
            return base.Channel.cancelEnrollmentToRegistry(request);
        }
        
        public d1_ack cancelEnrollmentToRegistry(string patientId, string registryId, string enterpriseId) {
            cancelEnrollmentToRegistry inValue = new cancelEnrollmentToRegistry();
            inValue.patientId = patientId;
            inValue.registryId = registryId;
            inValue.enterpriseId = enterpriseId;
            cancelEnrollmentToRegistryResponse retVal = ((D1_PES)(this)).cancelEnrollmentToRegistry(inValue);
            return retVal.D1Ack;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cancelEnrollmentToRegistryResponse> D1_PES.cancelEnrollmentToRegistryAsync(cancelEnrollmentToRegistry request) {
            return base.Channel.cancelEnrollmentToRegistryAsync(request);
        }
        
        public System.Threading.Tasks.Task<cancelEnrollmentToRegistryResponse> cancelEnrollmentToRegistryAsync(string patientId, string registryId, string enterpriseId) {
            cancelEnrollmentToRegistry inValue = new cancelEnrollmentToRegistry();
            inValue.patientId = patientId;
            inValue.registryId = registryId;
            inValue.enterpriseId = enterpriseId;
            return ((D1_PES)(this)).cancelEnrollmentToRegistryAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        evaluateEnterprisePatient_hl7_v3_cda_r2Response D1_PES.evaluateEnterprisePatient_hl7_v3_cda_r2(evaluateEnterprisePatient_hl7_v3_cda_r2 request) {
            return base.Channel.evaluateEnterprisePatient_hl7_v3_cda_r2(request);
        }
        
        public MCCI_MT002300Message evaluateEnterprisePatient_hl7_v3_cda_r2(string enterpriseId, string catalogCode, RCMR_IN000002UV01 RCMR_IN000002UV01) {
            evaluateEnterprisePatient_hl7_v3_cda_r2 inValue = new evaluateEnterprisePatient_hl7_v3_cda_r2();
            inValue.enterpriseId = enterpriseId;
            inValue.catalogCode = catalogCode;
            inValue.RCMR_IN000002UV01 = RCMR_IN000002UV01;
            evaluateEnterprisePatient_hl7_v3_cda_r2Response retVal = ((D1_PES)(this)).evaluateEnterprisePatient_hl7_v3_cda_r2(inValue);
            return retVal.MCCIMT002300Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<evaluateEnterprisePatient_hl7_v3_cda_r2Response> D1_PES.evaluateEnterprisePatient_hl7_v3_cda_r2Async(evaluateEnterprisePatient_hl7_v3_cda_r2 request) {
            return base.Channel.evaluateEnterprisePatient_hl7_v3_cda_r2Async(request);
        }
        
        public System.Threading.Tasks.Task<evaluateEnterprisePatient_hl7_v3_cda_r2Response> evaluateEnterprisePatient_hl7_v3_cda_r2Async(string enterpriseId, string catalogCode, RCMR_IN000002UV01 RCMR_IN000002UV01) {
            evaluateEnterprisePatient_hl7_v3_cda_r2 inValue = new evaluateEnterprisePatient_hl7_v3_cda_r2();
            inValue.enterpriseId = enterpriseId;
            inValue.catalogCode = catalogCode;
            inValue.RCMR_IN000002UV01 = RCMR_IN000002UV01;
            return ((D1_PES)(this)).evaluateEnterprisePatient_hl7_v3_cda_r2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isDebugOnResponse D1_PES.isDebugOn(isDebugOn request) {
            return base.Channel.isDebugOn(request);
        }
        
        public onOffType isDebugOn() {
            isDebugOn inValue = new isDebugOn();
            isDebugOnResponse retVal = ((D1_PES)(this)).isDebugOn(inValue);
            return retVal.isDebugOn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<isDebugOnResponse> D1_PES.isDebugOnAsync(isDebugOn request) {
            return base.Channel.isDebugOnAsync(request);
        }
        
        public System.Threading.Tasks.Task<isDebugOnResponse> isDebugOnAsync() {
            isDebugOn inValue = new isDebugOn();
            return ((D1_PES)(this)).isDebugOnAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtomResponse D1_PES.evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom(evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom(request);
        }
        
        public byte[] evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom(string catalogCode, byte[] RCMR_IN000002UV01Stream, XMLOptions XMLOptions) {
            evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom inValue = new evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom();
            inValue.catalogCode = catalogCode;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.XMLOptions = XMLOptions;
            evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtomResponse retVal = ((D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom(inValue);
            return retVal.MCCIMT002300MessageStream;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtomResponse> D1_PES.evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtomAsync(evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtomAsync(request);
        }
        
        public System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtomResponse> evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtomAsync(string catalogCode, byte[] RCMR_IN000002UV01Stream, XMLOptions XMLOptions) {
            evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom inValue = new evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtom();
            inValue.catalogCode = catalogCode;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.XMLOptions = XMLOptions;
            return ((D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_xmlOptions_mtomAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsResponse D1_PES.evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions(evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions(request);
        }
        
        public evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsResponseMCCIIN200101 evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions(string measureCode, evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsMCCIIN200100 MCCIIN200100, XMLOptions XMLOptions) {
            evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions inValue = new evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions();
            inValue.measureCode = measureCode;
            inValue.MCCIIN200100 = MCCIIN200100;
            inValue.XMLOptions = XMLOptions;
            evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsResponse retVal = ((D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions(inValue);
            return retVal.MCCIIN200101;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsResponse> D1_PES.evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsAsync(evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsAsync(request);
        }
        
        public System.Threading.Tasks.Task<evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsResponse> evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsAsync(string measureCode, evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsMCCIIN200100 MCCIIN200100, XMLOptions XMLOptions) {
            evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions inValue = new evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptions();
            inValue.measureCode = measureCode;
            inValue.MCCIIN200100 = MCCIIN200100;
            inValue.XMLOptions = XMLOptions;
            return ((D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_measure_batch_xmlOptionsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrievePublicCatalogResponse D1_PES.retrievePublicCatalog(retrievePublicCatalog request) {
            return base.Channel.retrievePublicCatalog(request);
        }
        
        public d1_public_catalogmessage retrievePublicCatalog(string catalogCode) {
            retrievePublicCatalog inValue = new retrievePublicCatalog();
            inValue.catalogCode = catalogCode;
            retrievePublicCatalogResponse retVal = ((D1_PES)(this)).retrievePublicCatalog(inValue);
            return retVal.d1_public_catalog;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retrievePublicCatalogResponse> D1_PES.retrievePublicCatalogAsync(retrievePublicCatalog request) {
            return base.Channel.retrievePublicCatalogAsync(request);
        }
        
        public System.Threading.Tasks.Task<retrievePublicCatalogResponse> retrievePublicCatalogAsync(string catalogCode) {
            retrievePublicCatalog inValue = new retrievePublicCatalog();
            inValue.catalogCode = catalogCode;
            return ((D1_PES)(this)).retrievePublicCatalogAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProviderQPEnrollmentsResponse D1_PES.getProviderQPEnrollments(getProviderQPEnrollments request) {
            return base.Channel.getProviderQPEnrollments(request);
        }
        
        public D1ProviderQPEnrollmentResp getProviderQPEnrollments(string programCode) {
            getProviderQPEnrollments inValue = new getProviderQPEnrollments();
            inValue.programCode = programCode;
            getProviderQPEnrollmentsResponse retVal = ((D1_PES)(this)).getProviderQPEnrollments(inValue);
            return retVal.D1ProviderQPEnrollment;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getProviderQPEnrollmentsResponse> D1_PES.getProviderQPEnrollmentsAsync(getProviderQPEnrollments request) {
            return base.Channel.getProviderQPEnrollmentsAsync(request);
        }
        
        public System.Threading.Tasks.Task<getProviderQPEnrollmentsResponse> getProviderQPEnrollmentsAsync(string programCode) {
            getProviderQPEnrollments inValue = new getProviderQPEnrollments();
            inValue.programCode = programCode;
            return ((D1_PES)(this)).getProviderQPEnrollmentsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getKnowledgeEntryContentByCodeResponse D1_PES.getKnowledgeEntryContentByCode(getKnowledgeEntryContentByCode request) {
            return base.Channel.getKnowledgeEntryContentByCode(request);
        }
        
        public D1KnowledgeContentResp getKnowledgeEntryContentByCode(string entryCode) {
            getKnowledgeEntryContentByCode inValue = new getKnowledgeEntryContentByCode();
            inValue.entryCode = entryCode;
            getKnowledgeEntryContentByCodeResponse retVal = ((D1_PES)(this)).getKnowledgeEntryContentByCode(inValue);
            return retVal.D1KnowledgeContentResp;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getKnowledgeEntryContentByCodeResponse> D1_PES.getKnowledgeEntryContentByCodeAsync(getKnowledgeEntryContentByCode request) {
            return base.Channel.getKnowledgeEntryContentByCodeAsync(request);
        }
        
        public System.Threading.Tasks.Task<getKnowledgeEntryContentByCodeResponse> getKnowledgeEntryContentByCodeAsync(string entryCode) {
            getKnowledgeEntryContentByCode inValue = new getKnowledgeEntryContentByCode();
            inValue.entryCode = entryCode;
            return ((D1_PES)(this)).getKnowledgeEntryContentByCodeAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getOrganizationQualityProgramSubscriptionResponse D1_PES.getOrganizationQualityProgramSubscription(getOrganizationQualityProgramSubscription request)
        {
            return base.Channel.getOrganizationQualityProgramSubscription(request);
        }
    }
}
