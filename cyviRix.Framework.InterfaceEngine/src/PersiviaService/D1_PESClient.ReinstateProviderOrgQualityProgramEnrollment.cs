/*
 * Lets callers run the operations of a remote service contract either with a prebuilt request
 * wrapper or with plain arguments. Each operation has an explicit interface method that hands the
 * wrapper to the WCF channel, plus public overloads that build the wrapper from loose parameters.
 * Control flows from a public overload, through a cast of this to D1_PES, into the explicit
 * method, and on to base.Channel, which ClientBase opens on first use if the caller has not opened
 * it. No fields are declared here, so the channel owned by ClientBase is the only shared state.
 * Its open, faulted or closed state therefore affects every operation alike.
 */
namespace cyviRix.Framework.InterfaceEngine.PersiviaService {
    public partial class D1_PESClient : System.ServiceModel.ClientBase<D1_PES>, D1_PES {
        
        /// <summary>
        /// Explicit interface implementation, so it can be called only through a D1_PES reference.
        /// The overloads below cast this for that reason. The attribute affects only editor member
        /// lists, not the call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        reinstateProviderOrgQualityProgramEnrollmentResponse D1_PES.reinstateProviderOrgQualityProgramEnrollment(reinstateProviderOrgQualityProgramEnrollment request) {
            // Channel is the proxy that ClientBase builds from the endpoint configuration. It
            // serializes the request, waits for the reply and throws if the exchange fails.
            // Nothing here catches, so those exceptions reach the caller unchanged.
            return base.Channel.reinstateProviderOrgQualityProgramEnrollment(request);
        }
        
        /// <summary>
        /// Convenience overload: packs the three identifiers into a request wrapper and returns
        /// only the acknowledgement member of the reply. Arguments are passed through without
        /// checks, so null or empty strings reach the request as given.
        /// </summary>
        public d1_ack reinstateProviderOrgQualityProgramEnrollment(string providerId, string organizationId, string programCode) {
            reinstateProviderOrgQualityProgramEnrollment inValue = new reinstateProviderOrgQualityProgramEnrollment();
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            // The cast is required because the method taking the wrapper is an explicit interface
            // member. Without the cast it cannot be called on this, so the call would not compile.
            reinstateProviderOrgQualityProgramEnrollmentResponse retVal = ((D1_PES)(this)).reinstateProviderOrgQualityProgramEnrollment(inValue);
            // Callers get only the ack object and never see the rest of the response wrapper. The
            // async overload returns the whole wrapper instead.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Async explicit implementation. The Task comes straight from the channel, so completion
        /// and faults are whatever the channel reports.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<reinstateProviderOrgQualityProgramEnrollmentResponse> D1_PES.reinstateProviderOrgQualityProgramEnrollmentAsync(reinstateProviderOrgQualityProgramEnrollment request) {
            return base.Channel.reinstateProviderOrgQualityProgramEnrollmentAsync(request);
        }
        
        /// <summary>
        /// Builds the same request as the synchronous overload. Unlike it, this returns the full
        /// response wrapper inside the Task, so callers read D1Ack from the result themselves.
        /// </summary>
        public System.Threading.Tasks.Task<reinstateProviderOrgQualityProgramEnrollmentResponse> reinstateProviderOrgQualityProgramEnrollmentAsync(string providerId, string organizationId, string programCode) {
            // The wrapper's fields are set synchronously at call time, before the Task is
            // returned.
            reinstateProviderOrgQualityProgramEnrollment inValue = new reinstateProviderOrgQualityProgramEnrollment();
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            return ((D1_PES)(this)).reinstateProviderOrgQualityProgramEnrollmentAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for the batch transform operation. It forwards the wrapper
        /// unchanged to the channel and returns the channel's reply wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        submit_and_Transform_QRDAItoCCDA_batch_mtomResponse D1_PES.submit_and_Transform_QRDAItoCCDA_batch_mtom(submit_and_Transform_QRDAItoCCDA_batch_mtom request) {
            return base.Channel.submit_and_Transform_QRDAItoCCDA_batch_mtom(request);
        }
        
        /// <summary>
        /// Takes the document as raw bytes rather than a typed object, so this method does no
        /// parsing or validation of its contents.
        /// </summary>
        public BatchQRDA1Resp submit_and_Transform_QRDAItoCCDA_batch_mtom(byte[] qrda_I) {
            submit_and_Transform_QRDAItoCCDA_batch_mtom inValue = new submit_and_Transform_QRDAItoCCDA_batch_mtom();
            inValue.qrda_I = qrda_I;
            // Goes through the explicit implementation above, so exceptions from the channel
            // surface here as they are.
            submit_and_Transform_QRDAItoCCDA_batch_mtomResponse retVal = ((D1_PES)(this)).submit_and_Transform_QRDAItoCCDA_batch_mtom(inValue);
            // Unwraps the BatchQRDA1Resp member. Callers of this overload cannot see any other
            // member of the reply wrapper.
            return retVal.BatchQRDA1Resp;
        }
        
        /// <summary>
        /// Async explicit form. It returns the channel's Task without awaiting it, so no work
        /// happens on this thread after the send starts.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<submit_and_Transform_QRDAItoCCDA_batch_mtomResponse> D1_PES.submit_and_Transform_QRDAItoCCDA_batch_mtomAsync(submit_and_Transform_QRDAItoCCDA_batch_mtom request) {
            return base.Channel.submit_and_Transform_QRDAItoCCDA_batch_mtomAsync(request);
        }
        
        /// <summary>
        /// Returns the Task of the whole reply wrapper. Read BatchQRDA1Resp from its result to get
        /// what the synchronous overload returns.
        /// </summary>
        public System.Threading.Tasks.Task<submit_and_Transform_QRDAItoCCDA_batch_mtomResponse> submit_and_Transform_QRDAItoCCDA_batch_mtomAsync(byte[] qrda_I) {
            submit_and_Transform_QRDAItoCCDA_batch_mtom inValue = new submit_and_Transform_QRDAItoCCDA_batch_mtom();
            inValue.qrda_I = qrda_I;
            return ((D1_PES)(this)).submit_and_Transform_QRDAItoCCDA_batch_mtomAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation of the eligibility check. The request wrapper must already hold
        /// all six values.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        checkPatientEligibilityForCMResponse D1_PES.checkPatientEligibilityForCM(checkPatientEligibilityForCM request) {
            return base.Channel.checkPatientEligibilityForCM(request);
        }
        
        /// <summary>
        /// Six values go into the request: one typed message object plus five strings.
        /// autoEnrollFlag is a plain string, so this method does not limit its format and passes it
        /// on untouched.
        /// </summary>
        public d1_ack checkPatientEligibilityForCM(
                    RCMR_IN000002UV01 RCMR_IN000002UV01, 
                    string catalogCode, 
                    string autoEnrollFlag, 
                    string enterpriseId, 
                    string practiceId, 
                    string patientId) {
            // Each parameter is assigned to the property of the same name. Adding a parameter
            // means adding it here and in the async overload, because that overload builds its
            // wrapper separately.
            checkPatientEligibilityForCM inValue = new checkPatientEligibilityForCM();
            inValue.RCMR_IN000002UV01 = RCMR_IN000002UV01;
            inValue.catalogCode = catalogCode;
            inValue.autoEnrollFlag = autoEnrollFlag;
            inValue.enterpriseId = enterpriseId;
            inValue.practiceId = practiceId;
            inValue.patientId = patientId;
            // Dispatches through the explicit member via the interface cast, the only way to reach
            // it from inside the class.
            checkPatientEligibilityForCMResponse retVal = ((D1_PES)(this)).checkPatientEligibilityForCM(inValue);
            // Only the acknowledgement is returned, so any other content of the reply is dropped
            // by this overload.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Async explicit form of the eligibility check. It returns the channel's Task directly.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<checkPatientEligibilityForCMResponse> D1_PES.checkPatientEligibilityForCMAsync(checkPatientEligibilityForCM request) {
            return base.Channel.checkPatientEligibilityForCMAsync(request);
        }
        
        /// <summary>
        /// Mirrors the synchronous overload field for field. Both must stay in step, or the two
        /// paths will send different requests for the same arguments.
        /// </summary>
        public System.Threading.Tasks.Task<checkPatientEligibilityForCMResponse> checkPatientEligibilityForCMAsync(
                    RCMR_IN000002UV01 RCMR_IN000002UV01, 
                    string catalogCode, 
                    string autoEnrollFlag, 
                    string enterpriseId, 
                    string practiceId, 
                    string patientId) {
            checkPatientEligibilityForCM inValue = new checkPatientEligibilityForCM();
            inValue.RCMR_IN000002UV01 = RCMR_IN000002UV01;
            inValue.catalogCode = catalogCode;
            inValue.autoEnrollFlag = autoEnrollFlag;
            inValue.enterpriseId = enterpriseId;
            inValue.practiceId = practiceId;
            inValue.patientId = patientId;
            // Returns the unawaited Task of the full reply wrapper, not of the ack.
            return ((D1_PES)(this)).checkPatientEligibilityForCMAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation that passes the anchor-variable request straight to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setProviderProgramReportAnchorVariablesValuesResponse D1_PES.setProviderProgramReportAnchorVariablesValues(setProviderProgramReportAnchorVariablesValues request) {
            return base.Channel.setProviderProgramReportAnchorVariablesValues(request);
        }
        
        /// <summary>
        /// Takes variable names for the report start and end, not date values. All four strings are
        /// forwarded with no checks in this method.
        /// </summary>
        public d1_ack setProviderProgramReportAnchorVariablesValues(
                    string enterpriseId, 
                    string programCode, 
                    string reportStartDateVarName, 
                    string reportEndDateVarName) {
            // Builds a fresh wrapper per call, so concurrent calls on the same client do not share
            // request objects.
            setProviderProgramReportAnchorVariablesValues inValue = new setProviderProgramReportAnchorVariablesValues();
            inValue.enterpriseId = enterpriseId;
            inValue.programCode = programCode;
            inValue.reportStartDateVarName = reportStartDateVarName;
            inValue.reportEndDateVarName = reportEndDateVarName;
            // Synchronous dispatch through the interface cast. The calling thread blocks until the
            // channel returns or throws.
            setProviderProgramReportAnchorVariablesValuesResponse retVal = ((D1_PES)(this)).setProviderProgramReportAnchorVariablesValues(inValue);
            // Returns D1Ack, matching the other ack-returning operations in this class.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Async explicit form. It hands the wrapper to the channel's async method unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<setProviderProgramReportAnchorVariablesValuesResponse> D1_PES.setProviderProgramReportAnchorVariablesValuesAsync(setProviderProgramReportAnchorVariablesValues request) {
            return base.Channel.setProviderProgramReportAnchorVariablesValuesAsync(request);
        }
        
        /// <summary>
        /// Async overload with the same four string parameters in the same order as the synchronous
        /// one.
        /// </summary>
        public System.Threading.Tasks.Task<setProviderProgramReportAnchorVariablesValuesResponse> setProviderProgramReportAnchorVariablesValuesAsync(
                    string enterpriseId, 
                    string programCode, 
                    string reportStartDateVarName, 
                    string reportEndDateVarName) {
            setProviderProgramReportAnchorVariablesValues inValue = new setProviderProgramReportAnchorVariablesValues();
            inValue.enterpriseId = enterpriseId;
            inValue.programCode = programCode;
            inValue.reportStartDateVarName = reportStartDateVarName;
            inValue.reportEndDateVarName = reportEndDateVarName;
            // The caller gets the Task of the whole response wrapper and must read D1Ack from it.
            return ((D1_PES)(this)).setProviderProgramReportAnchorVariablesValuesAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for batch evaluation against a list of measures.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        evaluatePatient_batch_measureList_xmlOptions_mtomResponse D1_PES.evaluatePatient_batch_measureList_xmlOptions_mtom(evaluatePatient_batch_measureList_xmlOptions_mtom request) {
            return base.Channel.evaluatePatient_batch_measureList_xmlOptions_mtom(request);
        }
        
        /// <summary>
        /// Combines a list of measure codes, a raw message byte stream and an XMLOptions object in
        /// one request. A null or empty measureCodeList is forwarded as is, and its handling is
        /// left to the service.
        /// </summary>
        public BatchEvaluationMeasureListResp evaluatePatient_batch_measureList_xmlOptions_mtom(string[] measureCodeList, byte[] MCCIIN200101Stream, XMLOptions XMLOptions) {
            // The three arguments map one-to-one onto wrapper properties of the same names.
            evaluatePatient_batch_measureList_xmlOptions_mtom inValue = new evaluatePatient_batch_measureList_xmlOptions_mtom();
            inValue.measureCodeList = measureCodeList;
            inValue.MCCIIN200101Stream = MCCIIN200101Stream;
            inValue.XMLOptions = XMLOptions;
            // Blocks until the channel returns the evaluation reply wrapper.
            evaluatePatient_batch_measureList_xmlOptions_mtomResponse retVal = ((D1_PES)(this)).evaluatePatient_batch_measureList_xmlOptions_mtom(inValue);
            // Unwraps BatchEvaluationMeasureListResp, the data-bearing member of the reply.
            return retVal.BatchEvaluationMeasureListResp;
        }
        
        /// <summary>
        /// Async explicit form of the batch evaluation. It returns the channel's Task directly.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<evaluatePatient_batch_measureList_xmlOptions_mtomResponse> D1_PES.evaluatePatient_batch_measureList_xmlOptions_mtomAsync(evaluatePatient_batch_measureList_xmlOptions_mtom request) {
            return base.Channel.evaluatePatient_batch_measureList_xmlOptions_mtomAsync(request);
        }
        
        /// <summary>
        /// Builds the same three-field wrapper as the synchronous overload, but returns the whole
        /// reply wrapper in the Task.
        /// </summary>
        public System.Threading.Tasks.Task<evaluatePatient_batch_measureList_xmlOptions_mtomResponse> evaluatePatient_batch_measureList_xmlOptions_mtomAsync(string[] measureCodeList, byte[] MCCIIN200101Stream, XMLOptions XMLOptions) {
            evaluatePatient_batch_measureList_xmlOptions_mtom inValue = new evaluatePatient_batch_measureList_xmlOptions_mtom();
            inValue.measureCodeList = measureCodeList;
            inValue.MCCIIN200101Stream = MCCIIN200101Stream;
            inValue.XMLOptions = XMLOptions;
            return ((D1_PES)(this)).evaluatePatient_batch_measureList_xmlOptions_mtomAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for the debug switch operation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setDebugResponse D1_PES.setDebug(setDebug request) {
            return base.Channel.setDebug(request);
        }
        
        /// <summary>
        /// Takes an onOffType value rather than a bool, and assigns it directly to ON_OFF with no
        /// mapping.
        /// </summary>
        public d1_ack setDebug(onOffType ON_OFF) {
            setDebug inValue = new setDebug();
            inValue.ON_OFF = ON_OFF;
            setDebugResponse retVal = ((D1_PES)(this)).setDebug(inValue);
            // The reply carries only the acknowledgement that this overload returns.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Async explicit form of the debug switch.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<setDebugResponse> D1_PES.setDebugAsync(setDebug request) {
            return base.Channel.setDebugAsync(request);
        }
        
        /// <summary>
        /// Async overload. Its Task result is the setDebugResponse wrapper, so read D1Ack from it.
        /// </summary>
        public System.Threading.Tasks.Task<setDebugResponse> setDebugAsync(onOffType ON_OFF) {
            setDebug inValue = new setDebug();
            inValue.ON_OFF = ON_OFF;
            return ((D1_PES)(this)).setDebugAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for reading enterprise variable values.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getEnterpriseVariableValuesResponse D1_PES.getEnterpriseVariableValues(getEnterpriseVariableValues request) {
            return base.Channel.getEnterpriseVariableValues(request);
        }
        
        /// <summary>
        /// Unlike the ack-returning operations, this returns variablesForEnterpriseResp, a result
        /// object taken from the reply's VariablesForEnterpriseResp member.
        /// </summary>
        public variablesForEnterpriseResp getEnterpriseVariableValues(string enterpriseId, string variableId) {
            getEnterpriseVariableValues inValue = new getEnterpriseVariableValues();
            inValue.enterpriseId = enterpriseId;
            inValue.variableId = variableId;
            // Synchronous round trip through the interface cast.
            getEnterpriseVariableValuesResponse retVal = ((D1_PES)(this)).getEnterpriseVariableValues(inValue);
            return retVal.VariablesForEnterpriseResp;
        }
        
        /// <summary>
        /// Async explicit form. It returns the channel's Task without awaiting it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getEnterpriseVariableValuesResponse> D1_PES.getEnterpriseVariableValuesAsync(getEnterpriseVariableValues request) {
            return base.Channel.getEnterpriseVariableValuesAsync(request);
        }
        
        /// <summary>
        /// Same two string arguments as the synchronous overload, but the Task yields the whole
        /// reply wrapper.
        /// </summary>
        public System.Threading.Tasks.Task<getEnterpriseVariableValuesResponse> getEnterpriseVariableValuesAsync(string enterpriseId, string variableId) {
            getEnterpriseVariableValues inValue = new getEnterpriseVariableValues();
            inValue.enterpriseId = enterpriseId;
            inValue.variableId = variableId;
            return ((D1_PES)(this)).getEnterpriseVariableValuesAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for suspending a registry enrollment.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        suspendEnrollmentToRegistryResponse D1_PES.suspendEnrollmentToRegistry(suspendEnrollmentToRegistry request) {
            return base.Channel.suspendEnrollmentToRegistry(request);
        }
        
        /// <summary>
        /// Arguments are in the order patientId, registryId, enterpriseId.
        /// reactivateEnrollmentToRegistry below uses the same order, so the same argument list fits
        /// both.
        /// </summary>
        public d1_ack suspendEnrollmentToRegistry(string patientId, string registryId, string enterpriseId) {
            suspendEnrollmentToRegistry inValue = new suspendEnrollmentToRegistry();
            inValue.patientId = patientId;
            inValue.registryId = registryId;
            inValue.enterpriseId = enterpriseId;
            // Dispatches via the interface cast and blocks until the channel replies or throws.
            suspendEnrollmentToRegistryResponse retVal = ((D1_PES)(this)).suspendEnrollmentToRegistry(inValue);
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Async explicit form of the suspend operation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<suspendEnrollmentToRegistryResponse> D1_PES.suspendEnrollmentToRegistryAsync(suspendEnrollmentToRegistry request) {
            return base.Channel.suspendEnrollmentToRegistryAsync(request);
        }
        
        /// <summary>
        /// Async overload. It builds the same three-field wrapper and returns the Task of the full
        /// reply.
        /// </summary>
        public System.Threading.Tasks.Task<suspendEnrollmentToRegistryResponse> suspendEnrollmentToRegistryAsync(string patientId, string registryId, string enterpriseId) {
            suspendEnrollmentToRegistry inValue = new suspendEnrollmentToRegistry();
            inValue.patientId = patientId;
            inValue.registryId = registryId;
            inValue.enterpriseId = enterpriseId;
            return ((D1_PES)(this)).suspendEnrollmentToRegistryAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for the batch patient submission.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        submitPatient_hl7_v3_cda_r2_batchResponse D1_PES.submitPatient_hl7_v3_cda_r2_batch(submitPatient_hl7_v3_cda_r2_batch request) {
            return base.Channel.submitPatient_hl7_v3_cda_r2_batch(request);
        }
        
        /// <summary>
        /// Both input and output are generated message types. The input is stored under
        /// MCCIIN200100, and the reply's MCCIIN200101 member is returned.
        /// </summary>
        public submitPatient_hl7_v3_cda_r2_batchResponseMCCIIN200101 submitPatient_hl7_v3_cda_r2_batch(submitPatient_hl7_v3_cda_r2_batchMCCIIN200100 MCCIIN200100) {
            submitPatient_hl7_v3_cda_r2_batch inValue = new submitPatient_hl7_v3_cda_r2_batch();
            inValue.MCCIIN200100 = MCCIIN200100;
            submitPatient_hl7_v3_cda_r2_batchResponse retVal = ((D1_PES)(this)).submitPatient_hl7_v3_cda_r2_batch(inValue);
            // The returned object is the typed batch reply, not an ack.
            return retVal.MCCIIN200101;
        }
        
        /// <summary>
        /// Async explicit form of the batch submission.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_batchResponse> D1_PES.submitPatient_hl7_v3_cda_r2_batchAsync(submitPatient_hl7_v3_cda_r2_batch request) {
            return base.Channel.submitPatient_hl7_v3_cda_r2_batchAsync(request);
        }
        
        /// <summary>
        /// Async overload. The Task yields the reply wrapper, whose MCCIIN200101 member matches
        /// what the synchronous overload returns.
        /// </summary>
        public System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_batchResponse> submitPatient_hl7_v3_cda_r2_batchAsync(submitPatient_hl7_v3_cda_r2_batchMCCIIN200100 MCCIIN200100) {
            submitPatient_hl7_v3_cda_r2_batch inValue = new submitPatient_hl7_v3_cda_r2_batch();
            inValue.MCCIIN200100 = MCCIIN200100;
            return ((D1_PES)(this)).submitPatient_hl7_v3_cda_r2_batchAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for the byte-stream patient submission.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        submitPatient_hl7_v3_cda_r2_mtomResponse D1_PES.submitPatient_hl7_v3_cda_r2_mtom(submitPatient_hl7_v3_cda_r2_mtom request) {
            return base.Channel.submitPatient_hl7_v3_cda_r2_mtom(request);
        }
        
        /// <summary>
        /// Byte array in, byte array out. The reply member MCCIMT002300MessageStream is returned as
        /// raw bytes, so the caller must parse it.
        /// </summary>
        public byte[] submitPatient_hl7_v3_cda_r2_mtom(byte[] RCMR_IN000002UV01Stream) {
            submitPatient_hl7_v3_cda_r2_mtom inValue = new submitPatient_hl7_v3_cda_r2_mtom();
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            // Goes through the explicit member via the cast, like every other synchronous overload
            // in this class.
            submitPatient_hl7_v3_cda_r2_mtomResponse retVal = ((D1_PES)(this)).submitPatient_hl7_v3_cda_r2_mtom(inValue);
            return retVal.MCCIMT002300MessageStream;
        }
        
        /// <summary>
        /// Async explicit form of the byte-stream submission.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_mtomResponse> D1_PES.submitPatient_hl7_v3_cda_r2_mtomAsync(submitPatient_hl7_v3_cda_r2_mtom request) {
            return base.Channel.submitPatient_hl7_v3_cda_r2_mtomAsync(request);
        }
        
        /// <summary>
        /// Async overload. It wraps the byte array and returns the channel's Task of the full reply
        /// wrapper.
        /// </summary>
        public System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_mtomResponse> submitPatient_hl7_v3_cda_r2_mtomAsync(byte[] RCMR_IN000002UV01Stream) {
            submitPatient_hl7_v3_cda_r2_mtom inValue = new submitPatient_hl7_v3_cda_r2_mtom();
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            return ((D1_PES)(this)).submitPatient_hl7_v3_cda_r2_mtomAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for scheduling a processing job.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        scheduleJobProcessingResponse D1_PES.scheduleJobProcessing(scheduleJobProcessing request) {
            return base.Channel.scheduleJobProcessing(request);
        }
        
        /// <summary>
        /// Takes nine arguments, including three dates passed as strings. No formatting or parsing
        /// happens here, so the caller must supply whatever text form the service accepts.
        /// </summary>
        public ScheduleJobProcessingResp scheduleJobProcessing(
                    string jobDescription, 
                    string providerId, 
                    string organizationId, 
                    string payerId, 
                    string[] qpCodeList, 
                    string jobMessage, 
                    string jobScheduleDate, 
                    string populationFromDate, 
                    string populationToDate) {
            // Each of the nine arguments is assigned to the property of the same name. The async
            // overload repeats this list and must be changed along with it.
            scheduleJobProcessing inValue = new scheduleJobProcessing();
            inValue.jobDescription = jobDescription;
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.payerId = payerId;
            inValue.qpCodeList = qpCodeList;
            inValue.jobMessage = jobMessage;
            inValue.jobScheduleDate = jobScheduleDate;
            inValue.populationFromDate = populationFromDate;
            inValue.populationToDate = populationToDate;
            // Synchronous dispatch through the interface cast.
            scheduleJobProcessingResponse retVal = ((D1_PES)(this)).scheduleJobProcessing(inValue);
            // Unwraps ScheduleJobProcessingResp, the typed result of the scheduling call.
            return retVal.ScheduleJobProcessingResp;
        }
        
        /// <summary>
        /// Async explicit form of the scheduling operation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<scheduleJobProcessingResponse> D1_PES.scheduleJobProcessingAsync(scheduleJobProcessing request) {
            return base.Channel.scheduleJobProcessingAsync(request);
        }
        
        /// <summary>
        /// Same nine parameters in the same order as the synchronous overload.
        /// </summary>
        public System.Threading.Tasks.Task<scheduleJobProcessingResponse> scheduleJobProcessingAsync(
                    string jobDescription, 
                    string providerId, 
                    string organizationId, 
                    string payerId, 
                    string[] qpCodeList, 
                    string jobMessage, 
                    string jobScheduleDate, 
                    string populationFromDate, 
                    string populationToDate) {
            scheduleJobProcessing inValue = new scheduleJobProcessing();
            inValue.jobDescription = jobDescription;
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.payerId = payerId;
            inValue.qpCodeList = qpCodeList;
            inValue.jobMessage = jobMessage;
            inValue.jobScheduleDate = jobScheduleDate;
            inValue.populationFromDate = populationFromDate;
            inValue.populationToDate = populationToDate;
            // Returns the unawaited Task of the whole scheduleJobProcessingResponse wrapper.
            return ((D1_PES)(this)).scheduleJobProcessingAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for the enrollment status query.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isProviderOrgEnrolledInQualityProgramResponse D1_PES.isProviderOrgEnrolledInQualityProgram(isProviderOrgEnrolledInQualityProgram request) {
            return base.Channel.isProviderOrgEnrolledInQualityProgram(request);
        }
        
        /// <summary>
        /// The argument order is providerId, programCode, organizationId, which differs from
        /// reinstateProviderOrgQualityProgramEnrollment (providerId, organizationId, programCode).
        /// All three are strings, so swapped arguments still compile.
        /// </summary>
        public IsProviderEnrolledResp isProviderOrgEnrolledInQualityProgram(string providerId, string programCode, string organizationId) {
            isProviderOrgEnrolledInQualityProgram inValue = new isProviderOrgEnrolledInQualityProgram();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            isProviderOrgEnrolledInQualityProgramResponse retVal = ((D1_PES)(this)).isProviderOrgEnrolledInQualityProgram(inValue);
            // Returns IsProviderEnrolledResp, a result object rather than a bare bool.
            return retVal.IsProviderEnrolledResp;
        }
        
        /// <summary>
        /// Async explicit form of the enrollment status query.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<isProviderOrgEnrolledInQualityProgramResponse> D1_PES.isProviderOrgEnrolledInQualityProgramAsync(isProviderOrgEnrolledInQualityProgram request) {
            return base.Channel.isProviderOrgEnrolledInQualityProgramAsync(request);
        }
        
        /// <summary>
        /// Async overload. It keeps the same argument order as the synchronous one.
        /// </summary>
        public System.Threading.Tasks.Task<isProviderOrgEnrolledInQualityProgramResponse> isProviderOrgEnrolledInQualityProgramAsync(string providerId, string programCode, string organizationId) {
            isProviderOrgEnrolledInQualityProgram inValue = new isProviderOrgEnrolledInQualityProgram();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            return ((D1_PES)(this)).isProviderOrgEnrolledInQualityProgramAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for reading a provider's program subscription.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProviderQualityProgramSubscriptionResponse D1_PES.getProviderQualityProgramSubscription(getProviderQualityProgramSubscription request) {
            return base.Channel.getProviderQualityProgramSubscription(request);
        }
        
        /// <summary>
        /// Needs only the provider and program codes. The reply's SubscribedMeasureResp member is
        /// returned.
        /// </summary>
        public SubscribedMeasureResp getProviderQualityProgramSubscription(string providerId, string programCode) {
            getProviderQualityProgramSubscription inValue = new getProviderQualityProgramSubscription();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            getProviderQualityProgramSubscriptionResponse retVal = ((D1_PES)(this)).getProviderQualityProgramSubscription(inValue);
            return retVal.SubscribedMeasureResp;
        }
        
        /// <summary>
        /// Async explicit form of the subscription query.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getProviderQualityProgramSubscriptionResponse> D1_PES.getProviderQualityProgramSubscriptionAsync(getProviderQualityProgramSubscription request) {
            return base.Channel.getProviderQualityProgramSubscriptionAsync(request);
        }
        
        /// <summary>
        /// Async overload. The Task yields the full reply wrapper rather than
        /// SubscribedMeasureResp.
        /// </summary>
        public System.Threading.Tasks.Task<getProviderQualityProgramSubscriptionResponse> getProviderQualityProgramSubscriptionAsync(string providerId, string programCode) {
            getProviderQualityProgramSubscription inValue = new getProviderQualityProgramSubscription();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            return ((D1_PES)(this)).getProviderQualityProgramSubscriptionAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for reinstating an organization's program enrollment.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        reinstateOrganizationQualityProgramEnrollmentResponse D1_PES.reinstateOrganizationQualityProgramEnrollment(reinstateOrganizationQualityProgramEnrollment request) {
            return base.Channel.reinstateOrganizationQualityProgramEnrollment(request);
        }
        
        /// <summary>
        /// Organization-level counterpart of the reinstatement at the top of the class. It takes no
        /// providerId, only organizationId and programCode in that order.
        /// </summary>
        public d1_ack reinstateOrganizationQualityProgramEnrollment(string organizationId, string programCode) {
            reinstateOrganizationQualityProgramEnrollment inValue = new reinstateOrganizationQualityProgramEnrollment();
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            // Blocks on the channel call through the interface cast.
            reinstateOrganizationQualityProgramEnrollmentResponse retVal = ((D1_PES)(this)).reinstateOrganizationQualityProgramEnrollment(inValue);
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Async explicit form of the organization reinstatement.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<reinstateOrganizationQualityProgramEnrollmentResponse> D1_PES.reinstateOrganizationQualityProgramEnrollmentAsync(reinstateOrganizationQualityProgramEnrollment request) {
            return base.Channel.reinstateOrganizationQualityProgramEnrollmentAsync(request);
        }
        
        /// <summary>
        /// Async overload with the same two string parameters as the synchronous one.
        /// </summary>
        public System.Threading.Tasks.Task<reinstateOrganizationQualityProgramEnrollmentResponse> reinstateOrganizationQualityProgramEnrollmentAsync(string organizationId, string programCode) {
            reinstateOrganizationQualityProgramEnrollment inValue = new reinstateOrganizationQualityProgramEnrollment();
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            return ((D1_PES)(this)).reinstateOrganizationQualityProgramEnrollmentAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for reactivating a registry enrollment.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        reactivateEnrollmentToRegistryResponse D1_PES.reactivateEnrollmentToRegistry(reactivateEnrollmentToRegistry request) {
            return base.Channel.reactivateEnrollmentToRegistry(request);
        }
        
        /// <summary>
        /// Same parameters and order as suspendEnrollmentToRegistry. Only the operation invoked
        /// differs.
        /// </summary>
        public d1_ack reactivateEnrollmentToRegistry(string patientId, string registryId, string enterpriseId) {
            reactivateEnrollmentToRegistry inValue = new reactivateEnrollmentToRegistry();
            inValue.patientId = patientId;
            inValue.registryId = registryId;
            inValue.enterpriseId = enterpriseId;
            // Dispatches through the interface cast. The result is unwrapped to D1Ack below.
            reactivateEnrollmentToRegistryResponse retVal = ((D1_PES)(this)).reactivateEnrollmentToRegistry(inValue);
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Async explicit form of the reactivation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<reactivateEnrollmentToRegistryResponse> D1_PES.reactivateEnrollmentToRegistryAsync(reactivateEnrollmentToRegistry request) {
            return base.Channel.reactivateEnrollmentToRegistryAsync(request);
        }
        
        /// <summary>
        /// Async overload. The Task yields the whole reactivateEnrollmentToRegistryResponse
        /// wrapper.
        /// </summary>
        public System.Threading.Tasks.Task<reactivateEnrollmentToRegistryResponse> reactivateEnrollmentToRegistryAsync(string patientId, string registryId, string enterpriseId) {
            reactivateEnrollmentToRegistry inValue = new reactivateEnrollmentToRegistry();
            inValue.patientId = patientId;
            inValue.registryId = registryId;
            inValue.enterpriseId = enterpriseId;
            return ((D1_PES)(this)).reactivateEnrollmentToRegistryAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for enrolling a provider organization in a program.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        enrollProviderOrgInQualityProgramResponse D1_PES.enrollProviderOrgInQualityProgram(enrollProviderOrgInQualityProgram request) {
            return base.Channel.enrollProviderOrgInQualityProgram(request);
        }
        
        /// <summary>
        /// Takes a ProviderEnrollment object plus a separate program code. The object is assigned
        /// to the request as given, without inspection here.
        /// </summary>
        public d1_ack enrollProviderOrgInQualityProgram(ProviderEnrollment providerEnrollment, string programCode) {
            enrollProviderOrgInQualityProgram inValue = new enrollProviderOrgInQualityProgram();
            inValue.providerEnrollment = providerEnrollment;
            inValue.programCode = programCode;
            // Synchronous dispatch via the interface cast.
            enrollProviderOrgInQualityProgramResponse retVal = ((D1_PES)(this)).enrollProviderOrgInQualityProgram(inValue);
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Async explicit form of the enrollment.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<enrollProviderOrgInQualityProgramResponse> D1_PES.enrollProviderOrgInQualityProgramAsync(enrollProviderOrgInQualityProgram request) {
            return base.Channel.enrollProviderOrgInQualityProgramAsync(request);
        }
        
        /// <summary>
        /// Async overload. It builds the two-field wrapper and returns the channel's Task of the
        /// full reply.
        /// </summary>
        public System.Threading.Tasks.Task<enrollProviderOrgInQualityProgramResponse> enrollProviderOrgInQualityProgramAsync(ProviderEnrollment providerEnrollment, string programCode) {
            enrollProviderOrgInQualityProgram inValue = new enrollProviderOrgInQualityProgram();
            inValue.providerEnrollment = providerEnrollment;
            inValue.programCode = programCode;
            return ((D1_PES)(this)).enrollProviderOrgInQualityProgramAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for reading a program definition.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getQualityProgramResponse D1_PES.getQualityProgram(getQualityProgram request) {
            return base.Channel.getQualityProgram(request);
        }
        
        /// <summary>
        /// Returns the reply member named D1QualityProgram, whose type is D1QualityProgramResp.
        /// Look for the member name, not the type name, when reading the wrapper.
        /// </summary>
        public D1QualityProgramResp getQualityProgram(string programCode) {
            getQualityProgram inValue = new getQualityProgram();
            inValue.programCode = programCode;
            // Single-argument request. programCode is forwarded unchecked.
            getQualityProgramResponse retVal = ((D1_PES)(this)).getQualityProgram(inValue);
            return retVal.D1QualityProgram;
        }
        
        /// <summary>
        /// Async explicit form of the program lookup.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getQualityProgramResponse> D1_PES.getQualityProgramAsync(getQualityProgram request) {
            return base.Channel.getQualityProgramAsync(request);
        }
        
        /// <summary>
        /// Async overload. The Task yields the whole getQualityProgramResponse wrapper.
        /// </summary>
        public System.Threading.Tasks.Task<getQualityProgramResponse> getQualityProgramAsync(string programCode) {
            getQualityProgram inValue = new getQualityProgram();
            inValue.programCode = programCode;
            return ((D1_PES)(this)).getQualityProgramAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for the typed patient submission that carries XML options.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        submitPatient_hl7_v3_cda_r2_xmlOptionsResponse D1_PES.submitPatient_hl7_v3_cda_r2_xmlOptions(submitPatient_hl7_v3_cda_r2_xmlOptions request) {
            return base.Channel.submitPatient_hl7_v3_cda_r2_xmlOptions(request);
        }
        
        /// <summary>
        /// Typed variant that takes the message object and an XMLOptions object together. The
        /// reply's MCCIMT002300Message member is returned.
        /// </summary>
        public MCCI_MT002300Message submitPatient_hl7_v3_cda_r2_xmlOptions(submitPatient_hl7_v3_cda_r2_xmlOptionsRCMRIN000002UV01 RCMRIN000002UV01, XMLOptions XMLOptions) {
            submitPatient_hl7_v3_cda_r2_xmlOptions inValue = new submitPatient_hl7_v3_cda_r2_xmlOptions();
            inValue.RCMRIN000002UV01 = RCMRIN000002UV01;
            inValue.XMLOptions = XMLOptions;
            // Dispatches through the interface cast and blocks until the typed reply arrives or
            // the channel throws.
            submitPatient_hl7_v3_cda_r2_xmlOptionsResponse retVal = ((D1_PES)(this)).submitPatient_hl7_v3_cda_r2_xmlOptions(inValue);
            return retVal.MCCIMT002300Message;
        }
        
        /// <summary>
        /// Async explicit form. Callers holding a D1_PES reference can call it with a prebuilt
        /// request wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<submitPatient_hl7_v3_cda_r2_xmlOptionsResponse> D1_PES.submitPatient_hl7_v3_cda_r2_xmlOptionsAsync(submitPatient_hl7_v3_cda_r2_xmlOptions request) {
            // Returns the channel's Task unchanged. Callers read MCCIMT002300Message from its
            // result.
            return base.Channel.submitPatient_hl7_v3_cda_r2_xmlOptionsAsync(request);
        }
    }
}
