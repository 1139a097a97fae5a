/*
 * Creates patient records from ADT A04 HL7 messages stored as XML, each paired with a
 * field-mapping XML document. ProcessMessage loads both documents and reads each patient field in
 * two steps: it looks up the field's XPath in the mapping document, then reads the text at that
 * path in the message. When the "PT"-prefixed external ID already matches a patient, the record
 * goes to HCAADTA08. Otherwise a new Patient is filled with person, address, phones, next of kin,
 * employer and insurance data, and the message row is marked processed. All factories share one
 * ObjectContext, and sMessageType decides whether failures are logged or returned as text.
 */
using System;
using Neo;
using System.Xml;
using Neo.Framework;
using Neo.Core;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class GenericFunctionsException : Exception
    {
        private String errorResult = "";
        /// <summary>
        /// The text is kept only in errorResult and is not passed to the base constructor, so
        /// Message does not carry it and callers must read ErrorResult.
        /// </summary>
        public GenericFunctionsException(String errorMessage) 
        {
            errorResult = errorMessage;
        }

        public String ErrorResult
        {
            get { return errorResult; }
        }
    }

    /// <summary>
    /// HCAADTA04 handles a new patient registration.
    /// If the patient already exists, the message is processed as an ADT A08 update instead.
    /// </summary>
    public class HCAADTA04 : CommonBase
    {
        /// <summary>
        /// Every factory in ProcessMessage is built on this context, so new entities and the
        /// message status change all sit in one context until SaveChanges.
        /// </summary>
        private ObjectContext objectContext;
        private LogError logErrors = null;
        /// <summary>
        /// Chooses how ProcessMessage reports failures: with "HCAADTA04" they are logged and an
        /// empty string is returned; with any other value the error text is returned to the caller.
        /// Both success branches return "Success" either way.
        /// </summary>
        private string sMessageType = "";

        /// <summary>
        /// This constructor processes the whole batch at once: every ADTA04 message named VALNENIX
        /// is handled inside the constructor. OperationType is not read.
        /// </summary>
        public HCAADTA04(int OperationType, ObjectContext DBContext)
        {
            objectContext = DBContext;
            logErrors = new LogError();
            sMessageType = "HCAADTA04";

            HL7MessagesViewFactory objHL7MessageFactory = new HL7MessagesViewFactory(objectContext);
            // The filter is fixed, so only ADTA04 rows whose Name is VALNENIX are picked up.
            // ProcessMessage catches its own exceptions, so a failing record is logged and the
            // loop moves on to the next one.
            IEntityObjectList<HL7MessagesView> objHL7Messages = objHL7MessageFactory.Find("MessageType='ADTA04' and Name='VALNENIX'");

            foreach (HL7MessagesView objHL7MessageRecord in objHL7Messages)
            {
                ProcessMessage(objHL7MessageRecord);
            }
        }
        /// <summary>
        /// Does no processing itself; the caller then calls ProcessMessage per record, and the type
        /// passed here controls error reporting as described on sMessageType.
        /// </summary>
        public HCAADTA04(string strMessageType, ObjectContext DBContext)
        {
            objectContext = DBContext;
            sMessageType = strMessageType;
            logErrors = new LogError();
        }

        private void GenerateXMLMessage()
        {
        }

        /// <summary>
        /// Creates a new patient from an ADT A04 message. If a patient with the
        /// same external ID already exists, the message is processed as an update.
        /// </summary>
        /// <param name="objHL7MessageRecord"></param>
        /// <returns></returns>
        public String ProcessMessage(HL7MessagesView objHL7MessageRecord)
        {
            try
            {
                PersonFactory objPersonFactory = new PersonFactory(objectContext);
                PatientFactory objPatientFactory = new PatientFactory(objectContext);
                HL7MessageFactory objHL7MsgFactory = new HL7MessageFactory(objectContext);

                Patient objPatient;
                ViewFindPatientFactory objViewFindPatientFactory = new ViewFindPatientFactory(objectContext);
                IEntityObjectList<ViewFindPatient> objCheckDuplicatePatient;
                XmlDocument documentFieldMap = new XmlDocument();
                XmlDocument documentMessage = new XmlDocument();

                // Load the passed in documents so that the necessary segments can be identified.
                if (objHL7MessageRecord.FieldMappingTable != null && objHL7MessageRecord.XmlMessage != null)
                {
                    documentFieldMap.LoadXml(objHL7MessageRecord.FieldMappingTable);
                    documentMessage.LoadXml(objHL7MessageRecord.XmlMessage);
                }
                else
                {
                    // Either document being null ends processing here with code 0; the
                    // HL7InterfaceException catch below then logs it or returns its missingField.
                    throw new HL7InterfaceException(0, "XMLMessage contains no data", "New Patient", objectContext, objHL7MessageRecord.HL7MessageUid);
                }

                string sExternalID = "";
                Guid guidPatientID = Guid.Empty;
                // Because of the "PT" prefix this ID is never empty, so a message with no mapped
                // ID field still stores "PT". Duplicates are matched on the prefixed value.
                string sPatientID = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", documentFieldMap), documentMessage);
                sExternalID = "PT" + sPatientID;
                // For a mapped ID of "12345" this searches ExternalID "PT12345", so patients
                // stored without the prefix are never matched.
                objCheckDuplicatePatient = objViewFindPatientFactory.Find("ExternalID={0}", new object[]{sExternalID});
                // A missing ID or zero matches creates a new patient. One or more matches send
                // the whole message down the update path instead.
                if (sPatientID == "" || objCheckDuplicatePatient.Count == 0)
                {
                    // The new patient exists only in the shared context at this point; any
                    // exception before the final SaveChanges in this method skips that save.
                    objPatient = new PatientFactory(objectContext).CreateObject();
                }
                else
                {
                    // The patient already exists, so process the message as an update.

                    HCAADTA08 ADTA08Message = new HCAADTA08("HCAADTA04", objectContext);
                    // The update handler is given "HCAADTA04" as its type, and its result string
                    // decides the outcome here. A result starting with "Error" is rethrown under
                    // this method's error handling. Any other result that is not "Success",
                    // including an empty string, still falls through to "Success".
                    String sResult = ADTA08Message.ProcessMessage(objHL7MessageRecord);
                    if (sResult == "Success")
                    {
                        return "Success";
                    }
                    else if (sResult.StartsWith("Error"))
                    {
                        throw new HL7InterfaceException(0, sResult, "New Patient->(Update Patient)", objectContext, objHL7MessageRecord.HL7MessageUid);
                    }

                    return "Success"; // Either way this record is processed.
                }

                String sLastName, sFirstName, sMiddleName, sBeginDate;
                String sSSN;
                // All person fields come from mappings in the Patient segment. GetHL7FieldValue
                // returns "" when the path finds no node, which the checks below treat as "no
                // value".
                sLastName = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.LastName']", documentFieldMap), documentMessage);
                sFirstName = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.FirstName']", documentFieldMap), documentMessage);
                sMiddleName = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.MiddleName']", documentFieldMap), documentMessage);
                sBeginDate = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", documentFieldMap), documentMessage);
                sSSN = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", documentFieldMap), documentMessage);

                // Values are stored as received through entity properties: O'Neil stays O'Neil.

                if (sExternalID != "")
                {
                    objPatient.ExternalID = sExternalID;
                }
                // Each field is assigned only when non-empty, so a blank HL7 field leaves the new
                // entity's default value in place instead of writing an empty string.
                if (sLastName != "")
                {
                    objPatient.Person.LastName = sLastName;
                }
                if (sFirstName != "")
                {
                    objPatient.Person.FirstName = sFirstName;
                }
                if (sMiddleName != "")
                {
                    objPatient.Person.MiddleName = sMiddleName;
                }
                if (sSSN != "")
                {
                    objPatient.Person.SocialSecurityNumber = sSSN;
                }
                
                if (sBeginDate != "")
                {
                    // Compact HL7 dates are read first; other values are parsed with the current
                    // culture. A value it cannot parse throws FormatException, which the general
                    // catch reports as a message error.
                    DateTime dtFromDate;
                    // Example: "19800115" parses as 15 January 1980 and "198001151230" matches the
                    // second format. "01/15/1980" matches none, so it falls through to
                    // Convert.ToDateTime under the current culture.
                    if (!DateTime.TryParseExact(sBeginDate, new string[] { "yyyyMMdd", "yyyyMMddHHmm", "yyyyMMddHHmmss" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtFromDate))
                    {
                        dtFromDate = Convert.ToDateTime(sBeginDate);
                    }
                    objPatient.Person.Birthdate = dtFromDate;
                }

                String sGender;
                sGender = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Gender.ANSICode']", documentFieldMap), documentMessage);
                
                if (sGender != "")
                {
                    // The gender code is tried against ExternalID first, then ANSICode, then Name,
                    // and the first match wins. Each lookup that succeeds runs a second time to
                    // produce the value. Example: "M" with no ExternalID match but an ANSICode
                    // match gives that ANSICode row.
                    objPatient.Person.Gender = new ListGenderFactory(objectContext).FindUnique("ExternalID like {0}", sGender) == null ?
                        new ListGenderFactory(objectContext).FindUnique("ANSICode like {0}", sGender) == null ? 
                        new ListGenderFactory(objectContext).FindUnique("Name like {0}", sGender) : 
                        new ListGenderFactory(objectContext).FindUnique("ANSICode like {0}", sGender) : 
                        new ListGenderFactory(objectContext).FindUnique("ExternalID like {0}", sGender);
                    if(objPatient.Person.Gender == null)
                    {
                        // Code 3 carries the unmatched gender text, so an unknown code such as "X"
                        // rejects the whole message rather than saving a patient without gender.
                        throw new HL7InterfaceException(3, sGender, "New Patient", objectContext, objHL7MessageRecord.HL7MessageUid);
                    }
                }

                // Setting patient address up
                String sAddress1, sCity, sState, sZip, sPhoneNum;
                sAddress1 = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Address1.Address1']", documentFieldMap), documentMessage);
                sCity = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Address1.City']", documentFieldMap), documentMessage);
                sState = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Address1.State']", documentFieldMap), documentMessage);
                sZip = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Address1.Zip']", documentFieldMap), documentMessage);

                // Each address part is written on its own, so a message with only a zip sets Zip
                // and leaves the other Address1 fields untouched.
                if (sAddress1 != "" || sCity != "" || sState != "" || sZip != "")
                {
                    if (sAddress1 != "")
                    {
                        objPatient.Person.Address1.Address1 = sAddress1;
                    }
                    if (sCity != "")
                    {
                        objPatient.Person.Address1.City = sCity;
                    }
                    if (sState != "")
                    {
                        objPatient.Person.Address1.State = sState;
                    }
                    if (sZip != "")
                    {
                        objPatient.Person.Address1.Zip = sZip;
                    }
                }

                // Setting patient phone numbers
                sPhoneNum = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", documentFieldMap), documentMessage);
                if(!string.IsNullOrEmpty(sPhoneNum))
                {
                    // Phone1 is typed as home and Phone2 as work, regardless of what the HL7
                    // message says. The type is set before the number on both.
                    objPatient.Person.Phone1.SetPhoneType(objectContext, SystemGuid.PhoneType_Home);
                    objPatient.Person.Phone1.PhoneNumber = sPhoneNum;
                }
                
                sPhoneNum = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", documentFieldMap), documentMessage);
                if(!string.IsNullOrEmpty(sPhoneNum))
                {
                    objPatient.Person.Phone2.SetPhoneType(objectContext, SystemGuid.PhoneType_Work);
                    objPatient.Person.Phone2.PhoneNumber = sPhoneNum;
                }
                //Setting the person contact

                PersonContactFactory objPersonContactFactory = new PersonContactFactory(objectContext);
                String sNextOfKin;
                String sContactPhone;
                String sLastContactName = "";
                String sFirstContactName = "";

                sNextOfKin = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'PersonContact.Person.Name']", documentFieldMap), documentMessage);
                sContactPhone = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'PersonContact.Person.Phone1.PhoneNumber']", documentFieldMap), documentMessage);
    
                if(sNextOfKin != "")
                {
                    // "Smith,John" gives last name Smith and first name John; "Smith" gives last
                    // name Smith and an empty first name. Parts after the second comma are
                    // ignored. Split on a non-empty string returns at least one part, so one of
                    // the two branches always runs.
                    String[] sValue = sNextOfKin.Split(',');
                    if (sValue.Length == 1)
                    {
                        sLastContactName = 	sValue[0];                        
                    }
                    else if (sValue.Length > 1)
                    {
                        sLastContactName = sValue[0] ;                      
                        sFirstContactName = sValue[1];
                    }

                    // A new PersonContact entry is added when the collection does not already
                    // contain the first contact record stored for this person's uid. Index 0 is
                    // then used as the next-of-kin entry.
                    if (objPatient.Person.PersonContactPerson.Contains(new PersonContactFactory(objectContext).FindFirst("PersonUid={0}", objPatient.Person.PersonUid)) == false)
                    {
                        objPatient.Person.PersonContactPerson.Add(new PersonContactFactory(objectContext).CreateObject());
                    }
                    // The first entry's own contact person is reused when its last and first name
                    // match; otherwise a new person is created.
                    objPatient.Person.PersonContactPerson[0].ContactPerson = new PersonFactory(objectContext).FindFirst("LastName like {0} and FirstName like {1} and PersonUid={2}", sLastContactName, sFirstContactName, objPatient.Person.PersonContactPerson[0].ContactPersonUid) == null ?
                        new PersonFactory(objectContext).CreateObject() : new PersonFactory(objectContext).FindFirst("LastName like {0} and FirstName like {1} and PersonUid={2}", sLastContactName, sFirstContactName, objPatient.Person.PersonContactPerson[0].ContactPersonUid);
                    // The names are written even when the first name is empty, so a newly created
                    // contact person always gets both values from the split above.
                    objPatient.Person.PersonContactPerson[0].ContactPerson.LastName = sLastContactName;
                    objPatient.Person.PersonContactPerson[0].ContactPerson.FirstName = sFirstContactName;
                    if (sContactPhone != "")
                    {
                        // The phone type is resolved through the patient's own Context here, not
                        // through objectContext as elsewhere in this method.
                        objPatient.Person.PersonContactPerson[0].ContactPerson.Phone1.SetPhoneType(objPatient.Context, SystemGuid.PhoneType_Home);
                        objPatient.Person.PersonContactPerson[0].ContactPerson.Phone1.PhoneNumber = sContactPhone;
                    }
                }

                //Setting the person employer.
                String sEmployer;
                EmployerFactory objEmployerFactory = new EmployerFactory(objectContext);
                CorporationFactory objCorporationFactory = new CorporationFactory(objectContext);
                PersonEmployerFactory objPersonEmployerFactory = new PersonEmployerFactory(objectContext);

                sEmployer = GetHL7FieldValue(GetXPathValue("//PatientData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'PersonEmployer.Employer.Corporation.Name']", documentFieldMap), documentMessage);
                if (sEmployer != "")
                {
                    // Follows the same pattern as the contact block: an entry is added unless the
                    // collection already holds the person's existing PersonEmployer, and index 0
                    // receives the employer data.
                    if (objPatient.Person.PersonEmployerPerson.Contains(new PersonEmployerFactory(objectContext).FindUnique("PersonUid={0}", objPatient.Person.PersonUid)) == false)
                    {
                        objPatient.Person.PersonEmployerPerson.Add(new PersonEmployerFactory(objectContext).CreateObject());
                    }

                    // The corporation is matched by name with "like" and created with that name if
                    // absent. An existing corporation is reused rather than duplicated.
                    Corporation objCorp = new CorporationFactory(objectContext).FindFirst("Name like {0}", sEmployer);
                    if (objCorp == null)
                    {
                        objCorp = new CorporationFactory(objectContext).CreateObject();
                        objCorp.Name = sEmployer;
                    }

                    // The employer is looked up by the corporation's uid and created for it when
                    // missing. A found employer is fetched a second time to produce the value.
                    Employer objEmp = new EmployerFactory(objectContext).FindUnique("CorporationUid={0}", objCorp.CorporationUid) == null ?
                        new EmployerFactory(objectContext).CreateObject(objCorp.CorporationUid) : new EmployerFactory(objectContext).FindUnique("CorporationUid={0}", objCorp.CorporationUid);

                    // The employer link's Person is set by reloading the patient's person by its
                    // PersonUid.
                    objPatient.Person.PersonEmployerPerson[0].Person = new PersonFactory(objectContext).FindUnique("PersonUid={0}",
                        objPatient.Person.PersonUid);
                    // The link's EmployerUid is filled from the employer's CorporationUid, so the
                    // two keys share the same value in this code.
                    objPatient.Person.PersonEmployerPerson[0].EmployerUid = objEmp.CorporationUid;                 
                }
                
                GenericFunctions genericFunc = new GenericFunctions("HCAADTA04", objectContext);
                // Insurance segments are handled by GenericFunctions with this message type. Its
                // result is a status string, and a prefix of "Error" is treated as failure below.
                String errorCheck = genericFunc.GenericInsuranceSegment(documentMessage, documentFieldMap, objPatient);

                RejectCleanTables(objectContext);

                HL7Message objHL7Message = objHL7MsgFactory.FindUnique("HL7MessageUid={0}", objHL7MessageRecord.HL7MessageUid);
                // The error check runs after RejectCleanTables and the message lookup, and
                // throwing here skips the status update and SaveChanges that follow.
                if (errorCheck.StartsWith("Error"))
                {
                    throw new HL7InterfaceException(0, errorCheck, "New Patient", objectContext, objHL7MessageRecord.HL7MessageUid);
                }
                // The processed status and a UTC timestamp are written to the message row in the
                // same context as the patient data.
                objHL7Message.Status = HL7MessageStatus.MessageProcessed;
                objHL7Message.LastModifiedDate = DateTime.UtcNow;
                // This is the only SaveChanges call in ProcessMessage itself. Every earlier throw
                // jumps to a catch block before reaching it.
                objectContext.SaveChanges();

                if (sMessageType == "HCAADTA04")
                {
                    return "Success";
                }
                else
                {
                    return "Success";
                }

            }
            catch (HL7InterfaceException
                hl7Excep)
            {
                // With the batch type the exception is logged and an empty string is returned, so
                // the batch loop continues. Other callers receive the exception's missingField
                // instead.
                if (sMessageType == "HCAADTA04")
                {
                    this.logErrors.LogErrorMessage(hl7Excep);
                    return "";
                }
                else
                {
                    return hl7Excep.missingField;
                }
            }
            catch (Exception exc)
            {
                String sExceptionMessage = "";
                // Exceptions whose Source is "Neo" and that wrap an inner exception report the
                // inner message, because that is where the underlying error text is.
                if (exc.Source == "Neo" && exc.InnerException != null)
                {
                    sExceptionMessage = exc.InnerException.Message;
                }
                else
                {
                    sExceptionMessage = exc.Message;
                }

                if (sMessageType == "HCAADTA04")
                {
                    // Unexpected exceptions are wrapped as code 0 "New Patient" errors for this
                    // message uid before logging. A date that cannot be parsed ends up here.
                    this.logErrors.LogErrorMessage(new HL7InterfaceException(0, sExceptionMessage, "New Patient", objectContext, objHL7MessageRecord.HL7MessageUid));
                    return "";
                }
                else
                {
                    return sExceptionMessage;
                }
            }
        }

        /// <summary>
        /// The XPath comes from the mapping document through GetXPathValue, and this method applies
        /// it to the message document. This two-step lookup is how every HL7 field in
        /// ProcessMessage is read.
        /// </summary>
        private String GetHL7FieldValue(String sXPath, XmlDocument xDocument)
        {

            // A node that is not an element makes this cast throw, and an empty or malformed path
            // makes SelectSingleNode throw. In both cases the general catch in ProcessMessage
            // reports the error.
            XmlElement xEl = (XmlElement)xDocument.SelectSingleNode(sXPath);
            String sValue = "";
            if (xEl != null)
            {
                // InnerText joins the text of all descendant nodes, and a missing node returns "",
                // so callers never receive null from this method.
                sValue = xEl.InnerText;
            }
            return sValue;
        }
    }
}
