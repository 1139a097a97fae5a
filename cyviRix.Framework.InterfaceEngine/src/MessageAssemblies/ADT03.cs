/*
 * Reads an inbound discharge message held as XML, records the discharge against the matched
 * patient, and marks the stored HL7 message as consumed. ConsumeMessage loads the partner's
 * field-mapping definition and the message into two XmlDocuments. Each mapping entry is resolved
 * to an XPath, and GetHL7FieldValue reads that path from the message. After the patient is
 * matched, one of two paths runs: if the HospitalRoundPatient option is set, it closes an open
 * hospital round; otherwise it updates an appointment and sends a notification text. Each
 * rejection logs an HL7InterfaceException and returns before SaveChanges is reached, so nothing is
 * persisted on those paths.
 */
using System;
using System.Xml;
using Neo;
using Neo.ApplicationFramework.Common;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;


namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Patient Discharge Notification
    /// </summary>
    public class ADT03 : ADTBase, IInterfaceProcessor
    {
        /// <summary>
        /// Holds the mapping-table text of the current ConsumeMessage call. It is overwritten at
        /// the start of every call and then parsed into the definition document.
        /// </summary>
        private string strTempXml;

        /// <summary>
        /// Creates the inherited logErrors object. ConsumeMessage uses it to record every rejection
        /// and, through validateDate, to check dates, so it must exist before any message is
        /// consumed.
        /// </summary>
        public ADT03()
        {
            logErrors = new LogError();
            
        }

        /// <summary>
        /// Returns the constant true.
        /// </summary>
        public bool HandleErrors
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Returns an empty string for every argument combination, so this processor produces no
        /// outbound message text.
        /// </summary>
        public override string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, Guid ObjectUid, String ObjectType, String ActionType, String MessageContextXML, System.Guid HL7ActionTypeObjectUid)
        {
            return "";
        }

        /// <summary>
        /// Handles one received message end to end. It checks the partner's Receive flag, parses
        /// both documents, matches the patient, and then takes either the hospital-round path or
        /// the appointment path. Both paths end by setting the stored HL7Message to Consumed and
        /// saving. Any failure is logged with the message uid and the method returns.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
        {
            if (message.HL7PartnerMessage.Receive == false)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "HL7 Message Partner for this message is not set to Receive.", (message.MessageType + message.MessageEvent), objectContext, message.HL7MessageUid));
                return;
            }
            // Stored in the inherited field before any lookup. The local objectContext is still
            // passed explicitly to every factory and helper call below.
            _objContext = objectContext;
            string externalID = string.Empty;
            string visitAppointmentId = String.Empty;
            string dischargeDateTime = string.Empty;
            string date = string.Empty;
            string time = string.Empty;
            string dateTime="";
            string validateResult = String.Empty;
            bool retVal = false;
            Patient patient = null;
            System.Xml.XmlDocument xmlMessageDefinition = new System.Xml.XmlDocument();
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();

            // The mapping text is read before the null check on the message. That check only
            // guards message.XmlMessage, whose ToString is needed for the second LoadXml.
            strTempXml = messageXmlDefinition.FieldMappingTable.ToString();
            if (message.XmlMessage == null)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "XMLMessage contains no data", "ADTA03", objectContext, message.HL7MessageUid));
                return;
            }

            // Carriage returns and line feeds are removed from the mapping text before parsing, so
            // no text node in the loaded definition contains line breaks.
            strTempXml = strTempXml.Replace("\r", "");
            strTempXml = strTempXml.Replace("\n", "");
            xmlMessageDefinition.LoadXml(strTempXml);
            xmlDocument.LoadXml(message.XmlMessage.ToString());

            // GetXPathValue turns a mapping entry in the definition into a path within the
            // message. GetHL7FieldValue then reads that path and returns "" when the path is empty
            // or nothing is found.
            externalID = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", xmlMessageDefinition), xmlDocument);
            // Leading zeros are dropped before matching. For example, "000123" becomes "123", and
            // an all-zero id such as "000" becomes "".
            externalID = externalID.TrimStart('0');

            string mrn = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AlternateId']", xmlMessageDefinition), xmlDocument);
            ProcessorMessageBase.CleanMRN(ref mrn);
            string ssn = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", xmlMessageDefinition), xmlDocument);
            string birthDate = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", xmlMessageDefinition), xmlDocument);

            string lastName = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.LastName']", xmlMessageDefinition), xmlDocument);
            string firstName = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.FirstName']", xmlMessageDefinition), xmlDocument);

            // The option is read from the definition and stored as Convert.ToString of a bool, so
            // the match targets receive "True" or "False".
            bool requirePatientExteranlIdMatch = this.GetMessageOption(xmlMessageDefinition, "RequirePatientExternalIdMatch");
            PatientMatchTargets patientMatchTargets = new PatientMatchTargets();
            {
                patientMatchTargets.KeyValuePairs["SocialSecurityNumber"] = ssn;
                patientMatchTargets.KeyValuePairs["ExternalID"] = externalID;
                patientMatchTargets.KeyValuePairs["MedicalRecordNumber"] = mrn;
                patientMatchTargets.KeyValuePairs["BirthDate"] = birthDate;
                patientMatchTargets.KeyValuePairs["LastName"] = lastName;
                patientMatchTargets.KeyValuePairs["FirstName"] = firstName;
                patientMatchTargets.KeyValuePairs["RequirePatientExternalIdMatch"] = Convert.ToString(requirePatientExteranlIdMatch);
            }
            //Check Patient Match
            retVal = FindPatient(patientMatchTargets, out patient, out validateResult, message.HL7Message);
                    // FindPatient can fail in two distinct ways. A false result means matching
                    // itself failed, and validateResult carries the reason into the log. A true
                    // result with a null patient means no patient was found.
                    if (!retVal)
                    {
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, validateResult, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                        return;
                    }

                    if (retVal && patient == null)
                    {
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, "Patient does not exist for the Patient: LastName = '" + lastName + "' and FirstName = '" + firstName + "' and PatientID = '" + externalID + "'", "ADTA03", objectContext, message.HL7MessageUid));
                        return;
                    }

                    // When this option is set, the discharge is applied to a HospitalRound record
                    // and the method returns at the end of this block. The appointment path below
                    // then never runs.
                    bool HospitalRoundPatient = this.GetMessageOption(xmlMessageDefinition, "HospitalRoundPatient");
                    if (HospitalRoundPatient)
                    {
                        string serviceSiteExtId = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'HospitalRound.ServiceSite.ExternalID']", xmlMessageDefinition), xmlDocument); //2
                        string serviceSitename = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'HospitalRound.ServiceSite.Name']", xmlMessageDefinition), xmlDocument); //2
                        string providerNPI = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'HospitalRound.Provider.NPI']", xmlMessageDefinition), xmlDocument);
                        string providerLastName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'HospitalRound.Provider.LastName']", xmlMessageDefinition), xmlDocument);
                        string providerFirstName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'HospitalRound.Provider.FirstName']", xmlMessageDefinition), xmlDocument);
                        string admitDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'HospitalRound.AdmitDate']", xmlMessageDefinition), xmlDocument);
                        string notes = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type = 'NTE']/HL7FieldMapping[@FieldName = 'HospitalRound.Notes']", xmlMessageDefinition), xmlDocument);
                        Guid HL7PartnerUid = message.HL7PartnerMessage.HL7PartnerUid;

                        // An empty admit date cannot identify the round, so the message is
                        // rejected here.
                        if (String.IsNullOrEmpty(admitDate))
                        {
                            logErrors.LogErrorMessage(new HL7InterfaceException(0, "Admit Date is empty", "ADTA03", objectContext, message.HL7MessageUid));
                            return;
                        }
                        else
                        {
                            // Only values longer than ten characters are validated and
                            // reformatted. For example, a "yyyyMMddHHmmss" value keeps its first
                            // eight characters and becomes "yyyy-MM-dd". A value of ten characters
                            // or fewer, including a bare eight-digit date, is used in the lookup
                            // exactly as sent.
                            if (admitDate.Length > 10)
                            {
                                date = admitDate.Substring(0, 8).ToString();
                                // validateDate returns a string, and only the exact text "Valid"
                                // counts as success. Any other string is treated as a rejection.
                                validateResult = logErrors.validateDate(date);

                                if (validateResult != "Valid")
                                {
                                    logErrors.LogErrorMessage(new HL7InterfaceException(0, "Provided Admit Date is not valid", "ADTA03", objectContext,message.HL7MessageUid));
                                    return;
                                }
                                else
                                {
                                    // Slices the eight-character "yyyyMMdd" into "yyyy-MM-dd", the
                                    // same form the round lookup below receives.
                                    admitDate = date.Substring(0, 4) + "-" + date.Substring(4, 2) + "-" + date.Substring(6, 2);
                                }
                            }
                        }
                        string dischargeDate = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'HospitalRound.DischargeDate']", xmlMessageDefinition), xmlDocument);
                        if (String.IsNullOrEmpty(dischargeDate))
                        {
                            logErrors.LogErrorMessage(new HL7InterfaceException(0, "Discharge Date is empty", "ADTA03", objectContext, message.HL7MessageUid));
                            return;
                        }
                        else
                        {
                            // Same rule as the admit date, and an eight-digit date is reformatted
                            // too: the time part is discarded, and other short values pass through
                            // as sent.
                            if (dischargeDate.Length > 10 || (dischargeDate.Length == 8 && Array.TrueForAll(dischargeDate.ToCharArray(), Char.IsDigit)))
                            {
                                dateTime = dischargeDate.Substring(0, 8).ToString();
                                validateResult = logErrors.validateDate(dateTime);

                                if (validateResult != "Valid")
                                {
                                    logErrors.LogErrorMessage(new HL7InterfaceException(0, "Provided Discharge Date is not valid", "ADTA03", objectContext, message.HL7MessageUid));
                                    return;
                                }
                                else
                                {
                                    dischargeDate = dateTime.Substring(0, 4) + "-" + dateTime.Substring(4, 2) + "-" + dateTime.Substring(6, 2);
                                }
                            }
                        }
                        // The service site is resolved from its external id and name within this
                        // partner. Its uid is one of the three keys used to find the round.
                        Guid serviceSiteUid = FindServiceSiteGuid(objectContext, serviceSiteExtId, serviceSitename, HL7PartnerUid);
                        // string.Format is called with no arguments, so it only collapses "{{0}}"
                        // to "{0}" and leaves the {0} to {2} placeholders for the parameter array.
                        // Only rounds whose DischargeDate is still null can match, so a round that
                        // is already discharged is not found again.
                        HospitalRound HRound = new HospitalRoundFactory(objectContext).FindUnique(string.Format("PatientUid = {{0}} AND AdmitDate = {{1}} AND ServiceSiteUid = {{2}} AND DischargeDate = null"), new object[] { patient.PersonUid, admitDate, serviceSiteUid });

                        if (HRound == null)
                        {
                            logErrors.LogErrorMessage(new HL7InterfaceException(0, "Patient not found in Hospital Round with corresponding Admit Date, Service Site and Discharge Date of null", "ADTA03", objectContext, message.HL7MessageUid));
                            return;
                        }

                        // Fetches the provider link of the round. Its ProviderUid is overwritten
                        // below with the provider found by NPI.
                        RelHospitalRoundProvider relHRProvider = new RelHospitalRoundProviderFactory(objectContext).FindFirst("HospitalRoundUid = {0}", new object[] { HRound.HospitalRoundUid });

                        // Looks up the provider by the value read from the
                        // HospitalRound.Provider.NPI mapping. The names are used only in the error
                        // text if no provider is found.
                        ViewProvider ProviderNPI = FindProvider(objectContext, message.HL7PartnerUid, providerNPI); // NPI 

                        if (ProviderNPI == null)
                        {
                            logErrors.LogErrorMessage(new HL7InterfaceException(0, "Provider does not exist for Provider: LastName= '" + providerLastName + "' and FirstName= '" + providerFirstName + "' and NPI/ExternalID/UPIN= '" + providerNPI, "ADTA03", objectContext, message.HL7MessageUid));
                            return;
                        }
                        // Convert.ToDateTime parses either the reformatted "yyyy-MM-dd" text or
                        // the short value as it was sent.
                        HRound.DischargeDate = Convert.ToDateTime(dischargeDate);
                        
                        relHRProvider.ProviderUid = ProviderNPI.PersonUid;

                        // The stored message is reloaded through this same objectContext, so its
                        // status change is included in the SaveChanges call below.
                        HL7Message consumedMessage = new HL7MessageFactory(objectContext).FindUnique(string.Format("HL7MessageUid={{0}}"), new object[] { message.HL7MessageUid });
                        consumedMessage.Status = HL7MessageStatus.Consumed;
                        consumedMessage.LastModifiedDate = DateTime.UtcNow;

                        // A single call saves the round's discharge date, the provider link and
                        // the consumed status.
                        objectContext.SaveChanges(true, 30, null);
                        // The caller's in-memory message is marked only after SaveChanges returns.
                        // If the save throws, this line is not reached.
                        message.HL7Message.Status = HL7MessageStatus.Consumed;
                        return;
                    }
                    Appointment appt = null;
                    // The appointment is identified only by its external id from PV1. A missing id
                    // or an unknown id ends processing with a logged error.
                    visitAppointmentId = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", xmlMessageDefinition), xmlDocument);

                    if (!string.IsNullOrEmpty(visitAppointmentId))
                    {
                        appt = new AppointmentFactory(objectContext).FindFirst("ExternalID= {0}", new object[] { visitAppointmentId });
                        if (appt == null)
                        {
                            // Logs with error code 14 and the id itself as the text.
                            logErrors.LogErrorMessage(new HL7InterfaceException(14, visitAppointmentId, "ADTA03", objectContext, message.HL7MessageUid));
                            return;
                        }
                    }
                    else
                    {
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, "AppointmentID not found in the message", "ADTA03", objectContext, message.HL7MessageUid));
                        return;
                    }

                    // Continues only when the appointment belongs to the patient matched above.
                    // Otherwise the else branch logs the mismatch.
                    if (appt.Patient == patient)
                    {
                        // Unlike most PV1 fields in this method, this one is resolved through
                        // GetXPathValue rather than GetHL7SecondAttributeValue.
                        dischargeDateTime = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.DischargeDate']", xmlMessageDefinition), xmlDocument);

                        string deathIndicator = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Patient.DeathIndicator']", xmlMessageDefinition), xmlDocument);
                        string deathDate = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Patient.DeathDate']", xmlMessageDefinition), xmlDocument);

                        // CORE-42093:Start
                        string providerExternalID = string.Empty;
                        // An active CreateApptWithDefaultProvider parameter overrides the PD1
                        // field. Only the first comma-separated entry of its StringValue is used,
                        // so "A1,B2" gives "A1".
                        ListProductParameter productParameter = new ListProductParameterFactory(objectContext).FindFirst("ParameterName = {0} AND BoolValue=1", new object[] { "CreateApptWithDefaultProvider" });
                        if (productParameter != null)
                        {
                            providerExternalID = productParameter.StringValue.Split(',')[0].ToString();
                        }
                        else
                        {
                            providerExternalID = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PD1']/HL7FieldMapping[@FieldName = 'Patient.Provider.ExternalID']", xmlMessageDefinition), xmlDocument);
                        }
                        // CORE-42093:End

                        if (deathIndicator.Equals("y", StringComparison.OrdinalIgnoreCase))
                        {
                            // The death date is set only for an indicator of "y" or "Y", and only
                            // if the value is still non-empty after CleanBirthDate.
                            ProcessorMessageBase.CleanBirthDate(ref deathDate);
                            if (!String.IsNullOrEmpty(deathDate))
                                patient.Person.Deathdate = Convert.ToDateTime(deathDate);
                        }

                        if (!string.IsNullOrEmpty(dischargeDateTime))
                        {
                            // Values of ten characters or fewer are not parsed. In that case the
                            // appointment's DischargeDateTime stays unchanged and the raw text
                            // goes into the notification.
                            if (dischargeDateTime.Length > 10)
                            {
                                date = dischargeDateTime.Substring(0, 8).ToString();
                                validateResult = logErrors.validateDate(date);

                                if (validateResult != "Valid")
                                {
                                    logErrors.LogErrorMessage(new HL7InterfaceException(20, validateResult + " Appointment DischargeDateTime : " + dischargeDateTime, "ADTA03", objectContext, message.HL7MessageUid));
                                    return;
                                }
                                else
                                {
                                    date = date.Substring(0, 4) + "-" + date.Substring(4, 2) + "-" + date.Substring(6, 2);
                                }

                                // Characters 8 to 11 become hours and minutes, and everything from
                                // position 12 onward becomes the seconds. For example,
                                // "yyyyMMddHHmmss" yields "HH:mm:ss".
                                time = dischargeDateTime.Substring(8, 2) + ":" + dischargeDateTime.Substring(10, 2) + ":" + dischargeDateTime.Substring(12);

                                //assigning 0 to seconds if it is not available in the message
                                if (dischargeDateTime.Substring(12) == "")
                                {
                                    // A twelve-character "yyyyMMddHHmm" value has nothing after
                                    // position 12. Appending "00" gives "HH:mm:00", so
                                    // Convert.ToDateTime still receives full seconds.
                                    time += "00";
                                }
                                // dischargeDateTime is reused here. From this point it holds
                                // "yyyy-MM-dd HH:mm:ss", and that form also appears in the
                                // notification text.
                                dischargeDateTime = date + " " + time;
                                appt.DischargeDateTime = FixUTCConversion(objectContext, Convert.ToDateTime(dischargeDateTime));
                            }
                        }

                        // Sets the appointment status to the status list entry found by the name
                        // 'Discharged'.
                        appt.AppointmentStatus = new ListAppointmentStatusFactory(objectContext).FindFirst("Name like'Discharged'", new object[] { }) != null ?
                        new ListAppointmentStatusFactory(objectContext).FindFirst("Name like'Discharged'", new object[] { }) :
                        new ListAppointmentStatusFactory(objectContext).FindFirst("Name like'Discharged'", new object[] { });

                        ViewProvider provider = FindProvider(objectContext, message.HL7PartnerUid, providerExternalID); //attending for display on the message

                        string admittingProviderLastName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type='PV1']/HL7FieldMapping[@FieldName='Appointment.AdmittingProvider.Person.LastName']", xmlMessageDefinition), xmlDocument);
                        string admittingProviderFirstName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type='PV1']/HL7FieldMapping[@FieldName='Appointment.AdmittingProvider.Person.FirstName']", xmlMessageDefinition), xmlDocument);
                        string admittingProvider = String.Empty;
                        // A provider name is shown as "Last, First" only when both parts are
                        // present. Otherwise the notification line is left blank.
                        if ((!string.IsNullOrEmpty(admittingProviderFirstName)) && (!string.IsNullOrEmpty(admittingProviderLastName)))
                        {
                            admittingProvider = String.Format("{0}, {1}", admittingProviderLastName, admittingProviderFirstName);
                        }

                        string attendingProviderLastName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type='PV1']/HL7FieldMapping[@FieldName='Appointment.AttendingProvider.Person.LastName']", xmlMessageDefinition), xmlDocument);
                        string attendingProviderFirstName = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type='PV1']/HL7FieldMapping[@FieldName='Appointment.AttendingProvider.Person.FirstName']", xmlMessageDefinition), xmlDocument);
                        string attendingProvider = String.Empty;
                        if ((!string.IsNullOrEmpty(attendingProviderFirstName)) && (!string.IsNullOrEmpty(attendingProviderLastName)))
                        {
                            attendingProvider = String.Format("{0}, {1}", attendingProviderLastName, attendingProviderFirstName);
                        }

                        string serviceSite = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type='PV1']/HL7FieldMapping[@FieldName='Appointment.ServiceSite.Name']", xmlMessageDefinition), xmlDocument);
                        string admitReason = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type='PV2']/HL7FieldMapping[@FieldName='Appointment.AdmitReason.Name']", xmlMessageDefinition), xmlDocument);
                        // Builds the notification body from the matched patient's stored name and
                        // external id, not the names in the message. Slot {4} receives
                        // dischargeDateTime in whichever form the steps above left it.
                        string mail = string.Format("Patient Discharge Notification: LastName = {0} and FirstName = {1} and PatientID = {2}" + Environment.NewLine +
                                                                            "Facility Name = {3}" + Environment.NewLine +
                                                                            "Admit (or Discharge) Date and Time = {4}" + Environment.NewLine +
                                                                            "Admitting Provider = {5}" + Environment.NewLine +
                                                                            "Attending Provider = {6}" + Environment.NewLine +
                                                                            "Admit Reason (Chief Complaint) = {7}",
                                                                            patient.Person.LastName, patient.Person.FirstName,
                                                                            patient.ExternalID,
                                                                            serviceSite,
                                                                            dischargeDateTime,
                                                                            admittingProvider,
                                                                            attendingProvider,
                                                                            admitReason);

                        // The patient class value read from PV1 is passed to NotificationMessage
                        // as the run type.
                        string runType = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type='PV1']/HL7FieldMapping[@FieldName='Patient.PatientClass.ExternalID']", xmlMessageDefinition), xmlDocument);
                        string providerIdentifier = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type='PD1']/HL7FieldMapping[@FieldName='Patient.Provider.ExternalID']", xmlMessageDefinition), xmlDocument);
                        // The provider identifier comes from PD1 first. Only when that is empty
                        // does it fall back to the PV1 appointment provider.
                        if (String.IsNullOrEmpty(providerIdentifier))
                            providerIdentifier = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type='PV1']/HL7FieldMapping[@FieldName='Appointment.Provider.Person.ExternalID']", xmlMessageDefinition), xmlDocument);

                        // This four-argument FindProvider call also receives the HL7Message. Its
                        // result decides which provider record is passed with the notification.
                        ViewProvider attendingProviderRecord = FindProvider(objectContext, message.HL7PartnerUid, providerIdentifier, message.HL7Message);

                        NotificationMessage(objectContext, patient, attendingProviderRecord, mail, runType);

                        // Same closing sequence as the hospital-round path. The stored message is
                        // reloaded in this context, marked Consumed and timestamped in UTC, then
                        // saved, and the caller's copy is updated afterwards.
                        HL7Message processedMessage = new HL7MessageFactory(objectContext).FindUnique(string.Format("HL7MessageUid={{0}}"), new object[] { message.HL7MessageUid });
                        processedMessage.Status = HL7MessageStatus.Consumed;
                        processedMessage.LastModifiedDate = DateTime.UtcNow;

                        objectContext.SaveChanges(true, 30, null);
                        message.HL7Message.Status = HL7MessageStatus.Consumed;
                        return;
                    }
                    else
                    {
                        // Reached when the appointment exists but belongs to a different patient.
                        // Nothing is saved.
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, "Appointment does not exist for the Patient with Visit/Appointment ID: " + visitAppointmentId, "ADTA03", objectContext, message.HL7MessageUid));
                        return;
                    }
        }
        #region Private Methods
        /// <summary>
        /// Reads the text at sXPath from the message and returns "" for an empty path or a missing
        /// node. If the path ends in ".1" and finds nothing, the suffix is stripped and the parent
        /// is tried. When the parent's first child is text or CDATA, its whole text is returned.
        /// For example, "PID.5.1" falls back to "PID.5" when PID.5 holds plain text with no child
        /// elements.
        /// </summary>
        private string GetHL7FieldValue(string sXPath, System.Xml.XmlDocument xDocument)
        {
            if (sXPath != "")
            {
                System.Xml.XmlElement oElement = (System.Xml.XmlElement)xDocument.SelectSingleNode(sXPath);
                string sValue = "";
                if (oElement != null)
                    sValue = oElement.InnerText;
                else
                {
                    // LastIndexOf finds the last dot anywhere in the XPath. The fallback applies
                    // only when the text after that dot is exactly "1".
                    int i = sXPath.LastIndexOf(".");
                    if (i > -1)
                    {
                        string s = sXPath.Substring(i + 1);
                        if (s == "1")
                        {
                            sXPath = sXPath.Substring(0, i);
                            XmlNode oNode = xDocument.SelectSingleNode(sXPath);
                            if (oNode != null && oNode.HasChildNodes)
                            {
                                // The recursive call re-selects the same parent path, which is now
                                // known to exist, so the element branch returns its InnerText.
                                if (oNode.FirstChild.NodeType == System.Xml.XmlNodeType.Text ||
                                    oNode.FirstChild.NodeType == System.Xml.XmlNodeType.CDATA)
                                    sValue = GetHL7FieldValue(sXPath, xDocument);
                            }
                        }
                    }
                }
                return sValue;
            }
            return "";
        }
        #endregion
    }
}
