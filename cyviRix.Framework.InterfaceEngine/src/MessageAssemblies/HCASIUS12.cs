/*
 * Imports scheduling (SIU S12) messages stored as XML and turns each into an appointment for an
 * existing patient. The constructor finds every stored message of type SIUS12 named VALNENIX,
 * copies its field-mapping definition into a shared field, and calls ProcessMessage for it.
 * ProcessMessage reads values through pairs of XPath lookups: GetHL7SecondAttributeValue finds a
 * mapping entry in the definition and returns an XPath, and GetHL7FieldValue evaluates that XPath
 * against the message. Failures are turned into HL7InterfaceException codes and logged, so one bad
 * message does not stop the loop.
 */
using System;
using System.Xml;
using Neo.ApplicationFramework.Common;
using Neo.Core;
using cyviRix.Prm.BusinessObject;


namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class HCASIUS12
    {
        /// <summary>
        /// Shared by every lookup and save for all messages handled in one constructor call; it is
        /// cleared after each message.
        /// </summary>
        private ObjectContext objectContext;
        private HL7MessageFactory  objHL7MsgFac;
        private LogError logErrors;
        /// <summary>
        /// Set by the constructor just before each ProcessMessage call, which parses it as the
        /// mapping definition, so the assignment must come first.
        /// </summary>
        string sFieldMappingTable = "";
        int counter = 1;


        /// <summary>
        /// All processing happens in the constructor and runs only for IMPORTATION. It reads each
        /// SIUS12 message named VALNENIX.
        /// </summary>
        public HCASIUS12(int OperationType, ObjectContext OC)
        {
            objectContext = OC;
            logErrors = new LogError();
            objHL7MsgFac = new HL7MessageFactory(objectContext);
            // Any other operation type leaves the object constructed but does nothing.
            if (OperationType == (int)HL7ProcessingMessageType.IMPORTATION)
            {
                HL7MessagesViewFactory hl7Mapping = new HL7MessagesViewFactory(objectContext);
                //the output message is SIUS12
                IEntityObjectList< HL7MessagesView> mappings = hl7Mapping.Find("MessageType='SIUS12' and Name ='VALNENIX'");
                if (mappings.Count > 0)
                {
                    foreach (HL7MessagesView hl7Message in mappings)
                    {
                        // ProcessMessage takes the definition from this field, not from its
                        // argument, so the two must stay in step.
                        sFieldMappingTable = hl7Message.FieldMappingTable.ToString();
                        ProcessMessage(hl7Message);
                        // Drops what the context holds for the finished message, so leftovers from
                        // a message that failed before saving are not written by the next
                        // message's SaveChanges.
                        objectContext.Clear();
                    }
                }
            }
        }

        #region "Outbound"
        //=====< Outbound >===============================================
        private void GenerateXMLMessage()
        {


        }
        #endregion
        #region InBound
        //=====< Inbound >================================================
        private void UpdateDB()
        {

        }

        /// <summary>
        /// Finds the patient, creates or reuses the appointment, fills its time, type, status,
        /// provider, site and calendar, saves it, then marks the stored message Processed. Any
        /// exception inside is caught and logged here, so the message status is only changed when
        /// every step succeeds.
        /// </summary>
        private void ProcessMessage(HL7MessagesView objHL7Message)
        {
            String strStatus = "";
            XmlDocument oVALNENIXDefinition = new XmlDocument();
            XmlDocument dXmlMessage = new XmlDocument();
            AppointmentFactory objAppointmentFactory = new AppointmentFactory(objectContext);
            try
            {
                //load the message fields from db
                if (objHL7Message.XmlMessage != null)
                {
                    // Line breaks are removed from the whole definition before parsing, including
                    // any inside attribute values.
                    oVALNENIXDefinition.LoadXml(sFieldMappingTable.Replace("\r", "").Replace("\n", ""));
                    dXmlMessage.LoadXml(objHL7Message.XmlMessage);
                }
                else
                    throw new HL7InterfaceException(0, "XmlMessage contains no data", "New Appointment", objectContext, objHL7Message.HL7MessageUid);

                IEntityObjectList<ViewFindPatient> PatientEOList;
                //=========Get Patient With External ID (MRN)=========================
                string sMRN = "";
                string sSSN = "";
                // An MRN found in the message decides the lookup; the SSN is only read when the
                // MRN is empty.
                sMRN = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Patient.Person.ExternalID']", oVALNENIXDefinition), dXmlMessage);
                if (sMRN == "")
                {
                    sSSN = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'Patient']/HL7FieldMapping[@FieldName = 'Patient.Person.SocialSecurityNumber']", oVALNENIXDefinition), dXmlMessage);
                }

                if (sMRN != "")
                {
                    // Stored external IDs carry a "PT" prefix, so an MRN of 12345 is searched as
                    // PT12345; inactive patients are excluded.
                    PatientEOList = ((ViewFindPatientFactory)new ViewFindPatientFactory(objectContext)).Find("ExternalID={0} and Inactive != 1", "PT" + sMRN);
                }
                else if (sSSN != "")
                {
                    PatientEOList = ((ViewFindPatientFactory)new ViewFindPatientFactory(objectContext)).Find("SocialSecurityNumber={0} and Inactive != 1", sSSN);
                }
                else
                    throw new HL7InterfaceException(12, sMRN, "New Appointment", objectContext, objHL7Message.HL7MessageUid);

                // Exactly one active patient must match: more than one raises code 13, none raises
                // code 12.
                if (PatientEOList.Count > 1)
                    throw new HL7InterfaceException(13, sMRN, "New Appointment", objectContext, objHL7Message.HL7MessageUid);
                if (PatientEOList.Count == 0)
                    throw new HL7InterfaceException(12, sMRN, "New Appointment", objectContext, objHL7Message.HL7MessageUid);

                //=========Get Start and End DateTime=========================
                string sAppStartDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.StartDateTime.Date']", oVALNENIXDefinition), dXmlMessage);
                string sAppStartTime = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.StartDateTime.Time']", oVALNENIXDefinition), dXmlMessage);
                // Date and time are joined with a space, so a message date "2024-01-15" and time
                // "09:30" become "2024-01-15 09:30"; the form depends on the message and is later
                // parsed by Convert.ToDateTime.
                string sDateTime = sAppStartDate + " " + sAppStartTime;
                // Only the case where both parts are empty is rejected here; a single missing part
                // is left for the later date parsing to accept or fail.
                if (sAppStartDate == "" && sAppStartTime == "")
                    throw new HL7InterfaceException(0, "Appointment StartDateTime is missing in XmlMessage", "New Appointment", objectContext, objHL7Message.HL7MessageUid);

                string sDuration = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Duration']", oVALNENIXDefinition), dXmlMessage);
                string sUnit = "";
                string sEndTime = "";
                if (sDuration == "")
                    throw new HL7InterfaceException(0, "Appointment Duration is missing in XmlMessage", "New Appointment", objectContext, objHL7Message.HL7MessageUid);

                sUnit = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Unit']", oVALNENIXDefinition), dXmlMessage);
                // A non-numeric duration makes Convert.ToInt32 throw, which the general handler
                // logs with code 0.
                sEndTime = GetEndDate(sDateTime, Convert.ToInt32(sDuration), sUnit);

                //=========Associate Appointment to Patient=========================
                //Check the existing existence of an appointment
                int nAppsIndex = 0;
                Patient objPatient = ((PatientFactory)(new PatientFactory(objectContext))).FindUnique("PersonUid={0}", PatientEOList[0].PersonUid);
                string sExternalId = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", oVALNENIXDefinition), dXmlMessage);
                // The appointment is looked up by external ID across all appointments, then
                // checked against this patient's list; one with that ID on another patient does
                // not count, and a new appointment is added for this patient.
                if (!objPatient.AppointmentPatient.Contains(((AppointmentFactory)(new AppointmentFactory(objectContext))).FindUnique("ExternalID={0}", sExternalId)))
                {
                    //does not exist, add a new appointment
                    objPatient.AppointmentPatient.Add(((AppointmentFactory)(new AppointmentFactory(objectContext))).CreateObject());
                    // The new appointment was appended, so it sits at the last index.
                    nAppsIndex = objPatient.AppointmentPatient.Count - 1;

                }
                else
                {
                    //appointment already exist, use the existing appointment object
                    nAppsIndex = objPatient.AppointmentPatient.IndexOf( ((AppointmentFactory)(new AppointmentFactory(objectContext))).FindUnique("ExternalID={0}", sExternalId) );
                } 

                //=========Dump Info to the target table==================
                objPatient.AppointmentPatient[nAppsIndex].ExternalID = sExternalId;
                objPatient.AppointmentPatient[nAppsIndex].StartDateTime = Convert.ToDateTime(sDateTime);
                objPatient.AppointmentPatient[nAppsIndex].EndDateTime = Convert.ToDateTime(sEndTime);

                string sApptType = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.AppointmentType.ExternalID']", oVALNENIXDefinition), dXmlMessage);
                string sApptTypeName = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.AppointmentType.Name']", oVALNENIXDefinition), dXmlMessage);
                // The type is matched by external ID first and falls back to a name match only
                // when that lookup returns null.
                objPatient.AppointmentPatient[nAppsIndex].AppointmentType = ((ListAppointmentTypeFactory)(new ListAppointmentTypeFactory(objectContext))).FindUnique("ExternalID={0}", sApptType) ??
                                                                            ((ListAppointmentTypeFactory)(new ListAppointmentTypeFactory(objectContext))).FindUnique("Name like {0}", sApptTypeName);
                if (objPatient.AppointmentPatient[nAppsIndex].AppointmentType == null)
                    throw new HL7InterfaceException(18, sApptType + " and " + sApptTypeName, "New Appointment", objectContext, objHL7Message.HL7MessageUid);

                // Every imported appointment, new or existing, is set to the active "Scheduled"
                // status, overwriting any earlier status.
                objPatient.AppointmentPatient[nAppsIndex].AppointmentStatus = ((ListAppointmentStatusFactory)(new ListAppointmentStatusFactory(objectContext))).FindUnique("Name like'Scheduled' and Inactive=0");
                if (objPatient.AppointmentPatient[nAppsIndex].AppointmentStatus == null) //this should never happen because it is hardcode
                    throw new HL7InterfaceException(16, "Scheduled", "New Appointment", objectContext, objHL7Message.HL7MessageUid); 

                // PROVIDER
                strStatus = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'AppInfomation']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']", oVALNENIXDefinition), dXmlMessage);
                //retrieve the provider uid based off the providers external id
                try
                {
                    //reuse the entity call using SPROC for valnenix Legacy SPROC
                    objPatient.AppointmentPatient[nAppsIndex].Provider = ((PersonFactory)(new PersonFactory(objectContext))).FetchEntityList("HL7_GetRecordUid", new Object[] { "@ExternalId", strStatus, "@TableName", "Provider" })[0].ProviderPerson;
                }
                catch (Exception ex)
                {
                    // A stored-procedure error whose inner message says "No matching record" means
                    // the provider ID is unknown and becomes code 9; any other error is rethrown
                    // to the general handler.
                    if (ex.InnerException.Message.IndexOf("No matching record") > -1)
                        throw new HL7InterfaceException(9, strStatus, "New Appointment", objectContext, objHL7Message.HL7MessageUid);
                    else
                        throw;
                }

                // Covers a found record whose ProviderPerson is null.
                if (objPatient.AppointmentPatient[nAppsIndex].Provider == null)
                    throw new HL7InterfaceException(9, strStatus, "New Appointment", objectContext, objHL7Message.HL7MessageUid); 

                //==========Calendar==========================
                // TO GET CALENDAR INFO.
                string sStartDateTime;
                string sEndDateTime;
                // Dashes, colons and spaces are removed, so "2024-01-15 09:30:00" becomes
                // "20240115093000" for the calendar procedure; the start string is built from the
                // raw message text and the end string from GetEndDate.
                sStartDateTime = sDateTime.Replace("-", "").Replace(":", "").Replace(" ", "");
                sEndDateTime = sEndTime.Replace("-", "").Replace(":", "").Replace(" ", "");

                //SERVICE SITE
                string sServiceSite = "";
                // With no service site in the message, Guid.Empty is stored on the appointment and
                // passed to the calendar lookup.
                Guid guidServiceSiteUid = Guid.Empty;
                sServiceSite = GetHL7FieldValue(GetHL7SecondAttributeValue("//AppointmentData/HL7Segment[@type = 'Header']/HL7FieldMapping[@FieldName = 'Appointment.ServiceSite.ExternalID']", oVALNENIXDefinition), dXmlMessage);
                if (sServiceSite != "")
                {
                    // An unknown site raises code 10, tagged "New Patient" rather than "New
                    // Appointment".
                    if (((ListServiceSiteFactory)(new ListServiceSiteFactory(objectContext))).FindUnique("ExternalID like {0}", sServiceSite) == null)
                        throw new HL7InterfaceException(10, sServiceSite, "New Patient", objectContext, objHL7Message.HL7MessageUid);

                    guidServiceSiteUid = ((ListServiceSiteFactory)(new ListServiceSiteFactory(objectContext))).FindUnique("ExternalID like {0}", sServiceSite).ServiceSiteUid;
                }
                objPatient.AppointmentPatient[nAppsIndex].ServiceSiteUid = guidServiceSiteUid;

                // The calendar procedure receives the provider, site and stripped start and end,
                // with a duration of 0, and the first row it returns is used.
                objPatient.AppointmentPatient[nAppsIndex].Calendar = ((ListCalendarFactory)(new ListCalendarFactory(objectContext))).FetchEntityList("HL7RetrieveCalendar",
                        new object[] { "@ProviderUid", objPatient.AppointmentPatient[nAppsIndex].ProviderUid, "@ServiceSiteUid", guidServiceSiteUid, "@StartDateTime", sStartDateTime, "@Duration", 0, "@EndDateTime", sEndDateTime })[0];

                if (objPatient.AppointmentPatient[nAppsIndex].Calendar == null)
                    throw new HL7InterfaceException(17, strStatus, "New Appointment", objectContext, objHL7Message.HL7MessageUid); 

                //==========Update Database==========================
                objectContext.SaveChanges();

                //Update HL7 message procesing status
                HL7Message iHL7Message = ((HL7MessageFactory)objHL7MsgFac).FindUnique("HL7MessageUid={0}", objHL7Message.HL7MessageUid);                              
                // Reached only after the appointment save succeeds; the second SaveChanges records
                // the Processed status with a UTC timestamp.
                iHL7Message.Status = HL7MessageStatus.Processed;
                iHL7Message.LastModifiedDate = DateTime.UtcNow;
                objectContext.SaveChanges();
            }
            catch (HL7InterfaceException hie)
            {
                logErrors.LogErrorMessage(hie);
            }
            catch (Exception ex)
            {
                string sMsg = "";
                // Errors from the "Neo" source with an inner exception are logged with that inner
                // message instead of the wrapper's.
                if (ex.Source == "Neo" && ex.InnerException != null)
                    sMsg = ex.InnerException.Message;
                else
                    sMsg = ex.Message;
                // The calendar procedure reports a missing calendar as an exception containing "No
                // matching Calendar", which is logged as code 17 with the provider ID in
                // strStatus.
                if (sMsg.IndexOf("No matching Calendar") > -1)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(17, strStatus, "New Appointment", objectContext, objHL7Message.HL7MessageUid));
                }
                else
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, sMsg, "New Appointment", objectContext, objHL7Message.HL7MessageUid));
                }

                counter = counter + 1;
            }
        }

        /// <summary>
        /// To get EndTime of an appt from the SIU by adding start time with duration
        /// </summary>
        /// <param name="sApptStart"></param>
        /// <param name="Duration"></param>
        /// <param name="Units"></param>
        /// <returns></returns>
        private string GetEndDate(string sApptStart, int Duration, string Units)
        {
            string sDate ="";
            // DateTime.Parse uses the current culture, so the start string must be readable in it.
            DateTime dtSTime =  DateTime.Parse(sApptStart);
            // Only "Hour" and "Second" are matched, case-sensitively; any other unit, including an
            // empty one, is taken as minutes. For example, a start at 09:30 with Duration 90 and
            // no unit gives 11:00 on the same day.
            if (Units == "Hour")
                dtSTime = dtSTime.AddHours(Convert.ToDouble(Duration));
            else if(Units== "Second")
                dtSTime = dtSTime.AddSeconds(Convert.ToDouble(Duration));
            else
                dtSTime = dtSTime.AddMinutes(Convert.ToDouble(Duration));
            // The "u" pattern gives "yyyy-MM-dd HH:mm:ssZ" using the invariant culture, and
            // removing the Z leaves a string that Convert.ToDateTime and the later character
            // stripping can both use.
            sDate = dtSTime.ToString("u", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            // remove the Z that is displayed Zulu time but not required.
            return sDate.Replace("Z","");
        }

        /// <summary>
        /// parase and extract field info from xml by using xpath
        /// </summary>
        /// <param name="sXPath"></param>
        /// <param name="xDocument"></param>
        /// <returns></returns>
        private String GetHL7FieldValue(String sXPath, XmlDocument xDocument)
        {
            XmlElement node;
            String hl7Value = "";
            // The XPath must select an element, because the result is cast to XmlElement; a
            // missing node gives an empty string, which callers treat as an absent field.
            node = (XmlElement)xDocument.SelectSingleNode(sXPath);
            if (node != null)
            { hl7Value = node.InnerText; }
            return hl7Value;
        }

        /// <summary>
        /// Returns the value of the second attribute on the matched mapping entry, which callers
        /// then use as an XPath into the message; a missing entry gives an empty string.
        /// </summary>
        private String GetHL7SecondAttributeValue(String sXPath, XmlDocument xDocument)
        {
            XmlElement node;
            String hl7Value = "";
            node = (XmlElement)xDocument.SelectSingleNode(sXPath);
            if (node != null)
            { hl7Value = node.Attributes[1].Value.ToString(); }
            return hl7Value;
        }
        #endregion
    }
}
