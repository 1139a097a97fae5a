/*
 * Exposes the remote operations of the D1_PES contract through this WCF client. Most operations
 * appear as four members: an explicit synchronous and an explicit asynchronous interface
 * implementation, each hidden from IntelliSense, plus a public overload of each. The explicit
 * members pass a request wrapper straight to base.Channel, the proxy that ClientBase holds. Each
 * public synchronous overload takes plain arguments, fills a new wrapper, calls the explicit
 * member through a cast of this, and returns one property of the response wrapper. Each public
 * asynchronous overload fills the wrapper the same way but returns the channel's Task of the whole
 * response, so the caller reads the result property itself.
 */
using System.Threading.Tasks;

namespace cyviRix.Framework.InterfaceEngine.PersiviaService
{
    public partial class D1_PESClient : System.ServiceModel.ClientBase<cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES>, cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES {
        /// <summary>
        /// Synchronous patient evaluation by catalog code and patient id. It fills a new request
        /// wrapper and sends it through the explicit D1_PES member. It then returns the
        /// MCCIMT002300MessageStream byte array from the response instead of the response wrapper,
        /// so the caller never handles the wrapper types.
        /// </summary>
        public byte[] evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom(string catalogCode, string patientId, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            // A new wrapper is built on each call, so two threads calling this overload at once
            // build separate requests and do not overwrite each other's fields here.
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom();
            // None of the three arguments is checked before it is stored. Null or empty strings
            // and a null XMLOptions go into the wrapper unchanged and are left for the channel and
            // the service to handle.
            inValue.catalogCode = catalogCode;
            inValue.patientId = patientId;
            inValue.XMLOptions = XMLOptions;
            // Explicit interface members can only be reached through the interface type, so this
            // cast is what lands the call on the explicit D1_PES implementation that forwards to
            // base.Channel. The call blocks until a reply arrives. Any exception thrown by the
            // channel, such as a fault or a communication error, passes straight out because
            // nothing here catches it.
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom(inValue);
            // Only the stream property leaves this method. If the response holds null there, the
            // caller gets null rather than an exception.
            return retVal.MCCIMT002300MessageStream;
        }
        /// <summary>
        /// EditorBrowsable Advanced hides this wrapper-taking member from default IntelliSense
        /// lists and steers callers to the plain-argument overload. As an explicit member it can be
        /// called only on a D1_PES-typed reference.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom request) {
            // The channel's Task is handed back with no await and no continuation, so the response
            // wrapper reaches the caller exactly as the channel produced it.
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomAsync(request);
        }
        
        /// <summary>
        /// Asynchronous form of the patient evaluation. It builds the same wrapper as the
        /// synchronous overload, but its Task yields the whole
        /// evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomResponse. An awaiting caller must
        /// therefore read MCCIMT002300MessageStream itself, and the two overloads do not return the
        /// same type.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomResponse> evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomAsync(string catalogCode, string patientId, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom();
            // These assignments mirror the synchronous overload field for field. When the wrapper
            // gains a field, both overloads need the same assignment, or the two paths will send
            // different requests.
            inValue.catalogCode = catalogCode;
            inValue.patientId = patientId;
            inValue.XMLOptions = XMLOptions;
            // Without the cast, the name would bind to this three-parameter method, which has no
            // overload taking the wrapper. The cast is needed to reach the explicit async member.
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for the enrollment lookup. Like each explicit member in this
        /// class, it neither inspects nor changes the request and returns the channel's response
        /// wrapper whole; the public overload does the unwrapping.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.getProviderOrganizationQualityProgramEnrollmentsResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getProviderOrganizationQualityProgramEnrollments(cyviRix.Framework.InterfaceEngine.PersiviaService.getProviderOrganizationQualityProgramEnrollments request) {
            // base.Channel is the proxy ClientBase exposes for the D1_PES contract. Each explicit
            // member in this class sends its request through it.
            return base.Channel.getProviderOrganizationQualityProgramEnrollments(request);
        }
        
        /// <summary>
        /// Returns the quality program enrollments for one provider within one organization, taken
        /// from the EnrolledProgramRespForDup member of the response.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.EnrolledProgramRespForDup getProviderOrganizationQualityProgramEnrollments(string providerId, string organizationId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getProviderOrganizationQualityProgramEnrollments inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getProviderOrganizationQualityProgramEnrollments();
            // Both identifiers are stored without any check, so an empty or null id is left for
            // the service to accept or reject.
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            // The cast routes the call to the explicit member above. That member is the only
            // synchronous place that touches base.Channel for this operation.
            cyviRix.Framework.InterfaceEngine.PersiviaService.getProviderOrganizationQualityProgramEnrollmentsResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getProviderOrganizationQualityProgramEnrollments(inValue);
            // The response wrapper is dropped here; callers see only EnrolledProgramRespForDup.
            return retVal.EnrolledProgramRespForDup;
        }
        
        /// <summary>
        /// Explicit asynchronous member, hidden from IntelliSense like its synchronous sibling. It
        /// passes the wrapper straight to the channel's async operation and returns that Task.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getProviderOrganizationQualityProgramEnrollmentsResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getProviderOrganizationQualityProgramEnrollmentsAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.getProviderOrganizationQualityProgramEnrollments request) {
            return base.Channel.getProviderOrganizationQualityProgramEnrollmentsAsync(request);
        }
        
        /// <summary>
        /// Asynchronous enrollment lookup. The Task carries the full
        /// getProviderOrganizationQualityProgramEnrollmentsResponse. After awaiting, reading its
        /// EnrolledProgramRespForDup gives the same value the synchronous overload returns
        /// directly.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getProviderOrganizationQualityProgramEnrollmentsResponse> getProviderOrganizationQualityProgramEnrollmentsAsync(string providerId, string organizationId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getProviderOrganizationQualityProgramEnrollments inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getProviderOrganizationQualityProgramEnrollments();
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            // The channel's Task is returned unchanged, so this method adds no await and no
            // continuation of its own.
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getProviderOrganizationQualityProgramEnrollmentsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for the provider-level enrollment check. It returns the
        /// channel's response wrapper as is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderEnrolledInQualityProgramResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.isProviderEnrolledInQualityProgram(cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderEnrolledInQualityProgram request) {
            return base.Channel.isProviderEnrolledInQualityProgram(request);
        }
        
        /// <summary>
        /// Checks whether one provider is enrolled in the program given by programCode. Only
        /// providerId and programCode are sent. The organization-scoped variant further down adds
        /// organizationId but returns the same IsProviderEnrolledResp type.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.IsProviderEnrolledResp isProviderEnrolledInQualityProgram(string providerId, string programCode) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderEnrolledInQualityProgram inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderEnrolledInQualityProgram();
            // Both values are plain strings, so a swapped pair at a call site still compiles and
            // is sent as given. Argument order at call sites therefore matters.
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            // The interface cast reaches the explicit member above. Exceptions from the channel
            // pass through to the caller uncaught.
            cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderEnrolledInQualityProgramResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).isProviderEnrolledInQualityProgram(inValue);
            // Only IsProviderEnrolledResp leaves this method, not the response wrapper.
            return retVal.IsProviderEnrolledResp;
        }
        
        /// <summary>
        /// Explicit async member for the same check, kept out of default IntelliSense lists.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderEnrolledInQualityProgramResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.isProviderEnrolledInQualityProgramAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderEnrolledInQualityProgram request) {
            return base.Channel.isProviderEnrolledInQualityProgramAsync(request);
        }
        
        /// <summary>
        /// Asynchronous provider enrollment check. Its Task yields the whole
        /// isProviderEnrolledInQualityProgramResponse, and the caller reads IsProviderEnrolledResp
        /// from it after awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderEnrolledInQualityProgramResponse> isProviderEnrolledInQualityProgramAsync(string providerId, string programCode) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderEnrolledInQualityProgram inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderEnrolledInQualityProgram();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            // Returning the explicit member's Task as is keeps this overload free of any await.
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).isProviderEnrolledInQualityProgramAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for the enterprise variables lookup. It forwards the wrapper
        /// to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.getVariablesForEnterpriseResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getVariablesForEnterprise(cyviRix.Framework.InterfaceEngine.PersiviaService.getVariablesForEnterprise request) {
            return base.Channel.getVariablesForEnterprise(request);
        }
        
        /// <summary>
        /// Fetches the variables for one enterprise. The return type variablesForEnterpriseResp and
        /// the response property VariablesForEnterpriseResp differ only in letter case, so take
        /// care when searching for either name.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.variablesForEnterpriseResp getVariablesForEnterprise(string enterpriseId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getVariablesForEnterprise inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getVariablesForEnterprise();
            // enterpriseId is the only request field, and it is stored without a check.
            inValue.enterpriseId = enterpriseId;
            // The call blocks on the channel through the explicit member until a reply or an
            // exception arrives.
            cyviRix.Framework.InterfaceEngine.PersiviaService.getVariablesForEnterpriseResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getVariablesForEnterprise(inValue);
            // Returns only the variables member of the response wrapper.
            return retVal.VariablesForEnterpriseResp;
        }
        
        /// <summary>
        /// Explicit async member for the enterprise variables lookup, hidden from default
        /// IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getVariablesForEnterpriseResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getVariablesForEnterpriseAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.getVariablesForEnterprise request) {
            return base.Channel.getVariablesForEnterpriseAsync(request);
        }
        
        /// <summary>
        /// Asynchronous enterprise variables lookup. The caller awaits
        /// getVariablesForEnterpriseResponse and reads VariablesForEnterpriseResp from it.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getVariablesForEnterpriseResponse> getVariablesForEnterpriseAsync(string enterpriseId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getVariablesForEnterprise inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getVariablesForEnterprise();
            inValue.enterpriseId = enterpriseId;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getVariablesForEnterpriseAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for job schedule details. The wrapper goes to the channel
        /// unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.getJobScheduleDetailsResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getJobScheduleDetails(cyviRix.Framework.InterfaceEngine.PersiviaService.getJobScheduleDetails request) {
            return base.Channel.getJobScheduleDetails(request);
        }
        
        /// <summary>
        /// Returns the schedule details of one job as JobScheduleDetailsResp.
        /// reScheduleJobProcessing further down takes the same jobId string.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.JobScheduleDetailsResp getJobScheduleDetails(string jobId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getJobScheduleDetails inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getJobScheduleDetails();
            inValue.jobId = jobId;
            // The interface cast reaches the explicit member. The call blocks until the channel
            // replies or throws.
            cyviRix.Framework.InterfaceEngine.PersiviaService.getJobScheduleDetailsResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getJobScheduleDetails(inValue);
            // Only the JobScheduleDetailsResp member is returned.
            return retVal.JobScheduleDetailsResp;
        }
        
        /// <summary>
        /// Explicit async member for the schedule lookup, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getJobScheduleDetailsResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getJobScheduleDetailsAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.getJobScheduleDetails request) {
            return base.Channel.getJobScheduleDetailsAsync(request);
        }
        
        /// <summary>
        /// Asynchronous schedule lookup. Its Task yields getJobScheduleDetailsResponse, from which
        /// the caller reads JobScheduleDetailsResp.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getJobScheduleDetailsResponse> getJobScheduleDetailsAsync(string jobId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getJobScheduleDetails inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getJobScheduleDetails();
            inValue.jobId = jobId;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getJobScheduleDetailsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for single-measure evaluation, forwarding to the channel
        /// unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions(request);
        }
        
        /// <summary>
        /// Evaluates one measure, named by measureCode, against an RCMR_IN000002UV01 message. The
        /// _mtom operations in this class move byte arrays. This one instead passes the message as
        /// a typed object and returns a typed MCCI_MT002300Message, so callers work with object
        /// graphs rather than raw bytes.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.MCCI_MT002300Message evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions(string measureCode, cyviRix.Framework.InterfaceEngine.PersiviaService.RCMR_IN000002UV01 RCMR_IN000002UV01, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions();
            // measureCode, the message object and XMLOptions are stored without checks. A null
            // message is not rejected here.
            inValue.measureCode = measureCode;
            inValue.RCMR_IN000002UV01 = RCMR_IN000002UV01;
            inValue.XMLOptions = XMLOptions;
            // A blocking channel call through the explicit member. Faults propagate uncaught.
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions(inValue);
            // Returns the MCCIMT002300Message member of the response rather than the wrapper.
            return retVal.MCCIMT002300Message;
        }
        
        /// <summary>
        /// Explicit async member for single-measure evaluation, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsAsync(request);
        }
        
        /// <summary>
        /// Asynchronous single-measure evaluation. The Task yields the full
        /// evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsResponse, from which the caller reads
        /// MCCIMT002300Message.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsResponse> evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsAsync(string measureCode, cyviRix.Framework.InterfaceEngine.PersiviaService.RCMR_IN000002UV01 RCMR_IN000002UV01, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions();
            inValue.measureCode = measureCode;
            inValue.RCMR_IN000002UV01 = RCMR_IN000002UV01;
            inValue.XMLOptions = XMLOptions;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_measure_xmlOptionsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for the measure-list evaluation. It returns the channel's
        /// response wrapper unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom(request);
        }
        
        /// <summary>
        /// Evaluates several measures in one request. For example, a measureCodeList holding two
        /// codes travels with a single RCMR_IN000002UV01Stream in one wrapper and one channel call.
        /// The outcome comes back as one EvaluateMeasureListResp, not one result per code.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.EvaluateMeasureListResp evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom(string[] measureCodeList, byte[] RCMR_IN000002UV01Stream, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom();
            // The code array and the byte stream are stored as given. A null or empty
            // measureCodeList is not rejected here.
            inValue.measureCodeList = measureCodeList;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.XMLOptions = XMLOptions;
            // A blocking channel call through the explicit member. Exceptions are not caught.
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom(inValue);
            // Only EvaluateMeasureListResp is returned from the response wrapper.
            return retVal.EvaluateMeasureListResp;
        }
        
        /// <summary>
        /// Explicit async member for the measure-list evaluation, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomAsync(request);
        }
        
        /// <summary>
        /// Asynchronous measure-list evaluation. Awaiting yields the response wrapper, whose
        /// EvaluateMeasureListResp matches what the synchronous overload returns.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse> evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomAsync(string[] measureCodeList, byte[] RCMR_IN000002UV01Stream, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom();
            inValue.measureCodeList = measureCodeList;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.XMLOptions = XMLOptions;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for the eligibility check. It forwards the wrapper to the
        /// channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.checkPatientEligibility_mtom(cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility_mtom request) {
            return base.Channel.checkPatientEligibility_mtom(request);
        }
        
        /// <summary>
        /// Submits a patient message as bytes, with a catalog code and an enterprise id, and
        /// returns a d1_ack. autoEnrollFlag is a string, not a bool, so whatever text the caller
        /// passes is stored without conversion or validation.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.d1_ack checkPatientEligibility_mtom(byte[] RCMR_IN000002UV01Stream, string catalogCode, string autoEnrollFlag, string enterpriseId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility_mtom();
            // All four fields are copied in without checks. A null byte array reaches the channel
            // as given.
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.catalogCode = catalogCode;
            inValue.autoEnrollFlag = autoEnrollFlag;
            inValue.enterpriseId = enterpriseId;
            // A blocking call through the explicit member. If the channel throws, the exception
            // leaves here before any d1_ack is read.
            cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).checkPatientEligibility_mtom(inValue);
            // The response member is named return, a C# keyword, so the @ prefix is needed to use
            // it as an identifier. Other d1_ack operations in this class read a member named D1Ack
            // instead.
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit async member for the eligibility check, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.checkPatientEligibility_mtomAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility_mtom request) {
            return base.Channel.checkPatientEligibility_mtomAsync(request);
        }
        
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility_mtomResponse> checkPatientEligibility_mtomAsync(byte[] RCMR_IN000002UV01Stream, string catalogCode, string autoEnrollFlag, string enterpriseId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility_mtom();
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.catalogCode = catalogCode;
            inValue.autoEnrollFlag = autoEnrollFlag;
            inValue.enterpriseId = enterpriseId;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).checkPatientEligibility_mtomAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for rescheduling. It forwards the wrapper to the channel
        /// unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.reScheduleJobProcessingResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.reScheduleJobProcessing(cyviRix.Framework.InterfaceEngine.PersiviaService.reScheduleJobProcessing request) {
            return base.Channel.reScheduleJobProcessing(request);
        }
        
        /// <summary>
        /// Moves a job to a new schedule and returns the service's d1_ack. jobScheduleDate is a
        /// plain string, and no parsing or format check happens here, so the format is whatever the
        /// caller passes.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.d1_ack reScheduleJobProcessing(string jobId, string jobScheduleDate) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.reScheduleJobProcessing inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.reScheduleJobProcessing();
            inValue.jobId = jobId;
            inValue.jobScheduleDate = jobScheduleDate;
            // Through the explicit member to the channel. The call blocks until the
            // acknowledgement or an exception arrives.
            cyviRix.Framework.InterfaceEngine.PersiviaService.reScheduleJobProcessingResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).reScheduleJobProcessing(inValue);
            // The acknowledgement sits in D1Ack, unlike the eligibility operations, which read
            // @return.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Explicit async member for rescheduling, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.reScheduleJobProcessingResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.reScheduleJobProcessingAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.reScheduleJobProcessing request) {
            return base.Channel.reScheduleJobProcessingAsync(request);
        }
        
        /// <summary>
        /// Asynchronous rescheduling. Awaiting yields reScheduleJobProcessingResponse, whose D1Ack
        /// is the value the synchronous overload returns.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.reScheduleJobProcessingResponse> reScheduleJobProcessingAsync(string jobId, string jobScheduleDate) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.reScheduleJobProcessing inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.reScheduleJobProcessing();
            inValue.jobId = jobId;
            inValue.jobScheduleDate = jobScheduleDate;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).reScheduleJobProcessingAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for setting a subscription. It forwards the wrapper to the
        /// channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderOrganizationQualityProgramSubscriptionResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.setProviderOrganizationQualityProgramSubscription(cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderOrganizationQualityProgramSubscription request) {
            return base.Channel.setProviderOrganizationQualityProgramSubscription(request);
        }
        
        /// <summary>
        /// Sets the measures a provider subscribes to under one program within one organization,
        /// and returns a d1_ack. The four values travel together in one wrapper, so the whole
        /// subscription goes out as a single request.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.d1_ack setProviderOrganizationQualityProgramSubscription(string providerId, string programCode, string organizationId, string[] measureCodeList) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderOrganizationQualityProgramSubscription inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderOrganizationQualityProgramSubscription();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            // measureCodeList is stored as given. A null or empty array is not rejected here.
            inValue.measureCodeList = measureCodeList;
            cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderOrganizationQualityProgramSubscriptionResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).setProviderOrganizationQualityProgramSubscription(inValue);
            // The acknowledgement is read from D1Ack.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Explicit async member for setting a subscription, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderOrganizationQualityProgramSubscriptionResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.setProviderOrganizationQualityProgramSubscriptionAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderOrganizationQualityProgramSubscription request) {
            return base.Channel.setProviderOrganizationQualityProgramSubscriptionAsync(request);
        }
        
        /// <summary>
        /// Asynchronous subscription update. Its Task yields the full
        /// setProviderOrganizationQualityProgramSubscriptionResponse, and the caller reads D1Ack
        /// from it.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderOrganizationQualityProgramSubscriptionResponse> setProviderOrganizationQualityProgramSubscriptionAsync(string providerId, string programCode, string organizationId, string[] measureCodeList) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderOrganizationQualityProgramSubscription inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderOrganizationQualityProgramSubscription();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            inValue.measureCodeList = measureCodeList;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).setProviderOrganizationQualityProgramSubscriptionAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for listing quality programs. It forwards the wrapper to the
        /// channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.getQualityProgramsResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getQualityPrograms(cyviRix.Framework.InterfaceEngine.PersiviaService.getQualityPrograms request) {
            return base.Channel.getQualityPrograms(request);
        }
        
        /// <summary>
        /// Lists the quality programs. The operation takes no arguments, yet a request wrapper is
        /// still built, because the contract member it calls takes one even when it is empty.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.D1QualityProgramResp getQualityPrograms() {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getQualityPrograms inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getQualityPrograms();
            cyviRix.Framework.InterfaceEngine.PersiviaService.getQualityProgramsResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getQualityPrograms(inValue);
            // Returns the D1QualityProgram member, whose type is D1QualityProgramResp.
            return retVal.D1QualityProgram;
        }
        
        /// <summary>
        /// Explicit async member for listing quality programs, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getQualityProgramsResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getQualityProgramsAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.getQualityPrograms request) {
            return base.Channel.getQualityProgramsAsync(request);
        }
        
        /// <summary>
        /// Asynchronous program listing. It still builds an empty wrapper, for the same reason as
        /// the synchronous overload.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getQualityProgramsResponse> getQualityProgramsAsync() {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getQualityPrograms inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getQualityPrograms();
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getQualityProgramsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for suspending an enrollment. It forwards the wrapper to the
        /// channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderQualityProgramEnrollmentResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.suspendProviderQualityProgramEnrollment(cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderQualityProgramEnrollment request) {
            return base.Channel.suspendProviderQualityProgramEnrollment(request);
        }
        
        /// <summary>
        /// Suspends a provider's enrollment in one program and returns a d1_ack. It takes the same
        /// providerId and programCode pair as isProviderEnrolledInQualityProgram above.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.d1_ack suspendProviderQualityProgramEnrollment(string providerId, string programCode) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderQualityProgramEnrollment inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderQualityProgramEnrollment();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            // A blocking call through the explicit member. Exceptions are not caught.
            cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderQualityProgramEnrollmentResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).suspendProviderQualityProgramEnrollment(inValue);
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Explicit async member for suspension, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderQualityProgramEnrollmentResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.suspendProviderQualityProgramEnrollmentAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderQualityProgramEnrollment request) {
            return base.Channel.suspendProviderQualityProgramEnrollmentAsync(request);
        }
        
        /// <summary>
        /// Asynchronous suspension. The caller awaits the response wrapper and reads its D1Ack.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderQualityProgramEnrollmentResponse> suspendProviderQualityProgramEnrollmentAsync(string providerId, string programCode) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderQualityProgramEnrollment inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderQualityProgramEnrollment();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).suspendProviderQualityProgramEnrollmentAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for fetching one knowledge entry. It forwards the wrapper to
        /// the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryByIdResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getKnowledgeEntryById(cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryById request) {
            return base.Channel.getKnowledgeEntryById(request);
        }
        
        /// <summary>
        /// Fetches one knowledge entry by entryId. It returns D1KnowledgeResp, the same type
        /// getKnowledgeEntryList returns, so one piece of code can handle both results.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.D1KnowledgeResp getKnowledgeEntryById(string entryId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryById inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryById();
            inValue.entryId = entryId;
            cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryByIdResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getKnowledgeEntryById(inValue);
            // Only D1KnowledgeResp is returned from the response wrapper.
            return retVal.D1KnowledgeResp;
        }
        
        /// <summary>
        /// Explicit async member for the entry lookup, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryByIdResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getKnowledgeEntryByIdAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryById request) {
            return base.Channel.getKnowledgeEntryByIdAsync(request);
        }
        
        /// <summary>
        /// Asynchronous entry lookup. Awaiting yields getKnowledgeEntryByIdResponse, whose
        /// D1KnowledgeResp the caller reads.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryByIdResponse> getKnowledgeEntryByIdAsync(string entryId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryById inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryById();
            inValue.entryId = entryId;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getKnowledgeEntryByIdAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for the anchor variables update. It forwards the wrapper to
        /// the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderReportAnchorVariablesValuesResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.setProviderReportAnchorVariablesValues(cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderReportAnchorVariablesValues request) {
            return base.Channel.setProviderReportAnchorVariablesValues(request);
        }
        
        /// <summary>
        /// Sends an enterprise id with two further strings, reportStartDateVarName and
        /// reportEndDateVarName, and returns a d1_ack. All three are stored without checks. The
        /// same enterpriseId type of value is what getVariablesForEnterprise takes.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.d1_ack setProviderReportAnchorVariablesValues(string enterpriseId, string reportStartDateVarName, string reportEndDateVarName) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderReportAnchorVariablesValues inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderReportAnchorVariablesValues();
            inValue.enterpriseId = enterpriseId;
            inValue.reportStartDateVarName = reportStartDateVarName;
            inValue.reportEndDateVarName = reportEndDateVarName;
            // A blocking call through the explicit member. Exceptions are not caught.
            cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderReportAnchorVariablesValuesResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).setProviderReportAnchorVariablesValues(inValue);
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Explicit async member for the anchor variables update, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderReportAnchorVariablesValuesResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.setProviderReportAnchorVariablesValuesAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderReportAnchorVariablesValues request) {
            return base.Channel.setProviderReportAnchorVariablesValuesAsync(request);
        }
        
        /// <summary>
        /// Asynchronous anchor variables update. The caller awaits the response wrapper and reads
        /// its D1Ack.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderReportAnchorVariablesValuesResponse> setProviderReportAnchorVariablesValuesAsync(string enterpriseId, string reportStartDateVarName, string reportEndDateVarName) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderReportAnchorVariablesValues inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderReportAnchorVariablesValues();
            inValue.enterpriseId = enterpriseId;
            inValue.reportStartDateVarName = reportStartDateVarName;
            inValue.reportEndDateVarName = reportEndDateVarName;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).setProviderReportAnchorVariablesValuesAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for the CM eligibility variant. It forwards the wrapper to
        /// the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityForCM_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.checkPatientEligibilityForCM_mtom(cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityForCM_mtom request) {
            return base.Channel.checkPatientEligibilityForCM_mtom(request);
        }
        
        public cyviRix.Framework.InterfaceEngine.PersiviaService.d1_ack checkPatientEligibilityForCM_mtom(byte[] RCMR_IN000002UV01Stream, string catalogCode, string autoEnrollFlag, string enterpriseId, string practiceId, string patientId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityForCM_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityForCM_mtom();
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.catalogCode = catalogCode;
            inValue.autoEnrollFlag = autoEnrollFlag;
            inValue.enterpriseId = enterpriseId;
            // practiceId and patientId are the two fields this variant adds. Like the rest, they
            // are stored without checks.
            inValue.practiceId = practiceId;
            inValue.patientId = patientId;
            cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityForCM_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).checkPatientEligibilityForCM_mtom(inValue);
            // The keyword-named return member again needs the @ prefix.
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit async member for the CM eligibility variant, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityForCM_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.checkPatientEligibilityForCM_mtomAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityForCM_mtom request) {
            return base.Channel.checkPatientEligibilityForCM_mtomAsync(request);
        }
        
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityForCM_mtomResponse> checkPatientEligibilityForCM_mtomAsync(byte[] RCMR_IN000002UV01Stream, string catalogCode, string autoEnrollFlag, string enterpriseId, string practiceId, string patientId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityForCM_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityForCM_mtom();
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.catalogCode = catalogCode;
            inValue.autoEnrollFlag = autoEnrollFlag;
            inValue.enterpriseId = enterpriseId;
            inValue.practiceId = practiceId;
            inValue.patientId = patientId;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).checkPatientEligibilityForCM_mtomAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for the knowledge entry list. It forwards the wrapper to the
        /// channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryListResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getKnowledgeEntryList(cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryList request) {
            return base.Channel.getKnowledgeEntryList(request);
        }
        
        /// <summary>
        /// Lists knowledge entries. The operation takes no arguments, so the wrapper is sent empty.
        /// The result type D1KnowledgeResp is shared with getKnowledgeEntryById.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.D1KnowledgeResp getKnowledgeEntryList() {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryList inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryList();
            cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryListResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getKnowledgeEntryList(inValue);
            return retVal.D1KnowledgeResp;
        }
        
        /// <summary>
        /// Explicit async member for the entry list, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryListResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getKnowledgeEntryListAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryList request) {
            return base.Channel.getKnowledgeEntryListAsync(request);
        }
        
        /// <summary>
        /// Asynchronous entry list. An empty wrapper is still required by the explicit member it
        /// calls.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryListResponse> getKnowledgeEntryListAsync() {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryList inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryList();
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getKnowledgeEntryListAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for the validation switch query. It forwards the wrapper to
        /// the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.isCCDValidationOnResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.isCCDValidationOn(cyviRix.Framework.InterfaceEngine.PersiviaService.isCCDValidationOn request) {
            return base.Channel.isCCDValidationOn(request);
        }
        
        /// <summary>
        /// Asks the service for its validation switch and returns it as onOffType. The response
        /// property has the same name as the operation, isCCDValidationOn.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.onOffType isCCDValidationOn() {
            cyviRix.Framework.InterfaceEngine.PersiviaService.isCCDValidationOn inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.isCCDValidationOn();
            cyviRix.Framework.InterfaceEngine.PersiviaService.isCCDValidationOnResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).isCCDValidationOn(inValue);
            return retVal.isCCDValidationOn;
        }
        
        /// <summary>
        /// Explicit async member for the switch query, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.isCCDValidationOnResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.isCCDValidationOnAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.isCCDValidationOn request) {
            return base.Channel.isCCDValidationOnAsync(request);
        }
        
        /// <summary>
        /// Asynchronous switch query. Awaiting yields isCCDValidationOnResponse, whose
        /// isCCDValidationOn member holds the onOffType value.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.isCCDValidationOnResponse> isCCDValidationOnAsync() {
            cyviRix.Framework.InterfaceEngine.PersiviaService.isCCDValidationOn inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.isCCDValidationOn();
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).isCCDValidationOnAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for the organization-scoped enrollment check. It forwards
        /// the wrapper to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderOrganizationEnrolledInQualityProgramResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.isProviderOrganizationEnrolledInQualityProgram(cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderOrganizationEnrolledInQualityProgram request) {
            return base.Channel.isProviderOrganizationEnrolledInQualityProgram(request);
        }
        
        /// <summary>
        /// Organization-scoped enrollment check. It sends the same providerId and programCode as
        /// isProviderEnrolledInQualityProgram plus organizationId, and returns the same
        /// IsProviderEnrolledResp type.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.IsProviderEnrolledResp isProviderOrganizationEnrolledInQualityProgram(string providerId, string programCode, string organizationId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderOrganizationEnrolledInQualityProgram inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderOrganizationEnrolledInQualityProgram();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            // A blocking call through the explicit member. Exceptions are not caught.
            cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderOrganizationEnrolledInQualityProgramResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).isProviderOrganizationEnrolledInQualityProgram(inValue);
            return retVal.IsProviderEnrolledResp;
        }
        
        /// <summary>
        /// Explicit async member for the organization-scoped check, hidden from default
        /// IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderOrganizationEnrolledInQualityProgramResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.isProviderOrganizationEnrolledInQualityProgramAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderOrganizationEnrolledInQualityProgram request) {
            return base.Channel.isProviderOrganizationEnrolledInQualityProgramAsync(request);
        }
        
        /// <summary>
        /// Asynchronous organization-scoped check. The caller reads IsProviderEnrolledResp from the
        /// awaited response wrapper.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderOrganizationEnrolledInQualityProgramResponse> isProviderOrganizationEnrolledInQualityProgramAsync(string providerId, string programCode, string organizationId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderOrganizationEnrolledInQualityProgram inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.isProviderOrganizationEnrolledInQualityProgram();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).isProviderOrganizationEnrolledInQualityProgramAsync(inValue);
        }
        
        /// <summary>
        /// Explicit synchronous member for the version query. It forwards the wrapper to the
        /// channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.pesVersionDetailsResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.pesVersionDetails(cyviRix.Framework.InterfaceEngine.PersiviaService.pesVersionDetails request) {
            return base.Channel.pesVersionDetails(request);
        }
        
        /// <summary>
        /// Returns the service's version information as a plain string, taken from the versionInfo
        /// member of the response. The request wrapper is sent empty.
        /// </summary>
        public string pesVersionDetails() {
            cyviRix.Framework.InterfaceEngine.PersiviaService.pesVersionDetails inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.pesVersionDetails();
            cyviRix.Framework.InterfaceEngine.PersiviaService.pesVersionDetailsResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).pesVersionDetails(inValue);
            return retVal.versionInfo;
        }
        
        /// <summary>
        /// Explicit async member for the version query, hidden from default IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.pesVersionDetailsResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.pesVersionDetailsAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.pesVersionDetails request) {
            return base.Channel.pesVersionDetailsAsync(request);
        }
        
        /// <summary>
        /// Asynchronous version query. Awaiting yields pesVersionDetailsResponse, whose versionInfo
        /// holds the string the synchronous overload returns.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.pesVersionDetailsResponse> pesVersionDetailsAsync() {
            cyviRix.Framework.InterfaceEngine.PersiviaService.pesVersionDetails inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.pesVersionDetails();
            // As with the other parameterless operations, an empty wrapper is passed because the
            // explicit member takes one.
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).pesVersionDetailsAsync(inValue);
        }
    }
}
