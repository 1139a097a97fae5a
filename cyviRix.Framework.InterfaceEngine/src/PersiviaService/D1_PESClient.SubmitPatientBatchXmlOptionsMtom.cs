/*
 * Calls a remote service through a WCF ClientBase channel: batch and single-record submissions,
 * patient evaluations, eligibility checks, quality-program enrollment and subscription changes,
 * scheduled-job updates, and reading or setting the service log level. Each synchronous operation,
 * and most Async ones, is an explicit D1_PES member that passes a request message object straight
 * to base.Channel and returns the reply message as it came back. Most operations also get public
 * overloads that take loose parameters, fill a fresh request object, and call the explicit member
 * through a cast of this to D1_PES. The synchronous overloads return one field of the reply, while
 * the Async overloads return the whole response Task. Apart from what ClientBase keeps for its
 * channel, no state is shared between calls, so operations can be called in any order.
 */
namespace cyviRix.Framework.InterfaceEngine.PersiviaService
{


    public partial class D1_PESClient : System.ServiceModel.ClientBase<D1_PES>, D1_PES
    {

        /// <summary>
        /// Explicit D1_PES member: hands the request message unchanged to base.Channel, the proxy
        /// ClientBase builds for its configured endpoint, and returns the reply message.
        /// Communication errors and service faults come out of this channel call as exceptions, and
        /// nothing here catches them. EditorBrowsable Advanced hides the member from default
        /// IntelliSense lists, which steers callers to the parameter-list overload instead.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom(global::cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom request)
        {
            // ClientBase creates and opens the channel the first time Channel is used, so the
            // first call on a new client also carries the cost of that setup.
            return base.Channel.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom(request);
        }

        /// <summary>
        /// Wraps the batch bytes and XMLOptions in a request message, sends it synchronously, and
        /// returns only the MCCIMT002300MessageStream bytes of the reply. Any other members of the
        /// response are dropped, and if the reply leaves that field empty the caller gets null.
        /// </summary>
        public byte[] submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom(byte[] MCCIIN200100Stream, XMLOptions XMLOptions)
        {
            // A new request object on every call means that two calls on this client never share
            // or overwrite each other's message contents.
            cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom();
            inValue.MCCIIN200100Stream = MCCIIN200100Stream;
            inValue.XMLOptions = XMLOptions;
            // Casting this to D1_PES is the only way to reach the explicit member, because
            // explicit interface members cannot be called through the class type. The call blocks
            // until the reply arrives or the channel throws.
            cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom(inValue);
            return retVal.MCCIMT002300MessageStream;
        }

        /// <summary>
        /// Async counterpart of the explicit member above. It returns the channel's Task directly,
        /// without awaiting it or unwrapping it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtomAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom request)
        {
            return base.Channel.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtomAsync(request);
        }

        /// <summary>
        /// Builds the same request as the synchronous overload but returns the whole response Task.
        /// After awaiting, callers read MCCIMT002300MessageStream from the result themselves,
        /// because nothing is unwrapped here.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse> submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtomAsync(byte[] MCCIIN200100Stream, XMLOptions XMLOptions)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtom();
            inValue.MCCIIN200100Stream = MCCIIN200100Stream;
            inValue.XMLOptions = XMLOptions;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).submitPatient_hl7_v3_cda_r2_batch_xmlOptions_mtomAsync(inValue);
        }

        /// <summary>
        /// Explicit member for the log-level query. It forwards the request to the channel in the
        /// same way as every other explicit member in this client.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.getLogLevelResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getLogLevel(global::cyviRix.Framework.InterfaceEngine.PersiviaService.getLogLevel request)
        {
            return base.Channel.getLogLevel(request);
        }

        /// <summary>
        /// The operation takes no inputs, so an empty getLogLevel request is enough. Only the
        /// LogLevel value of the reply comes back to the caller.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.logLevelType getLogLevel()
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getLogLevel inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getLogLevel();
            cyviRix.Framework.InterfaceEngine.PersiviaService.getLogLevelResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getLogLevel(inValue);
            return retVal.LogLevel;
        }

        /// <summary>
        /// Returns the channel's Task for the log-level query unchanged, so the caller reads
        /// LogLevel from the awaited getLogLevelResponse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.getLogLevelResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getLogLevelAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.getLogLevel request)
        {
            return base.Channel.getLogLevelAsync(request);
        }

        /// <summary>
        /// Builds the same empty request as the synchronous overload. Because this overload has no
        /// parameters, its name alone tells it apart from the explicit member that takes a request.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.getLogLevelResponse> getLogLevelAsync()
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getLogLevel inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getLogLevel();
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getLogLevelAsync(inValue);
        }

        /// <summary>
        /// Explicit member for the structured batch evaluation. Its request and reply carry typed
        /// message objects rather than byte arrays.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batchResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_batch(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch request)
        {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_batch(request);
        }

        /// <summary>
        /// Sends the catalog code together with a structured MCCIIN200100 object rather than raw
        /// bytes, and returns the MCCIIN200101 member of the reply. Neither argument is checked
        /// here, so a null catalogCode or MCCIIN200100 goes to the service as given.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batchResponseMCCIIN200101 evaluatePatient_hl7_v3_cda_r2_batch(string catalogCode, evaluatePatient_hl7_v3_cda_r2_batchMCCIIN200100 MCCIIN200100)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch();
            inValue.catalogCode = catalogCode;
            inValue.MCCIIN200100 = MCCIIN200100;
            // Routing through the D1_PES cast keeps every synchronous call on one path, the
            // explicit member, so a change made there reaches both overloads.
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batchResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_batch(inValue);
            return retVal.MCCIIN200101;
        }

        /// <summary>
        /// Async version of the structured batch evaluation. It returns the channel's Task
        /// unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batchResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_batchAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch request)
        {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_batchAsync(request);
        }

        /// <summary>
        /// Fills catalogCode and MCCIIN200100 just as the synchronous overload does, then returns
        /// the full evaluatePatient_hl7_v3_cda_r2_batchResponse Task. The caller takes MCCIIN200101
        /// from the awaited result.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batchResponse> evaluatePatient_hl7_v3_cda_r2_batchAsync(string catalogCode, evaluatePatient_hl7_v3_cda_r2_batchMCCIIN200100 MCCIIN200100)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch();
            inValue.catalogCode = catalogCode;
            inValue.MCCIIN200100 = MCCIIN200100;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_batchAsync(inValue);
        }

        /// <summary>
        /// Explicit member for the single-record submission. Its request carries an
        /// RCMR_IN000002UV01Stream instead of the batch stream.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_xmlOptions_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.submitPatient_hl7_v3_cda_r2_xmlOptions_mtom(global::cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_xmlOptions_mtom request)
        {
            return base.Channel.submitPatient_hl7_v3_cda_r2_xmlOptions_mtom(request);
        }

        /// <summary>
        /// Follows the same pattern as the batch submission but sends RCMR_IN000002UV01Stream
        /// bytes. The reply field is again MCCIMT002300MessageStream, so both submit overloads hand
        /// back raw bytes that the caller must parse.
        /// </summary>
        public byte[] submitPatient_hl7_v3_cda_r2_xmlOptions_mtom(byte[] RCMR_IN000002UV01Stream, XMLOptions XMLOptions)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_xmlOptions_mtom();
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.XMLOptions = XMLOptions;
            cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_xmlOptions_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).submitPatient_hl7_v3_cda_r2_xmlOptions_mtom(inValue);
            return retVal.MCCIMT002300MessageStream;
        }

        /// <summary>
        /// Async explicit member for the single-record submission. The Task comes straight from the
        /// channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_xmlOptions_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.submitPatient_hl7_v3_cda_r2_xmlOptions_mtomAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_xmlOptions_mtom request)
        {
            return base.Channel.submitPatient_hl7_v3_cda_r2_xmlOptions_mtomAsync(request);
        }

        /// <summary>
        /// Returns the whole submitPatient_hl7_v3_cda_r2_xmlOptions_mtomResponse Task, so the
        /// caller reads MCCIMT002300MessageStream after awaiting it.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_xmlOptions_mtomResponse> submitPatient_hl7_v3_cda_r2_xmlOptions_mtomAsync(byte[] RCMR_IN000002UV01Stream, XMLOptions XMLOptions)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.submitPatient_hl7_v3_cda_r2_xmlOptions_mtom();
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.XMLOptions = XMLOptions;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).submitPatient_hl7_v3_cda_r2_xmlOptions_mtomAsync(inValue);
        }

        /// <summary>
        /// Explicit member whose request and reply both carry a field named MCCIIN200101. This
        /// shared name is what lets the overload below use a single ref parameter for both
        /// directions.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_batch_mtom(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_mtom request)
        {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_batch_mtom(request);
        }

        /// <summary>
        /// Uses one ref array for both input and output. For example, if the caller passes array A,
        /// A goes out in the request, and once the reply arrives the caller's variable points at
        /// the reply's MCCIIN200101 instead. If the call throws, the assignment back is skipped and
        /// the variable still holds A.
        /// </summary>
        public void evaluatePatient_hl7_v3_cda_r2_batch_mtom(string catalogCode, ref byte[] MCCIIN200101)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_mtom();
            inValue.catalogCode = catalogCode;
            // The caller's current array goes into the request before the send. The request holds
            // the same array reference the caller passed in.
            inValue.MCCIIN200101 = MCCIIN200101;
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_batch_mtom(inValue);
            // Writing back through the ref parameter is the only way this void method delivers its
            // result. Callers who still need the original bytes must keep their own reference
            // before calling.
            MCCIIN200101 = retVal.MCCIIN200101;
        }

        /// <summary>
        /// This member is public and takes the request message directly, and this operation has no
        /// Async overload with a parameter list. Callers build an
        /// evaluatePatient_hl7_v3_cda_r2_batch_mtom object with catalogCode and MCCIIN200101
        /// themselves and read MCCIIN200101 from the awaited response.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_mtomResponse> evaluatePatient_hl7_v3_cda_r2_batch_mtomAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_mtom request)
        {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_batch_mtomAsync(request);
        }

        /// <summary>
        /// Explicit member for the enrollment lookup. It forwards the request to the channel
        /// unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramEnrollmentsResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getOrganizationQualityProgramEnrollments(global::cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramEnrollments request)
        {
            return base.Channel.getOrganizationQualityProgramEnrollments(request);
        }

        /// <summary>
        /// Sends only organizationId and returns the EnrolledProgramResp member of the reply. An
        /// empty or unknown id is passed on as given, and how it is answered is decided by the
        /// service.
        /// </summary>
        public cyviRix.Framework.InterfaceEngine.PersiviaService.EnrolledProgramResp getOrganizationQualityProgramEnrollments(string organizationId)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramEnrollments inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramEnrollments();
            inValue.organizationId = organizationId;
            cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramEnrollmentsResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getOrganizationQualityProgramEnrollments(inValue);
            return retVal.EnrolledProgramResp;
        }

        /// <summary>
        /// Async explicit member for the enrollment lookup. It returns the channel's Task without
        /// awaiting it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramEnrollmentsResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.getOrganizationQualityProgramEnrollmentsAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramEnrollments request)
        {
            return base.Channel.getOrganizationQualityProgramEnrollmentsAsync(request);
        }

        /// <summary>
        /// Returns the full getOrganizationQualityProgramEnrollmentsResponse Task, so the caller
        /// takes EnrolledProgramResp from the awaited result.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramEnrollmentsResponse> getOrganizationQualityProgramEnrollmentsAsync(string organizationId)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramEnrollments inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.getOrganizationQualityProgramEnrollments();
            inValue.organizationId = organizationId;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).getOrganizationQualityProgramEnrollmentsAsync(inValue);
        }

        /// <summary>
        /// Explicit member for the enterprise-scoped evaluation. It forwards the request to the
        /// channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluateEnterprisePatient_hl7_v3_cda_r2_mtom(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_mtom request)
        {
            return base.Channel.evaluateEnterprisePatient_hl7_v3_cda_r2_mtom(request);
        }

        /// <summary>
        /// Sends enterpriseId, catalogCode and RCMR_IN000002UV01Stream together and returns the
        /// MCCIMT002300MessageStream bytes. The two ids are both strings, so if they are swapped at
        /// the call site the code still compiles and the request goes out with each value in the
        /// wrong field.
        /// </summary>
        public byte[] evaluateEnterprisePatient_hl7_v3_cda_r2_mtom(string enterpriseId, string catalogCode, byte[] RCMR_IN000002UV01Stream)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_mtom();
            inValue.enterpriseId = enterpriseId;
            inValue.catalogCode = catalogCode;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluateEnterprisePatient_hl7_v3_cda_r2_mtom(inValue);
            return retVal.MCCIMT002300MessageStream;
        }

        /// <summary>
        /// Async explicit member for the enterprise-scoped evaluation. It passes the channel's Task
        /// through unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluateEnterprisePatient_hl7_v3_cda_r2_mtomAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_mtom request)
        {
            return base.Channel.evaluateEnterprisePatient_hl7_v3_cda_r2_mtomAsync(request);
        }

        /// <summary>
        /// Fills the same three request fields as the synchronous overload and returns the whole
        /// response Task for the caller to unwrap.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_mtomResponse> evaluateEnterprisePatient_hl7_v3_cda_r2_mtomAsync(string enterpriseId, string catalogCode, byte[] RCMR_IN000002UV01Stream)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateEnterprisePatient_hl7_v3_cda_r2_mtom();
            inValue.enterpriseId = enterpriseId;
            inValue.catalogCode = catalogCode;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluateEnterprisePatient_hl7_v3_cda_r2_mtomAsync(inValue);
        }

        /// <summary>
        /// Explicit member for the eligibility check. It forwards the request to the channel
        /// unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.checkPatientEligibility(global::cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility request)
        {
            return base.Channel.checkPatientEligibility(request);
        }

        /// <summary>
        /// Sends a structured RCMR_IN000002UV01 object along with three strings and returns the
        /// D1Ack member of the reply. autoEnrollFlag stays a string, with no conversion or checking
        /// here, so which values count is decided by the service.
        /// </summary>
        public d1_ack checkPatientEligibility(RCMR_IN000002UV01 RCMR_IN000002UV01, string catalogCode, string autoEnrollFlag, string enterpriseId)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility();
            inValue.RCMR_IN000002UV01 = RCMR_IN000002UV01;
            inValue.catalogCode = catalogCode;
            inValue.autoEnrollFlag = autoEnrollFlag;
            inValue.enterpriseId = enterpriseId;
            // The argument order of the public method differs from the order in which the fields
            // are set here. Because the fields are assigned by name, that difference does not
            // matter.
            cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).checkPatientEligibility(inValue);
            return retVal.D1Ack;
        }

        /// <summary>
        /// Async explicit member for the eligibility check. It returns the channel's Task as is.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.checkPatientEligibilityAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility request)
        {
            return base.Channel.checkPatientEligibilityAsync(request);
        }

        /// <summary>
        /// Builds the eligibility request in the same way as the synchronous overload and returns
        /// the checkPatientEligibilityResponse Task. The caller reads D1Ack after awaiting it.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibilityResponse> checkPatientEligibilityAsync(RCMR_IN000002UV01 RCMR_IN000002UV01, string catalogCode, string autoEnrollFlag, string enterpriseId)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.checkPatientEligibility();
            inValue.RCMR_IN000002UV01 = RCMR_IN000002UV01;
            inValue.catalogCode = catalogCode;
            inValue.autoEnrollFlag = autoEnrollFlag;
            inValue.enterpriseId = enterpriseId;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).checkPatientEligibilityAsync(inValue);
        }

        /// <summary>
        /// Explicit member for bulk provider enrollment. It forwards the request to the channel
        /// unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.enrollProvidersInQualityProgramsResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.enrollProvidersInQualityPrograms(global::cyviRix.Framework.InterfaceEngine.PersiviaService.enrollProvidersInQualityPrograms request)
        {
            return base.Channel.enrollProvidersInQualityPrograms(request);
        }

        /// <summary>
        /// Sends the whole array of enrollment entries in one request and returns the array of
        /// acknowledgement entries from providerProgramEnrollmentsResponse. How those entries match
        /// up with the inputs is decided by the service.
        /// </summary>
        public ProviderProgramEnrollmentsResponseProviderProgramEnrollmentAck[] enrollProvidersInQualityPrograms(ProviderProgramEnrollmentsProviderProgramEnrollment[] providerProgramEnrollments)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.enrollProvidersInQualityPrograms inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.enrollProvidersInQualityPrograms();
            inValue.providerProgramEnrollments = providerProgramEnrollments;
            cyviRix.Framework.InterfaceEngine.PersiviaService.enrollProvidersInQualityProgramsResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).enrollProvidersInQualityPrograms(inValue);
            return retVal.providerProgramEnrollmentsResponse;
        }

        /// <summary>
        /// Async explicit member for bulk enrollment. The channel's Task is returned without
        /// awaiting it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.enrollProvidersInQualityProgramsResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.enrollProvidersInQualityProgramsAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.enrollProvidersInQualityPrograms request)
        {
            return base.Channel.enrollProvidersInQualityProgramsAsync(request);
        }

        /// <summary>
        /// Returns the whole enrollProvidersInQualityProgramsResponse Task, so the caller takes
        /// providerProgramEnrollmentsResponse from the awaited result.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.enrollProvidersInQualityProgramsResponse> enrollProvidersInQualityProgramsAsync(ProviderProgramEnrollmentsProviderProgramEnrollment[] providerProgramEnrollments)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.enrollProvidersInQualityPrograms inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.enrollProvidersInQualityPrograms();
            inValue.providerProgramEnrollments = providerProgramEnrollments;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).enrollProvidersInQualityProgramsAsync(inValue);
        }

        /// <summary>
        /// Explicit member for the scheduled-job update. It forwards the request to the channel
        /// unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.updateScheduledJobProcessingResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.updateScheduledJobProcessing(global::cyviRix.Framework.InterfaceEngine.PersiviaService.updateScheduledJobProcessing request)
        {
            return base.Channel.updateScheduledJobProcessing(request);
        }

        /// <summary>
        /// Copies ten values, nine strings and qpCodeList, into the request field by field and
        /// returns D1Ack. The date arguments are plain strings that are not parsed or checked here,
        /// so their format must already be what the service expects. Since most of the parameters
        /// are strings, swapping two arguments still compiles.
        /// </summary>
        public d1_ack updateScheduledJobProcessing(string jobId, string jobDescription, string providerId, string organizationId, string payerId, string[] qpCodeList, string jobMessage, string jobScheduleDate, string populationFromDate, string populationToDate)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.updateScheduledJobProcessing inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.updateScheduledJobProcessing();
            inValue.jobId = jobId;
            inValue.jobDescription = jobDescription;
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.payerId = payerId;
            inValue.qpCodeList = qpCodeList;
            inValue.jobMessage = jobMessage;
            inValue.jobScheduleDate = jobScheduleDate;
            inValue.populationFromDate = populationFromDate;
            inValue.populationToDate = populationToDate;
            // All ten fields are set before this call. Any field a future edit forgets to set is
            // sent with its default value, null for these string and array fields.
            cyviRix.Framework.InterfaceEngine.PersiviaService.updateScheduledJobProcessingResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).updateScheduledJobProcessing(inValue);
            return retVal.D1Ack;
        }

        /// <summary>
        /// Async explicit member for the scheduled-job update. It returns the channel's Task
        /// unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.updateScheduledJobProcessingResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.updateScheduledJobProcessingAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.updateScheduledJobProcessing request)
        {
            return base.Channel.updateScheduledJobProcessingAsync(request);
        }

        /// <summary>
        /// Repeats the same ten field assignments as the synchronous overload. When the request
        /// gains a field, both overloads need the same edit.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.updateScheduledJobProcessingResponse> updateScheduledJobProcessingAsync(string jobId, string jobDescription, string providerId, string organizationId, string payerId, string[] qpCodeList, string jobMessage, string jobScheduleDate, string populationFromDate, string populationToDate)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.updateScheduledJobProcessing inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.updateScheduledJobProcessing();
            inValue.jobId = jobId;
            inValue.jobDescription = jobDescription;
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.payerId = payerId;
            inValue.qpCodeList = qpCodeList;
            inValue.jobMessage = jobMessage;
            inValue.jobScheduleDate = jobScheduleDate;
            inValue.populationFromDate = populationFromDate;
            inValue.populationToDate = populationToDate;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).updateScheduledJobProcessingAsync(inValue);
        }

        /// <summary>
        /// Explicit member for the measure-list batch evaluation. It forwards the request to the
        /// channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom request)
        {
            return base.Channel.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom(request);
        }

        /// <summary>
        /// Sends the measure code list, the MCCIIN200101Stream bytes, three ids and XMLOptions, and
        /// returns BatchEvaluationMeasureListResp. Unlike the other evaluation overloads, it
        /// returns a typed object here rather than raw bytes.
        /// </summary>
        public BatchEvaluationMeasureListResp evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom(string[] measureCodeList, byte[] MCCIIN200101Stream, string enterpriseId, string providerId, string organizationId, XMLOptions XMLOptions)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom();
            inValue.measureCodeList = measureCodeList;
            inValue.MCCIIN200101Stream = MCCIIN200101Stream;
            inValue.enterpriseId = enterpriseId;
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.XMLOptions = XMLOptions;
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom(inValue);
            return retVal.BatchEvaluationMeasureListResp;
        }

        /// <summary>
        /// Async explicit member for the measure-list evaluation. The Task comes straight from the
        /// channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtomAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom request)
        {
            return base.Channel.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtomAsync(request);
        }

        /// <summary>
        /// Fills the same six fields as the synchronous overload and returns the whole response
        /// Task. The caller reads BatchEvaluationMeasureListResp from the awaited result.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtomResponse> evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtomAsync(string[] measureCodeList, byte[] MCCIIN200101Stream, string enterpriseId, string providerId, string organizationId, XMLOptions XMLOptions)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtom();
            inValue.measureCodeList = measureCodeList;
            inValue.MCCIIN200101Stream = MCCIIN200101Stream;
            inValue.enterpriseId = enterpriseId;
            inValue.providerId = providerId;
            inValue.organizationId = organizationId;
            inValue.XMLOptions = XMLOptions;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluateCCDA_batch_subscribedMsrList_Ids_MU_xmlOptions_mtomAsync(inValue);
        }

        /// <summary>
        /// Explicit member for setting the log level. It forwards the request to the channel
        /// unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.setLogLevelResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.setLogLevel(global::cyviRix.Framework.InterfaceEngine.PersiviaService.setLogLevel request)
        {
            return base.Channel.setLogLevel(request);
        }

        /// <summary>
        /// Sends one logLevelType value, under the parameter name DEBUG_INFO_WARN_ERROR, and
        /// returns the D1Ack from the reply. The caller can check that acknowledgement to see how
        /// the service answered.
        /// </summary>
        public d1_ack setLogLevel(logLevelType DEBUG_INFO_WARN_ERROR)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.setLogLevel inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.setLogLevel();
            inValue.DEBUG_INFO_WARN_ERROR = DEBUG_INFO_WARN_ERROR;
            cyviRix.Framework.InterfaceEngine.PersiviaService.setLogLevelResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).setLogLevel(inValue);
            return retVal.D1Ack;
        }

        /// <summary>
        /// Async explicit member for setting the log level. The channel's Task is returned
        /// unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.setLogLevelResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.setLogLevelAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.setLogLevel request)
        {
            return base.Channel.setLogLevelAsync(request);
        }

        /// <summary>
        /// Returns the full setLogLevelResponse Task, so the caller reads D1Ack after awaiting it.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.setLogLevelResponse> setLogLevelAsync(logLevelType DEBUG_INFO_WARN_ERROR)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.setLogLevel inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.setLogLevel();
            inValue.DEBUG_INFO_WARN_ERROR = DEBUG_INFO_WARN_ERROR;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).setLogLevelAsync(inValue);
        }

        /// <summary>
        /// Explicit member for evaluation against a list of catalogs. It forwards the request to
        /// the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatientForCatalogList_xmlOptions_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatientForCatalogList_xmlOptions_mtom(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatientForCatalogList_xmlOptions_mtom request)
        {
            return base.Channel.evaluatePatientForCatalogList_xmlOptions_mtom(request);
        }

        /// <summary>
        /// Takes several catalog codes instead of the single catalogCode used elsewhere, plus
        /// RCMR_IN000002UV01Stream bytes and XMLOptions, and returns the MCCIMT002300MessageStream
        /// bytes. An empty or null code array is sent as given.
        /// </summary>
        public byte[] evaluatePatientForCatalogList_xmlOptions_mtom(string[] catalogCodeList, byte[] RCMR_IN000002UV01Stream, XMLOptions XMLOptions)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatientForCatalogList_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatientForCatalogList_xmlOptions_mtom();
            inValue.catalogCodeList = catalogCodeList;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.XMLOptions = XMLOptions;
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatientForCatalogList_xmlOptions_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatientForCatalogList_xmlOptions_mtom(inValue);
            return retVal.MCCIMT002300MessageStream;
        }

        /// <summary>
        /// Async explicit member for the catalog-list evaluation. The Task is handed back without
        /// awaiting it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatientForCatalogList_xmlOptions_mtomResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatientForCatalogList_xmlOptions_mtomAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatientForCatalogList_xmlOptions_mtom request)
        {
            return base.Channel.evaluatePatientForCatalogList_xmlOptions_mtomAsync(request);
        }

        /// <summary>
        /// Builds the same three-field request as the synchronous overload and returns the whole
        /// response Task for the caller to unwrap.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatientForCatalogList_xmlOptions_mtomResponse> evaluatePatientForCatalogList_xmlOptions_mtomAsync(string[] catalogCodeList, byte[] RCMR_IN000002UV01Stream, XMLOptions XMLOptions)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatientForCatalogList_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatientForCatalogList_xmlOptions_mtom();
            inValue.catalogCodeList = catalogCodeList;
            inValue.RCMR_IN000002UV01Stream = RCMR_IN000002UV01Stream;
            inValue.XMLOptions = XMLOptions;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatientForCatalogList_xmlOptions_mtomAsync(inValue);
        }

        /// <summary>
        /// Explicit member for suspending an enrollment. It forwards the request to the channel
        /// unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderOrganizationQualityProgramEnrollmentResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.suspendProviderOrganizationQualityProgramEnrollment(global::cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderOrganizationQualityProgramEnrollment request)
        {
            return base.Channel.suspendProviderOrganizationQualityProgramEnrollment(request);
        }

        /// <summary>
        /// Sends providerId, programCode and organizationId and returns D1Ack. All three are
        /// strings assigned by name, so the order of the assignments does not matter, but the order
        /// of the arguments at the call site does.
        /// </summary>
        public d1_ack suspendProviderOrganizationQualityProgramEnrollment(string providerId, string programCode, string organizationId)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderOrganizationQualityProgramEnrollment inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderOrganizationQualityProgramEnrollment();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderOrganizationQualityProgramEnrollmentResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).suspendProviderOrganizationQualityProgramEnrollment(inValue);
            return retVal.D1Ack;
        }

        /// <summary>
        /// Async explicit member for the suspension. It returns the channel's Task as is.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderOrganizationQualityProgramEnrollmentResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.suspendProviderOrganizationQualityProgramEnrollmentAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderOrganizationQualityProgramEnrollment request)
        {
            return base.Channel.suspendProviderOrganizationQualityProgramEnrollmentAsync(request);
        }

        /// <summary>
        /// Fills the same three ids as the synchronous overload and returns the
        /// suspendProviderOrganizationQualityProgramEnrollmentResponse Task.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderOrganizationQualityProgramEnrollmentResponse> suspendProviderOrganizationQualityProgramEnrollmentAsync(string providerId, string programCode, string organizationId)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderOrganizationQualityProgramEnrollment inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.suspendProviderOrganizationQualityProgramEnrollment();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.organizationId = organizationId;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).suspendProviderOrganizationQualityProgramEnrollmentAsync(inValue);
        }

        /// <summary>
        /// Explicit member for setting a provider's program subscription. It forwards the request
        /// to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderQualityProgramSubscriptionResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.setProviderQualityProgramSubscription(global::cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderQualityProgramSubscription request)
        {
            return base.Channel.setProviderQualityProgramSubscription(request);
        }

        /// <summary>
        /// Sends providerId, programCode and the measure code array and returns D1Ack. The array
        /// reference goes into the request as passed, so changing it before the send finishes
        /// affects what is serialized.
        /// </summary>
        public d1_ack setProviderQualityProgramSubscription(string providerId, string programCode, string[] measureCodeList)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderQualityProgramSubscription inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderQualityProgramSubscription();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.measureCodeList = measureCodeList;
            cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderQualityProgramSubscriptionResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).setProviderQualityProgramSubscription(inValue);
            return retVal.D1Ack;
        }

        /// <summary>
        /// Async explicit member for the subscription update. The channel's Task is returned
        /// unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderQualityProgramSubscriptionResponse> cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.setProviderQualityProgramSubscriptionAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderQualityProgramSubscription request)
        {
            return base.Channel.setProviderQualityProgramSubscriptionAsync(request);
        }

        /// <summary>
        /// Returns the whole setProviderQualityProgramSubscriptionResponse Task after filling the
        /// same three fields as the synchronous overload.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderQualityProgramSubscriptionResponse> setProviderQualityProgramSubscriptionAsync(string providerId, string programCode, string[] measureCodeList)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderQualityProgramSubscription inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.setProviderQualityProgramSubscription();
            inValue.providerId = providerId;
            inValue.programCode = programCode;
            inValue.measureCodeList = measureCodeList;
            return ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).setProviderQualityProgramSubscriptionAsync(inValue);
        }

        /// <summary>
        /// Explicit member for the batch evaluation that also carries XMLOptions. Its request and
        /// reply share the MCCIIN200101 field.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom request)
        {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom(request);
        }

        /// <summary>
        /// Works like the earlier ref overload but also sends XMLOptions. The caller's MCCIIN200101
        /// array goes out, and on success the variable is replaced by the reply's MCCIIN200101; if
        /// the call throws, the variable keeps its original array.
        /// </summary>
        public void evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom(string catalogCode, ref byte[] MCCIIN200101, XMLOptions XMLOptions)
        {
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom inValue = new cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom();
            inValue.catalogCode = catalogCode;
            inValue.MCCIIN200101 = MCCIIN200101;
            inValue.XMLOptions = XMLOptions;
            cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse retVal = ((cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES)(this)).evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom(inValue);
            // This assignment back through the ref parameter is the method's only output, so
            // callers read the result from the variable they passed in.
            MCCIIN200101 = retVal.MCCIIN200101;
        }

        /// <summary>
        /// Public and request-based, like the other ref-style Async member. The caller fills
        /// catalogCode, MCCIIN200101 and XMLOptions on the request object and reads MCCIIN200101
        /// from the awaited response.
        /// </summary>
        public global::System.Threading.Tasks.Task<global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtomResponse> evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtomAsync(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtom request)
        {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_batch_xmlOptions_mtomAsync(request);
        }

        /// <summary>
        /// Explicit member only, so it is called through a D1_PES-typed reference, for example
        /// ((D1_PES)client).evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom(request). The
        /// caller builds the request object and reads the reply message's fields itself.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtomResponse cyviRix.Framework.InterfaceEngine.PersiviaService.D1_PES.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom(global::cyviRix.Framework.InterfaceEngine.PersiviaService.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom request)
        {
            return base.Channel.evaluatePatient_hl7_v3_cda_r2_patient_xmlOptions_mtom(request);
        }
    }
}
