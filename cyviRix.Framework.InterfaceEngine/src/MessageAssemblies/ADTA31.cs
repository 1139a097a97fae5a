/*
 * Updates an existing patient from queued ADT A31 HL7 messages, each stored as an XML message plus
 * an XML field-mapping table. For each message, ProcessMessage reads a mapping entry to get an
 * XPath, reads that XPath from the message, and copies the value onto the patient's person,
 * address, phone, gender, marital status, provider and insurance. A patient is matched by external
 * id; if none exists the message is handed to ADTA28 instead. On success the stored HL7Message row
 * is marked Completed and the shared ObjectContext is saved. Any failure is logged and an empty
 * string is returned rather than thrown.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using Neo.Core;
using log4net;

using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class ADTA31 : CommonBase
    {
        /// <summary>
        /// Shared by every lookup and by SaveChanges, so all patient edits made in ProcessMessage
        /// are written together by the single save at the end.
        /// </summary>
        ObjectContext objectContext;
        LogError logErrors;
        string sMessageType = "";

        /// <summary>
        /// An OperationType of 1 processes every pending A31 message at once; any other value
        /// leaves all fields at their defaults and does nothing.
        /// </summary>
        public ADTA31(int OperationType, ObjectContext ADTA31Context)
        {
            if (OperationType == 1)
            {
                sMessageType = "ADTA31";
                this.objectContext = ADTA31Context;
                logErrors = new LogError();
                HL7MessagesViewFactory ADTMessages = new HL7MessagesViewFactory(objectContext);
                // Messages named 'VALNENIX' are excluded. ProcessMessage catches its own errors,
                // so one failing message does not stop the rest of the loop.
                IEntityObjectList<HL7MessagesView> MessageList = ADTMessages.Find(@"MessageType={0} and Name!='VALNENIX' ", new object[] { "ADTA31" });
                if (MessageList.Count > 0)
                {
                    foreach (HL7MessagesView ADTMessage in MessageList)
                    {
                        ProcessMessage(ADTMessage);
                    }
                }
            }

        }

        private void GenerateXMLMessage()
        {
        }

        /// <summary>
        /// Prepares an instance for processing single messages through ProcessMessage, with no
        /// batch run.
        /// </summary>
        public ADTA31(string strMessageType, ObjectContext ADTA31Context)
        {
            this.objectContext = ADTA31Context;
            this.sMessageType = strMessageType;
            logErrors = new LogError();
        }

        /// <summary>
        /// Returns "Success" when the patient is saved or ADTA28 handles the message. Returns
        /// "Error" when ADTA28 reports exactly "Error". Returns an empty string after logging any
        /// exception.
        /// </summary>
        public string ProcessMessage(HL7MessagesView objHL7MessageRecord)
        {

            // Kept outside the try block so that both catch blocks can attach the message id to
            // the logged error.
            Guid CurrentHL7MessageUid = Guid.Empty;
            try
            {
                PatientFactory objPatientfactory = new PatientFactory(objectContext);
                XmlDocument xFieldMapping = new XmlDocument();
                XmlDocument xMessage = new XmlDocument();

                CurrentHL7MessageUid = objHL7MessageRecord.HL7MessageUid;
                if (objHL7MessageRecord.FieldMappingTable != null || objHL7MessageRecord.XmlMessage != null)
                {
                    xFieldMapping.LoadXml(objHL7MessageRecord.FieldMappingTable);
                    xMessage.LoadXml(objHL7MessageRecord.XmlMessage);
                }
                else
                {
                    throw new HL7InterfaceException(0, "XML Message contains no data", "ADTA31", objectContext, objHL7MessageRecord.HL7MessageUid);
                }


                // The mapping entry supplies the XPath and the message supplies the value, which
                // is prefixed with "PT". A value of "12345" gives "PT12345". A result of just "PT"
                // means the field was empty.
                string strExternalId = "PT" + GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", xFieldMapping), xMessage);
                if (strExternalId == "PT")
                {
                    strExternalId = "PT" + GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AlternateId']", xFieldMapping), xMessage);

                }
                Patient objPatient = null;

                if (strExternalId != "PT")
                {

                    // Exactly one match updates that patient. No match passes the whole message to
                    // ADTA28. More than one match takes neither branch.
                    IEntityObjectList<ViewFindPatient> listPatient = new ViewFindPatientFactory(objectContext).Find(@"ExternalID={0}", new object[] { strExternalId });
                    if (listPatient.Count == 1)
                    {
                        objPatient = objPatientfactory.FindUnique(@"PersonUid={0}", listPatient[0].PersonUid);
                        if (objPatient.Inactive)
                        {
                            throw new HL7InterfaceException(HL7InterfaceExceptionType.InActivePersonExist, strExternalId.ToString(), "ADTA31", objectContext, CurrentHL7MessageUid);

                        }
                    }
                    else if (listPatient.Count == 0)
                    {
                        // The message type passed in is "ADTA31", so ADTA28 processes this A31
                        // record itself.
                        ADTA28 objADTA28 = new ADTA28("ADTA31", objectContext);
                        string sResult = objADTA28.ProcessMessage(objHL7MessageRecord);
                        // Any result other than exactly "Error" counts as success, so this method
                        // stops here without touching the patient.
                        if (sResult != "Error")
                        {
                            return "Success";
                        }
                        else if (sResult.StartsWith("Error"))
                            return "Error";

                    }



                }
                else
                {
                    // Reached when both the external id and the alternate id are empty, so the
                    // message cannot be tied to any patient.
                    throw new HL7InterfaceException(0, "Person's ExternalID not found in message", "ADTA31", objectContext, objHL7MessageRecord.HL7MessageUid);
                }
                // Single quotes are kept as sent, so O'Brien is set as O'Brien.
                string LastName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.LastName']", xFieldMapping), xMessage);
                if (LastName == "")
                {
                    throw new HL7InterfaceException(0, "Person LastName not Found.", "ADTA31", objectContext, objHL7MessageRecord.HL7MessageUid);
                }
                string FirstName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.FirstName']", xFieldMapping), xMessage);
                string MiddleName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MiddleName']", xFieldMapping), xMessage);


                // Embedded single quotes are doubled. The same is done for the SSN on the next
                // line.
                string DateOfBirth = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", xFieldMapping), xMessage).Replace("'", "''");
                string SSN = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", xFieldMapping), xMessage).Replace("'", "''");

                // HL7 dates arrive as yyyyMMdd, optionally followed by a time. "19800115" becomes
                // "1980-01-15". "198001151230" is padded to 14 digits and becomes "1980-01-15
                // 12:30:00". Any characters past position 14 stay in the seconds part.
                if (DateOfBirth != "")
                {
                    string date = DateOfBirth.Substring(0, 8).ToString();
                    string time = "";
                    if (DateOfBirth.Length > 8)
                    {
                        DateOfBirth = DateOfBirth.PadRight(14, '0');
                        time = DateOfBirth.Substring(8, 2) + ":" + DateOfBirth.Substring(10, 2) + ":" + DateOfBirth.Substring(12);
                        // After Insert(4) the string is "1980-0115", so the second dash goes at
                        // index 7, not 6.
                        date = date.Insert(4, "-").Insert(7, "-");
                        DateOfBirth = date + " " + time;
                    }
                    else
                    {
                        DateOfBirth = date.Insert(4, "-").Insert(7, "-");
                    }
                }
                // LastName is always non-empty here because an empty one threw above.
                if (LastName != "")
                {
                    objPatient.Person.LastName = LastName;

                }
                // Empty optional fields are set to null rather than left alone, so an A31 message
                // clears values it omits.
                if (FirstName != "")
                {
                    objPatient.Person.FirstName = FirstName;
                }
                else
                {
                    objPatient.Person.FirstName = null;


                }
                if (MiddleName != "")
                {
                    objPatient.Person.MiddleName = MiddleName;
                }
                else
                {
                    objPatient.Person.MiddleName = null;
                }

                if (SSN != "")
                {
                    objPatient.Person.SocialSecurityNumber = SSN;
                }
                else
                {
                    objPatient.Person.SocialSecurityNumber = null;
                }
                if (DateOfBirth != "")
                {
                    // A string that is not a valid date makes Convert.ToDateTime throw, which the
                    // general catch logs for this message.
                    objPatient.Person.Birthdate = Convert.ToDateTime(DateOfBirth);
                }
                else
                {
                    // Set by property name so that the birthdate is cleared to null.
                    objPatient.Person.SetProperty("Birthdate", null);
                }

                string sGender = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Gender.ANSICode']", xFieldMapping), xMessage);
                if (sGender != "")
                {
                    // The code is tried in order as an ExternalID, then as an ANSICode, then as a
                    // Name, and the first non-null match wins. A code with no match on all three
                    // leaves Gender null, which the check below turns into GenderNotFound.
                    objPatient.Person.Gender = new ListGenderFactory(objectContext).FindFirst(@"ExternalID like {0}", new object[] { sGender }) == null ? new ListGenderFactory(objectContext).FindFirst(@"ANSICode like {0}", new object[] { sGender }) == null ? new ListGenderFactory(objectContext).FindFirst(@"Name like {0}", new object[] { sGender }) : new ListGenderFactory(objectContext).FindFirst(@"ANSICode like {0}", new object[] { sGender }) :
                    new ListGenderFactory(objectContext).FindFirst(@"ExternalID like {0}", new object[] { sGender });
                    if (objPatient.Person.Gender == null)
                    {
                        throw new HL7InterfaceException(HL7InterfaceExceptionType.GenderNotFound, sGender, "ADTA31", objectContext, objHL7MessageRecord.HL7MessageUid);
                    }
                }
                string sMaritalStatus = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MaritalStatus.ExternalID']", xFieldMapping), xMessage);
                if (sMaritalStatus != "")
                {
                    // Same three-step order as gender, but it uses FindUnique instead of
                    // FindFirst.
                    objPatient.Person.MaritalStatus = new ListMaritalStatusFactory(objectContext).FindUnique(@"ExternalID like {0}", new object[] { sMaritalStatus }) == null ? new ListMaritalStatusFactory(objectContext).FindUnique(@"ANSICode like {0}", new object[] { sMaritalStatus }) == null ? new ListMaritalStatusFactory(objectContext).FindUnique(@"Name like {0}", new object[] { sMaritalStatus }) : new ListMaritalStatusFactory(objectContext).FindUnique(@"ANSICode like {0}", new object[] { sMaritalStatus }) :
                    new ListMaritalStatusFactory(objectContext).FindUnique(@"ExternalID like {0}", new object[] { sMaritalStatus });

                    if (objPatient.Person.MaritalStatus == null)
                    {
                        throw new HL7InterfaceException(HL7InterfaceExceptionType.MaritalStatusNotFound, sMaritalStatus, "ADTA31", objectContext, objHL7MessageRecord.HL7MessageUid);
                    }
                }
                string sAddress1 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address1']", xFieldMapping), xMessage);
                string sAddress2 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address2']", xFieldMapping), xMessage);
                string sCity = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.City']", xFieldMapping), xMessage);
                string sState = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.State']", xFieldMapping), xMessage);

                string sZip = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Zip']", xFieldMapping), xMessage);

                // If any address part is present, every part is set or cleared individually. If
                // all five are empty, the whole Address1 is deleted instead.
                if (sAddress1 != "" || sAddress2 != "" || sCity != "" || sState != "" || sZip != "")
                {

                    if (sAddress1 != "")
                    {
                        objPatient.Person.Address1.Address1 = sAddress1;


                    }
                    else
                    {
                        objPatient.Person.Address1.Address1 = null;


                    }
                    if (sAddress2 != "")
                    {
                        objPatient.Person.Address1.Address2 = sAddress2;


                    }
                    else
                    {
                        objPatient.Person.Address1.Address2 = null;


                    }
                    if (sCity != "")
                    {
                        objPatient.Person.Address1.City = sCity;


                    }
                    else
                    {
                        objPatient.Person.Address1.City = null;

                    }
                    if (sState != "")
                    {
                        objPatient.Person.Address1.State = sState;


                    }
                    else
                    {
                        objPatient.Person.Address1.State = null;


                    }
                    if (sZip != "")
                    {
                        objPatient.Person.Address1.Zip = sZip;


                    }
                    else
                    {
                        objPatient.Person.Address1.Zip = null;

                    }

                    objPatient.Person.LastModifiedDate = DateTime.UtcNow;
                }
                else
                {
                    objPatient.Person.Address1.Delete();
                }


                string sPhone = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", xFieldMapping), xMessage);
                // When no mapped phone field exists, the number is built from components 6, 7 and
                // 8 of PID-13, joined in that order.
                if (sPhone == "")
                {
                    sPhone = Getphone("//PID.13.6", "//PID.13.7", "//PID.13.8", xMessage);
                }
                string PhoneType = "";
                if (sPhone != "")
                {


                    // The type must be read before the number is cleaned, because RemovePhoneType
                    // drops the part after 'C' that holds the type.
                    PhoneType = GetPhoneType(sPhone);
                    sPhone = RemovePhoneType(sPhone);
                    objPatient.Person.Phone1.SetPhoneType(objPatient.Context, PhoneType);

                    objPatient.Person.Phone1.PhoneNumber = sPhone;
                }
                else
                {
                    // An empty phone removes Phone1 entirely rather than blanking its number.
                    objPatient.Person.Phone1.Delete();
                }
                // The modified date is stamped even when the address block above did not run.
                objPatient.Person.LastModifiedDate = DateTime.UtcNow;


                string sProvider = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']", xFieldMapping), xMessage);
                ViewProviderFactory Proveiderfac = new ViewProviderFactory(objectContext);
                IEntityObjectList<ViewProvider> lstProviders = null;
                if (sProvider != "")
                {
                    lstProviders = Proveiderfac.Find(@"ExternalID={0}", new object[] { sProvider });
                    // Exactly one provider must match the external id. Zero or several matches
                    // throw ProviderNotFound. An empty provider field leaves ProviderUid
                    // unchanged.
                    if (lstProviders.Count == 1)
                    {
                        objPatient.ProviderUid = lstProviders[0].PersonUid;

                    }
                    else
                    {
                        throw new HL7InterfaceException(HL7InterfaceExceptionType.ProviderNotFound, sProvider, "ADTA31", objectContext, CurrentHL7MessageUid);
                    }
                }

               
                GenericFunctions gf = new GenericFunctions("ADTA31", objectContext);
                // Insurance is updated on the same patient. Errors come back as a string starting
                // with "Error" rather than as an exception.
                String sInsError = gf.GenericInsuranceSegment(xMessage, xFieldMapping, objPatient);
                CommonBase.RejectCleanTables(objectContext);
                // The stored message row is loaded by its uid so that its status can be changed.
                // The view record passed in is only read.
                HL7Message record = new HL7MessageFactory(objectContext).FindUnique(@"HL7MessageUid={0}", new object[] { objHL7MessageRecord.HL7MessageUid });
                if (sInsError.StartsWith("Error"))
                {
                    // Thrown before the save, so none of the patient changes are saved for this
                    // message.
                    throw new HL7InterfaceException(0, sInsError, "ADTA31", objectContext, CurrentHL7MessageUid);

                }
                record.Status = HL7MessageStatus.Completed;
                record.LastModifiedDate = DateTime.UtcNow;
                // The status change and all patient edits go into this one SaveChanges call.
                objectContext.SaveChanges(true, 30, null, null);

                return "Success";
            }
            catch (HL7InterfaceException e)
            {
                // Interface exceptions are only logged and not rethrown, so a batch caller moves
                // on to the next message.
                logErrors.LogErrorMessage(e);
                return "";
            }
            catch (Exception e)
            {
                string errMessage = "";
                // Exceptions raised from the Neo assembly are logged with their inner exception's
                // message when one exists.
                if (e.Source == "Neo")
                {
                    errMessage = e.InnerException != null ? e.InnerException.Message : e.Message;
                }
                else
                {
                    errMessage = e.Message;
                }
                logErrors.LogErrorMessage(new HL7InterfaceException(0, errMessage, "ADTA31", objectContext, CurrentHL7MessageUid));
                return "";
            }
        }


        /// <summary>
        /// Numbers starting with "P2" default to "Other" and all others to "Home". Text after the
        /// first 'C' replaces that default. For "5551234x12CWork" the type returned is "Work".
        /// </summary>
        private string GetPhoneType(string sPhoneNumber)
        {
            // since we will only get multiple phone numbers for 'other' but multiple phone numbers can be of any type let unspecified number have PhoneType of home

            const string defaultphonetype = "Home";
            string phonetype;

            if (sPhoneNumber.Length > 2 && sPhoneNumber.Substring(0, 2) == "P2")
                phonetype = "Other";
            else
                phonetype = defaultphonetype;

            char[] delimitingChar = { 'C' };
            string[] strSplit = sPhoneNumber.Split(delimitingChar);
            // The cleaned number is only local here; the caller takes the number from
            // RemovePhoneType.
            if (strSplit.Length > 1)
            {
                sPhoneNumber = strSplit[0].ToString();
                phonetype = strSplit[1].ToString(); // we override the default if necessary
                sPhoneNumber = sPhoneNumber.Replace("x", "");
                sPhoneNumber = sPhoneNumber.Replace("X", "");
            }
            return phonetype;
        }
        /// <summary>
        /// Returns the part before the first 'C' with 'x' and 'X' removed. "5551234x12CWork" gives
        /// "555123412". A number without 'C' is returned unchanged, including any "P2" prefix or
        /// extension marker.
        /// </summary>
        private string RemovePhoneType(string sPhoneNumber)
        {
            char[] delimitingChar = { 'C' };
            string[] strSplit = sPhoneNumber.Split(delimitingChar);
            string sPhoneType = "";
            if (strSplit.Length > 1)
            {
                sPhoneNumber = strSplit[0].ToString();
                sPhoneType = strSplit[1].ToString();
                sPhoneNumber = sPhoneNumber.Replace("x", "");
                sPhoneNumber = sPhoneNumber.Replace("X", "");
            }
            return sPhoneNumber;
        }


        /// <summary>
        /// Returns the second attribute of the matched mapping element, which the callers use as an
        /// XPath into the message. This depends on attribute order in the mapping XML. A missing
        /// element gives "".
        /// </summary>
        private string GetHL7AttValue(string sXPath, XmlDocument xDocument)
        {
            XmlElement elem = (XmlElement)xDocument.SelectSingleNode(sXPath);
            string strValue = "";
            if (elem != null)
            {
                // Index 1 assumes the element has at least two attributes. The first is FieldName,
                // as in the XPath predicates used by the callers.
                strValue = elem.Attributes[1].Value.ToString();

            }
            return strValue;
        }

        /// <summary>
        /// Empty parts are skipped. Non-empty ones are joined with no separator, so "555", "1234"
        /// and "12" give "555123412".
        /// </summary>
        private string Getphone(string Xpath1, string Xpath2, string Xpath3, XmlDocument xMessage)
        {

            string sPhone = "";
            string part1 = "";
            string part2 = "";
            string part3 = "";
            part1 = GetHL7FieldValue(Xpath1, xMessage);
            part2 = GetHL7FieldValue(Xpath2, xMessage);
            part3 = GetHL7FieldValue(Xpath3, xMessage);

            if (part1 != "")
                sPhone = part1;
            if (part2 != "")
                sPhone += part2;
            if (part3 != "")
                sPhone += part3;
            return sPhone;


        }
        /// <summary>
        /// Formats a value as a quoted SQL list item followed by " ,". For example "abc" gives
        /// "'abc' ,", and an empty string gives "null ,".
        /// </summary>
        private string CheckEmpty(string value)
        {
            if (value != "")
            {
                return "'" + value + "' ,";
            }
            return "null ,";
        }

        /// <summary>
        /// Builds a SQL SET fragment such as "City='abc'," from "abc" and "City". An empty value
        /// gives an empty string, so that field is left out of the update.
        /// </summary>
        private string ConcatUpdate(string value, string field)
        {
            string returnValue = "";
            if (value != "")
            {
                returnValue = field + "='" + value + "',";
                return returnValue;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the element's inner text, or "" when nothing usable is found.
        /// </summary>
        private string GetHL7FieldValue(string sXPath, XmlDocument xDocument)
        {
            XmlElement elem = (XmlElement)xDocument.SelectSingleNode(sXPath);
            string strValue = "";
            if (elem != null)
            {
                strValue = elem.InnerText;

            }
            else
            {
                // Fallback for paths ending in component ".1". If "//PID.5.1" is missing but
                // "//PID.5" holds plain text or CDATA, that text is returned. This covers messages
                // that put a single-component value directly on the field.
                int lastDot = sXPath.LastIndexOf(".");
                if (lastDot > -1)
                {
                    string sLastNumber = sXPath.Substring(lastDot + 1);
                    if (sLastNumber == "1")
                    {
                        sXPath = sXPath.Substring(0, lastDot);
                        XmlNode node = xDocument.SelectSingleNode(sXPath);
                        if (node != null)
                        {
                            if (node.HasChildNodes)
                            {
                                // Only a leading text or CDATA child qualifies, so a field that
                                // holds other child elements still yields "".
                                if (node.FirstChild.NodeType == XmlNodeType.Text || node.FirstChild.NodeType == XmlNodeType.CDATA)
                                {
                                    // The recursion ends because the shortened path either matches
                                    // an element or no longer ends in ".1".
                                    strValue = GetHL7FieldValue(sXPath, xDocument);
                                }
                            }
                        }
                    }
                }
            }
            return strValue;
        }

        private int GetDate(string sDate)
        {
            return 0;
        }
    }

}
