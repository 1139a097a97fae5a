/*
 * Applies an HL7 ADT A08 patient-update message, stored as XML with a field-mapping table, to an
 * existing patient through Neo entity factories. For each field, the mapping document yields a
 * path that GetHL7FieldValue evaluates against the message document. ProcessMessage finds the
 * patient by external ID and hands unmatched messages to HCAADTA04 for registration. Otherwise it
 * updates demographics, gender, address, phones, one contact, one employer and insurance, marks
 * the message Completed and saves the context once at the end. Errors are either logged with an
 * empty result or returned as text, depending on the message type set by the constructor that was
 * used.
 */
using System;
using Neo.Core;
using System.Xml;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// GetXPathValue and RejectCleanTables are not declared in this class, so they are inherited
    /// members. ProcessMessage uses GetXPathValue on the mapping document to obtain each field's
    /// path.
    /// </summary>
    public class HCAADTA08 : CommonBase
    {
        /// <summary>
        /// Every factory created here is built on this context, so lookups, new objects and
        /// deletions all belong to the context that SaveChanges commits at the end of
        /// ProcessMessage.
        /// </summary>
        private Neo.Core.ObjectContext objectContext;
        private LogError logErrors;
        /// <summary>
        /// Decides how ProcessMessage reports failures. "HCAADTA08" logs the error and returns an
        /// empty string. Any other value, as passed to the second constructor, hands the error text
        /// back to the caller instead.
        /// </summary>
        private string sMessageType = "";
        /// <summary>
        /// With OperationType 1, the constructor itself processes every ADTA08 message named
        /// VALNENIX. Errors are logged rather than returned, because the type is "HCAADTA08".
        /// </summary>
        public HCAADTA08(int OperationType, Neo.Core.ObjectContext DBContext)
        {
            objectContext = DBContext;
            logErrors = new LogError();
            sMessageType = "HCAADTA08";
            HL7MessagesViewFactory hl7SINOMessageFactory = new HL7MessagesViewFactory(objectContext);
            // Any other OperationType only stores the context and message type and leaves
            // processing to later ProcessMessage calls.
            if (OperationType == 1)
            {
                IEntityObjectList<HL7MessagesView> HL7MessageRecordList = hl7SINOMessageFactory.Find("MessageType='ADTA08' and Name='VALNENIX'");
                // Records are handled one at a time. Errors raised inside ProcessMessage's try
                // block are caught there, so a failing message does not end this loop.
                foreach (HL7MessagesView HL7MessageRecord in HL7MessageRecordList)
                {
                    ProcessMessage(HL7MessageRecord);
                }
            }
        }
        /// <summary>
        /// Keeps the caller's message type. Unless that type is "HCAADTA08", failures come back as
        /// strings rather than being logged.
        /// </summary>
        public HCAADTA08(String strMessageType, Neo.Core.ObjectContext DBContext)
        {
            objectContext = DBContext;
            sMessageType = strMessageType;
            logErrors = new LogError();
        }
        /// <summary>
        /// Returns the inner text of the first node the path selects, or "" when nothing matches.
        /// An unmapped or absent field therefore reads as empty, and the update rules below treat
        /// empty as "not sent".
        /// </summary>
        private string GetHL7FieldValue(string sXPath, XmlDocument xDocument)
        {
            XmlElement element = (XmlElement)xDocument.SelectSingleNode(sXPath);
            string Return = "";
            if (element != null)
                Return = element.InnerText;
            return Return;
        }
        /// <summary>
        /// Returns "Success" when the update or the delegated registration completes. On failure it
        /// returns "" after logging, or the error text, as sMessageType decides. The context is
        /// saved only on the successful update path at the end.
        /// </summary>
        public string ProcessMessage(HL7MessagesView objHL7MessageRecord)
        {
            try
            {
                PersonFactory personFactory = new PersonFactory(objectContext);
                HL7MessageFactory hl7MessageFactory = new HL7MessageFactory(objectContext);
                ViewFindPatientFactory viewFindPatientFactory = new ViewFindPatientFactory(objectContext);
                PersonContactFactory personContactFactory = new PersonContactFactory(objectContext);

                IEntityObjectList<ViewFindPatient> viewFindPatientList = null;
                Patient patient = null;
                XmlDocument xPatientMap = new XmlDocument();
                XmlDocument xPatientData = new XmlDocument();

                // Both the mapping table and the message must be present before either is parsed.
                // Malformed XML makes LoadXml throw, and that error reaches the general handler
                // below.
                if (objHL7MessageRecord.FieldMappingTable != null && objHL7MessageRecord.XmlMessage != null)
                {
                    xPatientMap.LoadXml(objHL7MessageRecord.FieldMappingTable);
                    xPatientData.LoadXml(objHL7MessageRecord.XmlMessage);
                }
                else
                    throw new HL7InterfaceException(0, "XMLMessage contains no data", "Update Patient", objectContext, objHL7MessageRecord.HL7MessageUid);

                //patient ExternalID

                string sPatientID = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type ='Patient']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", xPatientMap), xPatientData);
                string ExternalID = "PT" + sPatientID;
                // The lookup key is the mapped field with "PT" in front, so a field of 12345 is
                // searched as PT12345. Exactly one match is updated. A missing ID, zero or several
                // matches are all sent to new-patient registration.
                viewFindPatientList = new ViewFindPatientFactory(objectContext).Find("ExternalID={0}", ExternalID);
                if (sPatientID != "" && viewFindPatientList.Count == 1)
                {
                    patient = new PatientFactory(objectContext).FindUnique("PersonUid={0}", viewFindPatientList[0].PersonUid);
                    // A single match that is marked inactive is rejected with code 11 and the
                    // prefixed ID, for example PT12345, before any field is changed.
                    if (patient.Inactive == true)
                        throw new HL7InterfaceException(11, ExternalID, "Update Patient", objectContext, objHL7MessageRecord.HL7MessageUid);
                }
                else
                {
                    // Registration is delegated with the message type "HCAADTA08".
                    HCAADTA04 objHCAADTA04 = new HCAADTA04("HCAADTA08", objectContext);
                    string sResponse = objHCAADTA04.ProcessMessage(objHL7MessageRecord);
                    if (sResponse == "Success")
                        return "Success";
                    // Only a response starting with "Error" becomes an exception here. "Success"
                    // and any other text, including an empty one, end this method with "Success"
                    // and skip every update below.
                    if (sResponse.StartsWith("Error"))
                        throw new HL7InterfaceException(0, sResponse, "Update Patient->(New Patient)", objectContext, objHL7MessageRecord.HL7MessageUid);
                    return "Success";
                }

                /**************
                *  Patient Demographics
                * 
                */

                //Patient last name
                string PatientLastName = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.LastName']", xPatientMap), xPatientData);
                //Patient first name
                string PatientFirstName = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.FirstName']", xPatientMap), xPatientData);
                //Patient middle name
                string PatientMiddleName = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.MiddleName']", xPatientMap), xPatientData);
                //Birthdate
                string sBirthDate = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", xPatientMap), xPatientData);
                //PatientSecurityNumber
                string PatientSecurityNumber = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", xPatientMap), xPatientData);

                // Values are stored as received through entity properties: O'Brien stays O'Brien.
                // An empty last name keeps the stored one. Empty first name, middle name, SSN and
                // birth date are cleared to null.
                if (PatientLastName != "")
                    patient.Person.LastName = PatientLastName;
                if (PatientFirstName != "")
                    patient.Person.FirstName = PatientFirstName;
                else
                    patient.Person.SetProperty("FirstName", null);
                if (PatientMiddleName != "")
                    patient.Person.MiddleName = PatientMiddleName;
                else
                    patient.Person.SetProperty("MiddleName", null);

                if (PatientSecurityNumber != "")
                    patient.Person.SocialSecurityNumber = PatientSecurityNumber;
                else
                    patient.Person.SetProperty("SocialSecurityNumber", null);

                if (sBirthDate != "")
                {
                    // Compact HL7 dates are read first; other values are parsed with the current
                    // culture. An unparseable date throws, and the general handler below logs or
                    // returns it.
                    DateTime dtBirthDate;
                    // For example, 19800115 matches yyyyMMdd and gives 15 January 1980. The value
                    // 198001151230 matches yyyyMMddHHmm and keeps the time 12:30.
                    if (!DateTime.TryParseExact(sBirthDate, new string[] { "yyyyMMdd", "yyyyMMddHHmm", "yyyyMMddHHmmss" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtBirthDate))
                    {
                        dtBirthDate = Convert.ToDateTime(sBirthDate);
                    }
                    // This assignment relies on an implicit conversion from DateTime to NeoDate.
                    NeoDate BirthDate = dtBirthDate;
                    patient.Person.Birthdate = BirthDate;
                }
                else
                    patient.Person.SetProperty("Birthdate", null);
                    
                
                //Person.Gender.ANSICode
                string sGender = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Gender.ANSICode']", xPatientMap), xPatientData);
                if (sGender != "")
                {
                    // The code is tried in order against ListGender's ExternalID, then ANSICode,
                    // then Name, and the first lookup that finds a row wins. For example, "F" is
                    // checked as an ExternalID first and reaches the Name lookup only when both
                    // earlier lookups return null. If all three miss, Gender becomes null and the
                    // message fails with code 3 and the received value.
                    patient.Person.Gender = new ListGenderFactory(objectContext).FindUnique("ExternalID like {0}", sGender) != null ? new ListGenderFactory(objectContext).FindUnique("ExternalID like {0}", sGender) : (new ListGenderFactory(objectContext).FindUnique("ANSICode like {0}", sGender) != null ? new ListGenderFactory(objectContext).FindUnique("ANSICode like {0}", sGender) : new ListGenderFactory(objectContext).FindUnique("Name like {0}", sGender));
                    if (patient.Person.Gender == null)
                        throw new HL7InterfaceException(3, sGender, "Update Patient", objectContext, objHL7MessageRecord.HL7MessageUid);
                }

                //Address
                string patientAdress = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Address1.Address1']", xPatientMap), xPatientData);
                string patientCity = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Address1.City']", xPatientMap), xPatientData);
                string patientState = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Address1.State']", xPatientMap), xPatientData);
                string patientZip = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Address1.Zip']", xPatientMap), xPatientData);


                // If any of the four address parts is sent, the others that are empty are set to
                // null. If all four are empty, the stored Address1 is deleted instead.
                if (patientAdress != "" || patientCity != "" || patientState != "" || patientZip != "")
                {
                    if (patientAdress != "")
                        patient.Person.Address1.Address1 = patientAdress;
                    else
                        patient.Person.Address1.Address1 = null;
                    if (patientCity != "")
                        patient.Person.Address1.City = patientCity;
                    else
                        patient.Person.Address1.City = null;
                    if (patientState != "")
                        patient.Person.Address1.State = patientState;
                    else
                        patient.Person.Address1.State = null;
                    if (patientZip != "")
                        patient.Person.Address1.Zip = patientZip;
                    else
                        patient.Person.Address1.Zip = null;
                }
                else
                    patient.Person.Address1.Delete();

                
                /**************
                *  Phone
                * 
                */
                //Person.Phone1.PhoneNumber
                string sPhone = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", xPatientMap), xPatientData);
                // An empty phone leaves the stored number and type unchanged, unlike the name
                // fields above, which are cleared. A sent number is filed as Home for Phone1 and
                // as Work for Phone2.
                if (!string.IsNullOrEmpty(sPhone))
                {
                    patient.Person.Phone1.SetPhoneType(objectContext, SystemGuid.PhoneType_Home);
                    patient.Person.Phone1.PhoneNumber = sPhone;
                }
                //Person.Phone2.PhoneNumber
                string sPhone2 = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", xPatientMap), xPatientData);
                if (!string.IsNullOrEmpty(sPhone2))
                {
                    patient.Person.Phone2.SetPhoneType(objectContext, SystemGuid.PhoneType_Work);
                    patient.Person.Phone2.PhoneNumber = sPhone2;
                }
                
                /**************
                *  Contacts
                * 
                */
                //PersonContact.Person.Name
                string sPersonContactName = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'PersonContact.Person.Name']", xPatientMap), xPatientData);
                //PersonContact.Person.Phone1.PhoneNumber
                string sPersonContactPhone1 = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'PersonContact.Person.Phone1.PhoneNumber']", xPatientMap), xPatientData);
                string firstName = "";
                string lastName = "";
                if (sPersonContactName != "")
                {
                    // The name is read as "last,first". "Smith,John" gives last name Smith and
                    // first name John. "Smith" gives last name Smith and an empty first name. Any
                    // parts after the second comma are ignored.
                    string[] stringArray = sPersonContactName.Split(',');
                    if (stringArray.Length == 1)
                    {
                        lastName = stringArray[0];
                    }
                    else if (stringArray.Length > 1)
                    {
                        lastName = stringArray[0];
                        firstName = stringArray[1];
                    }

                    // When the collection does not hold the first PersonContact row found for this
                    // person, a new row is added. All later steps work on entry [0] only.
                    if (patient.Person.PersonContactPerson.Contains(personContactFactory.FindFirst("PersonUid={0}", patient.Person.PersonUid)) == false)
                    {
                        patient.Person.PersonContactPerson.Add(personContactFactory.CreateObject());
                    }
                    // The first entry's own contact person is reused when its last and first name
                    // match. Otherwise a new person is created.
                    patient.Person.PersonContactPerson[0].ContactPerson = personFactory.FindFirst("LastName like {0} and FirstName like {1} and PersonUid={2}", lastName, firstName, patient.Person.PersonContactPerson[0].ContactPersonUid) == null ? personFactory.CreateObject() : personFactory.FindFirst("LastName like {0} and FirstName like {1} and PersonUid={2}", lastName, firstName, patient.Person.PersonContactPerson[0].ContactPersonUid);
                    // The names are written even onto a reused contact person, so the contact
                    // always ends up with exactly the parsed parts, including an empty first name.
                    patient.Person.PersonContactPerson[0].ContactPerson.LastName = lastName;
                    patient.Person.PersonContactPerson[0].ContactPerson.FirstName = firstName;
                    // An empty contact phone deletes the contact's Phone1 rather than keeping it.
                    if (sPersonContactPhone1 != "")
                    {
                        patient.Person.PersonContactPerson[0].ContactPerson.Phone1.SetPhoneType(patient.Context, SystemGuid.PhoneType_Home);
                        patient.Person.PersonContactPerson[0].ContactPerson.Phone1.PhoneNumber = sPersonContactPhone1;
                    }
                    else
                        patient.Person.PersonContactPerson[0].ContactPerson.Phone1.Delete();
                }
                else
                {
                    // With no contact name sent, entry [0] is deleted, but only when the
                    // collection holds this person's PersonContact row.
                    if (patient.Person.PersonContactPerson.Contains(personContactFactory.FindFirst("PersonUid={0}", patient.Person.PersonUid)) == true)
                    {
                        patient.Person.PersonContactPerson[0].Delete();
                    }
                }

                //Employer Data
                EmployerFactory EmployerFactory = new EmployerFactory(objectContext);
                CorporationFactory CorporationFactory = new CorporationFactory(objectContext);
                PersonEmployerFactory PersonEmployerFactory = new PersonEmployerFactory(objectContext);

                Guid CorporationUID = Guid.Empty;
                string CorporationName = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'PersonEmployer.Employer.Corporation.Name']", xPatientMap), xPatientData);
                // An employer is kept only while a corporation name is sent. The else branch below
                // removes entry [0] when the name is empty.
                if (CorporationName != "")
                 {

                    // As with contacts, a new PersonEmployer row is added when the one found by
                    // PersonUid is not in the collection, and entry [0] is updated afterwards.
                    if (patient.Person.PersonEmployerPerson.Contains(new PersonEmployerFactory(objectContext).FindUnique("PersonUid={0}", patient.Person.PersonUid)) == false)
                    {
                        patient.Person.PersonEmployerPerson.Add(new PersonEmployerFactory(objectContext).CreateObject());
                    }

                    // The first corporation whose name matches the "like" pattern is reused. Only
                    // when none matches is a new one created with the received name.
                    Corporation Corporation = new CorporationFactory(objectContext).FindFirst("Name like {0}", CorporationName);
                    if (Corporation == null)
                    {
                        Corporation = new CorporationFactory(objectContext).CreateObject();
                        Corporation.Name = CorporationName;
                    }
                    // The employer is looked up by the corporation's uid and created for that uid
                    // when none exists, so each corporation gets at most one employer created
                    // here.
                    var Employer = new EmployerFactory(objectContext).FindUnique("CorporationUid={0}", Corporation.CorporationUid) == null ?
                        new EmployerFactory(objectContext).CreateObject(Corporation.CorporationUid) :
                        new EmployerFactory(objectContext).FindUnique("CorporationUid={0}", Corporation.CorporationUid);

                    // Entry [0] is pointed at the patient's person, loaded again by PersonUid, and
                    // at the employer through its CorporationUid.
                    patient.Person.PersonEmployerPerson[0].Person = new PersonFactory(objectContext).FindUnique("PersonUid={0}", patient.Person.PersonUid);
                    patient.Person.PersonEmployerPerson[0].EmployerUid = Employer.CorporationUid;

                }
                else
                {
                    if (patient.Person.PersonEmployerPerson.Contains(new PersonEmployerFactory(objectContext).FindUnique("PersonUid={0}", patient.Person.PersonUid)) == true)
                    {
                        patient.Person.PersonEmployerPerson[0].Delete();
                    }
                }
                            
                GenericFunctions GenericFunctions = new GenericFunctions("HCAADTA08", objectContext);
                // Insurance is handled by the shared generic routine, which reports failure
                // through a returned string starting with "Error" rather than an exception.
                string sInsurance = GenericFunctions.GenericInsuranceSegment(xPatientData, xPatientMap, patient);
                RejectCleanTables(objectContext);

                // The stored message row is loaded before the insurance result is checked. It is
                // changed only after that check passes.
                HL7Message hl7Message = hl7MessageFactory.FindUnique("HL7MessageUid={0}", objHL7MessageRecord.HL7MessageUid);
                if (sInsurance.StartsWith("Error"))
                    throw new HL7InterfaceException(0, sInsurance, "Update Patient", objectContext, objHL7MessageRecord.HL7MessageUid);
                // Completed status and the UTC modification time are set just before the single
                // SaveChanges. Any exception thrown earlier leaves this method without saving.
                hl7Message.Status =HL7MessageStatus.Completed;
                hl7Message.LastModifiedDate = DateTime.UtcNow;
                objectContext.SaveChanges();

                return "Success";
            }
            catch (HL7InterfaceException e)
            {
                // The exception already carries its code, text and message uid, so it is logged
                // unchanged. For other message types, only its missingField value is returned.
                if (sMessageType == "HCAADTA08")
                {
                    logErrors.LogErrorMessage(e);
                    return "";
                }
                else
                    return e.missingField;
            }
            catch (Exception e)
            {
                String errorMessage = "";
                // For exceptions raised by Neo, the message comes from the inner exception when there is one.
                if (e.Source == "Neo")
                {
                    errorMessage = e.InnerException != null ? e.InnerException.Message : e.Message;
                }
                else
                {
                    errorMessage = e.Message;
                }
                // Other failures, such as malformed XML, an unparseable birth date or data-access
                // errors, are wrapped as code 0 under "Update Patient" before logging. Callers
                // with another message type receive the plain message text.
                if (sMessageType == "HCAADTA08")
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "Update Patient", objectContext, objHL7MessageRecord.HL7MessageUid));
                    return "";
                }
                else
                    return errorMessage;
            }
        }


    }
}
