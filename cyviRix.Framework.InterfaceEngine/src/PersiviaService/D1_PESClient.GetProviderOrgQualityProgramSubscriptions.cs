/*
 * Wraps each remote operation of the D1_PES service contract in a WCF ClientBase proxy, offering
 * four entry points per operation. Each operation's explicit interface member takes a request
 * wrapper object and hands it to base.Channel, which ClientBase builds from its endpoint
 * configuration and which performs the remote call. The public overloads take loose arguments,
 * copy them into a new wrapper, and reach the explicit member through a cast to D1_PES. The
 * synchronous overloads then return one member of the response wrapper, while the asynchronous
 * overloads return the Task of the whole response wrapper. Apart from what ClientBase holds for
 * its channel, no state is kept between calls, so operations can be called in any order.
 */
namespace cyviRix.Framework.InterfaceEngine.PersiviaService {
    
    public partial class D1_PESClient : System.ServiceModel.ClientBase<D1_PES>, D1_PES {
        
        /// <remarks/>
        public SubscribedMeasureResp getProviderOrgQualityProgramSubscriptions(string providerId, string programCode, string organizationId) {
            // A new request wrapper is built on every call, so no argument value from an earlier
            // call on the same client can carry over into this one.
            PersiviaService.getProviderOrgQualityProgramSubscriptions inValue = new PersiviaService.getProviderOrgQualityProgramSubscriptions();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            // The cast to D1_PES is what selects the interface member that takes the wrapper. No
            // public overload accepts a single request object, so without the cast this call would
            // not bind. Exceptions raised by the channel, such as communication or fault
            // exceptions, propagate unchanged to the caller.
            PersiviaService.getProviderOrgQualityProgramSubscriptionsResponse retVal = ((D1_PES)(this)).getProviderOrgQualityProgramSubscriptions(inValue);
            // Only the SubscribedMeasureResp member of the response wrapper reaches the caller.
            // The wrapper object itself stays inside this method.
            return retVal.SubscribedMeasureResp;
        }
        
        /// <summary>
        /// The Advanced setting lets editors that honour EditorBrowsable hide this wrapper-based
        /// member from completion lists, which steers callers to the loose-argument overloads.
        /// Because it is an explicit implementation, it can only be reached through a D1_PES
        /// reference, never through a D1_PES_Client-typed variable.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.getProviderOrgQualityProgramSubscriptionsResponse> PersiviaService.D1_PES.getProviderOrgQualityProgramSubscriptionsAsync(PersiviaService.getProviderOrgQualityProgramSubscriptions request) {
            // The channel's task is returned without awaiting, so completion, faults and
            // cancellation of the remote call all surface through that same task object.
            return base.Channel.getProviderOrgQualityProgramSubscriptionsAsync(request);
        }
        
        /// <summary>
        /// Takes the same three strings in the same order as the synchronous overload, with
        /// programCode second. setProviderOrgQualityProgramSubscription instead expects
        /// organizationId second, so positional string arguments are easy to swap between these
        /// related calls without any compile error.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.getProviderOrgQualityProgramSubscriptionsResponse> getProviderOrgQualityProgramSubscriptionsAsync(string providerId, string programCode, string organizationId) {
            PersiviaService.getProviderOrgQualityProgramSubscriptions inValue = new PersiviaService.getProviderOrgQualityProgramSubscriptions();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            // Unlike the synchronous overload, this returns the task of the whole response
            // wrapper. The caller reads SubscribedMeasureResp from the completed result.
            return ((D1_PES)(this)).getProviderOrgQualityProgramSubscriptionsAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.resumeEnrollmentToRegistryResponse PersiviaService.D1_PES.resumeEnrollmentToRegistry(PersiviaService.resumeEnrollmentToRegistry request) {
            // Forwards the wrapper unchanged to the channel. The public resumeEnrollmentToRegistry
            // overload below reaches this member through its interface cast, so it is the single
            // point where that synchronous request leaves the client.
            return base.Channel.resumeEnrollmentToRegistry(request);
        }
        
        /// <remarks/>
        public d1_ack resumeEnrollmentToRegistry(string patientId, string registryId, string enterpriseId) {
            // patientId, registryId and enterpriseId are copied as given. No check for null or
            // empty values happens here, so whatever the caller passes is what the wrapper
            // carries.
            PersiviaService.resumeEnrollmentToRegistry inValue = new PersiviaService.resumeEnrollmentToRegistry();
            inValue.patientId = patientId;
            inValue.registryId = registryId;
            inValue.enterpriseId = enterpriseId;
            // Routed through the interface cast to the explicit member above, which then calls
            // base.Channel.
            PersiviaService.resumeEnrollmentToRegistryResponse retVal = ((D1_PES)(this)).resumeEnrollmentToRegistry(inValue);
            // Returns the D1Ack member. The same d1_ack type is returned by the enroll,
            // subscription-setting, reinstate, validation, variable and catalog-publishing
            // operations in this class, so handling of the acknowledgement can be shared across
            // them.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Hidden in the same way as the other wrapper-taking members. Callers normally use the
        /// three-string overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.resumeEnrollmentToRegistryResponse> PersiviaService.D1_PES.resumeEnrollmentToRegistryAsync(PersiviaService.resumeEnrollmentToRegistry request) {
            // Hands back the channel's task directly, so no continuation runs on this client once
            // the remote call finishes.
            return base.Channel.resumeEnrollmentToRegistryAsync(request);
        }
        
        /// <summary>
        /// Mirrors the synchronous overload's parameters but returns the full
        /// resumeEnrollmentToRegistryResponse task instead of only the acknowledgement.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.resumeEnrollmentToRegistryResponse> resumeEnrollmentToRegistryAsync(string patientId, string registryId, string enterpriseId) {
            PersiviaService.resumeEnrollmentToRegistry inValue = new PersiviaService.resumeEnrollmentToRegistry();
            inValue.patientId = patientId;
            inValue.registryId = registryId;
            inValue.enterpriseId = enterpriseId;
            // The cast sends the call to the explicit async member, which in turn calls
            // base.Channel.
            return ((D1_PES)(this)).resumeEnrollmentToRegistryAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.enrollPatientToRegistryResponse PersiviaService.D1_PES.enrollPatientToRegistry(PersiviaService.enrollPatientToRegistry request) {
            // Same forwarding pattern as resumeEnrollmentToRegistry. The two operations are told
            // apart only by the wrapper type passed here, not by their arguments.
            return base.Channel.enrollPatientToRegistry(request);
        }
        
        /// <remarks/>
        public d1_ack enrollPatientToRegistry(string patientId, string registryId, string enterpriseId) {
            // Takes exactly the same parameter list as resumeEnrollmentToRegistry. Calling the
            // wrong one of the two still compiles, yet it sends a different remote operation.
            PersiviaService.enrollPatientToRegistry inValue = new PersiviaService.enrollPatientToRegistry();
            inValue.patientId = patientId;
            inValue.registryId = registryId;
            inValue.enterpriseId = enterpriseId;
            // Synchronous call. The calling thread blocks until the channel returns the response
            // wrapper or throws.
            PersiviaService.enrollPatientToRegistryResponse retVal = ((D1_PES)(this)).enrollPatientToRegistry(inValue);
            // Only the D1Ack member is returned to the caller.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Explicit async member, hidden from completion lists like the other wrapper-taking
        /// members.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.enrollPatientToRegistryResponse> PersiviaService.D1_PES.enrollPatientToRegistryAsync(PersiviaService.enrollPatientToRegistry request) {
            // The returned task is the channel's own, so faults are observed when the caller
            // awaits it.
            return base.Channel.enrollPatientToRegistryAsync(request);
        }
        
        /// <summary>
        /// Loose-argument async form. The response is not unwrapped, so callers read D1Ack from the
        /// completed result.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.enrollPatientToRegistryResponse> enrollPatientToRegistryAsync(string patientId, string registryId, string enterpriseId) {
            PersiviaService.enrollPatientToRegistry inValue = new PersiviaService.enrollPatientToRegistry();
            inValue.patientId = patientId;
            inValue.registryId = registryId;
            inValue.enterpriseId = enterpriseId;
            // Dispatches through the interface cast, in the same way as the synchronous overload.
            return ((D1_PES)(this)).enrollPatientToRegistryAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.setProviderOrgQualityProgramSubscriptionResponse PersiviaService.D1_PES.setProviderOrgQualityProgramSubscription(PersiviaService.setProviderOrgQualityProgramSubscription request) {
            // Passes the subscription-setting wrapper straight to the channel.
            return base.Channel.setProviderOrgQualityProgramSubscription(request);
        }
        
        /// <remarks/>
        public d1_ack setProviderOrgQualityProgramSubscription(string providerId, string organizationId, string programCode, string[] measureCodeList) {
            PersiviaService.setProviderOrgQualityProgramSubscription inValue = new PersiviaService.setProviderOrgQualityProgramSubscription();
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            // The array reference is stored in the wrapper as is, with no copy made, so the
            // wrapper sees the caller's array. A null or empty array is passed through without any
            // check.
            inValue.measureCodeList = measureCodeList;
            // The interface cast reaches the explicit member above, which does the channel call.
            PersiviaService.setProviderOrgQualityProgramSubscriptionResponse retVal = ((D1_PES)(this)).setProviderOrgQualityProgramSubscription(inValue);
            // Returns the acknowledgement only. The response wrapper is not exposed.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Async explicit member for setting subscriptions.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.setProviderOrgQualityProgramSubscriptionResponse> PersiviaService.D1_PES.setProviderOrgQualityProgramSubscriptionAsync(PersiviaService.setProviderOrgQualityProgramSubscription request) {
            // Returns the channel's task unchanged.
            return base.Channel.setProviderOrgQualityProgramSubscriptionAsync(request);
        }
        
        /// <summary>
        /// Same four parameters in the same order as the synchronous overload. The measure list is
        /// handed over by reference here as well.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.setProviderOrgQualityProgramSubscriptionResponse> setProviderOrgQualityProgramSubscriptionAsync(string providerId, string organizationId, string programCode, string[] measureCodeList) {
            PersiviaService.setProviderOrgQualityProgramSubscription inValue = new PersiviaService.setProviderOrgQualityProgramSubscription();
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.programCode = programCode;
            // Because the array is shared rather than copied, changing it before the task
            // completes means the wrapper no longer holds the values the caller started with.
            inValue.measureCodeList = measureCodeList;
            // Returns the task of the full setProviderOrgQualityProgramSubscriptionResponse.
            return ((D1_PES)(this)).setProviderOrgQualityProgramSubscriptionAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.reinstateProviderOrganizationQualityProgramEnrollmentResponse PersiviaService.D1_PES.reinstateProviderOrganizationQualityProgramEnrollment(PersiviaService.reinstateProviderOrganizationQualityProgramEnrollment request) {
            // Forwards the reinstate request unchanged.
            return base.Channel.reinstateProviderOrganizationQualityProgramEnrollment(request);
        }
        
        /// <remarks/>
        public d1_ack reinstateProviderOrganizationQualityProgramEnrollment(string providerId, string programCode, string organizationId) {
            PersiviaService.reinstateProviderOrganizationQualityProgramEnrollment inValue = new PersiviaService.reinstateProviderOrganizationQualityProgramEnrollment();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            // Blocking call through the interface cast.
            PersiviaService.reinstateProviderOrganizationQualityProgramEnrollmentResponse retVal = ((D1_PES)(this)).reinstateProviderOrganizationQualityProgramEnrollment(inValue);
            // Only the D1Ack member is returned.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Hidden explicit async member.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.reinstateProviderOrganizationQualityProgramEnrollmentResponse> PersiviaService.D1_PES.reinstateProviderOrganizationQualityProgramEnrollmentAsync(PersiviaService.reinstateProviderOrganizationQualityProgramEnrollment request) {
            // The channel's task is passed back without awaiting.
            return base.Channel.reinstateProviderOrganizationQualityProgramEnrollmentAsync(request);
        }
        
        /// <summary>
        /// Async counterpart. Callers unwrap D1Ack from the task result themselves.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.reinstateProviderOrganizationQualityProgramEnrollmentResponse> reinstateProviderOrganizationQualityProgramEnrollmentAsync(string providerId, string programCode, string organizationId) {
            PersiviaService.reinstateProviderOrganizationQualityProgramEnrollment inValue = new PersiviaService.reinstateProviderOrganizationQualityProgramEnrollment();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            // Dispatch to the explicit async member through the D1_PES cast.
            return ((D1_PES)(this)).reinstateProviderOrganizationQualityProgramEnrollmentAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.getKnowledgeEntryByCodeResponse PersiviaService.D1_PES.getKnowledgeEntryByCode(PersiviaService.getKnowledgeEntryByCode request) {
            // Forwards the knowledge lookup wrapper to the channel.
            return base.Channel.getKnowledgeEntryByCode(request);
        }
        
        /// <remarks/>
        public D1KnowledgeResp getKnowledgeEntryByCode(string entryCode) {
            PersiviaService.getKnowledgeEntryByCode inValue = new PersiviaService.getKnowledgeEntryByCode();
            inValue.entryCode = entryCode;
            // Blocking remote call through the interface cast.
            PersiviaService.getKnowledgeEntryByCodeResponse retVal = ((D1_PES)(this)).getKnowledgeEntryByCode(inValue);
            // Returns the D1KnowledgeResp member, which is a different response type from the
            // acknowledgement-returning operations.
            return retVal.D1KnowledgeResp;
        }
        
        /// <summary>
        /// Explicit async member for the knowledge lookup.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.getKnowledgeEntryByCodeResponse> PersiviaService.D1_PES.getKnowledgeEntryByCodeAsync(PersiviaService.getKnowledgeEntryByCode request) {
            // Channel task returned as is.
            return base.Channel.getKnowledgeEntryByCodeAsync(request);
        }
        
        /// <summary>
        /// Async form. Its result is the whole getKnowledgeEntryByCodeResponse rather than the
        /// unwrapped D1KnowledgeResp.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.getKnowledgeEntryByCodeResponse> getKnowledgeEntryByCodeAsync(string entryCode) {
            PersiviaService.getKnowledgeEntryByCode inValue = new PersiviaService.getKnowledgeEntryByCode();
            inValue.entryCode = entryCode;
            // Dispatches through the interface cast.
            return ((D1_PES)(this)).getKnowledgeEntryByCodeAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse PersiviaService.D1_PES.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom(PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom request) {
            // Sends the enterprise evaluation wrapper, including its byte payload, through the
            // channel.
            return base.Channel.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom(request);
        }
        
        /// <remarks/>
        public EvaluateMeasureListResp evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom(string enterpriseId, string[] measureCodeList, byte[] RCMR_IN000002UV01Stream, XMLOptions XMLOptions) {
            PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom inValue = new PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom();
            inValue.enterpriseId = enterpriseId;
            inValue.measureCodeList = measureCodeList;
            // The byte array reference is placed in the wrapper without copying. The channel
            // serializes whatever bytes are present when it sends.
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.XMLOptions = XMLOptions;
            // Blocking call, so the caller waits for the evaluation result.
            PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse retVal = ((D1_PES)(this)).evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom(inValue);
            // Returns the EvaluateMeasureListResp member, unlike the single-measure evaluation
            // below, which returns raw bytes.
            return retVal.EvaluateMeasureListResp;
        }
        
        /// <summary>
        /// Explicit async member for enterprise evaluation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse> PersiviaService.D1_PES.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomAsync(PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom request) {
            // Channel task returned unchanged.
            return base.Channel.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomAsync(request);
        }
        
        /// <summary>
        /// Same four parameters as the synchronous overload. It returns the full response task.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomResponse> evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomAsync(string enterpriseId, string[] measureCodeList, byte[] RCMR_IN000002UV01Stream, XMLOptions XMLOptions) {
            PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom inValue = new PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtom();
            inValue.enterpriseId = enterpriseId;
            inValue.measureCodeList = measureCodeList;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.XMLOptions = XMLOptions;
            // Routed through the interface cast to the explicit async member.
            return ((D1_PES)(this)).evaluateEnterprisePatient_hl7_v3_cda_r2_measureList_xmlOptions_mtomAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.enrollProvidersOrgInQualityProgramsResponse PersiviaService.D1_PES.enrollProvidersOrgInQualityPrograms(PersiviaService.enrollProvidersOrgInQualityPrograms request) {
            // Forwards the batch enrollment wrapper.
            return base.Channel.enrollProvidersOrgInQualityPrograms(request);
        }
        
        /// <remarks/>
        public ProviderProgramEnrollmentsResponseProviderProgramEnrollmentAck[] enrollProvidersOrgInQualityPrograms(ProviderProgramEnrollmentsProviderProgramEnrollment[] providerProgramEnrollments) {
            PersiviaService.enrollProvidersOrgInQualityPrograms inValue = new PersiviaService.enrollProvidersOrgInQualityPrograms();
            // The input array is stored by reference in the wrapper.
            inValue.providerProgramEnrollments = providerProgramEnrollments;
            PersiviaService.enrollProvidersOrgInQualityProgramsResponse retVal = ((D1_PES)(this)).enrollProvidersOrgInQualityPrograms(inValue);
            // Returns the providerProgramEnrollmentsResponse member directly, so an array is what
            // the caller receives.
            return retVal.providerProgramEnrollmentsResponse;
        }
        
        /// <summary>
        /// Explicit async member for batch enrollment.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.enrollProvidersOrgInQualityProgramsResponse> PersiviaService.D1_PES.enrollProvidersOrgInQualityProgramsAsync(PersiviaService.enrollProvidersOrgInQualityPrograms request) {
            // Channel task returned without awaiting.
            return base.Channel.enrollProvidersOrgInQualityProgramsAsync(request);
        }
        
        /// <summary>
        /// Async batch form. The caller reads providerProgramEnrollmentsResponse from the completed
        /// result.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.enrollProvidersOrgInQualityProgramsResponse> enrollProvidersOrgInQualityProgramsAsync(ProviderProgramEnrollmentsProviderProgramEnrollment[] providerProgramEnrollments) {
            PersiviaService.enrollProvidersOrgInQualityPrograms inValue = new PersiviaService.enrollProvidersOrgInQualityPrograms();
            inValue.providerProgramEnrollments = providerProgramEnrollments;
            // Dispatch through the D1_PES cast.
            return ((D1_PES)(this)).enrollProvidersOrgInQualityProgramsAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.submitQRDAIResponse PersiviaService.D1_PES.submitQRDAI(PersiviaService.submitQRDAI request) {
            // Forwards the submission wrapper to the channel.
            return base.Channel.submitQRDAI(request);
        }
        
        /// <remarks/>
        public byte[] submitQRDAI(byte[] QRDA_I, string arg1) {
            PersiviaService.submitQRDAI inValue = new PersiviaService.submitQRDAI();
            inValue.QRDA_I = QRDA_I;
            inValue.arg1 = arg1;
            // Blocking call through the interface cast.
            PersiviaService.submitQRDAIResponse retVal = ((D1_PES)(this)).submitQRDAI(inValue);
            // Returns the MRIM_CDA byte array from the response. The caller receives raw bytes and
            // must parse them itself.
            return retVal.MRIM_CDA;
        }
        
        /// <summary>
        /// Explicit async member for submission.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.submitQRDAIResponse> PersiviaService.D1_PES.submitQRDAIAsync(PersiviaService.submitQRDAI request) {
            // Channel task returned unchanged.
            return base.Channel.submitQRDAIAsync(request);
        }
        
        /// <summary>
        /// Async form with the same two parameters. It returns the whole submitQRDAIResponse.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.submitQRDAIResponse> submitQRDAIAsync(byte[] QRDA_I, string arg1) {
            PersiviaService.submitQRDAI inValue = new PersiviaService.submitQRDAI();
            inValue.QRDA_I = QRDA_I;
            inValue.arg1 = arg1;
            // Dispatch through the interface cast.
            return ((D1_PES)(this)).submitQRDAIAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtomResponse PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom(PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom request) {
            // Forwards the single-measure evaluation wrapper.
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom(request);
        }
        
        /// <remarks/>
        public byte[] evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom(string measureCode, byte[] RCMR_IN000002UV01Stream, XMLOptions XMLOptions) {
            PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom inValue = new PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom();
            inValue.measureCode = measureCode;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.XMLOptions = XMLOptions;
            // Blocking call through the interface cast.
            PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtomResponse retVal = ((D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom(inValue);
            // Returns the MCCIMT002300MessageStream bytes rather than a typed response object.
            return retVal.MCCIMT002300MessageStream;
        }
        
        /// <summary>
        /// Explicit async member for single-measure evaluation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtomResponse> PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtomAsync(PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom request) {
            // Channel task passed back directly.
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtomAsync(request);
        }
        
        /// <summary>
        /// Async form. Callers read MCCIMT002300MessageStream from the completed response.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtomResponse> evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtomAsync(string measureCode, byte[] RCMR_IN000002UV01Stream, XMLOptions XMLOptions) {
            PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom inValue = new PersiviaService.evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtom();
            inValue.measureCode = measureCode;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.XMLOptions = XMLOptions;
            // Dispatch through the D1_PES cast.
            return ((D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_measure_xmlOptions_mtomAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.evaluatePatient_hl7_v3_cda_r2_mtomResponse PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_mtom(PersiviaService.evaluatePatient_hl7_v3_cda_r2_mtom request) {
            // Forwards the catalog-based evaluation wrapper.
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_mtom(request);
        }
        
        /// <remarks/>
        public byte[] evaluatePatient_hl7_v3_cda_r2_mtom(string catalogCode, byte[] RCMR_IN000002UV01Stream) {
            PersiviaService.evaluatePatient_hl7_v3_cda_r2_mtom inValue = new PersiviaService.evaluatePatient_hl7_v3_cda_r2_mtom();
            inValue.catalogCode = catalogCode;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            // Blocking call through the interface cast.
            PersiviaService.evaluatePatient_hl7_v3_cda_r2_mtomResponse retVal = ((D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_mtom(inValue);
            // Returns the same response member name, MCCIMT002300MessageStream, as the
            // measure-based evaluation.
            return retVal.MCCIMT002300MessageStream;
        }
        
        /// <summary>
        /// Explicit async member for catalog evaluation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.evaluatePatient_hl7_v3_cda_r2_mtomResponse> PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_mtomAsync(PersiviaService.evaluatePatient_hl7_v3_cda_r2_mtom request) {
            // Channel task returned unchanged.
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_mtomAsync(request);
        }
        
        /// <summary>
        /// Async form with the same two parameters as the synchronous overload.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.evaluatePatient_hl7_v3_cda_r2_mtomResponse> evaluatePatient_hl7_v3_cda_r2_mtomAsync(string catalogCode, byte[] RCMR_IN000002UV01Stream) {
            PersiviaService.evaluatePatient_hl7_v3_cda_r2_mtom inValue = new PersiviaService.evaluatePatient_hl7_v3_cda_r2_mtom();
            inValue.catalogCode = catalogCode;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            // Dispatch through the interface cast.
            return ((D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_mtomAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.setCCDValidationResponse PersiviaService.D1_PES.setCCDValidation(PersiviaService.setCCDValidation request) {
            // Forwards the validation-setting wrapper.
            return base.Channel.setCCDValidation(request);
        }
        
        /// <remarks/>
        public d1_ack setCCDValidation(PersiviaService.onOffType ON_OFF) {
            PersiviaService.setCCDValidation inValue = new PersiviaService.setCCDValidation();
            inValue.ON_OFF = ON_OFF;
            // Blocking call through the interface cast.
            PersiviaService.setCCDValidationResponse retVal = ((D1_PES)(this)).setCCDValidation(inValue);
            // Returns the D1Ack member.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Explicit async member for the validation setting.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.setCCDValidationResponse> PersiviaService.D1_PES.setCCDValidationAsync(PersiviaService.setCCDValidation request) {
            // Channel task returned without awaiting.
            return base.Channel.setCCDValidationAsync(request);
        }
        
        /// <summary>
        /// Async form taking the same enum argument.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.setCCDValidationResponse> setCCDValidationAsync(PersiviaService.onOffType ON_OFF) {
            PersiviaService.setCCDValidation inValue = new PersiviaService.setCCDValidation();
            inValue.ON_OFF = ON_OFF;
            // Dispatch through the D1_PES cast.
            return ((D1_PES)(this)).setCCDValidationAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.publishPublicSimpleCatalogResponse PersiviaService.D1_PES.publishPublicSimpleCatalog(PersiviaService.publishPublicSimpleCatalog request) {
            // Forwards the simple-catalog publishing wrapper.
            return base.Channel.publishPublicSimpleCatalog(request);
        }
        
        /// <remarks/>
        public d1_ack publishPublicSimpleCatalog(PersiviaService.d1_public_simple_catalog d1_public_simple_catalog) {
            PersiviaService.publishPublicSimpleCatalog inValue = new PersiviaService.publishPublicSimpleCatalog();
            inValue.d1_public_simple_catalog = d1_public_simple_catalog;
            // Blocking call through the interface cast.
            PersiviaService.publishPublicSimpleCatalogResponse retVal = ((D1_PES)(this)).publishPublicSimpleCatalog(inValue);
            // The response member here is named d1_ack, in lower case, rather than D1Ack as in
            // most other operations. Renaming either one would break this line.
            return retVal.d1_ack;
        }
        
        /// <summary>
        /// Explicit async member for simple-catalog publishing.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.publishPublicSimpleCatalogResponse> PersiviaService.D1_PES.publishPublicSimpleCatalogAsync(PersiviaService.publishPublicSimpleCatalog request) {
            // Channel task returned unchanged.
            return base.Channel.publishPublicSimpleCatalogAsync(request);
        }
        
        /// <summary>
        /// Async form. Callers read d1_ack from the completed response.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.publishPublicSimpleCatalogResponse> publishPublicSimpleCatalogAsync(PersiviaService.d1_public_simple_catalog d1_public_simple_catalog) {
            PersiviaService.publishPublicSimpleCatalog inValue = new PersiviaService.publishPublicSimpleCatalog();
            inValue.d1_public_simple_catalog = d1_public_simple_catalog;
            // Dispatch through the interface cast.
            return ((D1_PES)(this)).publishPublicSimpleCatalogAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.getProviderOrganizationQualityProgramSubscriptionsResponse PersiviaService.D1_PES.getProviderOrganizationQualityProgramSubscriptions(PersiviaService.getProviderOrganizationQualityProgramSubscriptions request) {
            // Forwards the organization subscription query wrapper.
            return base.Channel.getProviderOrganizationQualityProgramSubscriptions(request);
        }
        
        /// <remarks/>
        public SubscribedMeasureResp getProviderOrganizationQualityProgramSubscriptions(string providerId, string programCode, string organizationId) {
            PersiviaService.getProviderOrganizationQualityProgramSubscriptions inValue = new PersiviaService.getProviderOrganizationQualityProgramSubscriptions();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            // Blocking call through the interface cast.
            PersiviaService.getProviderOrganizationQualityProgramSubscriptionsResponse retVal = ((D1_PES)(this)).getProviderOrganizationQualityProgramSubscriptions(inValue);
            // Returns SubscribedMeasureResp, the same member as the shorter-named query.
            return retVal.SubscribedMeasureResp;
        }
        
        /// <summary>
        /// Explicit async member for this query.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.getProviderOrganizationQualityProgramSubscriptionsResponse> PersiviaService.D1_PES.getProviderOrganizationQualityProgramSubscriptionsAsync(PersiviaService.getProviderOrganizationQualityProgramSubscriptions request) {
            // Channel task returned unchanged.
            return base.Channel.getProviderOrganizationQualityProgramSubscriptionsAsync(request);
        }
        
        /// <summary>
        /// Async form with the providerId, programCode, organizationId order.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.getProviderOrganizationQualityProgramSubscriptionsResponse> getProviderOrganizationQualityProgramSubscriptionsAsync(string providerId, string programCode, string organizationId) {
            PersiviaService.getProviderOrganizationQualityProgramSubscriptions inValue = new PersiviaService.getProviderOrganizationQualityProgramSubscriptions();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            // Dispatch through the D1_PES cast.
            return ((D1_PES)(this)).getProviderOrganizationQualityProgramSubscriptionsAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.enrollOrganizationInQualityProgramResponse PersiviaService.D1_PES.enrollOrganizationInQualityProgram(PersiviaService.enrollOrganizationInQualityProgram request) {
            // Forwards the organization enrollment wrapper.
            return base.Channel.enrollOrganizationInQualityProgram(request);
        }
        
        /// <remarks/>
        public d1_ack enrollOrganizationInQualityProgram(OrganizationEnrollment organizationEnrollment, string programCode) {
            PersiviaService.enrollOrganizationInQualityProgram inValue = new PersiviaService.enrollOrganizationInQualityProgram();
            inValue.organizationEnrollment = organizationEnrollment;
            inValue.programCode = programCode;
            // Blocking call through the interface cast.
            PersiviaService.enrollOrganizationInQualityProgramResponse retVal = ((D1_PES)(this)).enrollOrganizationInQualityProgram(inValue);
            // Returns the D1Ack member.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Explicit async member for organization enrollment.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.enrollOrganizationInQualityProgramResponse> PersiviaService.D1_PES.enrollOrganizationInQualityProgramAsync(PersiviaService.enrollOrganizationInQualityProgram request) {
            // Channel task returned directly.
            return base.Channel.enrollOrganizationInQualityProgramAsync(request);
        }
        
        /// <summary>
        /// Async form with the same two arguments.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.enrollOrganizationInQualityProgramResponse> enrollOrganizationInQualityProgramAsync(OrganizationEnrollment organizationEnrollment, string programCode) {
            PersiviaService.enrollOrganizationInQualityProgram inValue = new PersiviaService.enrollOrganizationInQualityProgram();
            inValue.organizationEnrollment = organizationEnrollment;
            inValue.programCode = programCode;
            // Dispatch through the interface cast.
            return ((D1_PES)(this)).enrollOrganizationInQualityProgramAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.getProviderOrgQualityProgramEnrollmentsResponse PersiviaService.D1_PES.getProviderOrgQualityProgramEnrollments(PersiviaService.getProviderOrgQualityProgramEnrollments request) {
            // Forwards the enrollment query wrapper.
            return base.Channel.getProviderOrgQualityProgramEnrollments(request);
        }
        
        /// <remarks/>
        public EnrolledProgramRespForDup getProviderOrgQualityProgramEnrollments(string providerId, string organizationId) {
            PersiviaService.getProviderOrgQualityProgramEnrollments inValue = new PersiviaService.getProviderOrgQualityProgramEnrollments();
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            // Blocking call through the interface cast.
            PersiviaService.getProviderOrgQualityProgramEnrollmentsResponse retVal = ((D1_PES)(this)).getProviderOrgQualityProgramEnrollments(inValue);
            // Returns the EnrolledProgramRespForDup member of the response.
            return retVal.EnrolledProgramRespForDup;
        }
        
        /// <summary>
        /// Explicit async member for the enrollment query.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.getProviderOrgQualityProgramEnrollmentsResponse> PersiviaService.D1_PES.getProviderOrgQualityProgramEnrollmentsAsync(PersiviaService.getProviderOrgQualityProgramEnrollments request) {
            // Channel task returned unchanged.
            return base.Channel.getProviderOrgQualityProgramEnrollmentsAsync(request);
        }
        
        /// <summary>
        /// Async form with the same two strings.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.getProviderOrgQualityProgramEnrollmentsResponse> getProviderOrgQualityProgramEnrollmentsAsync(string providerId, string organizationId) {
            PersiviaService.getProviderOrgQualityProgramEnrollments inValue = new PersiviaService.getProviderOrgQualityProgramEnrollments();
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            // Dispatch through the D1_PES cast.
            return ((D1_PES)(this)).getProviderOrgQualityProgramEnrollmentsAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.setEnterpriseVariableValueResponse PersiviaService.D1_PES.setEnterpriseVariableValue(PersiviaService.setEnterpriseVariableValue request) {
            // Forwards the variable-setting wrapper.
            return base.Channel.setEnterpriseVariableValue(request);
        }
        
        /// <remarks/>
        public d1_ack setEnterpriseVariableValue(variableToSet VariableToSet) {
            PersiviaService.setEnterpriseVariableValue inValue = new PersiviaService.setEnterpriseVariableValue();
            inValue.VariableToSet = VariableToSet;
            // Blocking call through the interface cast.
            PersiviaService.setEnterpriseVariableValueResponse retVal = ((D1_PES)(this)).setEnterpriseVariableValue(inValue);
            // Returns the D1Ack member.
            return retVal.D1Ack;
        }
        
        /// <summary>
        /// Explicit async member for setting the variable.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.setEnterpriseVariableValueResponse> PersiviaService.D1_PES.setEnterpriseVariableValueAsync(PersiviaService.setEnterpriseVariableValue request) {
            // Channel task returned without awaiting.
            return base.Channel.setEnterpriseVariableValueAsync(request);
        }
        
        /// <summary>
        /// Async form taking the same object.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.setEnterpriseVariableValueResponse> setEnterpriseVariableValueAsync(variableToSet VariableToSet) {
            PersiviaService.setEnterpriseVariableValue inValue = new PersiviaService.setEnterpriseVariableValue();
            inValue.VariableToSet = VariableToSet;
            // Dispatch through the interface cast.
            return ((D1_PES)(this)).setEnterpriseVariableValueAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.publishPublicCatalogResponse PersiviaService.D1_PES.publishPublicCatalog(PersiviaService.publishPublicCatalog request) {
            // Forwards the catalog publishing wrapper.
            return base.Channel.publishPublicCatalog(request);
        }
        
        /// <remarks/>
        public d1_ack publishPublicCatalog(d1_public_catalog d1_public_catalog) {
            PersiviaService.publishPublicCatalog inValue = new PersiviaService.publishPublicCatalog();
            inValue.d1_public_catalog = d1_public_catalog;
            // Blocking call through the interface cast.
            PersiviaService.publishPublicCatalogResponse retVal = ((D1_PES)(this)).publishPublicCatalog(inValue);
            // As with the simple-catalog call, the acknowledgement is read from the lower-case
            // d1_ack member.
            return retVal.d1_ack;
        }
        
        /// <summary>
        /// Explicit async member for catalog publishing.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.publishPublicCatalogResponse> PersiviaService.D1_PES.publishPublicCatalogAsync(PersiviaService.publishPublicCatalog request) {
            // Channel task returned unchanged.
            return base.Channel.publishPublicCatalogAsync(request);
        }
        
        /// <summary>
        /// Async form. Callers read d1_ack from the result.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.publishPublicCatalogResponse> publishPublicCatalogAsync(d1_public_catalog d1_public_catalog) {
            PersiviaService.publishPublicCatalog inValue = new PersiviaService.publishPublicCatalog();
            inValue.d1_public_catalog = d1_public_catalog;
            // Dispatch through the D1_PES cast.
            return ((D1_PES)(this)).publishPublicCatalogAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PersiviaService.pes_pingResponse PersiviaService.D1_PES.pes_ping(PersiviaService.pes_ping request) {
            // Forwards the ping wrapper to the channel.
            return base.Channel.pes_ping(request);
        }
        
        /// <remarks/>
        public string pes_ping() {
            // The wrapper is sent with no fields set, because this operation takes no arguments.
            PersiviaService.pes_ping inValue = new PersiviaService.pes_ping();
            // Blocking call through the interface cast. A broken connection surfaces here as an
            // exception rather than as a return value.
            PersiviaService.pes_pingResponse retVal = ((D1_PES)(this)).pes_ping(inValue);
            // Returns the ping string member of the response.
            return retVal.ping;
        }
        
        /// <summary>
        /// Explicit async member for ping.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PersiviaService.pes_pingResponse> PersiviaService.D1_PES.pes_pingAsync(PersiviaService.pes_ping request) {
            // Channel task returned directly.
            return base.Channel.pes_pingAsync(request);
        }
        
        /// <summary>
        /// Async ping, which also takes no arguments.
        /// </summary>
        public System.Threading.Tasks.Task<PersiviaService.pes_pingResponse> pes_pingAsync() {
            PersiviaService.pes_ping inValue = new PersiviaService.pes_ping();
            // Dispatch through the interface cast. The result is the whole pes_pingResponse.
            return ((D1_PES)(this)).pes_pingAsync(inValue);
        }
    }
}
