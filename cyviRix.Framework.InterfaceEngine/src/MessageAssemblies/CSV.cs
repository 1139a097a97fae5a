/*
 * Reads a comma-separated patient list carried in a message and, row by row, creates new patients
 * or marks existing ones inactive. A partner's XML field-mapping table decides which column feeds
 * which patient field, by position: the i-th child of the mapping's root element names the field
 * for column i. Each row with an accepted action flag is matched through FindPatient. An unmatched
 * row whose flag is not "inactive" becomes a new Patient with person, address, phone, gender and
 * employer data, and a matched row flagged exactly "inactive" is deactivated; each of these rows
 * is saved as soon as it is handled. Rows that fail are gathered in the errorNames field and,
 * after all rows, sent as one task message to the user named in the partner's alert settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using cyviRix.Prm.BusinessObject;
using Neo;
using Neo.Core;
using Neo.Framework;
using Neo.Database;
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Message processor that stores the given context in the inherited _objContext field and does
    /// all its work in ConsumeMessage.
    /// </summary>
    public class CSV : ProcessorMessageBase, IInterfaceProcessor
    {
        /// <summary>
        /// Writes the gender-lookup failure to the error log; created once per instance in the
        /// constructor.
        /// </summary>
        LogError logErrors;
        /// <summary>
        /// Receives FindPatient's error text for each row; only when it comes back empty may the
        /// row go on to create or deactivate a patient.
        /// </summary>
        string errorMessage = "";
        public CSV() 
        {
            logErrors = new LogError();
        }
        public bool HandleErrors
        {
            get
            {
                // Returns true unconditionally.
                return true;
            }

        }
        /// <summary>
        /// Gathers one line per failed row, e.g. "\nName:\tSmith, Ann \tError: ...". It is not
        /// reset inside ConsumeMessage, so on a reused instance it still holds failures from
        /// earlier calls when the alert is built.
        /// </summary>
        string errorNames = "";
        /// <summary>
        /// Does nothing when the partner message or its field-mapping table is missing or empty.
        /// The message is marked consumed only when at least one patient is saved or an alert is
        /// stored.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            Console.WriteLine("Consume CSV Start");
            StringBuilder errorMessages = new StringBuilder();
            // save context
            _objContext = objectContext;
            // Get the message
            string msg = message.XmlMessage;

            List<String> stringSeparators = new List<string>();
            XmlDocument myFieldMapping = new XmlDocument();

            if (message.HL7PartnerMessage != null && message.HL7PartnerMessage.FieldMappingTable != null && message.HL7PartnerMessage.FieldMappingTable != "")
            {

                // LoadXml throws on a malformed mapping table, which ends the call before any row
                // is read.
                myFieldMapping.LoadXml(message.HL7PartnerMessage.FieldMappingTable.ToString());
                XmlNodeList segmentList = myFieldMapping.SelectNodes("//CSVFieldMapping/CSVSegment");
                int cntMappings = segmentList.Count;
                // create line separator
                stringSeparators = msg.Split('\r').ToList();
                // Splitting on carriage returns gives one entry per line, and the first line is
                // dropped so it is never read as a patient. A message with no '\r' at all
                // therefore yields no rows. With "\r\n" endings each later line starts with '\n',
                // which the Trim below removes. A trailing '\r' leaves an empty last entry whose
                // action flag is empty, so it is skipped.
                stringSeparators.RemoveAt(0);
                // split csv data into separate lines
                foreach (string csvLine in stringSeparators)
                {
                    // parse data
                    string sCSVLineData = csvLine.Trim(new char[] { '\t', '\n' });
                    // Split by comma
                    List<string> lineData = sCSVLineData.Split(',').ToList();

                    // Matched as substrings of the lower-cased flag: "inactive" also contains
                    // "active", and a value such as "not eligible" passes as well. An empty or
                    // missing flag matches none of them.
                    string[] activeFlages = { "eligible", "active", "inactive" };
                    // Set the data
                    string uid = "";
                    // Every field starts empty, so a column the mapping does not cover leaves its
                    // field empty and the matching save step below is skipped.
                    string ssn = "";
                    string recordDateTime = "";
                    string lastName = "";
                    string firstName = "";
                    string middleName = "";
                    string birthDate = "";
                    string gender = "";
                    string address1 = "";
                    string address2 = "";
                    string phone = "";
                    string city = "";
                    string state = "";
                    string zip = "";
                    string actionFlag = "";
                    string employer = "";
                    string ssnEncrypted = "";
                    Patient thisPatient = null;
                    // Find Patient 
                    bool success = false;

                    // Mapping is positional: column i uses the i-th child node of the mapping
                    // document's root element. Columns past the last child get null from the node
                    // list and are ignored, as are children without a BusinessObject attribute or
                    // with a value not listed below. Values are kept untrimmed except the action
                    // flag and, later, zip and employer.
                    for (int i = 0; i < lineData.Count; i++)
                    {
                        if (myFieldMapping.DocumentElement.ChildNodes[i] != null)
                        {
                            if (myFieldMapping.DocumentElement.ChildNodes[i].Attributes["BusinessObject"] != null)
                            {
                                switch (myFieldMapping.DocumentElement.ChildNodes[i].Attributes["BusinessObject"].Value)
                                {
                                    case "LastName":
                                        lastName = lineData[i];
                                        break;
                                    case "FirstName":
                                        firstName = lineData[i];
                                        break;
                                    case "MiddleName":
                                        middleName = lineData[i];
                                        break;
                                    case "Birthdate":
                                        birthDate = lineData[i];
                                        break;
                                    case "SSN":
                                        ssn = lineData[i];
                                        break;
                                    case "Gender":
                                        gender = lineData[i];
                                        break;
                                    case "Address1":
                                        address1 = lineData[i];
                                        break;
                                    case "Address2":
                                        address2 = lineData[i];
                                        break;
                                    case "Phone":
                                        phone = lineData[i];
                                        break;
                                    case "City":
                                        city = lineData[i];
                                        break;
                                    case "State":
                                        state = lineData[i];
                                        break;
                                    case "Zip":
                                        zip = lineData[i];
                                        break;
                                    case "ActionFlag":
                                        // Lower-cased so the flag tests below ignore case.
                                        // Surrounding spaces are removed.
                                        actionFlag = lineData[i].Trim().ToLower();
                                        break;
                                    case "Employer":
                                        employer = lineData[i];
                                        break;
                               
                                }
                            }
                        }
                    }

                    // Example: a flag of " Active " becomes "active" and passes, while a row whose
                    // flag reads "terminated" matches nothing and produces neither a patient nor
                    // an error entry.
                    if (activeFlages.Any(actionFlag.Contains))
                    {
                        // Find the patient
                        PatientMatchTargets filterPairs = new PatientMatchTargets();
                        // Matching uses the raw row values; SSN and birth date are cleaned only
                        // later, and only for a new patient.
                        filterPairs.KeyValuePairs["SocialSecurityNumber"] = ssn;
                        filterPairs.KeyValuePairs["BirthDate"] = birthDate;
                        filterPairs.KeyValuePairs["LastName"] = lastName;
                        filterPairs.KeyValuePairs["FirstName"] = firstName;
                        // FindPatient answers through its return value, the found patient or null,
                        // and an error text. Only the no-error case with success true goes on to
                        // create or deactivate.
                        success = FindPatient(filterPairs, out thisPatient, out errorMessage, message.HL7Message);


                        if (errorMessage != "")
                        {
                            // A lookup error records the row and skips it, whatever its flag.
                            errorNames += "\nName:\t" + lastName + ", " + firstName + " \tError: " + errorMessage;
                        }
                        else if (success && actionFlag != "inactive" && thisPatient == null)
                        {
                            // Patient does not exists - create it.
                            PatientFactory patientFactory = new PatientFactory(objectContext);
                            // Reached only for an unmatched row whose flag is not exactly
                            // "inactive". An existing patient with an active flag is left
                            // unchanged, and an unmatched "inactive" row does nothing.
                            thisPatient = patientFactory.CreateObject();
                            // Save patient UID
                            if (uid == "" || uid == null)
                            {
                                // uid is never filled from the row, so every new patient's
                                // ExternalID comes from the GetUniqueID procedure, asked here for
                                // the next value of Patient.ExternalId. On a SqlException
                                // maxPatientID stays null, uid becomes null and the ExternalID
                                // assignment below is skipped.
                                object val = null;
                                string maxPatientID = null;
                                DbObjectContextCommand dbCommand = new DbObjectContextCommand("EXECUTE GetUniqueID @TableName, @Constraint");

                                dbCommand.AddParameter("@TableName", "Patient");
                                dbCommand.AddParameter("@Constraint", "ExternalId");
                                try
                                {
                                    val = objectContext.ExecuteScalar(dbCommand);
                                    maxPatientID = val.ToString();
                                }
                                catch (System.Data.SqlClient.SqlException ex)
                                {
                                    string test = ex.Message;
                                }

                                uid = maxPatientID;
                            }


                            if (uid != "" && uid != null)
                            {
                                thisPatient.ExternalID = uid;
                            }
                            // Save last Name
                            if (lastName != "")
                            {
                                thisPatient.Person.LastName = lastName;
                            }
                            // Save first Name
                            if (firstName != "")
                            {
                                thisPatient.Person.FirstName = firstName;
                            }
                            // Save middle Name
                            if (middleName != "")
                            {
                                thisPatient.Person.MiddleName = middleName;
                            }
                            // Save Birthday
                            CleanBirthDate(ref birthDate);
                            // CleanBirthDate works on the variable by ref, so the cleaned text is
                            // what is tested and converted. Convert.ToDateTime parses with the
                            // current culture and throws on text it cannot read.
                            if (birthDate != "")
                            {
                                thisPatient.Person.Birthdate = Convert.ToDateTime(birthDate);
                            }
                            //Save SSN
                            CleanSSN(ref ssn);
                            // CleanSSN likewise rewrites ssn in place before the empty test and
                            // the save.
                            if (ssn != "")
                            {
                                thisPatient.Person.SocialSecurityNumber = ssn;
                            }
                            // Save Gender
                            if (gender != "")
                            {
                                // Lookups run in order and the first active match wins. ExternalID
                                // is tried as the exact value, then ending with ",value", starting
                                // with "value,", and containing ",value,", so one ExternalID can
                                // list several comma-separated codes. ANSICode and then Name
                                // follow. Example: gender "M" against ExternalID "1,M" matches the
                                // second pattern.
                                thisPatient.Person.Gender = new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", gender)
                                    ?? new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + gender)
                                    ?? new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", gender + ",%")
                                    ?? new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + gender + ",%")
                                    ?? new ListGenderFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", gender)
                                    ?? new ListGenderFactory(objectContext).FindFirst("Name like {0} and Inactive=0", gender);
                                // If gender is null
                                if (thisPatient.Person.Gender == null)
                                {
                                    // The logged exception carries the raw gender value, the
                                    // message type joined with its event, and the message uid.
                                    logErrors.LogErrorMessage(new HL7InterfaceException(3, gender, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                                    // Logging discards this row's new patient. The row joins the
                                    // failures for the alert, and the next row is read.
                                    errorNames += "\nName:\t" + lastName + ", " + firstName + " \tError: Gender '" + gender + "' not found";
                                    continue;
                                }
                            }

                            // Save address1
                            if (address1 != "")
                            {
                                thisPatient.Person.Address1.Address1 = address1;
                            }
                            // Save address2
                            if (address2 != "")
                            {
                                thisPatient.Person.Address1.Address2 = address2;
                            }
                            // Save city
                            if (city != "")
                            {
                                thisPatient.Person.Address1.City = city;
                            }
                            // Save State
                            if (state != "")
                            {
                                thisPatient.Person.Address1.State = state;
                            }
                            //  Save Phone
                            if (!String.IsNullOrEmpty(phone))
                            {
                                // Any phone value is stored as the cell number, typed with the
                                // SystemGuid cell entry.
                                thisPatient.Person.Phone1.PhoneNumber = phone;
                                thisPatient.Person.Phone1.PhoneType = "cell";
                                thisPatient.Person.Phone1.PhoneTypeUid = SystemGuid.PhoneType_Cell;
                            }
                            // Save Zip
                            if (zip != "")
                            {
                                zip = zip.Trim();
                                thisPatient.Person.Address1.Zip = zip;
                            }
                            if (employer != "")
                            {
                                employer = employer.Trim();
                                EmployerFactory eFac = new EmployerFactory(objectContext);
                                CorporationFactory cFac = new CorporationFactory(objectContext);
                                PersonEmployerFactory pEmpFac = new PersonEmployerFactory(objectContext);
                                // A new PersonEmployer link is added unless the collection already
                                // holds the first link found for this person's uid. Either way the
                                // link at index 0 receives the employer, so only the first link is
                                // ever set.
                                if (!thisPatient.Person.PersonEmployerPerson.Contains(pEmpFac.FindFirst("PersonUid = {0}", thisPatient.Person.PersonUid)))
                                    thisPatient.Person.PersonEmployerPerson.Add(pEmpFac.CreateObject());
                                // The name is matched with LIKE against Corporation.Name, and a
                                // new Corporation with this name is created when none matches.
                                Corporation corporation = cFac.FindFirst("Name like {0}", employer);
                                if (corporation == null)
                                {
                                    corporation = cFac.CreateObject();
                                    corporation.Name = employer;

                                }
                                // Employer rows are found and created by corporation uid, and that
                                // uid is also what is stored as EmployerUid below.
                                Employer tempEmployer = eFac.FindFirst("CorporationUid = {0}", corporation.CorporationUid);
                                if (tempEmployer == null)
                                {
                                    tempEmployer = eFac.CreateObject(corporation.CorporationUid);
                                }
                                thisPatient.Person.PersonEmployerPerson[0].Person =
                                            new PersonFactory(objectContext).FindFirst("PersonUid = {0}", thisPatient.Person.PersonUid);
                                thisPatient.Person.PersonEmployerPerson[0].EmployerUid = tempEmployer.CorporationUid;
                            }

                            // The person and the patient each get a UTC modification time.
                            thisPatient.Person.LastModifiedDate = System.DateTime.UtcNow;

                            // Set this to succesfully consumed
                            LogError.SetMessageSuccess(objectContext, message.HL7MessageUid);
                            thisPatient.LastModifiedDate = System.DateTime.UtcNow;
                            // Each created patient is saved right away, so rows saved before a
                            // later failure stay saved.
                            objectContext.SaveChanges();

                        }
                        else if (success && thisPatient != null && actionFlag.Equals("inactive"))
                        {
                            // Only the inactive flags and the modification time are written; no
                            // other field from the row changes an existing patient.
                            thisPatient.Inactive = true;
                            thisPatient.Person.Inactive = true;
                            thisPatient.LastModifiedDate = System.DateTime.UtcNow;
                            // Set this to succesfully consumed
                            LogError.SetMessageSuccess(objectContext, message.HL7MessageUid);
                            objectContext.SaveChanges();
                        }
                    }
                }
                // An alert goes out only when failures were gathered and the partner names an
                // alert user. AlertUserUid holds an XML fragment, not a bare uid.
                if (!String.IsNullOrEmpty(message.HL7Partner.AlertUserUid) && errorNames != string.Empty)
                {
                    // alert error 
                    XmlDocument doc = new XmlDocument();
                    // The fragment must contain a User element whose Uid attribute holds a GUID;
                    // that user becomes the alert's recipient.
                    using (StringReader stringReader = new StringReader(message.HL7Partner.AlertUserUid))
                    {
                        doc.Load(stringReader);
                    }

                    // Get the user uid and Send them an ack
                    string UserUid = doc.SelectSingleNode("//User").Attributes["Uid"].Value;
                    // A new task message with a fresh uid, whose header lists every failed row.
                    Message _message = (new MessageFactory(objectContext).CreateObject(Guid.NewGuid()));
                    _message.PersonUid = new Guid(UserUid);
                    _message.MessageTypeUid = SystemGuid.TaskMessageType;
                    _message.Header = "CSV Consume - Could not process these patients: " + errorNames;
                    _message.MessageUrgencyUid = (new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'")).MessageUrgencyUid;

                    _message.CreatedDateTime = DateTime.Now;
                    // A MessageUser row linking the user to this new message is created when the
                    // lookup finds none.
                    MessageUser _messageUser = (new MessageUserFactory(objectContext).FindFirst("UserUid = {0} and MessageUid = {1}", UserUid, _message.MessageUid));
                    if (_messageUser == null)
                    {
                        _messageUser = (new MessageUserFactory(objectContext).CreateObject(Guid.NewGuid()));
                        _messageUser.UserUid = new Guid(UserUid);
                        _messageUser.MessageUid = _message.MessageUid;
                        _messageUser.LastModifiedDate = DateTime.Now;
                    }
                    // The message is marked consumed once the alert is stored, even when every row
                    // failed.
                    LogError.SetMessageSuccess(objectContext, message.HL7MessageUid);
                    objectContext.SaveChanges();
                }
               
                Console.WriteLine("Consume CSV End");

            }
        }
    }
}
