/*
 * Sends a stored CCDA to an HL7 v3 SOAP evaluation service and, if the reply accepts it and shows
 * the patient eligible, submits the patient's consent through a REST repository. Send loads the
 * transmission, patient and product parameters from one object context and wraps the CCDA as CDATA
 * inside two HL7 message elements. It zips that document, posts it over an MTOM binding, unzips
 * the reply and checks it in Process. Send fills the fields (URLs, credentials, timeout, CCDA
 * text, repository) that the builders, WebServiceSetup and sendConsent read afterwards, so those
 * helpers only work once Send has set them. Every failure is raised as an exception, and
 * UpdateForeignObjectsForFailure reschedules the transmission.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Ionic.Zip;
using System.ServiceModel;
using cyviRix.Framework.InterfaceEngine.PersiviaService;
using cyviRix.Framework.Interfaces;
using ApplicationServer.Interfaces;
using cyviRix.Prm.BusinessObject;
using Credentials = FrameworkBO.Util.DiagnosisOne.Credentials;
using cyviRix.Framework.Util;
using RestClients.Persivia;
using RestClients.Persivia.JsonBodyObjects;
using RestClients.Persivia.JsonObjects;
using Provider = RestClients.Persivia.JsonBodyObjects.Provider;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    /// <summary>
    /// Each Send overwrites the instance fields, so one instance carries the state of the most
    /// recent send only.
    /// </summary>
    public class PersiviaCCDA : ICorepointSender
    {
        private PersiviaRepository _persiviaRepository;
        /// <summary>
        /// Captured once in the constructor, so both creationTime attributes carry the same local
        /// timestamp in yyyyMMddHHmmss form; 09:05:07 ends in "090507".
        /// </summary>
        private DateTime currentTime;

        /// <summary>
        /// Derived from _wsdlUrl in Send; only the repository uses it, while the SOAP call uses
        /// _wsdlUrl itself.
        /// </summary>
        private string _baseUrl;
        private string _wsdlUrl;
        private string _username;
        private string _password;
        private string _enterpriseId;
        private string _practiceId;

        /// <summary>
        /// These names are looked up by ParameterName. Send reads the registration and catalog
        /// records without null checks, so both records must exist.
        /// </summary>
        private const string registerationCustomerName = "RegistrationCustomerNumber";
        private const string catalogCodeName = "DiagnosisOne.RuleSetName";
        private const string messageTimeoutName = "DiagnosisOne.RequestTiemoutMinutes";

        /// <summary>
        /// Prefix for the enterprise and practice ids. With a registration number of "123", both
        /// ids become "2.16.840.1.113883.3.638.123".
        /// </summary>
        private const string DralanoOid = "2.16.840.1.113883.3.638.";
        private const string DralanoRoot = "A0A4D6DD-D41B-4305-A52E-425D0C12FD68";
        private const string InteractionId = "59A65FA6-B9C6-42FB-AB24-E8B365F24EF4";
        private const string ClientApplicationId = "BA881E10-C6FD-4C4C-B60B-06C9AF771380";
        /// <summary>
        /// Holds the transmission's raw message. Send sets it before getProviderFromCCD and
        /// CreateRCMR_IN000002UV01 run, because both read it.
        /// </summary>
        private string generatedCcda;
        /// <summary>
        /// Timeout in minutes for all four binding timeouts. It is 1 when the parameter record or
        /// its IntegerValue is missing.
        /// </summary>
        private int messageTimeout;

        public PersiviaCCDA()
        {
            currentTime = DateTime.Now;
        }

        /// <summary>
        /// The order is fixed: consent check, settings, building the request, the SOAP call, reply
        /// validation, then the consent submission. Any step that throws stops all later steps, so
        /// consent is submitted only after an accepted and eligible reply.
        /// </summary>
        public void Send(IDBContext dbContext, Guid transmissionOutboundUid)
        {
            using (var context = dbContext.GetObjectContext("PersiviaCCDA"))
            {
                // Collects the connection settings, with the password masked, so a send failure
                // can report them in its exception text.
                string techDetails = "";

                var togf = new TransmissionOutboundFactory(context);
                var to = togf.FindUnique("TransmissionOutboundUid={0}", transmissionOutboundUid);
                var patientFactory = new PersonFactory(context);
                var person = patientFactory.FindFirst("PersonUid={0}", to.PatientUid);
                Person provider = null;
                // Consent for the fixed integration partner is checked before any network work, so
                // a patient without consent never reaches the service.
                bool consent = person.HasConsented(new ListIntegrationPartnerFactory(context).FindUnique("IntegrationPartnerUid={0}", SystemGuid.ListIntegrationPartnerPersiviaUid));

                if (!consent)
                {
                    throw new Exception("Missing patient consent. Patient must consent to send patient information.");
                }

                var smartConsultationProductParameterFactory = new ListProductParameterFactory(context);
                var clinicalRegistrationProductParameter = smartConsultationProductParameterFactory.FindUnique("ParameterName={0}", registerationCustomerName);
                var diagnosisOneCatalogCodeProductParameter = smartConsultationProductParameterFactory.FindUnique("ParameterName={0}", catalogCodeName);
                var messageTimeoutProductParameter = smartConsultationProductParameterFactory.FindUnique("ParameterName={0}", messageTimeoutName);
                // The null-conditional covers a missing record, and the ?? covers a record without
                // an integer value.
                messageTimeout = messageTimeoutProductParameter?.IntegerValue ?? 1;

                var uri = new ListProductParameterFactory(context).FindObject(SystemGuid.ProductParameterDiagnosisOneUrl);
                _wsdlUrl = uri == null ? "" : uri.StringValue;
                _baseUrl = _wsdlUrl.ToUpper().Replace("/PES/D1_PES", "").Replace("?WSDL", "");

                var password = new ListProductParameterFactory(context).FindObject(SystemGuid.ProductParameterDiagnosisOnePassword);
                _password = password == null ? "" : password.StringValue;

                var userName = new ListProductParameterFactory(context).FindObject(SystemGuid.ProductParameterDiagnosisOneUserName);
                _username = userName == null ? "" : userName.StringValue;

                // The enterprise and practice ids are built the same way, so they are always
                // equal.
                _enterpriseId = DralanoOid + clinicalRegistrationProductParameter.StringValue;
                _practiceId = DralanoOid + clinicalRegistrationProductParameter.StringValue;

                techDetails = techDetails + "Base url: " + _baseUrl;
                techDetails = techDetails + ", User Name: " + _username;
                techDetails = techDetails + ", Password: ********";
                techDetails = techDetails + ", WSDL Url: " + _wsdlUrl;
                techDetails = techDetails + ", Enterprise Id: " + _enterpriseId;
                techDetails = techDetails + ", Practice Id: " + _practiceId;
                techDetails = techDetails + ", Catalog Code: " + diagnosisOneCatalogCodeProductParameter.StringValue;
                techDetails = techDetails + ", RegistrationCustomerNumber: " + clinicalRegistrationProductParameter.StringValue;

                // Created only after every setting is resolved. sendConsent is its only user.
                _persiviaRepository = new PersiviaRepository(_enterpriseId, _practiceId, _username, _password, _baseUrl);

                XmlDocument d1Response = null;
                try
                {
                    XmlDocument d1Request = new XmlDocument();
                    // The batch wrapper must become the document root first.
                    // CreateRCMR_IN000002UV01 then nests its element under DocumentElement;
                    // without the wrapper, that element would become the root.
                    d1Request = CreateMCCI_IN200100(d1Request);

                    generatedCcda = to.RawMessage;
                    // Resolves the performer from the CCDA. This may be null, and sendConsent then
                    // omits the provider block.
                    provider = getProviderFromCCD(patientFactory);
                    d1Request = CreateRCMR_IN000002UV01(d1Request);

                    var credentials = new Credentials
                    {
                        Url = _wsdlUrl,
                        Username = _username,
                        Password = _password
                    };
                    // The catalog parameter's value is passed as the service's catalog name.
                    var responseMessages = EvaluatePatient(credentials, diagnosisOneCatalogCodeProductParameter.StringValue, d1Request);

                    // Only the first file in the reply archive is used. An empty archive raises an
                    // index exception, which the catch below wraps.
                    d1Response = responseMessages[0];
                }
                catch (Exception e)
                {
                    // e is concatenated as a whole, so the inner exception's type, message and
                    // stack trace all land in the new message, after the connection settings.
                    throw new Exception("Connection info: " + techDetails + ", Error: " + e);
                }
                string message;
                // Runs outside the try, so reply-validation failures carry the reply text but not
                // the connection settings.
                bool processed = Process(d1Response, out message);
                if (!processed)
                {
                    throw new Exception(message);
                }
                // sendConsent throws instead of returning false, so reaching the end of Send means
                // both the evaluation and the consent succeeded.
                processed = sendConsent(person, provider);
            }
        }



        /// <summary>
        /// Called after a failed Send. It does not retry; it moves NextSendAttempt forward.
        /// </summary>
        public void UpdateForeignObjectsForFailure(IDBContext dbContext, Guid transmissionOutboundUid, Exception exception)
        {
            using (var context = dbContext.GetObjectContext("Pesivia Consent Failure"))
            {
                var togf = new TransmissionOutboundFactory(context);
                var to = togf.FindUnique("TransmissionOutboundUid={0}", transmissionOutboundUid);
                var dt = DateTime.UtcNow;
                // This gives five minutes past the next UTC hour, with seconds kept. At 14:37:20,
                // adding an hour gives 15:37:20, then subtracting 37 minutes and adding 5 gives
                // 15:05:20.
                to.NextSendAttempt = dt.AddHours(1).AddMinutes(-1 * dt.Minute + 5);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Nothing needs updating after success, because Send already submitted the consent.
        /// </summary>
        public void UpdateForeignObjectsForSuccess(IDBContext dbContext, Guid transmissionOutboundUid)
        { }

        /// <summary>
        /// Reads ClinicalDocument/documentationOf/serviceEvent and returns the person whose
        /// PersonUid equals the id root of the first performer with function code "CCM". It returns
        /// null when any step of that path is missing or no performer matches. The named indexers
        /// return only the first matching child, so only the first documentationOf is examined.
        /// </summary>
        private Person getProviderFromCCD(PersonFactory pf)
        {
            Person result = null;
            string providerUid = "";
            XmlDocument ccda = new XmlDocument();
            // LoadXml throws on malformed text, and Send's catch wraps that with the connection
            // settings.
            ccda.LoadXml(generatedCcda);

            XmlNode performerSelector = ccda["ClinicalDocument"];
            if (performerSelector != null)
                performerSelector = performerSelector["documentationOf"];
            if (performerSelector != null)
                performerSelector = performerSelector["serviceEvent"];

            if (performerSelector == null)
                return null;

            XmlNodeList performerList = performerSelector.ChildNodes;
            foreach (XmlNode performer in performerList)
            {
                if (performer.Name == "performer")
                {
                    XmlNode functionCode = performer["functionCode"];
                    // GetMessageOptionValue returns null for a missing functionCode, so such a
                    // performer is skipped instead of causing an exception.
                    if (GetMessageOptionValue(functionCode, "code") == "CCM")
                    {
                        XmlNode providerAssignedEntity = performer["assignedEntity"];
                        providerAssignedEntity = providerAssignedEntity != null ? providerAssignedEntity["id"] : null;
                        providerUid = GetMessageOptionValue(providerAssignedEntity, "root");
                        // The first matching performer wins, even if its id has no root attribute.
                        break;
                    }
                }
            }

            // An empty or null id means no CCM performer was found, so no lookup is made.
            if (string.IsNullOrEmpty(providerUid))
                return null;
            
            result = pf.FindUnique("PersonUid={0}", providerUid); 
            return result;
        }


        /// <summary>
        /// Returns true only when three conditions hold: exactly one batch element is found, at
        /// least one message carries an "AA" acknowledgement, and the HTML text payload contains
        /// the expected procedure code. Otherwise it returns false with a message that starts with
        /// the reason and ends with the full reply XML.
        /// </summary>
        private bool Process(XmlDocument responseXml, out string message)
        {
            bool messageSuccess = false;
            // Starts as the whole reply, so every failure message below appends the raw XML.
            message = responseXml.InnerXml;

            XmlNamespaceManager ccmNS = new XmlNamespaceManager(responseXml.NameTable);
            ccmNS.AddNamespace("ccm", "urn:hl7-org:v3");
            // GetElementsByTagName compares qualified names, so the reply must use the literal
            // prefix "urn". A reply using another prefix, or none, falls through to the error
            // branch.
            XmlNodeList mccList = responseXml.GetElementsByTagName("urn:MCCI_IN200101");
            if (mccList != null && mccList.Count == 1)
            {
                XmlNode mcconRoot = mccList[0];
                XmlNode batchTotalNode = mcconRoot.SelectSingleNode("ccm:batchTotalNumber", ccmNS);
                XmlNodeList mccMessages = mcconRoot.SelectNodes("ccm:message", ccmNS);
                // Any one message acknowledged with "AA" is enough, and the loop stops at the
                // first one.
                foreach (XmlNode message1 in mccMessages)
                {
                    XmlNode ackNode = message1.SelectSingleNode(@"ccm:acknowledgement/ccm:typeCode", ccmNS);
                    if (ackNode != null)
                    {
                        string acked = ackNode.Attributes["code"].Value;
                        if (acked == "AA")
                        {
                            messageSuccess = true;
                            break;
                        }
                    }
                }

                if (!messageSuccess)
                {
                    message = "Did not receieve a success response for sending CCDA: " + message;
                    return false;
                }

                // This also matches by the "urn" prefix. When several text/html nodes exist, the
                // last one overwrites the earlier ones.
                XmlNodeList textNodes = responseXml.GetElementsByTagName("urn:text");
                XmlCDataSection cDataSection = null;
                XmlDocument cDataSectionDoc = new XmlDocument();
                foreach (XmlNode t in textNodes)
                {
                    if (t.Attributes["mediaType"].Value == "text/html")
                    {
                        cDataSection = cDataSectionDoc.CreateCDataSection(t.InnerText);
                    }
                }

                // The HTML-typed text must itself be well-formed XML, because it is loaded as a
                // document and searched in the HL7 v3 namespace.
                cDataSectionDoc.LoadXml(cDataSection.Value);
                XmlNamespaceManager cdaNS = new XmlNamespaceManager(cDataSectionDoc.NameTable);
                cdaNS.AddNamespace("ccm", "urn:hl7-org:v3");
                XmlNodeList bundledEntries = cDataSectionDoc.SelectNodes(@"//ccm:entry", cdaNS);

                foreach (XmlNode entry in bundledEntries)
                {
                    // The relative path looks anywhere below each entry for an observation whose
                    // entryRelationship procedure has a code element.
                    XmlNode observationNode = entry.SelectSingleNode(@".//ccm:observation/ccm:entryRelationship/ccm:procedure/ccm:code", cdaNS);
                    if (observationNode != null)
                    {
                        string observationCode = observationNode.Attributes["code"].Value;
                        string entryCodeSystem = observationNode.Attributes["codeSystem"].Value;
                        // The first entry whose code and code system both equal this fixed pair
                        // makes the patient eligible.
                        if (observationCode == "99490" && entryCodeSystem == "2.16.840.1.113883.6.12")
                        {
                            return true;
                        }
                    }
                }

                // The reply was acknowledged, but no entry carried the required code pair.
                message = "Patient is not eligible for CCM: " + message;
                return false;
            }
            // message is an error message
            message = "Received error response: " + message;
            // Reached when the batch element is missing or appears more than once.
            return false;
        }

        /// <summary>
        /// Builds the batch wrapper and appends it as the document root. The document passed in
        /// must have no root yet, since XmlDocument allows only one root element.
        /// </summary>
        private XmlDocument CreateMCCI_IN200100(XmlDocument xmlDoc)
        {
            XmlNode root = xmlDoc.CreateNode(XmlNodeType.Element, "MCCI_IN200100", "urn:hl7-org:v3");
            XmlAttribute xmlAtt = xmlDoc.CreateAttribute("ITSVersion");
            xmlAtt.Value = "XML_1.0";
            root.Attributes.Append(xmlAtt);
            // Created as a plain attribute named xmlns:ns2, which serialises as a declaration of
            // the ns2 prefix.
            xmlAtt = xmlDoc.CreateAttribute("xmlns:ns2");
            xmlAtt.Value = "urn:hl7-org:sdtc";
            root.Attributes.Append(xmlAtt);

            XmlNode nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "id", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("root");
            xmlAtt.Value = DralanoRoot;
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "typeId", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("root");
            xmlAtt.Value = "2.16.840.1.113883.1.3";
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "creationTime", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("value");
            // Uses the constructor's timestamp, so this matches the inner message's creationTime.
            xmlAtt.Value = currentTime.ToString("yyyyMMddHHmmss");
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "responseModeCode", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("code");
            xmlAtt.Value = "I";
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "interactionId", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("root");
            xmlAtt.Value = InteractionId;
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "receiver", "urn:hl7-org:v3");
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "device", "urn:hl7-org:v3");
            // LastChild is the receiver just appended, and LastChild.LastChild below is its
            // device. The appends therefore have to run in this order.
            root.LastChild.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "id", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("root");
            xmlAtt.Value = "2.16.840.1.113883.4.49";
            nodeN.Attributes.Append(xmlAtt);
            xmlAtt = xmlDoc.CreateAttribute("extension");
            xmlAtt.Value = "smartConsult.PES.V2";
            nodeN.Attributes.Append(xmlAtt);
            root.LastChild.LastChild.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "sender", "urn:hl7-org:v3");
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "device", "urn:hl7-org:v3");
            root.LastChild.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "id", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("root");
            xmlAtt.Value = ClientApplicationId;
            nodeN.Attributes.Append(xmlAtt);
            root.LastChild.LastChild.AppendChild(nodeN);

            // Appended only after all its children are built.
            xmlDoc.AppendChild(root);

            return xmlDoc;
        }

        /// <summary>
        /// Builds the inner message with the CCDA in controlActProcess/text. If the document
        /// already has a root, the element goes under it; otherwise it becomes the root. batchId
        /// does not affect the output.
        /// </summary>
        private XmlDocument CreateRCMR_IN000002UV01(XmlDocument xmlDoc, string batchId = "")
        {
            XmlNode root = xmlDoc.CreateNode(XmlNodeType.Element, "RCMR_IN000002UV01", "urn:hl7-org:v3");
            XmlAttribute xmlAtt = xmlDoc.CreateAttribute("ITSVersion");
            xmlAtt.Value = "XML_1.0";
            root.Attributes.Append(xmlAtt);

            XmlNode nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "id", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("root");
            xmlAtt.Value = "2.16.840.1.113883.1.3";
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "typeId", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("root");
            xmlAtt.Value = "2.16.840.1.113883.1.3";
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "creationTime", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("value");
            xmlAtt.Value = currentTime.ToString("yyyyMMddHHmmss");
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "interactionId", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("root");
            xmlAtt.Value = InteractionId;
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "processingCode", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("code");
            xmlAtt.Value = "P";
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "processingModeCode", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("code");
            xmlAtt.Value = "T";
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "acceptAckCode", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("code");
            xmlAtt.Value = "AL";
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "receiver", "urn:hl7-org:v3");
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "device", "urn:hl7-org:v3");
            root.LastChild.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "id", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("root");
            xmlAtt.Value = "2.16.840.1.113883.4.49";
            nodeN.Attributes.Append(xmlAtt);
            xmlAtt = xmlDoc.CreateAttribute("extension");
            xmlAtt.Value = "smartConsult.PES.V2";
            nodeN.Attributes.Append(xmlAtt);
            root.LastChild.LastChild.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "sender", "urn:hl7-org:v3");
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "device", "urn:hl7-org:v3");
            root.LastChild.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "id", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("root");
            xmlAtt.Value = ClientApplicationId;
            nodeN.Attributes.Append(xmlAtt);
            root.LastChild.LastChild.AppendChild(nodeN);

            // After this append, root.LastChild is controlActProcess, so the code and text
            // elements below become its children.
            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "controlActProcess", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("moodCode");
            xmlAtt.Value = "RQO";
            nodeN.Attributes.Append(xmlAtt);
            xmlAtt = xmlDoc.CreateAttribute("ClassCode");
            xmlAtt.Value = "ACTN";
            nodeN.Attributes.Append(xmlAtt);
            root.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "code", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("displayName");
            xmlAtt.Value = "EVALUATION AND MANAGEMENT NOTE";
            nodeN.Attributes.Append(xmlAtt);
            xmlAtt = xmlDoc.CreateAttribute("codeSystem");
            xmlAtt.Value = "2.16.840.1.113883.6.1";
            nodeN.Attributes.Append(xmlAtt);
            xmlAtt = xmlDoc.CreateAttribute("code");
            xmlAtt.Value = "34109-9";
            nodeN.Attributes.Append(xmlAtt);
            root.LastChild.AppendChild(nodeN);

            nodeN = xmlDoc.CreateNode(XmlNodeType.Element, "text", "urn:hl7-org:v3");
            xmlAtt = xmlDoc.CreateAttribute("mediaType");
            xmlAtt.Value = "text/plain";
            nodeN.Attributes.Append(xmlAtt);
            root.LastChild.AppendChild(nodeN);

            // A CDATA section cannot contain "]]>", so a CDATA block inside the CCDA would end the
            // outer section early. RemoveCDATA removes that block first.
            var t = RemoveCDATA(generatedCcda);
            XmlCDataSection cDataSection = xmlDoc.CreateCDataSection(t);
            // root.LastChild.LastChild is the text element just added.
            root.LastChild.LastChild.AppendChild(cDataSection);
            if (xmlDoc.DocumentElement != null)
                xmlDoc.DocumentElement.AppendChild(root);
            else
                xmlDoc.AppendChild(root);

            return xmlDoc;
        }

        /// <summary>
        /// Removes the first text element that begins with this exact table-header-with-CDATA
        /// markup, through its closing tag. Any other input is returned unchanged. A match at index
        /// 0 counts as not found, because the test is idx &gt; 0.
        /// </summary>
        private string RemoveCDATA(string inputXml)
        {
            string result = inputXml;
            int idx = inputXml.IndexOf("<text><table border=\"1\" width=\"100%\"><thead><tr><th></th><th><![CDATA");
            if (idx > 0)
            {
                int idx2 = inputXml.IndexOf("</text>", idx);
                if (idx2 > 0)
                {
                    // 7 is the length of "</text>", so the removal includes the closing tag. With
                    // idx 100 and "</text>" found at 250, idx2 becomes 257, and 157 characters
                    // (100 to 256) are removed.
                    idx2 += 7;
                    result = inputXml.Remove(idx, (idx2 - idx));
                }
            }
            return result;
        }

        /// <summary>
        /// Zips the request, calls the service, then unzips the reply archive into one XmlDocument
        /// per file.
        /// </summary>
        public List<XmlDocument> EvaluatePatient(Credentials credentials, string catalogName, XmlDocument request)
        {
            var zippedRequest = ZipRequest(request);

            var client = WebServiceSetup(credentials);
            // The array is passed by ref, so after the call the same variable holds the reply
            // archive, not the request.
            client.evaluatePatient_hl7_v3_cda_r2_batch_mtom(catalogName, ref zippedRequest);

            return UnZipResponse(zippedRequest);
        }

        private byte[] ZipRequest(XmlDocument request)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var z = new ZipOutputStream(memoryStream))
                {
                    // The request travels as a single entry named Request.xml.
                    z.PutNextEntry("Request.xml");

                    // UTF-8 keeps non-ASCII characters intact. The response is decoded as ASCII
                    // in UnZipResponse.
                    var line = System.Text.Encoding.UTF8.GetBytes(request.InnerXml);
                    z.Write(line, 0, line.Length);
                }

                // Read after the zip stream is disposed, so the archive has been completed before
                // its bytes are copied. ToArray also works on a MemoryStream that has been closed.
                return memoryStream.ToArray();
            }
        }

        private List<XmlDocument> UnZipResponse(byte[] zipped)
        {
            var unzipper = new UncompressFromMemoryFile(null);
            var unzippedFiles = unzipper.UncompressInMemory(zipped);
            var responseMessages = new List<XmlDocument>();

            foreach (var file in unzippedFiles)
            {
                var responseXml = new XmlDocument();
                // Each file is parsed separately, so one malformed file makes the whole call
                // throw.
                responseXml.LoadXml(System.Text.Encoding.ASCII.GetString(file.Bytes));
                responseMessages.Add(responseXml);
            }

            return responseMessages;
        }

        /// <summary>
        /// Sets credentials and address on a client built with its default configuration, unlike
        /// WebServiceSetup, which builds its own binding.
        /// </summary>
        private D1_PESClient CreateClient(Credentials credentials)
        {
            var proxy = new D1_PESClient
            {
                ClientCredentials =
                {
                    UserName =
                    {
                        Password = credentials.Password,
                        UserName = credentials.Username
                    }
                },
                Endpoint =
                {
                    Address = new EndpointAddress(credentials.Url)
                }
            };
            return proxy;
        }

        private BasicHttpSecurityMode GetSecurityMode(EndpointAddress endPointAddress)
        {
            // The prefix test is case-sensitive and reads the address's string form; "https"
            // selects Transport, and anything else selects TransportCredentialOnly.
            var securityMode = endPointAddress.ToString().StartsWith("https") ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly;
            return securityMode;
        }

        /// <summary>
        /// Builds a buffered MTOM binding with size and reader limits raised to int.MaxValue, so
        /// large zipped payloads are not rejected. It uses Basic HTTP authentication, and all four
        /// timeouts come from messageTimeout, which Send sets earlier.
        /// </summary>
        private D1_PESClient WebServiceSetup(Credentials credentials)
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.Name = "D1_PES";
            binding.AllowCookies = false;
            binding.BypassProxyOnLocal = false;
            binding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxBufferPoolSize = 512 * 1024;
            binding.MessageEncoding = WSMessageEncoding.Mtom;
            binding.TextEncoding = System.Text.Encoding.UTF8;
            binding.TransferMode = TransferMode.Buffered;
            binding.UseDefaultWebProxy = true;
            binding.MaxReceivedMessageSize = int.MaxValue; ;
            binding.ReaderQuotas.MaxDepth = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            binding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            binding.SendTimeout = TimeSpan.FromMinutes(messageTimeout);
            binding.OpenTimeout = TimeSpan.FromMinutes(messageTimeout);
            binding.CloseTimeout = TimeSpan.FromMinutes(messageTimeout);
            binding.ReceiveTimeout = TimeSpan.FromMinutes(messageTimeout);


            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
            binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;
            binding.Security.Transport.Realm = "";
            binding.Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.UserName;
            // Transport security applies HTTPS. TransportCredentialOnly sends Basic credentials
            // over plain HTTP.
            binding.Security.Mode = credentials.Url.StartsWith("https") ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly;

            var address = new EndpointAddress(credentials.Url);

            var client = new D1_PESClient(binding, address);

            var point = System.Net.ServicePointManager.FindServicePoint(address.Uri);
            // With 100-continue disabled, the body is sent right away without waiting for an
            // interim response. The setting lives on the shared service point for this URI, so it
            // affects other requests to the same endpoint.
            point.Expect100Continue = false;

            // The channel factory carries the Basic authentication credentials, because the client
            // was built without them.
            client.ChannelFactory.Credentials.UserName.UserName = credentials.Username;
            client.ChannelFactory.Credentials.UserName.Password = credentials.Password;
            return client;
        }

        /// <summary>
        /// Submits a consent of type "1" and value "Y", signed with the patient's name and a UTC
        /// timestamp, keyed by the patient's external id. It throws with the repository's error
        /// text on failure, so it returns only true.
        /// </summary>
        private bool sendConsent(Person person, Person provider = null)
        {
            var patientConsent = new SubmitPatientConsent
            {
                consent = new Consent
                {
                    consentType = "1",
                    consentBy = new ConsentBy
                    {
                        dateTime = DateTime.UtcNow.ToString("s") + "Z",
                        name = new Name
                        {
                            prefix = person.Prefix,
                            firstName = person.FirstName,
                            suffix = person.Suffix,
                            middleName = person.MiddleName,
                            lastName = person.LastName
                        }
                    },
                    consentValue = "Y"
                }
            };

            Provider providerObj = null;
            // The provider block is added only when the CCDA named a CCM performer. It reads
            // provider.Phone1, so that provider needs a phone record.
            if (provider != null)
            {
                providerObj = new Provider
                {
                    providerId = provider.PersonUid.ToString(),
                    lastName = provider.LastName,
                    firstName = provider.FirstName,
                    phone = provider.Phone1.PhoneNumber
                };
            }
            string errorMessage = "";
            bool success = _persiviaRepository.sumbitPatientConsent(patientConsent, person.PatientPerson.ExternalID, out errorMessage, providerObj);
            if (!success)
            {
                throw new Exception(errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Returns the named attribute's value, or null for a null node or a missing attribute. A
        /// Document node is replaced by its first child, which may be an XML declaration rather
        /// than the root element.
        /// </summary>
        private string GetMessageOptionValue(XmlNode xMapping, string optionName)
        {
            var xMessage = xMapping;
            if (xMessage == null)
                return null;

            if (xMessage.NodeType == XmlNodeType.Document)
                xMessage = xMessage.FirstChild;

            if (xMessage.Attributes != null && xMessage.Attributes[optionName] != null)
                return xMessage.Attributes[optionName].Value;

            return null;
        }
    }
}
