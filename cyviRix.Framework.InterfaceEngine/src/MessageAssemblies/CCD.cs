/*
 * Handles clinical documents for the interface engine in both directions: GenerateMessage builds
 * an outgoing CCDA through GenerateCcda, then deletes the queued action object together with its
 * HL7MessageError rows and their HL7Message records. ConsumeMessage parses an incoming CCD or CCR,
 * pulls the record number, name and birth date, and passes them to the inherited FindPatient. When
 * a patient is found, it stores the raw XML as an attachment on that patient and marks the message
 * Consumed. FindPatient reads the inherited _objContext field, so ConsumeMessage sets that field
 * first. The errorMessage field carries the matcher's error text into logging and status updates.
 */
using System;

using Neo.Core;

using cyviRix.Prm.BusinessObject;

using FrameworkBO.Util.Cat1Config;

using cyviRix.Framework.Context;


using System.Xml;

using System.Text;

using Neo.ApplicationFramework.Interfaces;


using Neo.ApplicationFramework.Tools.ExceptionHandling;



namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies

{
    /// <summary>

    /// This class contains logic to process the incoming and outgoing CCD communications

    /// </summary>

    public class CCD : ProcessorMessageBase, IInterfaceProcessor

    {

        /// <summary>
        /// Created once per instance in the constructor and used by ConsumeMessage to record
        /// unmatched patients against the HL7 message.
        /// </summary>
        private LogError logErrors;

        /// <summary>
        /// Instance-level so FindPatient can fill it as an out argument and ChangeStatus can take
        /// it by ref; whatever it holds from one call stays until the next call overwrites it.
        /// </summary>
        private string errorMessage = "";



        /// <summary>

        /// Default Public constructor 

        /// </summary>

        public CCD()

        {

            logErrors = new LogError();

        }

        /// <summary>

        /// Implements the HandleErrors property.

        /// </summary>

        public bool HandleErrors

        {

            get

            {

                // This is a constant, so every caller is told this processor handles its own
                // errors.
                return true;

            }

        }

        /// <summary>

        /// Code to generate a CCDA document based on inputs

        /// </summary>

        /// <param name="objectContext"></param>

        /// <param name="messageXmlDefinition"></param>

        /// <param name="objectUid"></param>

        /// <param name="objectType"></param>

        /// <param name="actionType"></param>

        /// <param name="messageContextXML"></param>

        /// <param name="HL7ActionTypeObjectUid"></param>

        /// <returns></returns>

        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition,

            Guid objectUid, string objectType, string actionType, string messageContextXML, Guid HL7ActionTypeObjectUid)

        {

            string documentText = "";



            ISqlDataStore dataStore = objectContext.DbDataStore;

            cyviRix.Framework.Context.DBContext dbContext = new Context.DBContext(dataStore.DatabaseServer, dataStore.Database);



            // The uid may be a visit or a patient, and GenerateCcda resolves which one it is;
            // "Interface Exchange" is passed through as the document purpose.
            Cat1GeneratedDocument cat1GeneratedDocument = GenerateCcda(objectContext

                , objectUid, "Interface Exchange");

            string error = cat1GeneratedDocument.Errors;

            documentText = cat1GeneratedDocument.Document;



            // Collect and Delete HL7MessageError

            HL7ActionTypeObjectFactory HL7ActionObjectFactory = new HL7ActionTypeObjectFactory(objectContext);

            // The action object's own uid is then used to find every error row queued against it.
            HL7ActionTypeObject HL7ActionObject = HL7ActionObjectFactory.FindObject(HL7ActionTypeObjectUid);



            HL7MessageErrorFactory HL7MessageErrorFactory = new HL7MessageErrorFactory(objectContext);

            IEntityObjectList<HL7MessageError> list = HL7MessageErrorFactory.Find("ActionTypeObjectUid={0}", HL7ActionObject.HL7ActionTypeObjectUid);

            if (list.Count > 0)

            {

                //Get the outbound HL7 message

                for (int i = 0; i < list.Count; i++)

                {

                    // The message reference is read before the error row is deleted, so the linked
                    // HL7Message can still be reached and deleted after it.
                    HL7Message msg = list[i].HL7Message;

                    list[i].Delete();

                    msg.Delete();

                }

            }





            // Now Delete the HL7ActionTypeObject

            HL7ActionObject.Delete();



            // No SaveChanges is called in this method, so these deletions exist only in
            // objectContext when the document text is returned.
            return documentText;

        }
	/// <summary>

        /// Processes the CCD s.

        /// </summary>

        /// <param name="objectContext">The object context.</param>

        /// <param name="message">The message.</param>

        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)

        {

            // This is only a default; the root element name later sets it to "CCD" or "CCR", and
            // that value also names the attachment type and the file extension.
            string MessageType = "CCD";



            string documentElement;

            string medicalRecordNumber = "";



            StringBuilder errorsFound = new StringBuilder();



            string firstName = "";

            string lastName = "";

            string birthDate = "";



            XmlNamespaceManager nsMgr = null;



            XmlDocument xmlOfDocument = new XmlDocument();

            // If LoadXml throws, the exception is swallowed and DocumentElement stays null, so all
            // extraction is skipped and patient matching runs with empty strings.
            try

            {

                //Convert the CCD String into an XML Document

                xmlOfDocument.LoadXml(message.XmlMessage);



                //Load up the Namespace Manager with the namespaces so that we can search the namespace correctly



                nsMgr = new XmlNamespaceManager(xmlOfDocument.NameTable);



                // The same "HL7" prefix is bound to whichever of the two namespaces the root
                // declares, which lets one set of prefixed XPath queries serve both CCD and CCR
                // documents.
                if (String.Compare(xmlOfDocument.DocumentElement.Attributes["xmlns"].Value, "urn:hl7-org:v3", true) == 0)

                {

                    nsMgr.AddNamespace("HL7", "urn:hl7-org:v3");

                }

                else if (String.Compare(xmlOfDocument.DocumentElement.Attributes["xmlns"].Value, "urn:astm-org:CCR", true) == 0)

                {

                    nsMgr.AddNamespace("HL7", "urn:astm-org:CCR");

                }



            }

            catch (Exception ex) { }



            #region Patient now identified by External PID from CCD data



            if (xmlOfDocument.DocumentElement != null)

            {

                documentElement = xmlOfDocument.DocumentElement.Name;

                if (String.Compare(documentElement, "ClinicalDocument", true) == 0)

                {

                    MessageType = "CCD";

                    // SelectSingleNode returns the first patientRole id in document order, so only
                    // the first id's extension becomes the record number.
                    XmlNode patientIDNode = xmlOfDocument.SelectSingleNode(@"//HL7:recordTarget/HL7:patientRole/HL7:id", nsMgr);

                    if (patientIDNode != null && patientIDNode.Attributes["extension"] != null)

                    {

                        medicalRecordNumber = patientIDNode.Attributes["extension"].Value;

                    }

                    XmlNode patientNode = xmlOfDocument.SelectSingleNode(@"//HL7:recordTarget/HL7:patientRole/HL7:patient", nsMgr);



                    if (patientNode != null)

                    {

                        XmlNode given = patientNode.SelectSingleNode("HL7:name/HL7:given", nsMgr);

                        if (given != null)

                        {

                            firstName = given.InnerText;

                        }



                        XmlNode family = patientNode.SelectSingleNode("HL7:name/HL7:family", nsMgr);

                        if (family != null)

                        {

                            lastName = family.InnerText;

                        }





                        XmlNode birthTime = patientNode.SelectSingleNode("HL7:birthTime", nsMgr);

                        if (birthTime != null && birthTime.Attributes["value"] != null)

                        {

                            // This assumes a compact date such as "19800115", which becomes
                            // "1980/0115" and then "1980/01/15". A value with a time part, such as
                            // "19800115093000", becomes "1980/01/15093000", which is then cut to
                            // 10 characters.
                            birthDate = birthTime.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");

                            if (birthDate.Length > 10)

                            {

                                birthDate = birthDate.Substring(0, 10);

                            }

                        }

                    }

                }

                else if (String.Compare(documentElement, "ContinuityOfCareRecord", true) == 0)

                {

                    MessageType = "CCR";



                    // In CCR the patient is referenced by ActorID text, which is then used to find
                    // the matching Actor that holds the demographics.
                    XmlNode patientIDNode = xmlOfDocument.SelectSingleNode(@"//HL7:Patient/HL7:ActorID", nsMgr);

                    if (patientIDNode != null)

                    {

                        medicalRecordNumber = patientIDNode.InnerText;

                    }



                    XmlNodeList actors = xmlOfDocument.SelectNodes(@"//HL7:Actors/HL7:Actor", nsMgr);

                    foreach (XmlNode actor in actors)

                    {

                        // Each actor whose ActorObjectID equals the record number overwrites the
                        // name and date fields, so the last matching actor in document order wins.
                        if (String.Compare(actor.SelectSingleNode("HL7:ActorObjectID", nsMgr).InnerText, medicalRecordNumber) == 0)

                        {

                            // CurrentName is preferred; BirthName is read only when there is no
                            // current family name.
                            if (actor.SelectSingleNode(@".//HL7:Person/HL7:Name/HL7:CurrentName/HL7:Family", nsMgr) != null)

                            {

                                lastName = actor.SelectSingleNode(@".//HL7:Person/HL7:Name/HL7:CurrentName/HL7:Family", nsMgr).InnerText;

                                firstName = actor.SelectSingleNode(@".//HL7:Person/HL7:Name/HL7:CurrentName/HL7:Given", nsMgr).InnerText;

                            }

                            else if (actor.SelectSingleNode(@".//HL7:Person/HL7:Name/HL7:BirthName/HL7:Family", nsMgr) != null)

                            {

                                lastName = actor.SelectSingleNode(@".//HL7:Person/HL7:Name/HL7:BirthName/HL7:Family", nsMgr).InnerText;

                                firstName = actor.SelectSingleNode(@".//HL7:Person/HL7:Name/HL7:BirthName/HL7:Given", nsMgr).InnerText;

                            }

                            if (actor.SelectSingleNode(@".//HL7:Person/HL7:DateOfBirth", nsMgr) != null)

                            {

                                // Only the first 10 characters are kept, so "1980-01-15T00:00:00"
                                // gives "1980-01-15", which uses dashes rather than the slashes
                                // the CCD branch produces.
                                birthDate = actor.SelectSingleNode(@".//HL7:Person/HL7:DateOfBirth", nsMgr).InnerText.Substring(0, 10);

                            }

                        }

                    }

                }

            }



            Patient patient = null;

            bool allowPatientRegistration = false;



            // Any value that could not be extracted is still sent to the matcher as an empty
            // string rather than left out.
            PatientMatchTargets patientMatchTargets = new PatientMatchTargets();



            patientMatchTargets.KeyValuePairs["MedicalRecordNumber"] = medicalRecordNumber;

            patientMatchTargets.KeyValuePairs["BirthDate"] = birthDate;

            patientMatchTargets.KeyValuePairs["LastName"] = lastName;

            patientMatchTargets.KeyValuePairs["FirstName"] = firstName;

            // allowPatientRegistration is false here, so the matcher always receives "False" for
            // this key.
            patientMatchTargets.KeyValuePairs["RequirePatientExternalIdMatch"] = Convert.ToString(allowPatientRegistration);



            //Find the patient. If not found, log the error and stop

            _objContext = objectContext;

            // _objContext must be set before this call because the inherited matcher works through
            // that field; on failure it explains why through errorMessage.
            bool isFound = FindPatient(patientMatchTargets, out patient, out errorMessage, message.HL7Message);

            if (!isFound)

            {

                // This path only logs and returns, so the message status is not changed here,
                // unlike the NoPatientFound branch below.
                logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage

                    , message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));

                return;

            }



            #endregion



            if (patient != null)

            {

                UTF8Encoding Encoding = new UTF8Encoding();

                // The complete original XML text is stored unchanged as UTF-8 bytes, and its byte
                // count becomes the attachment size.
                byte[] stageParams = Encoding.GetBytes(message.XmlMessage); //Convert the message to UTF8 bytes.

                ListAttachmentTypeFactory listAttachmentTypeFactory = new ListAttachmentTypeFactory(objectContext);

                // The attachment type is looked up by the message type name ("CCD" or "CCR") and
                // created in the context if it does not yet exist.
                ListAttachmentType listAttachmentType = listAttachmentTypeFactory.FindFirst("Name = {0}", MessageType);



                if (listAttachmentType == null)

                {

                    listAttachmentType = listAttachmentTypeFactory.CreateObject();

                    listAttachmentType.Name = MessageType;

                }



                RelAttachmentGroupFactory relAttachmentGroupFactory = new RelAttachmentGroupFactory(objectContext);

                // Each patient has at most one "Continuity of Care Document" group per attachment
                // type under this lookup, and that group decides whether to create or update.
                RelAttachmentGroup relAttachmentGroup = relAttachmentGroupFactory.FindFirst

                    ("AttachmentGroup.Name = {0} And AttachmentGroup.AttachmentType.AttachmentTypeUid = {1} And Person.PersonUid = {2}", "Continuity of Care Document", listAttachmentType.AttachmentTypeUid, patient.PersonUid);

                if (relAttachmentGroup == null)

                {

                    // First receipt for this patient and type: a new group, a person link and an
                    // attachment are created together, all holding the same attachment type.
                    AttachmentGroup attachmentGroup = new AttachmentGroupFactory(objectContext).CreateObject();

                    attachmentGroup.AttachmentType = listAttachmentType;

                    attachmentGroup.Name = "Continuity of Care Document";



                    relAttachmentGroup = new RelAttachmentGroupFactory(objectContext).CreateObject();

                    relAttachmentGroup.AttachmentGroup = attachmentGroup;

                    relAttachmentGroup.Person = patient.Person;



                    Attachment attachment = new AttachmentFactory(objectContext).CreateObject();



                    attachment.AttachmentGroup = attachmentGroup;

                    attachment.AttachmentType = listAttachmentType;

                    attachment.AttachmentContentSize = stageParams.Length;

                    attachment.RawAttachment.AttachmentContent = stageParams;

                    attachment.AttachmentContentType = MessageType;

                    attachment.FileExtension = "." + MessageType;

                    attachment.FileName = "Continuity of Care Document";

                }

                else

                {

                    // The existing attachment is found by the same file name and extension set at
                    // creation, and only its content and size are replaced, so earlier versions
                    // are overwritten rather than kept.
                    Attachment _attachment = new AttachmentFactory(objectContext).FindFirst

                       ("AttachmentType.AttachmentTypeUid = {0} And AttachmentGroup.AttachmentGroupUid = {1} And FileName = {2} And FileExtension = {3}", listAttachmentType.AttachmentTypeUid, relAttachmentGroup.AttachmentGroup.AttachmentGroupUid, "Continuity of Care Document", "." + MessageType);

                    _attachment.AttachmentContentSize = stageParams.Length;

                    _attachment.RawAttachment.AttachmentContent = stageParams;

                }





                // Saving comes before the status change, so a message is marked Consumed only
                // after the attachment changes have been written.
                objectContext.SaveChanges();

                Helpers.HL7StatusAndError.ChangeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Consumed, string.Empty, 0, 0, ref errorMessage);



            }

            else

            {

                // This branch runs only when FindPatient reports success but gives back no
                // patient; the extracted demographics are put in front of the matcher's own text.
                errorMessage = "Patient not found with External ID: " + medicalRecordNumber + ", Last Name: " + lastName

                    + ", First Name: " + firstName + ", DOB: " + birthDate + "; " + errorMessage;

                logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage

                                    , message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                // Unlike the early return above, this branch records NoPatientFound on the
                // message, using the combined error text.
                Helpers.HL7StatusAndError.ChangeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.NoPatientFound, string.Empty, 0, 0, ref errorMessage);

            }

        }

        /// <summary>

        /// Generates a CCDA document for the visit or patient with the given uid

        /// </summary>

        /// <param name="objectContext">The object context.</param>

        /// <param name="objectUid">The visit or patient uid.</param>

        /// <param name="purpose">The purpose of the document.</param>

        /// <returns></returns>

        private Cat1GeneratedDocument GenerateCcda(ObjectContext objectContext, Guid objectUid, string purpose)

        {

            // The uid is first tried as a visit; only when no visit matches is it looked up as a
            // patient, whose PersonUid is then used.
            Visit visit = new VisitFactory(objectContext).FindObject(objectUid);

            Patient patient = visit != null ? visit.Patient : new PatientFactory(objectContext).FindObject(objectUid);



            // If the uid matches neither a visit nor a patient, both PatientUid and VisitUid are
            // Guid.Empty, and the creator is still called.
            Cat1DocumentCreationArguments arguments = new Cat1DocumentCreationArguments(SystemGuid.ListRuleMeasureCcdaCcdDocumentTypeUid, purpose, true, true)

            {

                CdaSectionUid = SystemGuid.CdaSectionCcda,

                PatientUid = patient != null ? patient.PersonUid : Guid.Empty,

                VisitUid = visit != null ? visit.VisitUid : Guid.Empty

            };



            PQRSUtil.Cat1.Cat1DocumentCreator documentCreator = new PQRSUtil.Cat1.Cat1DocumentCreator();

            // The document creator returns both the document text and an error string;
            // GenerateMessage reads both but returns only the text.
            return documentCreator.GenerateCat1Document(objectContext, arguments, string.Empty);

        }
    }

}
