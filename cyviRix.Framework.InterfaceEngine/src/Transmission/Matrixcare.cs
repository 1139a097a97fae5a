/*
 * Builds a MatrixCare progress note for a visit and posts it through a Corepoint relay.
 * Matrixcare.Send loads the outbound transmission, the active Matrixcare integration partner and
 * the visit the transmission points to, then renders the note text from a formatting template.
 * getObject packs the visit, patient and note data into a request, converts it to XML and
 * Base64-encodes it. MatrixcareRepository wraps that string in a JSON envelope, posts it to the
 * test or production URL from the partner's XML and turns the XML reply into a matrixResponse. A
 * reply with Status F makes Send throw, as any other error does.
 */
using ApplicationServer.Interfaces;
using cyviRix.Framework.InterfaceEngine.Transmission.MatrixcareObjects;
using cyviRix.Framework.InterfaceEngine.Util;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using FrameworkBO.FormattingTemplates;
using Neo.Core;
using Neo.Framework;
using Neo.SystemFramework;
using Newtonsoft.Json;
using RestClients.ActX.JsonObjects;
using System;
using System.Data;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using System.Xml;
using Visit = cyviRix.Prm.BusinessObject.Visit;
using SystemGuid = cyviRix.Prm.BusinessObject.SystemGuid;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    public class MatrixcareRepository
    {
        /// <summary>
        /// Each repository instance has its own HttpClient, and Matrixcare creates a new repository
        /// on every send.
        /// </summary>
        private readonly HttpClient httpClient;
        private ListIntegrationPartner integrationPartner;
        /// <summary>
        /// Holds the latest reply, which every call overwrites, including calls that fail.
        /// </summary>
        private matrixResponse matrixResponse;

        public MatrixcareRepository(ListIntegrationPartner integrationPartner)
        {
            this.integrationPartner = integrationPartner;
            httpClient = new HttpClient();
        }

        /// <summary>
        /// This method never throws: every error, from XML parsing to the HTTP call, comes back as
        /// a response whose serviceResult has Status F and the stack trace followed by the message
        /// as its text.
        /// </summary>
        public matrixResponse SendCorepointResponse(ObjectContext oc,string requestData)
        {
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(integrationPartner.AdditionalOutboundXML);

                // Select the document element
                var documentElement = doc.DocumentElement;

                // Select the testCorepointURL
                var testCorepointUrlNode = documentElement.SelectSingleNode("//Control[@Name='testCorepointURL']");
                // A missing Control element or Value attribute yields null through the
                // null-conditional operators instead of throwing here.
                var testCorepointUrl = testCorepointUrlNode?.Attributes["Value"]?.Value;

                // Select the prodCorepointURL
                var prodCorepointUrlNode = documentElement.SelectSingleNode("//Control[@Name='prodCorepointURL']");
                var prodCorepointUrl = prodCorepointUrlNode?.Attributes["Value"]?.Value;

                // TestMode picks both the URL and the Environment field of the envelope, so the
                // two always agree.
                string url = integrationPartner.TestMode ? testCorepointUrl : prodCorepointUrl;
                var request = new HttpRequestMessage(HttpMethod.Post, url);

                // The request data, already Base64 text from getObject, travels as the Body of
                // this envelope, and the other fields name the MatrixCare service with a
                // synchronous POST.
                CorepointResource corepointResource = new CorepointResource
                {
                    Body = requestData,
                    Method = "POST",
                    Action = null,
                    Async = "false",
                    Service = "MatrixCare",
                    Environment = integrationPartner.TestMode ? "TEST" : "PROD",
                    Headers = null,
                    QueryParams = null
                };

                var jsonData = JsonConvert.SerializeObject(corepointResource);
                var stringContent = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
                // Clearing CharSet makes the Content-Type header plain application/json, without
                // the charset parameter that StringContent adds for UTF-8.
                stringContent.Headers.ContentType.CharSet = null;
                request.Content = stringContent;
                // Result blocks until the call completes, and a failure then surfaces as an
                // AggregateException that the catch handles like any other.
                var httpResponse = httpClient.SendAsync(request).Result;
                var jsonResponse = httpResponse.Content.ReadAsStringAsync().Result;


                // The reply body is parsed as XML and then converted to JSON so Newtonsoft can
                // bind it to matrixResponse, with the root element becoming the top-level JSON
                // property; a body that is not XML throws in LoadXml and ends as a Status F
                // response.
                XmlDocument xmlResponse = new XmlDocument();
                xmlResponse.LoadXml(jsonResponse);
                string jsonResponse1 = JsonConvert.SerializeXmlNode(xmlResponse);
                matrixResponse = JsonConvert.DeserializeObject<matrixResponse>(jsonResponse1);
            }
            catch (Exception ex)
            {
                matrixResponse = new matrixResponse()
                {
                    serviceResult = new ServiceResult() { MessageTxt = ex.StackTrace + ex.Message, Status = "F" }
                };
            }
            return matrixResponse;

        }
    }

    public class Matrixcare : ICorepointSender
    {
        private matrixResponse matrixResponse;
        private MatrixcareRepository matrixcareRepository;

        /// <summary>
        /// Every path except the early return for a missing record either completes the post with a
        /// non-F status or throws, including the MatrixDNS check and a Status F reply.
        /// </summary>
        public void Send(cyviRix.Framework.Interfaces.IDBContext dbContext, Guid transmissionOutboundUid)
        {
            using (ObjectContext objectContext = dbContext.GetObjectContext(this.GetType().ToString()))
            {
                var transmissionOutboundFactory = new TransmissionOutboundFactory(objectContext);
                var transmissionOutbound = transmissionOutboundFactory.FindUnique("TransmissionOutboundUid = {0}", transmissionOutboundUid);
                string jsonRequest = "";

                try
                {
                    if (transmissionOutbound == null)
                    {
                        return;
                    }
                    //taking Integration Partner 
                    var additionalInfoBuilder = new ListIntegrationPartnerFactory(objectContext).FindFirst("Name = {0} and Inactive={1}",
                        "Matrixcare", "0");
                    if (additionalInfoBuilder == null)
                    {
                        throw new Exception("Integration Partner doesn't exist or inactive");
                    }

                    var doc = new XmlDocument();
                    doc.LoadXml(additionalInfoBuilder.AdditionalOutboundXML);

                    // Select the document element
                    var documentElement = doc.DocumentElement;

                    // Select the formatting template
                    var xmlNodeFormattingTemplate = documentElement.SelectSingleNode("//Control[@Name='templateFindControl']");
                    var guidFormattingTemplate = xmlNodeFormattingTemplate?.Attributes["Guid"]?.Value;
                    // Guid.Parse throws when templateFindControl or its Guid attribute is absent,
                    // because the null from the line above reaches it, and the catch then wraps
                    // that error.
                    Guid visitInfoFormattingTemplateUid = Guid.Parse(guidFormattingTemplate);

                    var formattingTemplate = new ListFormattingTemplateFactory(objectContext).FindFirst("FormattingTemplateUid ={0}", visitInfoFormattingTemplateUid);

                    var templateInterpreter = new TemplateInterpreter();
                    var visitFactory = new VisitFactory(objectContext);

                    // The transmission's ForeignObjectUid is used as a visit uid, and the next
                    // lines read the visit's fields, so a missing visit fails there and is wrapped
                    // by the catch.
                    var visit = visitFactory.FindFirst("VisitUid = {0}", transmissionOutbound.ForeignObjectUid);

                    var codeMatrixDns = new VisitProcedureFactory(objectContext)
                        .FindFirst("VisitUid = {0} and Code = {1}", visit.VisitUid, "MatrixDNS");

                    // A MatrixDNS procedure code on the visit stops the send, and the resulting
                    // exception goes through the catch like any other failure.
                    if (codeMatrixDns != null)
                    {
                        throw new Exception("Code MatrixDNS Found.");
                    }

                    // This is null when no mapping exists, and the request then carries a null
                    // FacilityOID rather than failing.
                    string facilityOid = GetFacilityOid(objectContext, visit.ServiceSiteUid);
                    Patient patient = visit.Patient;
                    // Renders the note text for this visit from the configured template through
                    // the PRM server text control.
                    string progressNotes = templateInterpreter.InterpretToText<PrmServerTextControl>(dbContext, visit.VisitUid, visitInfoFormattingTemplateUid);

                    jsonRequest = getObject(objectContext, transmissionOutbound, visit, progressNotes, facilityOid);
                    matrixcareRepository = new MatrixcareRepository(additionalInfoBuilder);
                    matrixResponse = matrixcareRepository.SendCorepointResponse(objectContext, jsonRequest);
                    // Status F covers both a failure reported in the reply and any exception
                    // raised inside SendCorepointResponse.
                    if (matrixResponse.serviceResult.Status == "F")
                    {
                        throw new Exception(matrixResponse.serviceResult.MessageTxt);
                    }

                    return;
                }
                catch (Exception ex)
                {
                    // RawMessage holds the transaction type that the next attempt sends again, so
                    // it is left as it was.
                    objectContext.SaveChanges();
                    throw new Exception("Error : " + ex.ToString() + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Finds the active map source named Matrixcare, then the map item in it whose
        /// FindTableFromItemUid equals the given service site uid, and returns that item's
        /// SubstitutionText. A missing source or item gives null; for example, a site mapped with
        /// SubstitutionText 1.2.3 yields 1.2.3.
        /// </summary>
        public string GetFacilityOid(ObjectContext oc, Guid serviceServiceUid)
        {
            var corepointSourceIdentifier = new MapSourceFactory(oc)
                .FindUnique("Name={0} and Inactive={1}", "Matrixcare", "0");
            if (corepointSourceIdentifier == null)
            {
                return null;
            }
            var correpointItemDefaults = new MapItemFactory(oc)
                .FindFirst("MapSourceUid={0} and FindTableFromItemUid={1}", corepointSourceIdentifier.MapSourceUid, serviceServiceUid);
            if (correpointItemDefaults == null)
            {
                return null;
            }
            return correpointItemDefaults.SubstitutionText;
        }

        /// <summary>
        /// Nests the data as MDIAchieveAPIRequest, then RequestData with type ProgressNote.API,
        /// then RequestParams holding the facility OID and the progressNoteApi, and returns the
        /// whole as Base64 text of its XML form.
        /// </summary>
        public string getObject(ObjectContext objectContext, TransmissionOutbound transmissionOutbound, Visit visit, string progressNotes, string facilityId)
        {
            MatrixcareDto matrixcareDto = new MatrixcareDto();
            RequestData requestData = new RequestData();
            RequestParams requestParams = new RequestParams();
            ProgressNoteApi progressNoteApi = new ProgressNoteApi();
            MDIAchieveAPIRequest mdiAchieveAPIRequest = new MDIAchieveAPIRequest();
            HL7IdMapExtraIdUtil hl7IdMapExtraIdUtil = new HL7IdMapExtraIdUtil(objectContext);
            var iD = hl7IdMapExtraIdUtil.FindByInternalId("MatrixCareId", visit.Patient.PersonUid);
            // The MatrixCareId external id mapped to the patient's person takes priority, and when
            // it is missing or empty the patient's own ExternalID is used.
            var residentID = !string.IsNullOrEmpty(iD?.ExternalId) ? iD?.ExternalId : visit.Patient.ExternalID;
            requestData.RequestType = "ProgressNote.API";
            requestParams.FacilityOID = facilityId;

            // Every timestamp ends in the literal .001, because 0 and 1 are not format specifiers,
            // so no real milliseconds are sent.
            progressNoteApi.transactionDate = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.001");
            // A strike-out visit is always sent as transaction type D and flagged with
            // correctionNote 1, while any other visit reuses the type stored in RawMessage.
            progressNoteApi.transactionType = (visit.VisitTypeUid == SystemGuid.VisitType_StrikeOut) ? "D" : transmissionOutbound.RawMessage;
            // A fresh transactionId on each call means a retry of the same transmission goes out
            // under a new id.
            progressNoteApi.transactionId = Guid.NewGuid().ToString();
            progressNoteApi.firstName = visit.Patient.Person.FirstName;
            progressNoteApi.lastName = visit.Patient.Person.LastName;
            progressNoteApi.dob = visit.Patient.Person.Birthdate == null ? null : visit.Patient.Person.Birthdate.ToString("yyyy-MM-dd");
            progressNoteApi.gender = visit.Patient.Person.Gender.Name;
            progressNoteApi.ssn = visit.Patient.Person.SocialSecurityNumber;
            progressNoteApi.disciplineDescription = "NP";
            progressNoteApi.progressTypeDescription = "Visit";
            progressNoteApi.progressNoteBody = progressNotes;
            progressNoteApi.dateTimeCreated = visit.VisitDate.ToString("yyyy-MM-ddTHH:mm:ss.001");
            progressNoteApi.dateTimeTaken = visit.VisitDate.ToString("yyyy-MM-ddTHH:mm:ss.001");
            // LastModifiedDate is converted to local time before formatting while VisitDate is
            // formatted as stored, and the modified and late-entry fields both carry this
            // converted value.
            progressNoteApi.dateTimeModified = visit.LastModifiedDate.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss.001");
            progressNoteApi.dateTimeMarkedLateEntry = visit.LastModifiedDate.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss.001");
            progressNoteApi.correctionNote = (visit.VisitTypeUid == SystemGuid.VisitType_StrikeOut) ? "1" : string.Empty;
            progressNoteApi.correctionType = string.Empty;
            progressNoteApi.residentId = residentID;
            requestParams.progressNoteApi = progressNoteApi;
            requestData.RequestParams = requestParams;
            mdiAchieveAPIRequest.RequestData = requestData;
            mdiAchieveAPIRequest.Version = "1.0";
            matrixcareDto.MDIAchieveAPIRequest = mdiAchieveAPIRequest;
            string json = JsonConvert.SerializeObject(matrixcareDto);
            // The JSON round trip turns the object into XML, with its top-level property as the
            // root element, and that XML text is then UTF-8 encoded and Base64 encoded to become
            // the envelope Body.
            XmlDocument map1 = JsonConvert.DeserializeXmlNode(json);
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(map1.OuterXml));
        }



        /// <summary>
        /// Both hooks are empty, so success or failure updates no visit or other foreign record
        /// here.
        /// </summary>
        public void UpdateForeignObjectsForFailure(IDBContext dbContext, Guid transmissionOutboundUid, Exception exception)
        {
        }

        public void UpdateForeignObjectsForSuccess(IDBContext dbContext, Guid transmissionOutboundUid)
        {
        }
    }

}
