/*
 * Applies an HL7 vaccination update (VXU) to immunization history records that already exist for a
 * patient, and marks the stored HL7 message as consumed or in error. ConsumeMessage loads the
 * field-mapping XML and the message XML, resolves the patient from the PID segment, and hands the
 * ORC segment to processORC. processORC reads the RXA, RXR and OBX values into instance fields and
 * copies them onto the immunization records that match. Errors build up in errorMessage and
 * errorFlag until changeStatus records them, saves, and clears both fields. The protected fields
 * are shared across these calls, so processRXR and processOBX must run before their results are
 * read in processORC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Field values are read through the mapping document: each HL7FieldMapping entry under a VXU
    /// segment names the HL7 field to take from the matching message node.
    /// </summary>
    public class VaxCareVXU : ProcessorMessageBase, IInterfaceProcessor
    {
        /// <summary>
        /// Instance state is kept between calls; changeStatus resets errorMessage and errorFlag
        /// after each message, and processRXR and processOBX reset the route, site and VFC fields.
        /// </summary>
        protected XmlDocument xMapping = new XmlDocument();
        /// <summary>
        /// Not recreated per message; each LoadXml call in ConsumeMessage replaces its whole
        /// content.
        /// </summary>
        protected XmlDocument xMessage = new XmlDocument();
        /// <summary>
        /// Set by processORC when a message cannot be applied; changeStatus reads it to pick
        /// Inerror over Consumed.
        /// </summary>
        protected bool errorFlag = false;
        protected string errorMessage;
        /// <summary>
        /// Filled only when processPID finds the patient through the match targets, and set to
        /// empty on every other path.
        /// </summary>
        protected string patientExternalID;
        /// <summary>
        /// Accession key: an immunization record carrying this value means the message has already
        /// been applied.
        /// </summary>
        protected string fillerOrderNumber;
        /// <summary>
        /// These fields carry the RXR and OBX values from processRXR and processOBX to the lookups
        /// in processORC.
        /// </summary>
        private string vaccineRouteID = string.Empty;
        private string vaccineRouteName = string.Empty;
        private string vaccineSiteID = string.Empty;
        private string vaccineSiteName = string.Empty;
        private string vfcValue = string.Empty;


        /// <summary>
        /// Always true.
        /// </summary>
        public bool HandleErrors
        {
            get { return true; }
        }

        /// <summary>
        /// Whether a patient was found decides the status: with no PID match the message goes
        /// straight to Inerror, and ORC processing only runs once a patient is known.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            _objContext = objectContext;
            // The mapping is rebuilt for each call, so the mapping from an earlier message is
            // never reused.
            xMapping = new XmlDocument();
            // When the message XML is an empty string the method does nothing: no status change
            // and no save.
            if (message.XmlMessage != "")
            {
                Guid personUid = Guid.Empty;
                // Carriage returns, line feeds, tabs and backslashes are removed from the mapping
                // text before it is parsed as XML.
                xMapping.LoadXml(messageXmlDefintion.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));
                xMessage.LoadXml(message.XmlMessage);

                XmlNode _pidNode = xMessage.SelectSingleNode("//PID");
                XmlNode _orcNode = xMessage.SelectSingleNode("//ORC");

                //create variables for the node variables
                string errorMsg;

                //call the process method 
                personUid = processPID(xMapping, objectContext, _pidNode, message, out errorMsg, out patientExternalID);
                // The PID error text is appended to the field, so changeStatus can put it into the
                // HL7MessageError record.
                errorMessage += errorMsg;

                if (personUid != Guid.Empty)
                {
                    //for the ORCNode we have to check if there is any not null. 
                    if (_orcNode != null)
                    {
                        // A message without an ORC segment skips this step and still ends as
                        // Consumed, because errorFlag stays false.
                        processORC(objectContext, personUid, _orcNode, xMessage, message.HL7Message);
                    }

                    //Change order status
                    if (errorFlag == false)
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Consumed);
                    }
                    else
                    {
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Inerror);
                    }

                }
                else
                {
                    // Reached when processPID returns Guid.Empty, whether the patient was not
                    // found, matching failed, or the PID node was missing.
                    changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Inerror);

                }

                // changeStatus has already saved; this second save persists anything else still
                // pending on the context.
                objectContext.SaveChanges();
            }
        }

        //method to change the status of the message
        private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
        {
            // When no HL7Message has this uid the status update is skipped, but the error records
            // below are still rebuilt.
            HL7Message message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", hl7MessageUid);
            if (message != null)
            {
                message.Status = status;
            }
            IEntityObjectList<HL7MessageError> messageErrors = new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}", hl7MessageUid);
            if (messageErrors != null)
            {
                // Earlier error rows for this message are removed on every status change, so a
                // Consumed message ends with none and an Inerror message ends with exactly the one
                // created below.
                messageErrors.Clear(true);
            }
            if (status == HL7MessageStatus.Inerror)
            {
                HL7MessageError hl7MessageError = new HL7MessageErrorFactory(objectContext).CreateObject();
                hl7MessageError.HL7MessageUid = hl7MessageUid;
                hl7MessageError.Error = "Error while processing MessageType :'VXU' => " + errorMessage;
                // Error code and status are fixed for every VXU failure; only the text differs,
                // built from the accumulated errorMessage.
                hl7MessageError.ErrorCode = 121;
                hl7MessageError.ErrorStatus = 500;
                hl7MessageError.LastModifiedDate = DateTime.Now;
            }

            objectContext.SaveChanges();
            // Clearing here keeps one message's errors from carrying into the next message handled
            // by the same instance.
            errorMessage = "";
            errorFlag = false;
        }

        /// <summary>
        /// This out parameter hides the errorMessage field, so writes inside this method reach the
        /// caller only through the out value.
        /// </summary>
        public Guid processPID(XmlDocument xMapping, ObjectContext objectContext, XmlNode pidNode, MessagesToConsume message, out string errorMessage, out string patientExternalID)
        {
            patientExternalID = string.Empty;
            errorMessage = string.Empty;
            // A patient already linked to the HL7 message is returned at once, and
            // patientExternalID stays empty on that path.
            Guid personUid = FindPatient(message.HL7Message);
            if (personUid != Guid.Empty)
            {
                return personUid;
            }
            _objContext = objectContext;
            if (pidNode != null)
            {
                string PatientExternalID = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//VXU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'ExternalID']", xMapping), pidNode);
                // Leading zeros are stripped before matching, for example "000123" becomes "123";
                // a value made only of zeros becomes empty.
                PatientExternalID = PatientExternalID.TrimStart('0');
                string MRN = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//VXU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'MRN']", xMapping), pidNode);
                // CleanMRN takes the MRN by reference and may change it before it is used as a
                // match target.
                CleanMRN(ref MRN);
                string SSN = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//VXU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'SSN']", xMapping), pidNode);
                string BirthDate = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//VXU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'DOB']", xMapping), pidNode);
                string LastName = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//VXU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'LastName']", xMapping), pidNode);
                string FirstName = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//VXU/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'FirstName']", xMapping), pidNode);

                Patient patient = null;
                PatientMatchTargets patientMatchTargets = new PatientMatchTargets();
                patientMatchTargets.KeyValuePairs["SocialSecurityNumber"] = SSN;
                patientMatchTargets.KeyValuePairs["ExternalID"] = PatientExternalID;
                patientMatchTargets.KeyValuePairs["MedicalRecordNumber"] = MRN;
                patientMatchTargets.KeyValuePairs["BirthDate"] = BirthDate;
                patientMatchTargets.KeyValuePairs["LastName"] = LastName;
                patientMatchTargets.KeyValuePairs["FirstName"] = FirstName;

                // A failed match, as opposed to no match, is logged as an HL7InterfaceException
                // under "ADTA04" and returns Guid.Empty with FindPatient's error text as the out
                // message.
                if (!FindPatient(patientMatchTargets, out patient, out errorMessage))
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "ADTA04", objectContext, message.HL7MessageUid));
                    return Guid.Empty;
                }

                // Matching can succeed without finding anyone; that case falls to the not-found
                // message below.
                if (patient != null)
                {
                    patientExternalID = PatientExternalID;
                    return patient.PersonUid;
                }
                else
                {
                    errorMessage = errorMessage + "Patient Not Found with External Id = " + PatientExternalID + " and Last Name = " + LastName + " and First Name = " + FirstName;
                    return Guid.Empty;
                }
            }
            else
            {
                // The PID node is found with an XPath on the loaded message, so a segment that
                // failed to parse as its own element shows up here.
                errorMessage = errorMessage + "Unable to locate PID Node in XML Message, perhaps the HL7 Message is missing the Segment Seperator or contains more than one (ie. Carriage Return or Line Feed). ";
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Only the first RXA, RXR and OBX nodes in the message are read, because SelectSingleNode
        /// returns the first match. No immunization record is created here: the message only adds
        /// lot, expiry, manufacturer, route, site and VFC details to records that already exist.
        /// </summary>
        protected virtual void processORC(ObjectContext objectContext, Guid personUid, XmlNode _orcNode, XmlDocument xMessage, HL7Message message)
        {
            XmlElement xroot = (XmlElement)xMapping.SelectSingleNode("VXU");
            //ORC Mapping
            fillerOrderNumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//VXU/HL7Segment[@type = 'ORC']/HL7FieldMapping[@FieldName = 'FillerOrderNumber']", xMapping), _orcNode);

            //try to find if there is the accession already existing in the database
            Patient p = new PatientFactory(objectContext).FindUnique("PersonUid = {0}", personUid);
            // If any of the patient's immunization records already has this accession number, the
            // whole update is skipped and no error is set, so the message ends as Consumed.
            IEntityObjectList<ImmunizationHistory> immunizationAccession = p.ImmunizationHistoryPatient.Find("CyvirixAccessionNumber = {0}", fillerOrderNumber);

            //if there is no record present in the database goes into the function
            if (immunizationAccession.Count == 0)
            {
                XmlNode rxaNode = xMessage.SelectSingleNode("//RXA");
                //AdministrationDate
                string administeredDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//VXU/HL7Segment[@type = 'RXA']/HL7FieldMapping[@FieldName = 'AdministeredDate']", xMapping), rxaNode);
                // An HL7 date, with or without time and offset, is read by FormatToDateTime; a
                // blank value throws out of ConsumeMessage before any status is set.
                DateTime administrationDate = FormatToDateTime(administeredDate);
                //SpecifiedCVXCode
                string specifiedCVXCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//VXU/HL7Segment[@type = 'RXA']/HL7FieldMapping[@FieldName = 'SpecifiedCVXCode']", xMapping), rxaNode);
                //LotNumber              
                string lotNum = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//VXU/HL7Segment[@type = 'RXA']/HL7FieldMapping[@FieldName = 'LotNumber']", xMapping), rxaNode);
                //ExpirationDate 
                string expDate = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//VXU/HL7Segment[@type = 'RXA']/HL7FieldMapping[@FieldName = 'ExpirationDate']", xMapping), rxaNode);
                // The expiration date must be exactly eight digits as yyyyMMdd; any other shape
                // throws FormatException. It is parsed before the CVX lookup, so it throws even
                // for messages that would fail on the code.
                DateTime expirationDate = DateTime.ParseExact(expDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                //VaccineManufacturerID
                string vaccineManufacturer = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//VXU/HL7Segment[@type = 'RXA']/HL7FieldMapping[@FieldName = 'VaccineManufacturerID']", xMapping), rxaNode);

                //Check for presence of the CVX code by Name
                ListCVXCode cvxCode = new ListCVXCodeFactory(objectContext).FindFirst("Name = {0}", specifiedCVXCode);
                // The CVX code is looked up by its Name column, compared with the text taken from
                // RXA.
                if (cvxCode != null)
                {
                    //check for record in List TypeOfVaccine with CVX pk 
                    IEntityObjectList<ListTypeofVaccine> typeofVaccineList = new ListTypeofVaccineFactory(objectContext).Find("CVXCodeUid = {0}", cvxCode.CVXCodeUid);
                    // Several vaccine types can share one CVX code; all of them count as possible
                    // matches below.
                    if (typeofVaccineList.Count > 0)
                    {
                        // checking that there are any immunization that matches the administration date
                        IEntityObjectList<ImmunizationHistory> immunization = new ImmunizationHistoryFactory(objectContext).Find("PatientUid ={0} AND AdministeredDateTime >= {1} AND AdministeredDateTime <= {2}", personUid, administrationDate.AddDays(-1), administrationDate.AddDays(1));
                        // The window spans one day each side of the administration time, both ends
                        // inclusive: for 08:00 on a given day it runs from 08:00 the day before to
                        // 08:00 the day after.
                        if (immunization.Count > 0)
                        {
                            //if we find the immunications on that date create an entity object list
                            IEntityObjectList<ImmunizationHistory> immunizationMatched = ObjectContext.EntityMapFactory.CreateEntityList<ImmunizationHistory>();
                            //trying to get the vaccine on that date  based on vaccine name and cvx type
                            foreach (ImmunizationHistory imm in immunization)
                            {
                                //second foreach loop to get the type of vaccine object to find a perfect match
                                foreach (ListTypeofVaccine ltv in typeofVaccineList)
                                {
                                    // A record in the date window counts only if its vaccine type
                                    // is one of the types tied to the CVX code.
                                    if (imm.TypeofVaccine == ltv)
                                    {
                                        immunizationMatched.Add(imm);
                                    }
                                }
                            }
                            //if there is a match of the vaccine as well then add the vaccine and process the rest of the code
                            if (immunizationMatched.Count > 0)
                            {
                                //rxr node values
                                XmlNode rxr = xMessage.SelectSingleNode("//RXR");
                                // processRXR must run before the route and site lookups, since
                                // they read the fields it sets.
                                processRXR(objectContext, rxr);
                                // Route and site are looked up by external ID first and by name
                                // only if that fails; when the RXR ID is blank the name is blank
                                // too, so both lookups look for empty values.
                                ListVaccineRoute vaccineRoute = new ListVaccineRouteFactory(objectContext).FindFirst("ExternalID = {0}", vaccineRouteID);
                                if (vaccineRoute == null)
                                {
                                    vaccineRoute = new ListVaccineRouteFactory(objectContext).FindFirst("Name = {0}", vaccineRouteName);
                                }

                                ListVaccineSite vaccineSite = new ListVaccineSiteFactory(objectContext).FindFirst("ExternalID = {0}", vaccineSiteID);
                                if (vaccineSite == null)
                                {
                                    vaccineSite = new ListVaccineSiteFactory(objectContext).FindFirst("Name = {0}", vaccineSiteName);
                                }

                                //obx node values
                                XmlNode obx = xMessage.SelectSingleNode("//OBX");
                                // processOBX sets vfcValue, which the VFC eligibility lookup on
                                // the next statement depends on.
                                processOBX(objectContext, obx);

                                //for obx node handling
                                ListVFCEligibility vfcEligibility = new ListVFCEligibilityFactory(objectContext).FindFirst("Name = {0}", vfcValue);

                                //match the vaccine transmitted name with the database
                                ListVaccineMfr vaccineMfr = new ListVaccineMfrFactory(objectContext).FindFirst("Name = {0}", vaccineManufacturer);
                                // Every matched record gets the same values, and a lookup that
                                // found nothing assigns null, overwriting whatever the record held
                                // before.
                                foreach (ImmunizationHistory im1 in immunizationMatched)
                                {
                                    im1.VaccineLotNo = lotNum;
                                    im1.ExpirationDate = (NeoDate)expirationDate;
                                    im1.VaccineMfr = vaccineMfr;
                                    im1.VaccineRoute = vaccineRoute;
                                    im1.VaccineSite = vaccineSite;
                                    im1.VFCEligibility = vfcEligibility;
                                }
                            }
                            else
                            {
                                errorFlag = true;
                                errorMessage = errorMessage + "The patient does not have vaccine administered on " + administeredDate + " with cvx code " + specifiedCVXCode;
                            }
                        }
                        else
                        {
                            errorFlag = true;
                            errorMessage = errorMessage + "The patient does not have vaccine administered on " + administeredDate;
                        }
                    }
                    else
                    {
                        errorFlag = true;
                        errorMessage = errorMessage + "There is no Type of Vaccine set up with CVX code " + specifiedCVXCode;
                    }
                }
                else
                {
                    errorFlag = true;
                    errorMessage = errorMessage + "There is no CVX code " + specifiedCVXCode + "in the database";
                }
                // Runs on every branch within the no-accession case, saving the updates, or saving
                // nothing new when an error was recorded.
                objectContext.SaveChanges();
            }
        }

        /// <summary>
        /// The route and site names are read only when the matching ID is non-blank; otherwise they
        /// stay empty after being reset.
        /// </summary>
        public void processRXR(ObjectContext objectContext, XmlNode rxrNode)
        {
            //vaccine route id
            vaccineRouteID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//VXU/HL7Segment[@type = 'RXR']/HL7FieldMapping[@FieldName = 'VaccineRouteID']", xMapping), rxrNode);
            vaccineRouteName = string.Empty;
            if (!string.IsNullOrWhiteSpace(vaccineRouteID))
            {
                vaccineRouteName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//VXU/HL7Segment[@type = 'RXR']/HL7FieldMapping[@FieldName = 'VaccineRouteName']", xMapping), rxrNode);
            }

            //vaccine site
            vaccineSiteID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//VXU/HL7Segment[@type = 'RXR']/HL7FieldMapping[@FieldName = 'VaccineSiteID']", xMapping), rxrNode);
            vaccineSiteName = string.Empty;
            if (!string.IsNullOrWhiteSpace(vaccineSiteID))
            {
                vaccineSiteName = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//VXU/HL7Segment[@type = 'RXR']/HL7FieldMapping[@FieldName = 'VaccineSiteName']", xMapping), rxrNode);
            }
        }

        //process OBX 
        public void processOBX(ObjectContext objectContext, XmlNode obxNode)
        {
            // The VFC value is read only when the mapped Loinc field of the first OBX equals the
            // literal code below; any other value leaves vfcValue empty.
            string loincValue = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//VXU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'Loinc']", xMapping), obxNode);
            vfcValue = string.Empty;
            if (loincValue == "64994-7")
            {
                vfcValue = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//VXU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'OBX51']", xMapping), obxNode);
            }
        }

        /// <summary>
        /// Picks the patient's visit with the latest VisitDate and builds a message from it; a
        /// patient with no visits throws instead.
        /// </summary>
        protected virtual void insertMessage(ObjectContext objectContext, Guid PersonUid)
        {
            Patient patient = new PatientFactory(objectContext).FindUnique("PersonUid = {0}", PersonUid);
            IEntityObjectList<Visit> visitList = patient.VisitPatient.Find("PatientUid = {0}", patient.PersonUid);
            // OrderByDescending runs in memory on the loaded list, and FirstOrDefault then takes
            // the most recent visit.
            List<Visit> visitListSorted = visitList.OrderByDescending(x => x.VisitDate).ToList();
            Visit visit = visitListSorted.FirstOrDefault();
            if (visit != null)
            {
                SendMessage(objectContext, visit);
            }
            else
            {
                throw new Exception("Patient has no visit.");
            }
        }
        /// <summary>
        /// Creates a vaccine-administration Message with Routine urgency and a
        /// MessageVaccineAdministration row that shares its uid, then links the visit's provider as
        /// a MessageUser.
        /// </summary>
        private void SendMessage(ObjectContext objectContext, Visit visit)
        {
            Guid messageUid = Guid.Empty;
            Message message = new MessageFactory(objectContext).CreateObject();
            messageUid = message.MessageUid;
            message.PersonUid = visit.PatientUid;
            message.MessageTypeUid = MessageVaccineAdministration.MessageType;
            message.CreatedDateTime = DateTime.Now;
            // Urgency comes from the ListMessageUrgency row whose Name is 'Routine'.
            message.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;

            MessageVaccineAdministration messageVaccineAdmin = new MessageVaccineAdministrationFactory(objectContext).CreateObject();
            messageVaccineAdmin.MessageUid = message.MessageUid;
            messageVaccineAdmin.Note = "Received vaccination information from VaxCare";
            messageVaccineAdmin.LastModifiedDate = DateTime.UtcNow;

            Provider proider = null;
            // The rendering provider is preferred; the visit's own Provider is used only when no
            // rendering provider is set.
            if (visit != null)
            {
                if (visit.RenderingProvider != null)
                {
                    proider = visit.RenderingProvider;
                }
                else
                {
                    proider = visit.Provider;
                }
            }

            // The message was just created, so this lookup runs against a brand-new uid before any
            // MessageUser is added for it.
            MessageUser messageUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", proider.PersonUid, messageUid);
            if (messageUser == null)
            {
                messageUser = new MessageUserFactory(objectContext).CreateObject();
                messageUser.MessageUserUid = Guid.NewGuid();
                messageUser.UserUid = proider.PersonUid;
                messageUser.MessageUid = messageUid;
                messageUser.LastModifiedDate = DateTime.UtcNow;
            }

            // A single save persists the Message, its vaccine-administration detail and the
            // MessageUser together.
            objectContext.SaveChanges();
        }
    }
}
