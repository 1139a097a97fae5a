/*
 * Handles inbound HL7 ADT A04 registration messages by building a new Patient from the message's
 * PID and PV1 data, and screens outbound A04 generation for one partner. ConsumeMessage loads the
 * partner's field-mapping XML and the message XML, then reads each value in two steps: it finds
 * the field's mapping in the definition, then reads that location in the message. It matches the
 * patient with FindPatient. A patient who is already known goes to ADT08_Elligence, so the message
 * is applied as an update. For an unknown patient it creates objects in the shared ObjectContext
 * and resolves coded values against list tables through a cascade of LIKE lookups. It then fills
 * in phones, address, contact, employer, provider, service site, the GT1, NK1 and ZPD segments,
 * and insurance. Rejections here log an HL7InterfaceException and return before SaveChanges, the
 * single save at the end, which runs only after the message is marked successful.
 */
using System;
using System.Linq;
using System.Xml;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using Neo.ApplicationFramework.Interfaces;
using Neo.Database;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.HL7FieldData;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments;
using System.Diagnostics;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Processor for A04 messages. The inbound work lives in ConsumeMessage. Outbound generation
    /// defers to ADTBase.GenerateMessage after a single partner check.
    /// </summary>
    public class ADT04_Elligence:ADTBase , IInterfaceProcessor
    {
        /// <summary>
        /// ConsumeMessage reads this as a switch. When it is true, a provider or service site that
        /// cannot be found is replaced by a row picked through ChooseRandomId instead of being
        /// rejected. As a bool field it defaults to false.
        /// </summary>
        bool DevelopersOnlyDebug;

        /// <summary>
        /// Reloaded from the IgnoreProviderNotFoundError message option on each ConsumeMessage run,
        /// so it always reflects the definition of the message being processed. When true, an
        /// unmatched provider ID leaves ProviderUid unset instead of rejecting the message.
        /// </summary>
        protected bool IgnoreProviderNotFoundError;

        #region ctors.

        /// <summary>
        /// Fixes the message type to ADT and creates the LogError instance that ConsumeMessage uses
        /// for every rejection it logs itself.
        /// </summary>
        public ADT04_Elligence()
        {

            _myMessageType = HL7MessageType.ADT;

            logErrors = new LogError();
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns true unconditionally; no state or input affects it.
        /// </summary>
        public bool HandleErrors
        {
            get { return true; }
        }
        #endregion

        #region methods

        /// <summary>
        /// Generates the ADT message.
        /// </summary>
        public override string GenerateMessage(ObjectContext parentObjectContext, MessageXmlDefinition messageXmlDefinition,
            Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
        {
            // Console trace only; it has no effect on the result.
            Console.WriteLine("$$$$$$$$$$$$------------- ADTA04 GenerateMessage $$$$$$$$$");
            // Loads the action type by its Guid so that the partner owning it can be checked
            // before any message is built.
            HL7ActionTypeObjectFactory actionTypeFactory = new HL7ActionTypeObjectFactory(parentObjectContext);
            HL7ActionTypeObject hlActionType = actionTypeFactory.FindObject(hL7ActionTypeObjectUid);

            // Walks from the action type to its partner message and then to the partner, and
            // compares the partner's ExternalId with one fixed literal. A match returns null and
            // skips generation entirely. Every other partner falls through to the base
            // implementation.
            if (((HL7PartnerBase)((HL7PartnerMessageBase)((HL7ActionTypeObjectBase)hlActionType).HL7PartnerMessage).HL7Partner).ExternalId == "OLYMPUS") {
                Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
                return null;
            }
           
            Patient patient = new PatientFactory(parentObjectContext).FindFirst("PersonUid = {0}", objectUid);
            Person person = new PersonFactory(parentObjectContext).FindFirst("PersonUid = {0}", objectUid);

            // ADTBase does all of the message construction, using the arguments exactly as they
            // were received.
            return base.GenerateMessage(parentObjectContext, messageXmlDefinition, objectUid, objectType, actionType, messageContextXML, hL7ActionTypeObjectUid);
        }
        /// <summary>
        /// Inserts Internal Partner ID into HL7IdMap table.
        /// </summary>
        /// <param name="objectContext">Object Context</param>
        /// <param name="message">MessagesToConsume object</param>
        /// <param name="InternalID">String containing internal patient ID from HL7 message (if available)</param>
        /// <param name="patient">Patient object</param>
        private void InsertInternalID(ObjectContext objectContext, MessagesToConsume message, String InternalID, Patient patient)
        {
            // Takes the first map whose InternalUid is this patient's PersonUid, without filtering
            // by partner or MapType. An existing map of any kind for this person is therefore the
            // one that gets updated.
            HL7IdMapFactory idMapFactory = new HL7IdMapFactory(objectContext);
            HL7IdMap idMap = idMapFactory.FindFirst("InternalUid = {0}", patient.PersonUid);

            // If no ID map currently exists, try to create one using external patient ID in message.
            if (idMap == null)
            {
                // A new map ties the internal ID from the message to this patient and to the
                // sending partner, with MapType PatientInternalID. It exists only in the context
                // until ConsumeMessage reaches its final SaveChanges.
                idMap = new HL7IdMapFactory(objectContext).CreateObject();
                idMap.ExternalId = InternalID;
                idMap.InternalUid = patient.PersonUid;
                idMap.HL7PartnerUid = message.HL7PartnerUid;
                idMap.MapType = "PatientInternalID";
            }

            // If found, update with latest info.
            else
            {
                // Only ExternalId changes on an existing map; its partner, InternalUid and MapType
                // keep their stored values.
                idMap.ExternalId = InternalID;
            }
        }
        /// <summary>
        /// Processes XML document message.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
        {
            // If the partner message is not configured to Receive, the message is logged as an
            // error under its type and event and dropped before any parsing or lookup.
            if (!((HL7PartnerMessageBase)((MessagesToConsumeBase)message).HL7PartnerMessage).Receive)
            {
                logErrors.LogErrorMessage(
                    new HL7InterfaceException(0, "HL7 Message Partner for this message is not set to Receive.",
                        message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                return;
            }
           
            // Stores the context in the inherited field before any of the helper calls below run.
            _objContext = objectContext;
            
            PersonFactory personFactory = new PersonFactory(objectContext);
            XmlDocument xMessageXmlDefinition = new XmlDocument();
            XmlDocument xMessage = new XmlDocument();
            Guid hL7MessageUid = Guid.Empty;
            hL7MessageUid = message.HL7MessageUid;
            string strPatientExternalID, strPatientInternalID, strPatientAlternateMRN, strPatientSocialSecurityNumber, strPatientBirthdate, strPatientLastName, strPatientFirstName;

            Patient patient;
            bool requireExternalIdMatch;
            PatientMatchTargets matchTargets;
            string strMessage;
            bool success;

            string strPatientPrefix;
            string strPatientMiddleName;
            string strPatientSuffix;
            string strPatientEmail1;
            string strPatientAkaLastName;
            string strPatientAkaFirstName;
            string strPatientDriverLicenseNumber;
            string strPatientGender;
            string strPatientLanguage;
            string strPatientMaritalStatus;
            string strPatientEthnicity;
            string strPatientPatientClass;
            string strPatientRace;

            string strPatientStreet1, strPatientStreet2, strPatientCity, strPatientState, strPatientZip, strPatientCountry;
            string strPatientPhone, strHomePhoneArea, strHomePhoneNumber, strHomePhoneExt;
            string strPatientPhone2, strHomePhoneArea2, strHomePhoneNumber2, strHomePhoneExt2;
            string strPatientPhone3, strHomePhoneArea3, strHomePhoneNumber3, strHomePhoneExt3;
            string strPatientDeathDate;

            PersonContactFactory personContactFactory;
            string strContactPersonName, strContactPersonLastName, strContactPersonFirstName, strContactPersonPhone;

            EmployerFactory employerFactory;
            CorporationFactory corporationFactory;
            PersonEmployerFactory personEmployerFactory;
            string strEmployerName, strEmployerPhone;

            string strProviderExternalID;
            string strServiceSiteExternalID;

            // Both XML sources are required. If either one is null, the message Guid is written to
            // the interface engine log, an HL7InterfaceException is recorded, and processing stops
            // before any XmlDocument is loaded.
            if (message.XmlMessage == null || messageXmlDefinition.FieldMappingTable == null)
            {
                string ErrorMessage = "XMLMessage contains no data. " + message.HL7MessageUid.ToString();
                LogError.LogToInterfaceEngineLog_Error(ErrorMessage);
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "XMLMessage contains no data", message.MessageType + message.MessageEvent, objectContext, hL7MessageUid));              
                return;
            }

            xMessageXmlDefinition.LoadXml(messageXmlDefinition.FieldMappingTable.ToString());
            // Carriage returns and line feeds are removed from the message text before parsing, so
            // no value read from it carries a line break.
            xMessage.LoadXml(message.XmlMessage.ToString().Replace("\r", "").Replace("\n", "")); ;

          
            // GetHL7AttributeValue finds the mapping entry for a FieldName within a segment of the
            // definition, and GetHL7FieldValue reads the message at the location that entry names.
            // Every field below is read with this same pair of calls.
            strPatientExternalID = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", xMessageXmlDefinition), xMessage);
            strPatientInternalID = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.InternalID']", xMessageXmlDefinition), xMessage);
            // Leading zeros are stripped before matching and storing: "000123" becomes "123". An
            // all-zero ID becomes empty, which later causes a new ID to be generated.
            strPatientExternalID = strPatientExternalID.TrimStart(new char[] { '0' });
          
            strPatientAlternateMRN = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AlternateId']", xMessageXmlDefinition), xMessage);
            // CleanMRN normalizes the alternate MRN in place. The cleaned value is used both for
            // matching and, when non-empty, as the medical record number.
            ProcessorMessageBase.CleanMRN(ref strPatientAlternateMRN);
          
            strPatientSocialSecurityNumber = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", xMessageXmlDefinition), xMessage);
            strPatientBirthdate = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", xMessageXmlDefinition), xMessage);
            strPatientLastName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.LastName']", xMessageXmlDefinition), xMessage);
            strPatientFirstName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.FirstName']", xMessageXmlDefinition), xMessage);

            patient = null;
            // The RequirePatientExternalIdMatch option is passed into the match targets as the
            // string form of the bool, "True" or "False", alongside the identifiers and
            // demographics read above.
            requireExternalIdMatch = GetMessageOption(xMessageXmlDefinition, "RequirePatientExternalIdMatch");
            matchTargets = new PatientMatchTargets();
            matchTargets.KeyValuePairs["SocialSecurityNumber"] = strPatientSocialSecurityNumber;
            matchTargets.KeyValuePairs["ExternalID"] = strPatientExternalID;
            matchTargets.KeyValuePairs["MedicalRecordNumber"] = strPatientAlternateMRN;
            matchTargets.KeyValuePairs["BirthDate"] = strPatientBirthdate;
            matchTargets.KeyValuePairs["LastName"] = strPatientLastName;
            matchTargets.KeyValuePairs["FirstName"] = strPatientFirstName;
            matchTargets.KeyValuePairs["RequirePatientExternalIdMatch"] = Convert.ToString(requireExternalIdMatch);
            // When FindPatient returns false, strMessage holds the reason; that text is logged and
            // the message dropped. On a true result, a non-null patient is taken as a match and a
            // null patient as no match.
            success = this.FindPatient(matchTargets, out patient, out strMessage, message.HL7Message);
            if (!success)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, strMessage, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                return;
            }

            // A matched patient is not registered again. The same message and definition go to
            // ADT08_Elligence.ConsumeMessage, so an A04 for a known patient is applied as an
            // update, and this method does nothing further.
            if (patient != null)
            {
                ADT08_Elligence adtA08Processor = new ADT08_Elligence();
                adtA08Processor.ConsumeMessage(objectContext, messageXmlDefinition, message);
                return;
            }

            // Only a non-empty external ID is checked for duplicates. At this point patient is
            // always null, because a found patient has already returned above.
            if (!string.IsNullOrEmpty(strPatientExternalID))
            {
                // A true result from CheckForDuplicateExternalId is treated as a conflict. The
                // incoming external ID, names, SSN and the returned text are logged together, and
                // no patient is created.
                success = CheckForDuplicateExternalId(objectContext, strPatientExternalID, patient, out strMessage);
                if (success)
                {
                    strMessage = string.Format(
                        "Patient from HL7 Message:  External ID: {0}, Last Name: {1}, First Name: {2}, SSN: {3}; {4}",
                        strPatientExternalID,
                        strPatientLastName,
                        strPatientFirstName,
                        strPatientSocialSecurityNumber,
                        strMessage);
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, strMessage, message.MessageEvent, objectContext, message.HL7MessageUid));
                    return;
                }
            }

            // From here on a new Patient exists in the context. Every later return leaves this
            // method's SaveChanges uncalled.
            patient = new PatientFactory(objectContext).CreateObject();

            // The internal ID map is written only when the message carries an internal ID.
            if (!string.IsNullOrEmpty(strPatientInternalID))
            {
                InsertInternalID(objectContext, message, strPatientInternalID, patient);
            }

            // With no usable external ID, the GetUniqueID stored procedure is run for
            // Patient.ExternalId, and its scalar result, converted to a string, becomes the ID. If
            // it raises a SqlException, myString stays null and the check below leaves ExternalID
            // unassigned.
            if (strPatientExternalID == null || strPatientExternalID == "")
            {
                object scalarReturnValue= null;
                string myString = null;
                DbObjectContextCommand GetUniqueID = new DbObjectContextCommand("EXECUTE GetUniqueID @TableName, @Constraint");
                try
                {
                    GetUniqueID.AddParameter("@TableName", "Patient");
                    GetUniqueID.AddParameter("@Constraint", "ExternalId");
                    scalarReturnValue = objectContext.ExecuteScalar(GetUniqueID);
                    myString = scalarReturnValue.ToString();
                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    string erro = ex.Message;
                }
                strPatientExternalID = myString;
            }

            // ExternalID is assigned only when an ID came from the message or from GetUniqueID.
            if (strPatientExternalID != null && strPatientExternalID != "")
            {
                patient.ExternalID = strPatientExternalID;
            }

            // The medical record number falls back to the external ID when the message has no
            // alternate MRN. For example, external ID "123" with an empty MRN gives
            // MedicalRecordNumber "123".
            if (strPatientAlternateMRN == "" || strPatientAlternateMRN == null)
            {
                patient.MedicalRecordNumber = strPatientExternalID;
            }
            else
            {
                patient.MedicalRecordNumber = strPatientAlternateMRN;
            }

             // Patient class is read from the PV1 segment. An empty value defaults to "O" before
             // the lookup.
             strPatientPatientClass = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Patient.PatientClass.ANSICode']", xMessageXmlDefinition), xMessage);
            if (strPatientPatientClass == "")
            {
                strPatientPatientClass = "O";
            }
            if (strPatientPatientClass != "")
            {
                ListPatientClassFactory patientClassFactory = new ListPatientClassFactory(objectContext);
                // Each step runs only if the previous ones failed, and each looks only at active
                // rows. The order is: ExternalID equal to the value, ExternalID ending in
                // ",value", starting with "value,", containing ",value,", then ANSICode, then
                // Name. Example: value "I" against a row whose ExternalID is "E,I" misses the
                // first pattern and matches "%,I". Gender, marital status, ethnicity and race
                // repeat this cascade, and language uses a shorter form of it.
                ListPatientClass patientClass = patientClassFactory.FindFirst("ExternalID like {0} and Inactive=0", strPatientPatientClass);
                if (patientClass == null) patientClass = patientClassFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + strPatientPatientClass);
                if (patientClass == null) patientClass = patientClassFactory.FindFirst("ExternalID like {0} and Inactive=0", strPatientPatientClass + ",%");
                if (patientClass == null) patientClass = patientClassFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + strPatientPatientClass + ",%");
                if (patientClass == null) patientClass = patientClassFactory.FindFirst("ANSICode like {0} and Inactive=0", strPatientPatientClass);
                if (patientClass == null) patientClass = patientClassFactory.FindFirst("Name like {0} and Inactive=0", strPatientPatientClass);
                patient.PatientClass = patientClass;

                // A class that cannot be resolved rejects the message with code 26 and the raw
                // value.
                if (patient.PatientClass == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(26, strPatientPatientClass,
                   message.MessageType + message.MessageEvent, objectContext, hL7MessageUid));

                    return;
                }
            }

            //process person properties

            strPatientPhone = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", xMessageXmlDefinition), xMessage);
            // Summary of the identifying fields, used only in the texts of the missing-name errors
            // below.
            string debugMessage = "Birth Date = " + strPatientBirthdate + ", Phone Number = " + strPatientPhone +
                ", First Name = " + strPatientFirstName + " and Last Name = " + strPatientLastName;

            // First and last names are both required, and an empty one logs an error and stops
            // processing. The first name is set before the last name is checked, but a rejection
            // returns without saving.
            if (strPatientFirstName == "")
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "Patient First Name - Not found for patient " + debugMessage, message.MessageType + message.MessageEvent,
                  objectContext, hL7MessageUid));

                return;
            }
            patient.Person.FirstName = strPatientFirstName;
            if (strPatientLastName == "")
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "Patient Last Name - Not found for patient " + debugMessage, message.MessageType + message.MessageEvent,
                  objectContext, hL7MessageUid));

                return;
            }
            patient.Person.LastName = strPatientLastName;

            // Optional name and contact fields are copied only when non-empty, so an absent field
            // never writes an empty string onto the new person.
            strPatientPrefix = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Prefix']", xMessageXmlDefinition), xMessage);
            if (strPatientPrefix != "")
                patient.Person.Prefix = strPatientPrefix;

            strPatientMiddleName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MiddleName']", xMessageXmlDefinition), xMessage);
            if (strPatientMiddleName != "")
                patient.Person.MiddleName = strPatientMiddleName;

            strPatientSuffix = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Suffix']", xMessageXmlDefinition), xMessage);
            if (strPatientSuffix != "")
                patient.Person.Suffix = strPatientSuffix;

            strPatientEmail1 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Email1']", xMessageXmlDefinition), xMessage);
            if (strPatientEmail1 != "")
                patient.Person.Email1 = strPatientEmail1;

            strPatientAkaFirstName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaFirstName']", xMessageXmlDefinition), xMessage);
            if (strPatientAkaFirstName != "")
                patient.Person.AkaFirstName = strPatientAkaFirstName;

            strPatientAkaLastName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaLastName']", xMessageXmlDefinition), xMessage);
            if (strPatientAkaLastName != "")
                patient.Person.AkaLastName = strPatientAkaLastName;

            // SSN is read again here and passed through CleanSSN, while matching earlier used the
            // raw value. An empty result, or nine zeros, leaves SocialSecurityNumber unset.
            strPatientSocialSecurityNumber = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", xMessageXmlDefinition), xMessage);
            ProcessorMessageBase.CleanSSN(ref strPatientSocialSecurityNumber);
            if (strPatientSocialSecurityNumber != "" && strPatientSocialSecurityNumber != "000000000")
                patient.Person.SocialSecurityNumber = strPatientSocialSecurityNumber;

            strPatientDriverLicenseNumber = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.DriverLicenseNumber']", xMessageXmlDefinition), xMessage);
            if (strPatientDriverLicenseNumber != "")
                patient.Person.DriverLicenseNumber = strPatientDriverLicenseNumber;

            // Gender goes through the full lookup cascade. An unmatched value rejects the message
            // with code 3 and the raw gender text.
            strPatientGender = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Gender.ANSICode']", xMessageXmlDefinition), xMessage);
            if (strPatientGender != "")
            {
                ListGenderFactory genderFactory = new ListGenderFactory(objectContext);
                ListGender gender = genderFactory.FindFirst("ExternalID like {0} and Inactive=0", strPatientGender);
                if (gender == null) gender = genderFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + strPatientGender);
                if (gender == null) gender = genderFactory.FindFirst("ExternalID like {0} and Inactive=0", strPatientGender + ",%");
                if (gender == null) gender = genderFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + strPatientGender + ",%");
                if (gender == null) gender = genderFactory.FindFirst("ANSICode like {0} and Inactive=0", strPatientGender);
                if (gender == null) gender = genderFactory.FindFirst("Name like {0} and Inactive=0", strPatientGender);
                patient.Person.Gender = gender;
                if (patient.Person.Gender == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(3, strPatientGender, message.MessageType + message.MessageEvent,
                        objectContext, hL7MessageUid));

                    return;
                }
            }

            // Language is read from the ExternalID mapping first and, only if that is empty, from
            // the Name mapping.
            strPatientLanguage = "";
            strPatientLanguage = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.ExternalID']", xMessageXmlDefinition), xMessage);
            if (strPatientLanguage == "")
                strPatientLanguage = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.Name']", xMessageXmlDefinition), xMessage);
            if (strPatientLanguage != "")
            {
                ListLanguageFactory languageFactory = new ListLanguageFactory(objectContext);
                ListLanguage language = languageFactory.FindFirst("ExternalID like {0} and Inactive=0", strPatientLanguage);
                if (language == null) language = languageFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + strPatientLanguage);
                if (language == null) language = languageFactory.FindFirst("ExternalID like {0} and Inactive=0", strPatientLanguage + ",%");
                if (language == null) language = languageFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + strPatientLanguage + ",%");
                // The last language fallback matches Name without the Inactive=0 filter the other
                // steps use, and there is no ANSICode step. An unmatched language rejects with
                // code 4.
                if (language == null) language = languageFactory.FindFirst("Name Like {0}", strPatientLanguage);
                patient.Person.Language = language;
                if (patient.Person.Language == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(4, strPatientLanguage,
                      message.MessageType + message.MessageEvent, objectContext, hL7MessageUid));

                    return;
                }
            }

            // Double quotes are stripped from marital status, so a field holding only "" becomes
            // empty and the lookup is skipped. A value that is still present but unmatched rejects
            // with code 5.
            strPatientMaritalStatus = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MaritalStatus.ExternalID']", xMessageXmlDefinition), xMessage).Replace("\"", "");
            if (strPatientMaritalStatus != "")
            {
                ListMaritalStatusFactory maritalStatusFactory = new ListMaritalStatusFactory(objectContext);
                ListMaritalStatus maritalStatus = maritalStatusFactory.FindFirst("ExternalID like {0} and Inactive=0", strPatientMaritalStatus);
                if (maritalStatus == null) maritalStatus = maritalStatusFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + strPatientMaritalStatus);
                if (maritalStatus == null) maritalStatus = maritalStatusFactory.FindFirst("ExternalID like {0} and Inactive=0", strPatientMaritalStatus + ",%");
                if (maritalStatus == null) maritalStatus = maritalStatusFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + strPatientMaritalStatus + ",%");
                if (maritalStatus == null) maritalStatus = maritalStatusFactory.FindFirst("ANSICode like {0} and Inactive=0", strPatientMaritalStatus);
                if (maritalStatus == null) maritalStatus = maritalStatusFactory.FindFirst("Name like {0} and Inactive=0", strPatientMaritalStatus);
                patient.Person.MaritalStatus = maritalStatus;
                if (patient.Person.MaritalStatus == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(5, strPatientMaritalStatus,
                      message.MessageType + message.MessageEvent, objectContext, hL7MessageUid));

                    return;
                }
            }

            // Ethnicity is stored through SetRelPersonEthnicity rather than a person property. An
            // unmatched value rejects with code 6 before that call is reached.
            strPatientEthnicity = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Ethnicity.ANSICode']", xMessageXmlDefinition), xMessage);
            if (strPatientEthnicity != "")
            {
                ListEthnicityFactory ethnicityFactory = new ListEthnicityFactory(objectContext);
                ListEthnicity ethnicity = ethnicityFactory.FindFirst("ExternalID like {0} and Inactive=0", strPatientEthnicity);
                if (ethnicity == null) ethnicity = ethnicityFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + strPatientEthnicity);
                if (ethnicity == null) ethnicity = ethnicityFactory.FindFirst("ExternalID like {0} and Inactive=0", strPatientEthnicity + ",%");
                if (ethnicity == null) ethnicity = ethnicityFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + strPatientEthnicity + ",%");
                if (ethnicity == null) ethnicity = ethnicityFactory.FindFirst("ANSICode like {0} and Inactive=0", strPatientEthnicity);
                if (ethnicity == null) ethnicity = ethnicityFactory.FindFirst("Name like {0} and Inactive=0", strPatientEthnicity);
                if (ethnicity == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(6, strPatientEthnicity,
                      message.MessageType + message.MessageEvent, objectContext, hL7MessageUid));

                    return;
                }
                SetRelPersonEthnicity(objectContext, patient, ethnicity);
            }

            // Race has quotes stripped the same way as marital status and is stored through
            // SetRelPersonRace. An unmatched value rejects with code 7.
            strPatientRace = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Race.ExternalID']", xMessageXmlDefinition), xMessage).Replace("\"", "");
            if (strPatientRace != "")
            {
                ListRaceFactory raceFactory = new ListRaceFactory(objectContext);
                ListRace listRace = raceFactory.FindFirst("ExternalID like {0} and Inactive=0", strPatientRace);
                if (listRace == null) listRace = raceFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + strPatientRace);
                if (listRace == null) listRace = raceFactory.FindFirst("ExternalID like {0} and Inactive=0", strPatientRace + ",%");
                if (listRace == null) listRace = raceFactory.FindFirst("ExternalID like {0} and Inactive=0", "%," + strPatientRace + ",%");
                if (listRace == null) listRace = raceFactory.FindFirst("ANSICode like {0} and Inactive=0", strPatientRace);
                if (listRace == null) listRace = raceFactory.FindFirst("Name like {0} and Inactive=0", strPatientRace);
                if (listRace == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(7, strPatientRace,
                      message.MessageType + message.MessageEvent, objectContext, hL7MessageUid));
                    return;
                }

                SetRelPersonRace(objectContext, patient, listRace);
            }

            //process  address record        

            strPatientStreet1 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address1']", xMessageXmlDefinition), xMessage);
            strPatientStreet2 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address2']", xMessageXmlDefinition), xMessage);
            strPatientCity = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.City']", xMessageXmlDefinition), xMessage);
            strPatientState = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.State']", xMessageXmlDefinition), xMessage);
            // State is cut to its first three characters, so "Texas" becomes "Tex"; values of
            // three characters or fewer pass through unchanged.
            if (strPatientState.Length > 3) { strPatientState = strPatientState.Substring(0, 3); }
            strPatientZip = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Zip']", xMessageXmlDefinition), xMessage);
            strPatientCountry = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Country']", xMessageXmlDefinition), xMessage);

            strHomePhoneArea = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberArea']", xMessageXmlDefinition), xMessage);
            strHomePhoneNumber = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumber']", xMessageXmlDefinition), xMessage);
            strHomePhoneExt = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberExt']", xMessageXmlDefinition), xMessage);
            // When no full Phone1 number is mapped, it is built from area, number and extension.
            // For example, "555" + "1234567" + "" gives "5551234567".
            if (string.IsNullOrEmpty(strPatientPhone))
            {
                strPatientPhone = strHomePhoneArea + strHomePhoneNumber + strHomePhoneExt;
            }

            if (!string.IsNullOrEmpty(strPatientPhone))
            {
                string elementType;
                // The mapping entry for Phone1 can be a phone-type marker instead of a field
                // location, so its raw attribute value is examined before any type field is read.
                elementType = GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", xMessageXmlDefinition);
                string segmentName = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']";
                // For "//TelHome" or "//TelWorking", Substring(5) drops the five-character "//Tel"
                // prefix, leaving "Home" or "Working" as the type. Otherwise the type comes from
                // the mapped PhoneType field, and when that is empty, GetPhoneType derives it from
                // the number and the segment mapping.
                if (string.Equals(elementType, "//TelHome") || string.Equals(elementType, "//TelWorking"))
                {
                    elementType = elementType.Substring(5);
                }
                else
                {
                    elementType = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneType']", xMessageXmlDefinition), xMessage);
                    if (string.IsNullOrEmpty(elementType))
                    {
                        elementType = ProcessorMessageBase.GetPhoneType(strPatientPhone, xMessageXmlDefinition, segmentName);
                    }
                }


                // GetPhoneNumber turns the raw text into the number to store. An empty result or
                // "0" leaves Phone1 unset.
                strPatientPhone = ProcessorMessageBase.GetPhoneNumber(strPatientPhone, xMessageXmlDefinition, segmentName);
                if (!string.IsNullOrEmpty(strPatientPhone) && !string.Equals(strPatientPhone, "0"))
                {
                    patient.Person.Phone1.SetPhoneType(patient.Context, elementType);
                    patient.Person.Phone1.PhoneNumber = strPatientPhone;
                }
            }
            else
            {
                // When there is no Phone1 data at all, the phone record is deleted only if the
                // inherited _bDeleteEmptyFields flag is set.
                if (_bDeleteEmptyFields) patient.Person.Phone1.Delete();
            }

            strPatientPhone2 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", xMessageXmlDefinition), xMessage);
            strHomePhoneArea2 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberArea']", xMessageXmlDefinition), xMessage);
            strHomePhoneNumber2 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumber']", xMessageXmlDefinition), xMessage);
            strHomePhoneExt2 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberExt']", xMessageXmlDefinition), xMessage);
            if (strPatientPhone2 == "")
            {
                strPatientPhone2 = strHomePhoneArea2 + strHomePhoneNumber2 + strHomePhoneExt2;
            }

            if (strPatientPhone2 != "")
            {
                string elementType;
                elementType = GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", xMessageXmlDefinition);
                string segmentName = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']";
                if (elementType == "//TelHome" || elementType == "//TelWorking")
                {
                    elementType = elementType.Substring(5);
                }
                else
                {
                    // Phone2 has no PhoneType field step: a mapping that is not a marker goes
                    // straight to GetPhoneType.
                    elementType = ProcessorMessageBase.GetPhoneType(strPatientPhone2, xMessageXmlDefinition, segmentName);
                }

                strPatientPhone2 = ProcessorMessageBase.GetPhoneNumber(strPatientPhone2, xMessageXmlDefinition, segmentName);
                // A cleaned result of "0" is blanked so that nothing is stored; unlike Phone1 and
                // Phone3, Phone2 has no delete branch.
                if (strPatientPhone2 == "0")
                {
                    strPatientPhone2 = "";
                }
                if (strPatientPhone2 != "")
                {
                    patient.Person.Phone2.SetPhoneType(patient.Context, elementType);
                    patient.Person.Phone2.PhoneNumber = strPatientPhone2;
                }
            }

            strPatientPhone3 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.PhoneNumber']", xMessageXmlDefinition), xMessage);
            strHomePhoneArea3 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.sPhoneNumberArea']", xMessageXmlDefinition), xMessage);
            strHomePhoneNumber3 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.sPhoneNumber']", xMessageXmlDefinition), xMessage);
            strHomePhoneExt3 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.sPhoneNumberExt']", xMessageXmlDefinition), xMessage);
            if (string.IsNullOrEmpty(strPatientPhone3))
            {
                strPatientPhone3 = strHomePhoneArea3 + strHomePhoneNumber3 + strHomePhoneExt3;
            }

            if (!string.IsNullOrEmpty(strPatientPhone3))
            {
                string elementType;
                elementType = GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.PhoneNumber']", xMessageXmlDefinition);
                string segmentName = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.PhoneNumber']";
                if (string.Equals(elementType, "//TelHome") || string.Equals(elementType, "//TelWorking"))
                {
                    elementType = elementType.Substring(5);
                }
                else
                {
                    elementType = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.PhoneType']", xMessageXmlDefinition), xMessage);
                    if (string.IsNullOrEmpty(elementType))
                    {
                        elementType = ProcessorMessageBase.GetPhoneType(strPatientPhone3, xMessageXmlDefinition, segmentName);
                    }
                }

                strPatientPhone3 = ProcessorMessageBase.GetPhoneNumber(strPatientPhone3, xMessageXmlDefinition, segmentName);
                if (!string.IsNullOrEmpty(strPatientPhone3) && !string.Equals(strPatientPhone3, "0"))
                {
                    // Phone3 resolves its type to a ListPhoneType row by exact active Name,
                    // falling back to the active row named 'Other'. If neither row exists, the
                    // message is rejected with code 8.
                    ListPhoneType phoneType3 = new ListPhoneTypeFactory(objectContext).FindFirst("Name={0} and Inactive=0", elementType);
                    if (phoneType3 == null) phoneType3 = new ListPhoneTypeFactory(objectContext).FindFirst("Name='Other' and Inactive=0");
                    patient.Person.Phone3.SetPhoneType(phoneType3);
                    if (patient.Person.Phone3.PhoneType == null)
                    {
                        logErrors.LogErrorMessage(new HL7InterfaceException(8, elementType, "ADTA08", objectContext, message.HL7MessageUid));
                        return;
                    }
                    patient.Person.Phone3.PhoneNumber = strPatientPhone3;
                }
                else
                {
                    // An unused Phone3 is deleted under the same _bDeleteEmptyFields flag, both
                    // when the cleaned number is empty or "0" and, below, when no number was given
                    // at all.
                    if (_bDeleteEmptyFields) patient.Person.Phone3.Delete();
                }
            }
            else
            {
                if (_bDeleteEmptyFields) patient.Person.Phone3.Delete();
            }

            // The address is touched only when at least one part is non-empty. Each part is then
            // written separately, so empty parts are skipped, and the person's LastModifiedDate is
            // stamped with the UTC time.
            if (strPatientStreet1 != "" || strPatientStreet2 != "" || strPatientCity != "" || strPatientState != "" || strPatientZip != "" || strPatientCountry != "")
            {
                if (strPatientStreet1 != "")
                    patient.Person.Address1.Address1 = strPatientStreet1;
                if (strPatientStreet2 != "")
                    patient.Person.Address1.Address2 = strPatientStreet2;
                if (strPatientCity != "")
                {
                    patient.Person.Address1.City = strPatientCity;
                }
                if (strPatientState != "")
                    patient.Person.Address1.State = strPatientState;
                if (strPatientZip != "")
                {
                    // Zip is trimmed of surrounding whitespace before it is stored.
                    strPatientZip = strPatientZip.Trim();
                    patient.Person.Address1.Zip = strPatientZip;
                }
                if (strPatientCountry != "")
                    patient.Person.Address1.Country = strPatientCountry;
                patient.Person.LastModifiedDate = DateTime.UtcNow;
            }

            // CleanBirthDate normalizes the text in place, and a non-empty result is parsed with
            // Convert.ToDateTime, which throws on text it cannot parse. The same cleaner and parse
            // are applied to the death date below.
            ProcessorMessageBase.CleanBirthDate(ref strPatientBirthdate);
            if (strPatientBirthdate != "")
                patient.Person.Birthdate = Convert.ToDateTime(strPatientBirthdate);

            strPatientDeathDate = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Deathdate']", xMessageXmlDefinition), xMessage);
            ProcessorMessageBase.CleanBirthDate(ref strPatientDeathDate);
            if (strPatientDeathDate != "")
                patient.Person.Deathdate = Convert.ToDateTime(strPatientDeathDate);
           
            // Process PersonContact record
            personContactFactory = new PersonContactFactory(objectContext);
            // Contact data comes from mappings in the PV1 segment, and contact records are changed
            // only when a contact name is present.
            strContactPersonName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonContact.Person.Name']", xMessageXmlDefinition), xMessage);
            strContactPersonPhone = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonContact.Person.Phone1.PhoneNumber']", xMessageXmlDefinition), xMessage);

            strContactPersonLastName = "";
            strContactPersonFirstName = "";

            if (strContactPersonName != "")
            {
                // The contact name is split on commas into last and first names. "Doe,Jane" gives
                // last "Doe" and first "Jane"; "Doe" gives only a last name; any parts after the
                // second are ignored.
                string[] name = strContactPersonName.Split(',');
                if (name.Length == 1)
                {
                    strContactPersonLastName = name[0];
                }
                else if (name.Length > 1)
                {
                    strContactPersonLastName = name[0];
                    strContactPersonFirstName = name[1];
                }

                // Looks up the first PersonContact stored for this person. If the person's
                // collection does not contain that record, a new PersonContact is added, and entry
                // 0 is then used as the contact.
                if (!patient.Person.PersonContactPerson.Contains(new PersonContactFactory(objectContext).FindFirst("PersonUid={0}", patient.Person.PersonUid)))
                {
                    patient.Person.PersonContactPerson.Add(new PersonContactFactory(objectContext).CreateObject());
                }
                // The first entry's own contact person is reused when its names match by LIKE, otherwise
                // a new person is created. The names are then written back onto whichever person
                // was chosen.
                patient.Person.PersonContactPerson[0].ContactPerson = new PersonFactory(objectContext).FindFirst("LastName like {0} and FirstName like {1} and PersonUid={2}", strContactPersonLastName, strContactPersonFirstName, patient.Person.PersonContactPerson[0].ContactPersonUid) == null ?
                    new PersonFactory(objectContext).CreateObject() :
                    new PersonFactory(objectContext).FindFirst("LastName like {0} and FirstName like {1} and PersonUid={2}", strContactPersonLastName, strContactPersonFirstName, patient.Person.PersonContactPerson[0].ContactPersonUid);
                

                patient.Person.PersonContactPerson[0].ContactPerson.LastName = strContactPersonLastName;
                patient.Person.PersonContactPerson[0].ContactPerson.FirstName = strContactPersonFirstName;             

                // When the message carries no contact phone, the contact person's Phone1 is
                // removed.
                if (strContactPersonPhone != "")
                {
                    // A contact phone is stored as a home-type Phone1 on the contact person.
                    patient.Person.PersonContactPerson[0].ContactPerson.Phone1.SetPhoneType(patient.Context, SystemGuid.PhoneType_Home);
                    patient.Person.PersonContactPerson[0].ContactPerson.Phone1.PhoneNumber = strContactPersonPhone;
                }
                else
                {
                    patient.Person.PersonContactPerson[0].ContactPerson.Phone1.Delete();
                }

            }

            //Process PersonEmployer record
            employerFactory = new EmployerFactory(objectContext);
            corporationFactory = new CorporationFactory(objectContext);
            personEmployerFactory = new PersonEmployerFactory(objectContext);

            // Employer data comes from mappings in the PV1 segment and is applied only when an
            // employer name is present.
            strEmployerName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonEmployer.Employer.Corporation.Name']", xMessageXmlDefinition), xMessage);

            strEmployerPhone = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonEmployer.Employer.Corporation.Phone1.PhoneNumber']", xMessageXmlDefinition), xMessage);


            if (strEmployerName != "")
            {
                // As with contacts, a new PersonEmployer is added when the person's collection
                // lacks the first stored PersonEmployer for this person, and entry 0 is used from
                // then on.
                if (!patient.Person.PersonEmployerPerson.Contains(new PersonEmployerFactory(objectContext).FindFirst("PersonUid={0}", patient.Person.PersonUid)))
                {
                    patient.Person.PersonEmployerPerson.Add(new PersonEmployerFactory(objectContext).CreateObject());
                }

                // The corporation is matched by Name using LIKE. When none matches, a new one is
                // created with the name from the message.
                Corporation corporation = new CorporationFactory(objectContext).FindFirst("Name like {0}", strEmployerName);
                if (corporation == null)
                {
                    corporation = new CorporationFactory(objectContext).CreateObject();
                    corporation.Name = strEmployerName;
                }

                // The Employer tied to that corporation is reused, or created with the
                // corporation's Uid when none exists.
                Employer employer =
                         new EmployerFactory(objectContext).FindFirst("CorporationUid={0}", corporation.CorporationUid) == null ?
                            new EmployerFactory(objectContext).CreateObject(corporation.CorporationUid) : new EmployerFactory(objectContext).FindFirst("CorporationUid={0}", corporation.CorporationUid);

                patient.Person.PersonEmployerPerson[0].Person = new PersonFactory(objectContext).FindFirst("PersonUid={0}", patient.Person.PersonUid);
                // The link stores employer.CorporationUid as EmployerUid. An employer phone, when
                // present, is written onto the corporation as a work-type Phone1.
                patient.Person.PersonEmployerPerson[0].EmployerUid = employer.CorporationUid;
                if (strEmployerPhone != "")
                {
                    patient.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.PhoneNumber = strEmployerPhone;
                    patient.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.SetPhoneType(patient.Context, SystemGuid.PhoneType_Work);
                }
            }

            // The option is reloaded for each message before the provider lookup that reads it.
            IgnoreProviderNotFoundError = GetMessageOption(xMessageXmlDefinition, "IgnoreProviderNotFoundError");

            strProviderExternalID = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']", xMessageXmlDefinition), xMessage);
            if (strProviderExternalID != "")
            {
                // FindProvider resolves the PV1 provider external ID for the sending partner. An
                // unresolved provider rejects with code 9 unless IgnoreProviderNotFoundError is
                // set, in which case ProviderUid is simply not assigned.
                ViewProvider prov = ProcessorMessageBase.FindProvider(objectContext, message.HL7PartnerUid, strProviderExternalID, message.HL7Message);
                if (prov == null && DevelopersOnlyDebug)
                {
                    Guid ProvId = ChooseRandomId(objectContext, "Provider", "PersonUid");
                    prov = new ViewProviderFactory(objectContext).FindFirst("PersonUid = {0}", ProvId);
                }
                if (prov == null && !IgnoreProviderNotFoundError)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(9, strProviderExternalID,
                      message.MessageType + message.MessageEvent, objectContext, hL7MessageUid));
                    return;
                }
                if (prov != null)
                    patient.ProviderUid = prov.PersonUid;

            }

            strServiceSiteExternalID = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ServiceSite.ExternalID']", xMessageXmlDefinition), xMessage);
            if (strServiceSiteExternalID != "")
            {
                // Service sites have no ignore option: a site still unresolved after the
                // DevelopersOnlyDebug fallback rejects with code 10.
                patient.ServiceSite = ProcessorMessageBase.FindServiceSite(objectContext, message.HL7PartnerUid, strServiceSiteExternalID);
                if (patient.ServiceSite == null && DevelopersOnlyDebug)
                {
                    Guid ServId = ChooseRandomId(objectContext, "ListServiceSite", "ServiceSiteUid");
                    patient.ServiceSite = new ListServiceSiteFactory(objectContext).FindFirst("ServiceSiteUid = {0}", ServId);
                }
                if (patient.ServiceSite == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(10, strServiceSiteExternalID,
                      message.MessageType + message.MessageEvent, objectContext, hL7MessageUid));
                    return;
                }
            }

            // Each segment handler below returns false to stop processing, and this method then
            // returns without saving.
            patient.LastModifiedDate = DateTime.UtcNow;
            if (!ProcessGT1(objectContext, message, xMessageXmlDefinition, xMessage, patient)) { return; }

            if (!ProcessNK1(objectContext, message, xMessageXmlDefinition, xMessage, patient)) { return; }

            // ZPD handling runs only when the definition's FindZPDonly option is true.
            bool findZPDonly = GetMessageOption(xMessageXmlDefinition, "FindZPDonly");
            if (findZPDonly)
            {
                if (!ProcessZPD(objectContext, message, xMessageXmlDefinition, xMessage, patient)) { return; }
            }

            GenericFunctions_Elligence GenFxns_El = new GenericFunctions_Elligence(message.MessageType, objectContext);
            String strResult = "";

            
            // Insurance segments are applied through GenericFunctions_Elligence, which reports its
            // outcome as a string. That string is checked only after the clean-tables and notes
            // steps, so those steps run even when the result begins with "Error".
            strResult = GenFxns_El.GenericInsuranceSegment(xMessage, xMessageXmlDefinition, patient);

            CommonBase.RejectCleanTables(objectContext);

            // Person.Notes is overwritten only when SetPatientNotes returns a non-empty string.
            string strNotes = SetPatientNotes(objectContext, message, xMessageXmlDefinition, xMessage, patient);
            if (!string.IsNullOrEmpty(strNotes))
            {
                patient.Person.Notes = strNotes;
            }
                      
            // A result beginning with "Error" is logged word for word as the error text, and the
            // message stops before it is marked successful.
            if (strResult.StartsWith("Error"))
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, strResult,
                    message.MessageType + message.MessageEvent, objectContext, hL7MessageUid));
                return;
            }


            // The message is marked successful before SaveChanges is called with true and 30;
            // every earlier return leaves SaveChanges uncalled in this method.
            LogError.SetMessageSuccess(objectContext, message.HL7MessageUid);

            objectContext.SaveChanges(true, 30);
        }

        /// <summary>
        /// Formats the first ten characters as (AAA)BBB-CCCC: "5551234567" becomes "(555)123-4567".
        /// Characters past the tenth are dropped, and input shorter than ten characters is returned
        /// unchanged.
        /// </summary>
        private String FormatPhone(String sPhoneNumber)
        {
            if (sPhoneNumber.Length >= 10)
            {
                sPhoneNumber = "(" + sPhoneNumber.Substring(0, 3) + ")" + sPhoneNumber.Substring(3, 3) + "-" + sPhoneNumber.Substring(6, 4);
            }

            return sPhoneNumber;
        }

        /// <summary>
        /// Virtual hook with an empty default. When an override returns non-empty text,
        /// ConsumeMessage writes it to Person.Notes.
        /// </summary>
        protected virtual string SetPatientNotes(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient objPatient)
        {
            return String.Empty;
        }
        
        #endregion
    }
}
