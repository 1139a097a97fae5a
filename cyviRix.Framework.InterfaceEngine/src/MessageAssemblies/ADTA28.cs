/*
 * Turns an HL7 ADT A28 message into a patient record. A field-mapping XML document holds, for each
 * patient field, an XPath into the message XML. GetHL7AttValue reads that XPath from the mapping,
 * and GetHL7FieldValue reads the value it points to. ProcessMessage looks the patient up by
 * external ID, alternate ID or social security number. No match builds a new Patient, one match
 * hands the whole message to ADTA31, and several matches are reported as a duplicate. For a new
 * patient it fills in names, birth date, gender, marital status, phone, provider, address and
 * insurance, then saves the context and marks the stored message consumed.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using System.Web;
using System.ServiceModel;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using Neo.Context;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Framework.InterfaceEngine.HL7Interfaces;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Both constructors store the context and the message type. The one taking an operation type
    /// of 1 also works through the pending message queue, so creating it that way has database side
    /// effects.
    /// </summary>
    public class ADTA28 : CommonBase
    {
        /// <summary>
        /// Passed to every factory, to ADTA31 and to each HL7InterfaceException. The SaveChanges
        /// call in ProcessMessage commits what was changed through it.
        /// </summary>
        private Neo.Core.ObjectContext objectContext;
        /// <summary>
        /// Receives each HL7InterfaceException caught in ProcessMessage, so a failure in one
        /// message is logged here instead of propagating to the caller.
        /// </summary>
        private LogError logErrors;
        /// <summary>
        /// It is used to chech its caller.(either called itself or called by ADTA31)
        /// </summary>
        private String sMessageType = String.Empty;

        /// <summary>
        /// ADTA28
        /// </summary>
        /// <param name="ADTA28Context"></param>
        public ADTA28(int OperationType, Neo.Core.ObjectContext ADTA28Context)
        {
            objectContext = ADTA28Context;
            logErrors = new LogError();
            // Operation type 1 consumes every pending ADTA28 message, except those named 'VALNENIX',
            // inside the constructor. Any other type only sets the context.
            if (OperationType == 1)
            {
                // Marks this instance as the top-level caller, so ProcessMessage logs unexpected
                // exceptions instead of returning their text.
                sMessageType = CommonValues.ADTA28;

                // Messages are processed one after another. ProcessMessage catches its own
                // exceptions, so one bad message does not stop the loop.
                Neo.Core.IEntityObjectList<HL7MessagesView> MessagesToConsumeList = new HL7MessagesViewFactory(objectContext).Find("MessageType={0} and Name!='VALNENIX' ", new object[] { CommonValues.ADTA28 });
                if (MessagesToConsumeList.Count > 0)
                {
                    foreach (HL7MessagesView HL7MessageRecord in MessagesToConsumeList)
                    {
                        ProcessMessage(HL7MessageRecord);
                    }
                }
            }
        }

        /// <summary>
        /// Used when another handler such as ADTA31 drives processing. Nothing is consumed here,
        /// and the caller must call ProcessMessage itself. Any value other than CommonValues.ADTA28
        /// makes ProcessMessage return unexpected exception text rather than log it.
        /// </summary>
        public ADTA28(String strMessageType, Neo.Core.ObjectContext ADTA28Context)
        {
            objectContext = ADTA28Context;
            // It is used to chech whether its caller is itself or ADTA31.
            sMessageType = strMessageType;
            logErrors = new LogError();
        }

        private void GenerateXMLMessage()
        {
        }

        private void UpdateDB()
        {
        }

        /// <summary>
        /// Returns "Success" when a new patient was saved or the ADTA31 hand-off succeeded. It
        /// returns "Error" when ADTA31 reported anything else, and an empty string after a logged
        /// failure. For callers other than ADTA28 it returns the raw exception message. This method
        /// marks the HL7 message consumed only after a new patient is saved.
        /// </summary>
        public String ProcessMessage(HL7MessagesView HL7MessageRecord)
        {
            PersonFactory PersonFactory = new PersonFactory(objectContext);
            XmlDocument FieldMappingXml = new XmlDocument();
            XmlDocument HL7MessageXml = new XmlDocument();
            Guid HL7MessageUid = Guid.Empty;
            Patient Patient = null;
            try
            {
                // Read first so that every exception thrown below can carry the message id into
                // the error log.
                HL7MessageUid = (Guid)HL7MessageRecord.HL7MessageUid;
                if (HL7MessageRecord.XmlMessage == null || HL7MessageRecord.FieldMappingTable == null)
                {
                    throw new HL7InterfaceException(ErrorType.GeneralError, "XML message contains no data", CommonValues.ADTA28, objectContext, HL7MessageUid);
                }
                // Both the mapping table and the message are parsed up front. Malformed XML throws
                // here and ends in the general catch block.
                FieldMappingXml.LoadXml(HL7MessageRecord.FieldMappingTable.ToString());
                HL7MessageXml.LoadXml(HL7MessageRecord.XmlMessage.ToString());


                // GetHL7AttValue finds the mapping element for the field name and returns the
                // XPath stored in it. GetHL7FieldValue then evaluates that XPath against the
                // message. A mapped field with no value in the message yields an empty string.
                String sExternalID = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", FieldMappingXml), HL7MessageXml);
                String sSocialIdentifier = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", FieldMappingXml), HL7MessageXml);
                // The alternate ID is used only when the external ID is empty. The social security
                // number is used for lookup only when both IDs are empty.
                if (sExternalID == "")
                {
                    sExternalID = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AlternateId']", FieldMappingXml), HL7MessageXml);
                }
                IEntityObjectList<ViewFindPatient> Persons = null;
                if (sExternalID != "")
                {
                    // Patients are searched with a PT prefix, so 12345 is looked up as PT12345,
                    // and that prefixed value is also what the new patient receives.
                    sExternalID = "PT" + sExternalID;
                    Persons = new ViewFindPatientFactory(objectContext).Find("ExternalID={0}", new object[] { sExternalID });
                }
                else if (sSocialIdentifier != "")
                {
                    Persons = new ViewFindPatientFactory(objectContext).Find("SocialSecurityNumber={0}", new object[] { sSocialIdentifier });
                }

                // Zero matches create a new Patient in the context. Nothing is persisted until
                // SaveChanges further down.
                if (Persons.Count == 0)
                {
                    Patient = (Patient)new PatientFactory(objectContext).CreateObject();
                }
                else if (Persons.Count == 1)
                {
                    // An existing patient is handled entirely by ADTA31, which is given "ADTA28"
                    // as its message type. Any result other than "Success", including an empty
                    // string after a logged error, becomes "Error".
                    ADTA31 ADTA31 = new ADTA31("ADTA28", objectContext);
                    String r = ADTA31.ProcessMessage(HL7MessageRecord);
                    if (r == "Success")
                    {
                        return "Success";
                    }
                    else
                    {
                        return "Error";
                    }
                }
                else if (Persons.Count > 1)
                {
                    // Several patients share the identifier. The external ID, which is empty when
                    // the SSN was used, is reported with the duplicate error.
                    throw new HL7InterfaceException(ErrorType.DuplicatePatient, sExternalID, CommonValues.ADTA28, objectContext, HL7MessageUid);
                }

                // When only the SSN was present, this assigns an empty string.
                Patient.ExternalID = sExternalID;

                String sLastName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.LastName']", FieldMappingXml), HL7MessageXml);
                // Last name is the only mandatory name part. Empty first and middle names leave
                // the new Person's values untouched.
                if (sLastName == "")
                {
                    throw new HL7InterfaceException(ErrorType.GeneralError, "Person Last name not Found in message", CommonValues.ADTA28, objectContext, HL7MessageUid);
                }
                else
                {
                    Patient.Person.LastName = sLastName;
                }

                String sFirstName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.FirstName']", FieldMappingXml), HL7MessageXml);
                if (sFirstName != "")
                {
                    Patient.Person.FirstName = sFirstName;
                }
                String sMiddleName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MiddleName']", FieldMappingXml), HL7MessageXml);
                if (sMiddleName != "")
                {
                    Patient.Person.MiddleName = sMiddleName;
                }
                String sBirthDate = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", FieldMappingXml), HL7MessageXml);
                if (sBirthDate != "")
                {
                    // The first eight characters are read as yyyyMMdd. With a time part, the value
                    // is padded to fourteen digits: 198001151230 becomes 19800115123000, giving
                    // 1980-01-15 12:30:00. A bare 19800115 becomes 1980-01-15. Convert.ToDateTime
                    // then parses the string using the current culture.
                    String date = sBirthDate.Substring(0, 8).ToString();
                    String time = "";
                    if (sBirthDate.Length > 8)
                    {
                        sBirthDate = sBirthDate.PadRight(14, '0');
                        time = sBirthDate.Substring(8, 2) + ":" + sBirthDate.Substring(10, 2) + ":" + sBirthDate.Substring(12);
                        date = date.Insert(4, "-").Insert(7, "-");
                        sBirthDate = date + " " + time;
                    }
                    else
                    {
                        sBirthDate = sBirthDate.Insert(4, "-").Insert(7, "-");
                    }
                    Patient.Person.Birthdate = Convert.ToDateTime(sBirthDate);
                }
                String Gender = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Gender.ANSICode']", FieldMappingXml), HL7MessageXml);
                if (Gender != "")
                {
                    // Tries a like match on ExternalID, then on ANSICode, then on Name, and keeps
                    // the first non-null result. If all three miss, Gender stays null and the
                    // GenderUnknown error below is thrown.
                    Patient.Person.Gender = new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { Gender }) == null ? (new ListGenderFactory(objectContext).FindFirst("ANSICode like {0}", new object[] { Gender }) == null ? new ListGenderFactory(objectContext).FindFirst("Name like {0}", new object[] { Gender }) : new ListGenderFactory(objectContext).FindFirst("ANSICode like {0}", new object[] { Gender })) : new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { Gender });
                    if (Patient.Person.Gender == null)
                    {
                        throw new HL7InterfaceException(ErrorType.GenderUnknown, Gender, CommonValues.ADTA28, objectContext, HL7MessageUid);
                    }
                }

                String MaritalStatus = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MaritalStatus.ExternalID']", FieldMappingXml), HL7MessageXml);
                if (MaritalStatus != "")
                {
                    // Uses the same ExternalID, ANSICode, Name order as gender, but through
                    // FindUnique. A value that matches nothing raises MaritalStatusIDUnknown.
                    Patient.Person.MaritalStatus = new ListMaritalStatusFactory(objectContext).FindUnique("ExternalID like {0}", new object[] { MaritalStatus }) == null ? (new ListMaritalStatusFactory(objectContext).FindUnique("ANSICode like {0}", new object[] { MaritalStatus }) == null ? new ListMaritalStatusFactory(objectContext).FindUnique("Name like {0}", new object[] { MaritalStatus }) : new ListMaritalStatusFactory(objectContext).FindUnique("ANSICode like {0}", new object[] { MaritalStatus })) : new ListMaritalStatusFactory(objectContext).FindUnique("ExternalID like {0}", new object[] { MaritalStatus });
                    if (Patient.Person.MaritalStatus == null)
                    {
                        throw new HL7InterfaceException(ErrorType.MaritalStatusIDUnknown, MaritalStatus, CommonValues.ADTA28, objectContext, HL7MessageUid);
                    }
                }

                /* Handling Address Fields for Address Line1,Address Line2,City,State and Zip*/
                String AddressLine1 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address1']", FieldMappingXml), HL7MessageXml);
                // The address parts are read here but applied only after the provider check, so a
                // provider error stops processing before any address is set.
                String AddressLine2 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address2']", FieldMappingXml), HL7MessageXml);
                String City = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.City']", FieldMappingXml), HL7MessageXml);
                String State = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.State']", FieldMappingXml), HL7MessageXml);
                String Zip = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Zip']", FieldMappingXml), HL7MessageXml);
                String PhoneType = "";
                String sPhone1 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", FieldMappingXml), HL7MessageXml);
                // The raw value can carry a type after the letter C: 5551234CWork gives type Work
                // and number 5551234. Without a C, the type is Home, or Other when the value
                // starts with P2, and the number is stored as received.
                if (sPhone1 != "")
                {
                    PhoneType = GetPhoneType(sPhone1);
                    sPhone1 = RemovePhoneType(sPhone1);
                    Patient.Person.Phone1.SetPhoneType(objectContext, PhoneType);
                    Patient.Person.Phone1.PhoneNumber = sPhone1;
                }
                
                // A provider external ID is mandatory. One match links the patient through
                // ProviderUid, and no match raises PrimaryProviderNotFound. With more than one
                // match neither branch runs, and ProviderUid is not set here.
                String ProviderExternalID = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']", FieldMappingXml), HL7MessageXml);
                String ProviderLongName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.LongName']", FieldMappingXml), HL7MessageXml);
                if (ProviderExternalID != "")
                {
                    IEntityObjectList<ViewProvider> Providers = new ViewProviderFactory(objectContext).Find("ExternalID={0}", new object[] { ProviderExternalID });
                    if (Providers.Count == 1)
                    {
                        Patient.ProviderUid = Providers[0].PersonUid;
                    }
                    else if (Providers.Count == 0)
                    {
                        throw new HL7InterfaceException(ErrorType.PrimaryProviderNotFound, ProviderExternalID, CommonValues.ADTA28, objectContext, HL7MessageUid);
                    }
                }
                else
                {
                    throw new HL7InterfaceException(ErrorType.GeneralError, "Provider's ExternalID not found in message", CommonValues.ADTA28, objectContext, HL7MessageUid);
                }

                // Only non-empty parts overwrite the address. Empty ones keep whatever Address1
                // already holds.
                if (AddressLine1 != "" || AddressLine2 != "" || City != "" || State != "" || Zip != "")
                {
                    if (AddressLine1 != "")
                    {
                        Patient.Person.Address1.Address1 = AddressLine1;
                    }
                    if (AddressLine2 != "")
                    {
                        Patient.Person.Address1.Address2 = AddressLine2;
                    }
                    if (City != "")
                    {
                        Patient.Person.Address1.City = City;
                    }
                    if (State != "")
                    {
                        Patient.Person.Address1.State = State;
                    }
                    if (Zip != "")
                    {
                        Patient.Person.Address1.Zip = Zip;
                    }
                }
                /* End of code for Address Field*/
                
                Patient.Person.LastModifiedDate = DateTime.UtcNow;
                Patient.LastModifiedDate = DateTime.UtcNow;
                /* Here in GenericInsuranceSegment() we call the method for creating and updating the Insurance Records*/

                GenericFunctions Insurance = new GenericFunctions(CommonValues.ADTA28, objectContext);
                // Insurance segments are handled by GenericFunctions against the same Patient and
                // context. Its result text is checked after RejectCleanTables, and a result
                // starting with Error aborts before the save.
                String result = Insurance.GenericInsuranceSegment(HL7MessageXml, FieldMappingXml, Patient);

                RejectCleanTables(objectContext);
                // The status change is made on the HL7Message entity loaded by the same uid, not
                // on the view record that was passed in.
                HL7Message HL7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid={0}", new object[] { ((HL7MessagesView)HL7MessageRecord).HL7MessageUid });
                if (result.StartsWith("Error"))
                {
                    throw new HL7InterfaceException(ErrorType.GeneralError, result, CommonValues.ADTA28, objectContext, HL7MessageUid);
                }
                HL7Message.Status = HL7MessageStatus.Consumed;
                HL7Message.LastModifiedDate = DateTime.UtcNow;
                // This single save call commits the new patient, its person details, insurance
                // changes and the consumed status.
                objectContext.SaveChanges(true, 30, null, null);

                // Every branch returns "Success". sMessageType changes behaviour only in the
                // general catch block.
                if (sMessageType == CommonValues.ADTA28)
                {
                    return "Success";
                }
                else if (sMessageType == CommonValues.ADTA31)
                {
                    return "Success";
                }
                else
                {
                    return "Success";
                }
            }
            catch (HL7InterfaceException HL7InterfaceExp)
            {
                // Expected failures already carry the message id. They are logged and reported as
                // an empty string, whoever the caller is.
                logErrors.LogErrorMessage(HL7InterfaceExp);
                return "";
            }
            catch (Exception Exp)
            {
                String ExpMessage = "";
                // Exceptions whose Source is Neo are reported with their inner exception's message
                // when there is one.
                if (Exp.Source == "Neo")
                {
                    ExpMessage = Exp.InnerException != null ? Exp.InnerException.Message : Exp.Message;
                }
                else
                {
                    ExpMessage = Exp.Message;
                }
                // As the top-level handler, this logs the error and swallows it. For any other
                // caller the text is returned, so that caller decides how to record it.
                if (sMessageType == CommonValues.ADTA28)
                {
                    HL7InterfaceException HL7InterfaceExp = new HL7InterfaceException(ErrorType.GeneralError, ExpMessage, CommonValues.ADTA28, objectContext, HL7MessageUid);
                    logErrors.LogErrorMessage(HL7InterfaceExp);
                    return "";
                }
                else
                {
                    return ExpMessage;
                }
            }
        }
        
        /// <summary>
        /// Returns the value of the mapping element's second attribute (index 1), which the callers
        /// use as the XPath into the message. An unmapped field name gives an empty string.
        /// </summary>
        private string GetHL7AttValue(string sXPath, System.Xml.XmlDocument xDocument)
        {
            XmlElement XMLNode = (XmlElement)xDocument.SelectSingleNode(sXPath);
            String XMLValue = "";
            if (XMLNode != null)
            {
                XMLValue = XMLNode.Attributes[1].Value.ToString();
            }
            return XMLValue;
        }

        /// <summary>
        /// Returns the InnerText of the element at the XPath. When nothing matches and the path
        /// ends in ".1", that suffix is dropped, so a path ending PID.5.1 is retried as PID.5. The
        /// retried text is read only when that node's first child is text or CDATA; otherwise the
        /// result is an empty string.
        /// </summary>
        private string GetHL7FieldValue(string sXPath, System.Xml.XmlDocument xDocument)
        {
            XmlElement XMLNode = (XmlElement)xDocument.SelectSingleNode(sXPath);
            String XMLValue = "";
            if (XMLNode != null)
            {
                XMLValue = XMLNode.InnerText;
            }
            else
            {
                /**
                 * Need to implement a recursive call at start as by default we add a zero to the
                 * "Hl7MessageDefinitionXML" query xpaths and incase its a leaf node we should not
                 * have that "1" in the xpath, hence the recursive call to get the value.
                 * We remove the last "1" in the string and then try to see if the XPath 
                 * returns a relevant attribute value. If it does, then we get the Data value 
                 * by calling the method on the same Xpath recursively
                 */
                int iIndex = sXPath.LastIndexOf(".");
                if (iIndex > -1)
                {
                    string sNode = sXPath.Substring(iIndex + 1);
                    if (sNode == "1")
                    {
                        sXPath = sXPath.Substring(0, iIndex);
                        XmlNode node = (XmlNode)xDocument.SelectSingleNode(sXPath);
                        if (node != null)
                        {
                            if (node.HasChildNodes)
                            {
                                if (node.FirstChild.NodeType == XmlNodeType.Text || node.FirstChild.NodeType == XmlNodeType.CDATA)
                                {
                                    // The shortened path is already known to match, so the
                                    // recursive call ends in its first branch and returns that
                                    // element's text.
                                    XMLValue = GetHL7FieldValue(sXPath, xDocument);
                                }
                            }
                        }
                    }
                }
            }
            return XMLValue;
        }

        /// <summary>
        /// The type found after the first C overrides the P2 rule. With more than one C, only the
        /// text between the first two becomes the type, so 555CHomeCX yields Home.
        /// </summary>
        private String GetPhoneType(String sPhoneNumber)
        {
            String PhoneType = "Home";
            if(sPhoneNumber.Length > 2)
            {
                if (sPhoneNumber.Substring(0, 2) == "P2")
                {
                    PhoneType = "Other";
                }
            }
             
            Char[] seperator = { 'C' };
            String[] Numbers = sPhoneNumber.Split(seperator);
            if (Numbers.Length > 1)
            {
                sPhoneNumber = Numbers[0].ToString();
                PhoneType = Numbers[1].ToString();
                sPhoneNumber = sPhoneNumber.Replace("x", "");
                sPhoneNumber = sPhoneNumber.Replace("X", "");

            }
            return PhoneType;
        }

        /// <summary>
        /// Keeps the text before the first C and drops every x and X from it, so 555x12CWork
        /// becomes 55512. A value with no C is returned unchanged, including any x.
        /// </summary>
        private String RemovePhoneType(String sPhoneNumber)
        {
            Char[] seperator = { 'C' };
            String[] Numbers = sPhoneNumber.Split(seperator);
            String PhoneType = "";
            if (Numbers.Length > 1)
            {
                sPhoneNumber = Numbers[0].ToString();
                PhoneType = Numbers[1].ToString();
                sPhoneNumber = sPhoneNumber.Replace("x", "");
                sPhoneNumber = sPhoneNumber.Replace("X", "");
            }
            return sPhoneNumber;
        }
    }
}
