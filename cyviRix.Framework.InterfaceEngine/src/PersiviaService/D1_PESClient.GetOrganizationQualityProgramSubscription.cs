/*
 * Sends calls for the D1_PES service contract through the WCF ClientBase channel, so the rest of
 * the program can call each remote operation either with a request wrapper object or with plain
 * arguments. For most operations shown, an explicit interface method hands the wrapper straight to
 * base.Channel. A public overload builds that wrapper from its arguments and calls the interface
 * member through a cast to D1_PES; the synchronous form then returns one member of the response.
 * The asynchronous overloads take the same path but return the channel's Task of the whole
 * response wrapper. This code keeps no state beyond what ClientBase holds, and it neither
 * validates nor catches anything, so null arguments and channel exceptions pass straight through.
 */
#pragma warning disable 1591

namespace cyviRix.Framework.InterfaceEngine.PersiviaService {
    public partial class D1_PESClient : System.ServiceModel.ClientBase<D1_PES>, D1_PES {
        
        /// <summary>
        /// Synchronous convenience form. It packs the organization and program identifiers into a
        /// request wrapper, sends it, and returns only the SubscribedMeasureResp member, so nothing
        /// else in the response wrapper reaches the caller.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.SubscribedMeasureResp getOrganizationQualityProgramSubscription(string organizationId, string programCode) {
            // A new wrapper is created on each call, so concurrent calls on one client do not
            // share request objects. Null strings are stored as given, because no argument checks
            // happen here.
            cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramSubscription inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramSubscription();
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            // The interface member that takes the wrapper is reached only through the D1_PES type,
            // so this cast is required. Without it, no accessible member of the class accepts the
            // wrapper type, and the call no longer compiles.
            cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramSubscriptionResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getOrganizationQualityProgramSubscription(inValue);
            // retVal is read without a null check, so this line relies on the interface call
            // returning a response object. An exception from that call ends the method before this
            // line runs.
            return retVal.SubscribedMeasureResp;
        }
        
        /// <summary>
        /// EditorBrowsableState.Advanced hides this member from editor completion, and as an
        /// explicit implementation it can be called only through a D1_PES reference. The
        /// asynchronous overload below reaches the channel through this member.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramSubscriptionResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getOrganizationQualityProgramSubscriptionAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramSubscription request) {
            // base.Channel is the D1_PES proxy that ClientBase exposes. Calling it serializes the
            // wrapper and sends it to the client's configured endpoint, and the Task it produces
            // is passed back untouched.
            return base.Channel.getOrganizationQualityProgramSubscriptionAsync(request);
        }
        
        /// <summary>
        /// Returns the channel's Task without awaiting it, so the result is the whole
        /// getOrganizationQualityProgramSubscriptionResponse. Unlike the synchronous form, this
        /// overload leaves callers to read SubscribedMeasureResp themselves.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramSubscriptionResponse> getOrganizationQualityProgramSubscriptionAsync(string organizationId, string programCode) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramSubscription inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramSubscription();
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            // Nothing is awaited here, so no continuation is scheduled by this method. Whatever
            // the remote call raises is left to the caller, through the Task or the call itself,
            // and is not handled in this class.
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getOrganizationQualityProgramSubscriptionAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for the subscribed-measure batch evaluation. The
        /// public overload further down forwards to it through the interface cast, and it in turn
        /// forwards to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom request) {
            // The wrapper goes to the channel exactly as built by the caller. The response wrapper
            // comes back whole, and the public overload decides which member to expose.
            return base.Channel.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom(request);
        }
        
        /// <summary>
        /// Takes a list of measure codes, a byte payload and XMLOptions, and returns only
        /// BatchEvaluationMeasureListResp. Neither the list nor the byte array is inspected here,
        /// so an empty or null list is sent unchanged, and the service decides how to treat it.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.BatchEvaluationMeasureListResp evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom(string[] measureCodeList, byte[] MCCIIN200101Stream, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom();
            inValue.measureCodeList = measureCodeList;
            inValue.MCCIIN200101Stream = MCCIIN200101Stream;
            inValue.XMLOptions = XMLOptions;
            // Routes through the interface so that the explicit, channel-backed member above does
            // the transport. The cast is needed because that member is not part of the class's
            // public surface.
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom(inValue);
            // The response wrapper is discarded after this member is taken from it.
            return retVal.BatchEvaluationMeasureListResp;
        }
        
        /// <summary>
        /// Task-based twin of the explicit batch method above. The public asynchronous overload
        /// below depends on it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtomAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom request) {
            // The channel's Task completes with the full response wrapper. No work is chained onto
            // it here.
            return base.Channel.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtomAsync(request);
        }
        
        /// <summary>
        /// Mirrors the synchronous overload's argument handling but hands back the Task of the
        /// response wrapper. After awaiting, callers reach the result through
        /// BatchEvaluationMeasureListResp.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtomResponse> evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtomAsync(string[] measureCodeList, byte[] MCCIIN200101Stream, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtom();
            inValue.measureCodeList = measureCodeList;
            inValue.MCCIIN200101Stream = MCCIIN200101Stream;
            inValue.XMLOptions = XMLOptions;
            // All three wrapper members are set before this call, which matters because the
            // wrapper is handed to the channel at this point. A member assigned after dispatch
            // would not be part of the request.
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluateCCDA_batch_subscribedMsrList_MU_xmlOptions_mtomAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for batch patient evaluation with XML options. It
        /// only forwards to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions(request);
        }
        
        /// <summary>
        /// Unlike the operations that take raw bytes, this one takes the batch message as a typed
        /// object, MCCIIN200100. The result is a typed object too, taken from the MCCIIN200101
        /// member of the response.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsResponseMCCIIN200101 evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions(string catalogCode, cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsMCCIIN200100 MCCIIN200100, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions();
            inValue.catalogCode = catalogCode;
            inValue.MCCIIN200100 = MCCIIN200100;
            inValue.XMLOptions = XMLOptions;
            // Goes through the explicit member above via the interface cast. Any fault from the
            // channel propagates out of this method unchanged.
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions(inValue);
            // Only the typed reply member is returned. The response wrapper object itself is
            // dropped.
            return retVal.MCCIIN200101;
        }
        
        /// <summary>
        /// Task-returning counterpart used by the public asynchronous overload below. It adds no
        /// behaviour beyond the channel call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsAsync(request);
        }
        
        /// <summary>
        /// Builds the same wrapper as the synchronous form from catalogCode, the typed message and
        /// XMLOptions. It returns the channel's Task, so callers unwrap MCCIIN200101 after
        /// awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsResponse> evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsAsync(string catalogCode, cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsMCCIIN200100 MCCIIN200100, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions();
            inValue.catalogCode = catalogCode;
            inValue.MCCIIN200100 = MCCIIN200100;
            inValue.XMLOptions = XMLOptions;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_batch_xmlOptionsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for submitting a batch as a byte payload. The public
        /// overload below calls it through the interface cast.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.submitPatient_hl7_v3_cda_r2_batch_mtom(cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_mtom request) {
            return base.Channel.submitPatient_hl7_v3_cda_r2_batch_mtom(request);
        }
        
        /// <summary>
        /// Takes the batch as a raw byte array and returns raw bytes. No parsing happens in either
        /// direction here, so callers must produce and interpret the payload themselves.
        /// </summary>
        public byte[] submitPatient_hl7_v3_cda_r2_batch_mtom(byte[] MCCIIN200100Stream) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_mtom();
            inValue.MCCIIN200100Stream = MCCIIN200100Stream;
            cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).submitPatient_hl7_v3_cda_r2_batch_mtom(inValue);
            // The returned array is the MCCIMT002300MessageStream member of the response. If that
            // member is null, a null array reaches the caller.
            return retVal.MCCIMT002300MessageStream;
        }
        
        /// <summary>
        /// Task-returning form of the byte-payload submission. The asynchronous overload below is
        /// built on it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.submitPatient_hl7_v3_cda_r2_batch_mtomAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_mtom request) {
            return base.Channel.submitPatient_hl7_v3_cda_r2_batch_mtomAsync(request);
        }
        
        /// <summary>
        /// Wraps the byte array and returns the channel's Task of the full response. After
        /// awaiting, callers must read MCCIMT002300MessageStream themselves.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_mtomResponse> submitPatient_hl7_v3_cda_r2_batch_mtomAsync(byte[] MCCIIN200100Stream) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_mtom();
            inValue.MCCIIN200100Stream = MCCIIN200100Stream;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).submitPatient_hl7_v3_cda_r2_batch_mtomAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for suspending an organization's program enrollment.
        /// It passes the wrapper straight to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.suspendOrganizationQualityProgramEnrollmentResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.suspendOrganizationQualityProgramEnrollment(cyviRix.Framework.InterfaceEngine.PersiviaService.suspendOrganizationQualityProgramEnrollment request) {
            return base.Channel.suspendOrganizationQualityProgramEnrollment(request);
        }
        
        /// <summary>
        /// Two plain strings, organizationId then programCode, are copied into the wrapper. Both
        /// have the same type, so swapping them at a call site still compiles, and argument order
        /// has to be checked by eye.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.d1_ack suspendOrganizationQualityProgramEnrollment(string organizationId, string programCode) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.suspendOrganizationQualityProgramEnrollment inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.suspendOrganizationQualityProgramEnrollment();
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            cyviRix.Framework.InterfaceEngine.PersiviaService.suspendOrganizationQualityProgramEnrollmentResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).suspendOrganizationQualityProgramEnrollment(inValue);
            // Only the D1Ack member is returned. Callers judge success or failure from that
            // acknowledgement object, because this method adds no interpretation of its own.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Task-based counterpart of the suspend operation. The overload below relies on it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.suspendOrganizationQualityProgramEnrollmentResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.suspendOrganizationQualityProgramEnrollmentAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.suspendOrganizationQualityProgramEnrollment request) {
            return base.Channel.suspendOrganizationQualityProgramEnrollmentAsync(request);
        }
        
        /// <summary>
        /// Same packing as the synchronous suspend. The result is the Task of the whole response,
        /// so D1Ack is read after awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.suspendOrganizationQualityProgramEnrollmentResponse> suspendOrganizationQualityProgramEnrollmentAsync(string organizationId, string programCode) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.suspendOrganizationQualityProgramEnrollment inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.suspendOrganizationQualityProgramEnrollment();
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).suspendOrganizationQualityProgramEnrollmentAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for updating a provider organization's enrollment.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.updateProviderOrgQualityProgramEnrollmentResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.updateProviderOrgQualityProgramEnrollment(cyviRix.Framework.InterfaceEngine.PersiviaService.updateProviderOrgQualityProgramEnrollment request) {
            return base.Channel.updateProviderOrgQualityProgramEnrollment(request);
        }
        
        /// <summary>
        /// Unlike the other enrollment calls, this one carries a structured ProviderEnrollment
        /// object together with a program code. The object is placed into the wrapper without
        /// inspection, and only D1Ack comes back.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.d1_ack updateProviderOrgQualityProgramEnrollment(cyviRix.Framework.InterfaceEngine.PersiviaService.ProviderEnrollment providerEnrollment, string programCode) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.updateProviderOrgQualityProgramEnrollment inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.updateProviderOrgQualityProgramEnrollment();
            inValue.providerEnrollment = providerEnrollment;
            inValue.programCode = programCode;
            // The interface cast sends this through the explicit member above rather than straight
            // to the channel, so both paths share one dispatch point.
            cyviRix.Framework.InterfaceEngine.PersiviaService.updateProviderOrgQualityProgramEnrollmentResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).updateProviderOrgQualityProgramEnrollment(inValue);
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Task-returning form of the update operation, used by the asynchronous overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.updateProviderOrgQualityProgramEnrollmentResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.updateProviderOrgQualityProgramEnrollmentAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.updateProviderOrgQualityProgramEnrollment request) {
            return base.Channel.updateProviderOrgQualityProgramEnrollmentAsync(request);
        }
        
        /// <summary>
        /// Packs the enrollment object and program code like the synchronous form, but leaves
        /// unwrapping of D1Ack to the caller.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.updateProviderOrgQualityProgramEnrollmentResponse> updateProviderOrgQualityProgramEnrollmentAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.ProviderEnrollment providerEnrollment, string programCode) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.updateProviderOrgQualityProgramEnrollment inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.updateProviderOrgQualityProgramEnrollment();
            inValue.providerEnrollment = providerEnrollment;
            inValue.programCode = programCode;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).updateProviderOrgQualityProgramEnrollmentAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for ending a patient's registry enrollment.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.terminateEnrollmentToRegistryResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.terminateEnrollmentToRegistry(cyviRix.Framework.InterfaceEngine.PersiviaService.terminateEnrollmentToRegistry request) {
            return base.Channel.terminateEnrollmentToRegistry(request);
        }
        
        /// <summary>
        /// Takes three consecutive string identifiers: patient, registry and enterprise. Because
        /// they share one type, a call such as terminateEnrollmentToRegistry(registry, patient,
        /// enterprise) compiles but sends the values in the wrong wrapper members.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.d1_ack terminateEnrollmentToRegistry(string patientId, string registryId, string enterpriseId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.terminateEnrollmentToRegistry inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.terminateEnrollmentToRegistry();
            inValue.patientId = patientId;
            inValue.registryId = registryId;
            inValue.enterpriseId = enterpriseId;
            cyviRix.Framework.InterfaceEngine.PersiviaService.terminateEnrollmentToRegistryResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).terminateEnrollmentToRegistry(inValue);
            // Returns the acknowledgement alone. Whether the termination took effect can be read
            // only from its contents.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Task-based counterpart of the termination call. The asynchronous overload below forwards
        /// to it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.terminateEnrollmentToRegistryResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.terminateEnrollmentToRegistryAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.terminateEnrollmentToRegistry request) {
            return base.Channel.terminateEnrollmentToRegistryAsync(request);
        }
        
        /// <summary>
        /// Sets the same three members in the same order as the synchronous form, then returns the
        /// channel's Task of the response wrapper.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.terminateEnrollmentToRegistryResponse> terminateEnrollmentToRegistryAsync(string patientId, string registryId, string enterpriseId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.terminateEnrollmentToRegistry inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.terminateEnrollmentToRegistry();
            inValue.patientId = patientId;
            inValue.registryId = registryId;
            inValue.enterpriseId = enterpriseId;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).terminateEnrollmentToRegistryAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for evaluating a single patient document with XML
        /// options.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_xmlOptionsResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_xmlOptions(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_xmlOptions request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_xmlOptions(request);
        }
        
        /// <summary>
        /// Takes a catalog code, a typed RCMR_IN000002UV01 message and XMLOptions. It returns a
        /// typed MCCI_MT002300Message instead of the byte stream that the mtom variants return.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.MCCI_MT002300Message evaluatePatient_hl7_v3_cda_r2_xmlOptions(string catalogCode, cyviRix.Framework.InterfaceEngine.PersiviaService.RCMR_IN000002UV01 RCMR_IN000002UV01, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_xmlOptions inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_xmlOptions();
            inValue.catalogCode = catalogCode;
            inValue.RCMR_IN000002UV01 = RCMR_IN000002UV01;
            inValue.XMLOptions = XMLOptions;
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_xmlOptionsResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_xmlOptions(inValue);
            // Only the MCCIMT002300Message member is returned to the caller.
            return retVal.MCCIMT002300Message;
        }
        
        /// <summary>
        /// Task-returning form of the single-patient typed evaluation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_xmlOptionsResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_xmlOptionsAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_xmlOptions request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_xmlOptionsAsync(request);
        }
        
        /// <summary>
        /// Builds the same three-member wrapper and returns the Task. After awaiting, callers take
        /// MCCIMT002300Message from the response themselves.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_xmlOptionsResponse> evaluatePatient_hl7_v3_cda_r2_xmlOptionsAsync(string catalogCode, cyviRix.Framework.InterfaceEngine.PersiviaService.RCMR_IN000002UV01 RCMR_IN000002UV01, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_xmlOptions inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_xmlOptions();
            inValue.catalogCode = catalogCode;
            inValue.RCMR_IN000002UV01 = RCMR_IN000002UV01;
            inValue.XMLOptions = XMLOptions;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_xmlOptionsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for evaluating one patient stream against a list of
        /// measures.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_measureList_mtom(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_mtom request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_measureList_mtom(request);
        }
        
        /// <summary>
        /// Combines a measure-code list with the patient document as raw bytes. For example, a list
        /// of three codes and a byte payload are both stored unchanged in the wrapper, and
        /// EvaluateMeasureListResp is the only part returned.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.EvaluateMeasureListResp evaluatePatient_hl7_v3_cda_r2_measureList_mtom(string[] measureCodeList, byte[] RCMR_IN000002UV01Stream) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_mtom();
            inValue.measureCodeList = measureCodeList;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_measureList_mtom(inValue);
            // Any other part of the response wrapper is not exposed by this overload.
            return retVal.EvaluateMeasureListResp;
        }
        
        /// <summary>
        /// Task-based counterpart used by the asynchronous measure-list overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_measureList_mtomAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_mtom request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_measureList_mtomAsync(request);
        }
        
        /// <summary>
        /// Returns the Task of the whole response. Callers read EvaluateMeasureListResp after the
        /// task completes.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_mtomResponse> evaluatePatient_hl7_v3_cda_r2_measureList_mtomAsync(string[] measureCodeList, byte[] RCMR_IN000002UV01Stream) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measureList_mtom();
            inValue.measureCodeList = measureCodeList;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_measureList_mtomAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for deleting an enterprise variable value.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.deleteEnterpriseVariableValueResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.deleteEnterpriseVariableValue(cyviRix.Framework.InterfaceEngine.PersiviaService.deleteEnterpriseVariableValue request) {
            return base.Channel.deleteEnterpriseVariableValue(request);
        }
        
        /// <summary>
        /// The variableToDelete object is passed through as the wrapper's single member. This code
        /// does no null or content check, so whatever the caller supplies is serialized and sent.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.d1_ack deleteEnterpriseVariableValue(cyviRix.Framework.InterfaceEngine.PersiviaService.variableToDelete VariableToDelete) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.deleteEnterpriseVariableValue inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.deleteEnterpriseVariableValue();
            inValue.VariableToDelete = VariableToDelete;
            cyviRix.Framework.InterfaceEngine.PersiviaService.deleteEnterpriseVariableValueResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).deleteEnterpriseVariableValue(inValue);
            // Hands back only the acknowledgement from the delete response.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Task-returning counterpart of the delete operation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.deleteEnterpriseVariableValueResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.deleteEnterpriseVariableValueAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.deleteEnterpriseVariableValue request) {
            return base.Channel.deleteEnterpriseVariableValueAsync(request);
        }
        
        /// <summary>
        /// Wraps the variable description and returns the channel's Task of the response, leaving
        /// D1Ack for the caller to read.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.deleteEnterpriseVariableValueResponse> deleteEnterpriseVariableValueAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.variableToDelete VariableToDelete) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.deleteEnterpriseVariableValue inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.deleteEnterpriseVariableValue();
            inValue.VariableToDelete = VariableToDelete;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).deleteEnterpriseVariableValueAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for reinstating a provider's program enrollment.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.reinstateProviderQualityProgramEnrollmentResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.reinstateProviderQualityProgramEnrollment(cyviRix.Framework.InterfaceEngine.PersiviaService.reinstateProviderQualityProgramEnrollment request) {
            return base.Channel.reinstateProviderQualityProgramEnrollment(request);
        }
        
        /// <summary>
        /// Takes providerId and programCode as two strings. As with the other two-string calls,
        /// their order is not checked, so a swapped pair still compiles.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.d1_ack reinstateProviderQualityProgramEnrollment(string providerId, string programCode) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.reinstateProviderQualityProgramEnrollment inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.reinstateProviderQualityProgramEnrollment();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            cyviRix.Framework.InterfaceEngine.PersiviaService.reinstateProviderQualityProgramEnrollmentResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).reinstateProviderQualityProgramEnrollment(inValue);
            // Only the acknowledgement is returned from the reinstatement response.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Task-based counterpart of the reinstatement call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.reinstateProviderQualityProgramEnrollmentResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.reinstateProviderQualityProgramEnrollmentAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.reinstateProviderQualityProgramEnrollment request) {
            return base.Channel.reinstateProviderQualityProgramEnrollmentAsync(request);
        }
        
        /// <summary>
        /// Builds the two-member wrapper and returns the Task, so the response is unwrapped by the
        /// caller.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.reinstateProviderQualityProgramEnrollmentResponse> reinstateProviderQualityProgramEnrollmentAsync(string providerId, string programCode) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.reinstateProviderQualityProgramEnrollment inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.reinstateProviderQualityProgramEnrollment();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).reinstateProviderQualityProgramEnrollmentAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for looking up knowledge content by entry identifier.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryContentByIdResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getKnowledgeEntryContentById(cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryContentById request) {
            return base.Channel.getKnowledgeEntryContentById(request);
        }
        
        /// <summary>
        /// A single entryId string is the whole request. The method returns the
        /// D1KnowledgeContentResp member of the response.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.D1KnowledgeContentResp getKnowledgeEntryContentById(string entryId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryContentById inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryContentById();
            inValue.entryId = entryId;
            cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryContentByIdResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getKnowledgeEntryContentById(inValue);
            // The response wrapper is dropped after this member is taken from it.
            return retVal.D1KnowledgeContentResp;
        }
        
        /// <summary>
        /// Task-returning counterpart of the knowledge-content lookup.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryContentByIdResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getKnowledgeEntryContentByIdAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryContentById request) {
            return base.Channel.getKnowledgeEntryContentByIdAsync(request);
        }
        
        /// <summary>
        /// Sends the same single-member wrapper and returns the channel's Task of the response
        /// wrapper.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryContentByIdResponse> getKnowledgeEntryContentByIdAsync(string entryId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryContentById inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getKnowledgeEntryContentById();
            inValue.entryId = entryId;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getKnowledgeEntryContentByIdAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for evaluating one patient stream against a single
        /// measure code.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_measure_mtom(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_mtom request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_measure_mtom(request);
        }
        
        /// <summary>
        /// Differs from the measure-list variant in two ways: it takes one measureCode string, and
        /// it returns raw bytes from MCCIMT002300MessageStream rather than a structured response
        /// object.
        /// </summary>
        public byte[] evaluatePatient_hl7_v3_cda_r2_measure_mtom(string measureCode, byte[] RCMR_IN000002UV01Stream) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_mtom();
            inValue.measureCode = measureCode;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_measure_mtom(inValue);
            // Callers get the raw reply bytes and must parse them themselves.
            return retVal.MCCIMT002300MessageStream;
        }
        
        /// <summary>
        /// Task-based counterpart of the single-measure stream evaluation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_measure_mtomAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_mtom request) {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_measure_mtomAsync(request);
        }
        
        /// <summary>
        /// Packs the measure code and byte payload and returns the Task of the full response.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_mtomResponse> evaluatePatient_hl7_v3_cda_r2_measure_mtomAsync(string measureCode, byte[] RCMR_IN000002UV01Stream) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_mtom();
            inValue.measureCode = measureCode;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_measure_mtomAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for the identifier-based batch evaluation, where the
        /// patient is named by ids rather than sent as a document.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptionsResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions request) {
            return base.Channel.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions(request);
        }
        
        /// <summary>
        /// Takes a measure-code list, four string identifiers in the order patient, enterprise,
        /// provider and organization, and XMLOptions. Mixing up any of the four strings still
        /// compiles, so call sites must keep this exact order.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.BatchEvaluationMeasureListResp evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions(string[] measureCodeList, string patientId, string enterpriseId, string providerId, string organizationId, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions();
            inValue.measureCodeList = measureCodeList;
            inValue.patientId = patientId;
            inValue.enterpriseId = enterpriseId;
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.XMLOptions = XMLOptions;
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptionsResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions(inValue);
            // Returns only BatchEvaluationMeasureListResp, the same result type as the
            // byte-payload batch evaluation.
            return retVal.BatchEvaluationMeasureListResp;
        }
        
        /// <summary>
        /// Task-returning counterpart of the identifier-based batch evaluation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptionsResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptionsAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions request) {
            return base.Channel.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptionsAsync(request);
        }
        
        /// <summary>
        /// All six members are set before dispatch, in the same order as the synchronous form, and
        /// the channel's Task is returned as is.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptionsResponse> evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptionsAsync(string[] measureCodeList, string patientId, string enterpriseId, string providerId, string organizationId, cyviRix.Framework.InterfaceEngine.PersiviaService.XMLOptions XMLOptions) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptions();
            inValue.measureCodeList = measureCodeList;
            inValue.patientId = patientId;
            inValue.enterpriseId = enterpriseId;
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.XMLOptions = XMLOptions;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluateCCDA_batch_subscribedMsrList_Ids_MU_patient_xmlOptionsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for submitting and transforming a batch given as
        /// bytes.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.submit_and_Transform_QRDAI_batch_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.submit_and_Transform_QRDAI_batch_mtom(cyviRix.Framework.InterfaceEngine.PersiviaService.submit_and_Transform_QRDAI_batch_mtom request) {
            return base.Channel.submit_and_Transform_QRDAI_batch_mtom(request);
        }
        
        /// <summary>
        /// Sends the qrda_I bytes with a testID string and returns the MRIM_CDA bytes from the
        /// response. Neither array is parsed or checked here.
        /// </summary>
        public byte[] submit_and_Transform_QRDAI_batch_mtom(byte[] qrda_I, string testID) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.submit_and_Transform_QRDAI_batch_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.submit_and_Transform_QRDAI_batch_mtom();
            inValue.qrda_I = qrda_I;
            inValue.testID = testID;
            cyviRix.Framework.InterfaceEngine.PersiviaService.submit_and_Transform_QRDAI_batch_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).submit_and_Transform_QRDAI_batch_mtom(inValue);
            return retVal.MRIM_CDA;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.submit_and_Transform_QRDAI_batch_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.submit_and_Transform_QRDAI_batch_mtomAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.submit_and_Transform_QRDAI_batch_mtom request) {
            // Task-returning counterpart of the submit-and-transform call.
            return base.Channel.submit_and_Transform_QRDAI_batch_mtomAsync(request);
        }
        
        /// <summary>
        /// Builds the two-member wrapper and returns the Task. After awaiting, callers read
        /// MRIM_CDA from the response.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.submit_and_Transform_QRDAI_batch_mtomResponse> submit_and_Transform_QRDAI_batch_mtomAsync(byte[] qrda_I, string testID) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.submit_and_Transform_QRDAI_batch_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.submit_and_Transform_QRDAI_batch_mtom();
            inValue.qrda_I = qrda_I;
            inValue.testID = testID;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).submit_and_Transform_QRDAI_batch_mtomAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden synchronous entry for cancelling a scheduled job.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.cancelScheduledJobProcessingResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.cancelScheduledJobProcessing(cyviRix.Framework.InterfaceEngine.PersiviaService.cancelScheduledJobProcessing request) {
            return base.Channel.cancelScheduledJobProcessing(request);
        }
        
        /// <summary>
        /// The only input is jobId. The acknowledgement that comes back is the only signal of
        /// whether the cancellation was accepted.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.d1_ack cancelScheduledJobProcessing(string jobId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.cancelScheduledJobProcessing inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.cancelScheduledJobProcessing();
            inValue.jobId = jobId;
            cyviRix.Framework.InterfaceEngine.PersiviaService.cancelScheduledJobProcessingResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).cancelScheduledJobProcessing(inValue);
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Task-based counterpart of the cancellation call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.cancelScheduledJobProcessingResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.cancelScheduledJobProcessingAsync(cyviRix.Framework.InterfaceEngine.PersiviaService.cancelScheduledJobProcessing request) {
            return base.Channel.cancelScheduledJobProcessingAsync(request);
        }
        
        /// <summary>
        /// Wraps jobId and returns the channel's Task, leaving D1Ack for the caller to read.
        /// </summary>
        public System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.cancelScheduledJobProcessingResponse> cancelScheduledJobProcessingAsync(string jobId) {
            cyviRix.Framework.InterfaceEngine.PersiviaService.cancelScheduledJobProcessing inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.cancelScheduledJobProcessing();
            inValue.jobId = jobId;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).cancelScheduledJobProcessingAsync(inValue);
        }
        
        /// <summary>
        /// Explicit, hidden entry for reading a provider organization's program subscriptions. It
        /// is reachable only through a D1_PES reference, and no public overload for it appears
        /// here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyviRix.Framework.InterfaceEngine.PersiviaService.getProviderOrgQualityProgramSubscriptionsResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getProviderOrgQualityProgramSubscriptions(cyviRix.Framework.InterfaceEngine.PersiviaService.getProviderOrgQualityProgramSubscriptions request) {
            // The response wrapper is returned whole, and any exception from the channel passes
            // straight to the caller.
            return base.Channel.getProviderOrgQualityProgramSubscriptions(request);
        }
    }
}

#pragma warning restore 1591
