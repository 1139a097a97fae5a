/*
 * Receives HL7 ADT messages for an existing patient and rewrites that patient's record from them;
 * it also decides whether an outbound message is produced at all. ConsumeMessage runs in one long
 * pass. It loads the mapping table and the message, matches a patient, and hands unmatched
 * messages to an ADT04 processor. It then overwrites demographics, coded lookups, address, phones,
 * contact, employer, provider, site, guarantor and insurance. Finally it saves, marks the message
 * processed and deletes any error row. Each problem it detects along the way is logged through the
 * inherited logErrors, and the method returns at once. GenerateMessage delegates to the base class
 * only for inactive patients.
 */
using System;
using System.Xml;

using Neo.Core;
using Neo.ApplicationFramework.Interfaces;
using Neo.ApplicationFramework.BusinessObjects;
using Neo.ApplicationFramework.Common;

using cyviRix.Prm.BusinessObject;



namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Combines the inherited ADT behaviour with two entry points that share the inherited
    /// logErrors, _messageEvent and _objContext fields.
    /// </summary>
    public class ADTA23 : ADTBase, IInterfaceProcessor
    {
        /// <summary>
        /// Both fields set here are inherited. logErrors must exist before ConsumeMessage runs,
        /// because each early exit there reports through it.
        /// </summary>
        public ADTA23()
        {
            logErrors = new LogError();
            // The event name is fixed per processor class, so this instance is always labelled
            // ADTA23.
            _messageEvent = "ADTA23";
        }


        /// <summary>
        /// Returns true unconditionally. ConsumeMessage records the failures it detects through
        /// logErrors and returns, instead of signalling them to its caller.
        /// </summary>
        public bool HandleErrors
        {
            get { return true; }
        }

        /// <summary>
        /// Has three outcomes: null when the action type's partner matches one excluded external
        /// id, the base class's message when the patient is inactive, and an empty string when the
        /// patient is active. A caller can therefore tell a skipped partner from an active patient
        /// by null versus empty.
        /// </summary>
        public override string GenerateMessage(ObjectContext parentObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
        {
            Console.WriteLine("$$$$$$$$$$$$------------- ADTA23 GenerateMessage $$$$$$$$$");
            HL7ActionTypeObjectFactory actionTypelFactory = new HL7ActionTypeObjectFactory(parentObjectContext);
            // The uid is passed as a filter parameter. The result is dereferenced straight through
            // HL7PartnerMessage.HL7Partner, so the action type, its partner message and the
            // partner must all exist for this call to proceed.
            HL7ActionTypeObject hl7ActionTypeObjectObj = actionTypelFactory.FindFirst("HL7ActionTypeObjectUid = {0}", hL7ActionTypeObjectUid);
            String nullMessage = null;
            // The comparison is exact and case-sensitive. It runs before any patient lookup, so an
            // excluded partner never touches patient data.
            if (hl7ActionTypeObjectObj.HL7PartnerMessage.HL7Partner.ExternalId == "OLYMPUS")
            {
                Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
                return nullMessage;
            }
            // Patient and Person are both keyed by PersonUid, so objectUid is expected to be a
            // person uid. patientObj is dereferenced just below, so a patient row must exist for
            // it.
            Patient patientObj = (new PatientFactory(parentObjectContext)).FindFirst("PersonUid = {0}", objectUid);
            Person personObj = (new PersonFactory(parentObjectContext)).FindFirst("PersonUid = {0}", objectUid);

            // Only an inactive patient reaches base generation, with every argument passed through
            // unchanged.
            if (patientObj.Inactive)
            {
                return base.GenerateMessage(parentObjectContext, messageXmlDefinition, objectUid, objectType, actionType, messageContextXML, hL7ActionTypeObjectUid);
            }
            else
                return "";
        }

        /// <summary>
        /// Works against a single object context throughout. SaveChanges(true, 30, null) is called
        /// only when guarantor processing stops the run, or after insurance succeeds. Every other
        /// early exit logs an HL7InterfaceException and returns without saving here, so edits made
        /// up to that point are not persisted by this method.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
        {
            // Stored first so the shared field holds this call's context for the rest of the run,
            // including the inherited helpers called below.
            _objContext = objectContext;
            PersonFactory personFactory = new PersonFactory(objectContext);
            PatientFactory patientFactory = new PatientFactory(objectContext);
            ListGenderFactory GenderFactObj = new ListGenderFactory(objectContext);
            ListMaritalStatusFactory maritalstatusfactObj = new ListMaritalStatusFactory(objectContext);
            ListLanguageFactory languagefactObj = new ListLanguageFactory(objectContext);
            ListEthnicityFactory ethnicityfactObj = new ListEthnicityFactory(objectContext);
            ListRaceFactory racefactObj = new ListRaceFactory(objectContext);

            HL7MessageFactory hl7messageFactory = new HL7MessageFactory(objectContext);
            Patient patientObj = null;
            ViewFindPatientFactory viewFindPersonFactory = new ViewFindPatientFactory(objectContext);

            // FieldMaping holds the mapping table, whose entries name where each target field is
            // found. XMLMessage holds the parsed message that those locations are read from.
            XmlDocument FieldMaping = new XmlDocument();
            XmlDocument XMLMessage = new XmlDocument();

            // Both inputs are required. A blank mapping table or a null message logs code 0 with a
            // fixed text and stops before any lookup. LoadXml throws on malformed XML, and this
            // method does not catch it.
            if ((((MessageXmlDefinitionBase)messageXmlDefinition).FieldMappingTable.ToString() != "") && (((MessagesToConsumeBase)message).XmlMessage != null))
            {
                FieldMaping.LoadXml(((MessageXmlDefinitionBase)messageXmlDefinition).FieldMappingTable);
                XMLMessage.LoadXml(((MessagesToConsumeBase)message).XmlMessage);
            }
            else
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "XMLMessage contains no data", "ADTA23", objectContext, message.HL7MessageUid));
                return;
            }

            string ExternalId = Guid.Empty.ToString();
            string AlternateId = Guid.Empty.ToString();
            string SocialSecurityNumber = "000000000";
            string IsActive;

            // Every field in this method is read in two steps: GetXPathValue picks the mapping
            // entry for a named field, then GetHL7FieldValue reads that location from the message.
            // The id is then stripped of leading zeros, so "000123" becomes "123" and "0000"
            // becomes empty.
            ExternalId = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", FieldMaping), XMLMessage);
            ExternalId = ExternalId.TrimStart(new char[] { '0' });

            PatientMatchTargets targets = new PatientMatchTargets();

            AlternateId = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AlternateId']", FieldMaping), XMLMessage);
            SocialSecurityNumber = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", FieldMaping), XMLMessage);
            // The match uses the trimmed external id, the SSN and the alternate id, with the
            // alternate id filed under the MedicalRecordNumber key.
            targets.KeyValuePairs["ExternalID"] = ExternalId;
            targets.KeyValuePairs["SocialSecurityNumber"] = SocialSecurityNumber;
            targets.KeyValuePairs["MedicalRecordNumber"] = AlternateId;
            string Reason = "";
            // A false status means the search failed, and Reason is logged verbatim before
            // returning. A true status with a null patient means no existing record matched.
            bool status = FindPatient(targets, out patientObj, out Reason);
            if (!status)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, Reason, "ADTA23", objectContext, message.HL7MessageUid));
                return;
            }

            // With status already true, a null patient is handed whole to a fresh ADT04
            // processor's ConsumeMessage on the same context, and none of the updates below run.
            if (status && patientObj == null)
            {
                ADT04 _ADT04 = new ADT04();
                _ADT04.ConsumeMessage(objectContext, messageXmlDefinition, message);
                return;
            }

            // An empty id, including one that was all zeros before trimming, leaves the stored
            // ExternalID unchanged.
            if (ExternalId != null && ExternalId != "")
            {
                patientObj.ExternalID = ExternalId;
            }

            // The medical record number falls back to the trimmed external id. With AlternateId
            // empty and a PID id of "000123", the MRN becomes "123"; otherwise AlternateId is used
            // as sent.
            if (AlternateId == "" || AlternateId == null)
            {
                patientObj.MedicalRecordNumber = ExternalId;
            }
            else
            {
                patientObj.MedicalRecordNumber = AlternateId;
            }
            // Unlike the other fields, this value is taken from the mapping entry itself and not
            // read out of the message, so it is fixed per mapping table. Convert.ToBoolean accepts
            // only "True" or "False" in any letter case and throws a FormatException for anything
            // else.
            IsActive = GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Patient.IsActive']", FieldMaping);

            if (IsActive != null && IsActive != "")
            {
                patientObj.Inactive = Convert.ToBoolean(IsActive.ToString());
            }

            String PatientClass = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Patient.PatientClass.ANSICode']", FieldMaping), XMLMessage);
            // A missing patient class defaults to "O". Because of this, the block below runs for
            // every message.
            if (PatientClass == "")
            {
                PatientClass = "O";
            }
            if (PatientClass != "")
            {
                // Takes the first hit among rows with Inactive=0, in this order: ExternalID equal
                // to the code, then ExternalID as a comma list ending with it ("%,O"), starting
                // with it ("O,%") or containing it in the middle ("%,O,%"), then ANSICode, then
                // Name. For example, a row with ExternalID "I,O" is found at the second step. Each
                // successful test is run again to fetch the row, so a lookup costs two to six
                // queries.
                patientObj.PatientClass = ((new ListPatientClassFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", PatientClass) != null) ? (new ListPatientClassFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", PatientClass) : ((new ListPatientClassFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", "%," + PatientClass) != null) ? (new ListPatientClassFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", "%," + PatientClass) : ((new ListPatientClassFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", PatientClass + ",%") != null) ? (new ListPatientClassFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", PatientClass + ",%") : ((new ListPatientClassFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", "%," + PatientClass + ",%") != null) ? (new ListPatientClassFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", "%," + PatientClass + ",%") : ((new ListPatientClassFactory(objectContext)).FindFirst("ANSICode like {0} and Inactive=0", PatientClass) != null) ? (new ListPatientClassFactory(objectContext)).FindFirst("ANSICode like {0} and Inactive=0", PatientClass) : (new ListPatientClassFactory(objectContext)).FindFirst("Name like {0} and Inactive=0", PatientClass);

                // When no step matches, ErrorPatientClass is logged with the raw code and
                // processing stops, leaving the earlier id and MRN edits unsaved here.
                if (patientObj.PatientClass == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException((int)HL7Exceptions.ErrorPatientClass, PatientClass, "ADTA08", objectContext, message.HL7MessageUid));
                    return;
                }
            }

            // All PID demographic fields are read up front. An empty result is treated below as
            // "not sent".
            string PersonLastName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.LastName']", FieldMaping), XMLMessage);
            string PersonFirstName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.FirstName']", FieldMaping), XMLMessage);
            string PersonMiddlename = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MiddleName']", FieldMaping), XMLMessage);
            string Suffix = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Suffix']", FieldMaping), XMLMessage);
            string Prefix = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Prefix']", FieldMaping), XMLMessage);
            string AkaLastName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaLastName']", FieldMaping), XMLMessage);
            string AkaFirstName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaFirstName']", FieldMaping), XMLMessage);
            string Birthdate = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", FieldMaping), XMLMessage);
            string Deathdate = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Deathdate']", FieldMaping), XMLMessage);
            string DriverLicenseNumber = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.DriverLicenseNumber']", FieldMaping), XMLMessage);
            string HL7Date;
            string nHL7Date;
            // Dates are reshaped into text Convert.ToDateTime can parse. Only lengths 8 and above
            // 10 are changed; any other length passes through as sent.
            if (Birthdate != "")
            {
                HL7Date = null; nHL7Date = "";
                // Values longer than 10 carry a time. Shorter ones are zero-padded to 14 digits,
                // so "198002150930" becomes "19800215093000" and then "1980-02-15 09:30:00".
                // Everything after the twelfth digit becomes the seconds part, so
                // "19800215093000.5" gives seconds "00.5".
                if (Birthdate.Length > 10)
                {
                    if (Birthdate.Length < 14)
                        Birthdate = Birthdate.PadRight(14, '0');
                    HL7Date = Birthdate.Substring(0, 8).ToString();
                    HL7Date = HL7Date.Insert(4, "-").Insert(7, "-");
                    nHL7Date = Birthdate.Substring(8, 2) + ":" + Birthdate.Substring(10, 2) + ":" + Birthdate.Substring(12);
                    Birthdate = HL7Date + " " + nHL7Date;
                }
                else if (Birthdate.Length != 10 && Birthdate.Length == 8)
                {
                    // Turns a bare date into "yyyy-mm-dd": "19800215" becomes "1980-02-15". The
                    // second Insert uses index 7 because the first dash has already shifted the
                    // string by one.
                    Birthdate = Birthdate.Insert(4, "-").Insert(7, "-");
                }
            }
            if (Deathdate != "")
            {
                HL7Date = null; nHL7Date = "";
                if (Deathdate.Length > 10)
                {
                    // The pad here is unconditional, with the same effect as in the birthdate
                    // branch, because PadRight leaves strings of 14 or more characters untouched.
                    Deathdate = Deathdate.PadRight(14, '0');
                    HL7Date = Deathdate.Substring(0, 8).ToString();
                    HL7Date = HL7Date.Insert(4, "-").Insert(7, "-");
                    nHL7Date = Deathdate.Substring(8, 2) + ":" + Deathdate.Substring(10, 2) + ":" + Deathdate.Substring(12);
                    Deathdate = HL7Date + " " + nHL7Date;
                }
                else if (Deathdate.Length != 10 && Deathdate.Length == 8)
                {
                    Deathdate = Deathdate.Insert(4, "-").Insert(7, "-");
                }
            }

            // Last and first names are only overwritten when sent. The optional fields below are
            // cleared to null when absent, so a message can blank a middle name, suffix, prefix or
            // alias but never a last or first name.
            if (PersonLastName != "")
            {
                patientObj.Person.LastName = PersonLastName;
            }
            if (PersonFirstName != "")
            {
                patientObj.Person.FirstName = PersonFirstName;
            }

            if (PersonMiddlename != "")
            {
                patientObj.Person.MiddleName = PersonMiddlename;
            }
            else
            {
                patientObj.Person.MiddleName = null;
            }
            if (Suffix != "")
            {
                patientObj.Person.Suffix = Suffix;
            }
            else
            {
                patientObj.Person.Suffix = null;
            }
            if (Prefix != "")
            {
                patientObj.Person.Prefix = Prefix;
            }
            else
            {
                patientObj.Person.Prefix = null;
            }
            if (AkaLastName != "")
            {
                patientObj.Person.AkaLastName = AkaLastName;
            }
            else
            {
                patientObj.Person.AkaLastName = null;
            }
            if (AkaFirstName != "")
            {
                patientObj.Person.AkaFirstName = AkaFirstName;
            }
            else
            {
                patientObj.Person.AkaFirstName = null;
            }
            // The SSN keeps its stored value when absent, whereas the driver licence number is
            // cleared.
            if (SocialSecurityNumber != "")
            {
                patientObj.Person.SocialSecurityNumber = SocialSecurityNumber;
            }
            if (DriverLicenseNumber != "")
            {
                patientObj.Person.DriverLicenseNumber = DriverLicenseNumber;
            }
            else
            {
                patientObj.Person.DriverLicenseNumber = null;
            }
            // Both all-zero spellings clear the birthdate just as an empty value does; a raw
            // "00000000" has already become "0000-00-00" above. Clearing goes through SetProperty
            // with null, not through the Birthdate property.
            if (Birthdate != "" && Birthdate != "00000000" && Birthdate != "0000-00-00")
            {
                patientObj.Person.Birthdate = Convert.ToDateTime(Birthdate);
            }
            else
            {
                patientObj.Person.SetProperty("Birthdate", null);
            }
            // Any non-empty death date is converted. Convert.ToDateTime throws a FormatException
            // on text it cannot parse, and that exception is not caught here.
            if (Deathdate != "")
            {
                patientObj.Person.Deathdate = Convert.ToDateTime(Deathdate);
            }
            else
            {
                patientObj.Person.SetProperty("Deathdate", null);
            }

            String Field = "";
            Field = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Gender.ANSICode']", FieldMaping), XMLMessage);
            if (Field != "")
            {
                // Uses the same six-step order as the patient class lookup, but rows are not
                // filtered on Inactive, so any row matching a step can be chosen.
                patientObj.Person.Gender = ((new ListGenderFactory(objectContext)).FindFirst("ExternalID like {0}", Field) != null) ? (new ListGenderFactory(objectContext)).FindFirst("ExternalID like {0}", Field) : ((new ListGenderFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field) != null) ? (new ListGenderFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field) : ((new ListGenderFactory(objectContext)).FindFirst("ExternalID like {0}", Field + ",%") != null) ? (new ListGenderFactory(objectContext)).FindFirst("ExternalID like {0}", Field + ",%") : ((new ListGenderFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field + ",%") != null) ? (new ListGenderFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field + ",%") : ((new ListGenderFactory(objectContext)).FindFirst("ANSICode like {0}", Field) != null) ? (new ListGenderFactory(objectContext)).FindFirst("ANSICode like {0}", Field) : (new ListGenderFactory(objectContext)).FindFirst("Name like {0}", Field);

                if (patientObj.Person.Gender == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException((int)HL7Exceptions.ErrorGenderUid, Field, "ADTA08", objectContext, message.HL7MessageUid));
                    return;
                }
            }

            // Double quotes are stripped before the lookup, so a value sent as two quote marks
            // becomes empty and the marital status is left unchanged.
            Field = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MaritalStatus.ExternalID']", FieldMaping), XMLMessage).Replace("\"", "");
            if (Field != "")
            {
                patientObj.Person.MaritalStatus = (new ListMaritalStatusFactory(objectContext)).FindFirst("ExternalID like {0}", Field) != null ? (new ListMaritalStatusFactory(objectContext)).FindFirst("ExternalID like {0}", Field) : (new ListMaritalStatusFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field) != null ? (new ListMaritalStatusFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field) : (new ListMaritalStatusFactory(objectContext)).FindFirst("ExternalID like {0}", Field + ",%") != null ? (new ListMaritalStatusFactory(objectContext)).FindFirst("ExternalID like {0}", Field + ",%") : (new ListMaritalStatusFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field + ",%") != null ? (new ListMaritalStatusFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field + ",%") : (new ListMaritalStatusFactory(objectContext)).FindFirst("ANSICode like {0}", Field) != null ? (new ListMaritalStatusFactory(objectContext)).FindFirst("ANSICode like {0}", Field) : (new ListMaritalStatusFactory(objectContext)).FindFirst("Name like {0}", Field);

                if (patientObj.Person.MaritalStatus == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException((int)HL7Exceptions.ErrorMaritalStatus, Field, "ADTA08", objectContext, message.HL7MessageUid));
                    return;
                }
            }

            Field = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Ethnicity.ANSICode']", FieldMaping), XMLMessage);
            if (Field != "")
            {
                // Resolved with the same six-step chain but not assigned to a property.
                // SetRelPersonEthnicity links the row only after the lookup succeeds, so a failed
                // lookup leaves the existing links untouched.
                ListEthnicity ethnicityObj = ((new ListEthnicityFactory(objectContext)).FindFirst("ExternalID like {0}", Field) != null) ? (new ListEthnicityFactory(objectContext)).FindFirst("ExternalID like {0}", Field) : ((new ListEthnicityFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field) != null) ? (new ListEthnicityFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field) : ((new ListEthnicityFactory(objectContext)).FindFirst("ExternalID like {0}", Field + ",%") != null) ? (new ListEthnicityFactory(objectContext)).FindFirst("ExternalID like {0}", Field + ",%") : ((new ListEthnicityFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field + ",%") != null) ? (new ListEthnicityFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field + ",%") : ((new ListEthnicityFactory(objectContext)).FindFirst("ANSICode like {0}", Field) != null) ? (new ListEthnicityFactory(objectContext)).FindFirst("ANSICode like {0}", Field) : (new ListEthnicityFactory(objectContext)).FindFirst("Name like {0}", Field);

                if (ethnicityObj == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException((int)HL7Exceptions.ErrorEthnicityUid, Field, "ADTA08", objectContext, message.HL7MessageUid));
                    return;
                }
                SetRelPersonEthnicity(objectContext, patientObj, ethnicityObj);
            }

            // ExternalID is preferred, and the Name mapping is read only when ExternalID is empty.
            Field = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.ExternalID']", FieldMaping), XMLMessage);
            if (Field == "")
            {
                Field = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.Name']", FieldMaping), XMLMessage);
            }
            if (Field != "")
            {
                // Has five steps: the four ExternalID forms, then Name. There is no ANSICode step,
                // and no Inactive filter.
                patientObj.Person.Language = ((new ListLanguageFactory(objectContext)).FindFirst("ExternalID like {0}", Field) != null) ? (new ListLanguageFactory(objectContext)).FindFirst("ExternalID like {0}", Field) : ((new ListLanguageFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field) != null) ? (new ListLanguageFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field) : ((new ListLanguageFactory(objectContext)).FindFirst("ExternalID like {0}", Field + ",%") != null) ? (new ListLanguageFactory(objectContext)).FindFirst("ExternalID like {0}", Field + ",%") : ((new ListLanguageFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field + ",%") != null) ? (new ListLanguageFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + Field + ",%") : (new ListLanguageFactory(objectContext)).FindFirst("Name Like {0}", Field);

                if (patientObj.Person.Language == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException((int)HL7Exceptions.ErrorLanguageUid, Field, "ADTA08", objectContext, message.HL7MessageUid));
                    return;
                }
            }

            // Quotes are stripped as for marital status, and, as for patient class, every step
            // filters on Inactive=0.
            Field = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Race.ExternalID']", FieldMaping), XMLMessage).Replace("\"", "");
            if (Field != "")
            {
                ListRace raceObj = ((new ListRaceFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", Field) != null) ? (new ListRaceFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", Field) : ((new ListRaceFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", "%," + Field) != null) ? (new ListRaceFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", "%," + Field) : ((new ListRaceFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", Field + ",%") != null) ? (new ListRaceFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", Field + ",%") : ((new ListRaceFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", "%," + Field + ",%") != null) ? (new ListRaceFactory(objectContext)).FindFirst("ExternalID like {0} and Inactive=0", "%," + Field + ",%") : ((new ListRaceFactory(objectContext)).FindFirst("ANSICode like {0} and Inactive=0", Field) != null) ? (new ListRaceFactory(objectContext)).FindFirst("ANSICode like {0} and Inactive=0", Field) : (new ListRaceFactory(objectContext)).FindFirst("Name like {0} and Inactive=0", Field);

                if (raceObj == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException((int)HL7Exceptions.ErrorRaceUid, Field, "ADTA08", objectContext, message.HL7MessageUid));
                    return;
                }
                // As with ethnicity, the race row is linked through a helper only after a
                // successful lookup.
                SetRelPersonRace(objectContext, patientObj, raceObj);
            }

            string Email1 = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Email1']", FieldMaping), XMLMessage);
            // An absent email clears the stored one.
            if (Email1 != "")
            {
                patientObj.Person.Email1 = Email1;
            }
            else
            {
                patientObj.Person.Email1 = null;
            }
            String address1 = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address1']", FieldMaping), XMLMessage);
            string address2 = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address2']", FieldMaping), XMLMessage);
            String city = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.City']", FieldMaping), XMLMessage);
            String state = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.State']", FieldMaping), XMLMessage);
            String zip = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Zip']", FieldMaping), XMLMessage);
            String country = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Country']", FieldMaping), XMLMessage);

            // If any of the six parts is present, each part is set or cleared on its own, so a
            // message sending only a city clears the stored street lines. Only when all six are
            // empty is the whole address record deleted.
            if (address1 != "" || address2 != "" || city != "" || state != "" || zip != "" || country != "")
            {
                if (address1 != "")
                {
                    patientObj.Person.Address1.Address1 = address1;
                }
                else
                {
                    patientObj.Person.Address1.Address1 = null;
                }
                if (address2 != "")
                {
                    patientObj.Person.Address1.Address2 = address2;
                }
                else
                {
                    patientObj.Person.Address1.Address2 = null;
                }
                if (city != "")
                {
                    patientObj.Person.Address1.City = city;
                }
                else
                {
                    patientObj.Person.Address1.City = null;
                }
                if (state != "")
                {
                    patientObj.Person.Address1.State = state;
                }
                else
                {
                    patientObj.Person.Address1.State = null;
                }
                if (zip != "")
                {
                    // Only the zip is trimmed. The emptiness check ran on the untrimmed text, so a
                    // zip made only of spaces is stored as an empty string, not null.
                    zip = zip.Trim();
                    patientObj.Person.Address1.Zip = zip;
                }
                else
                {
                    patientObj.Person.Address1.Zip = null;
                }
                if (country != "")
                {
                    patientObj.Person.Address1.Country = country;
                }
                else
                {
                    patientObj.Person.Address1.Country = null;
                }
            }
            else
                patientObj.Person.Address1.Delete();

            string PhoneType = "";
            string Phone1 = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", FieldMaping), XMLMessage);
            string strPhArea = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberArea']", FieldMaping), XMLMessage);
            string strPh = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumber']", FieldMaping), XMLMessage);
            string strPhExt = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberExt']", FieldMaping), XMLMessage);
            // When the full number is empty, the parts are concatenated without separators. For
            // example, area "555", number "1234567" and extension "89" give "555123456789".
            if (Phone1 == "")
            {
                Phone1 = strPhArea + strPh + strPhExt;
            }
            if (Phone1 != "")
            {
                // PhoneType starts as the mapping entry itself, not message data. For the two
                // fixed entries, Substring(5) drops the first five characters, so "//TelHome"
                // gives "Home" and "//TelWorking" gives "Working". Any other entry is passed with
                // the number and the mapping path to GetPhoneType.
                PhoneType = GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", FieldMaping);
                string xPath = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']";
                if (PhoneType == "//TelHome" || PhoneType == "//TelWorking")
                {
                    PhoneType = PhoneType.Substring(5, PhoneType.Length - 5);
                }
                else
                {
                    PhoneType = ProcessorMessageBase.GetPhoneType(Phone1, FieldMaping, xPath);
                }
                // The stored number is whatever GetPhoneNumber returns for the raw text and path,
                // not the raw text. The type is set before the number.
                Phone1 = ProcessorMessageBase.GetPhoneNumber(Phone1, FieldMaping, xPath);

                patientObj.Person.Phone1.SetPhoneType(patientObj.Context, PhoneType);
                patientObj.Person.Phone1.PhoneNumber = Phone1;
            }
            else
                patientObj.Person.Phone1.Delete();

            // Repeats the Phone1 steps with the Phone2 mapping entries. strPhArea, strPh and
            // strPhExt are reused and overwritten before they are read.
            string Phone2 = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", FieldMaping), XMLMessage);
            strPhArea = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberArea']", FieldMaping), XMLMessage);
            strPh = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumber']", FieldMaping), XMLMessage);
            strPhExt = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberExt']", FieldMaping), XMLMessage);
            if (Phone2 == "")
            {
                Phone2 = strPhArea + strPh + strPhExt;
            }
            if (Phone2 != "")
            {
                PhoneType = GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", FieldMaping);
                string xPath = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']";
                if (PhoneType == "//TelHome" || PhoneType == "//TelWorking")
                {
                    PhoneType = PhoneType.Substring(5, PhoneType.Length - 5);
                }
                else
                {
                    PhoneType = ProcessorMessageBase.GetPhoneType(Phone2, FieldMaping, xPath);
                }
                Phone2 = ProcessorMessageBase.GetPhoneNumber(Phone2, FieldMaping, xPath);

                patientObj.Person.Phone2.SetPhoneType(patientObj.Context, PhoneType);
                patientObj.Person.Phone2.PhoneNumber = Phone2;
            }
            else
                patientObj.Person.Phone2.Delete();

            PersonContactFactory personContact = new PersonContactFactory(objectContext);
            // Contact name and phone come from PV1 mappings. When the name is empty this whole
            // block is skipped, so existing contacts are left untouched and a contact phone alone
            // is ignored.
            string PersonName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonContact.Person.Name']", FieldMaping), XMLMessage);
            string ContactPhone = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonContact.Person.Phone1.PhoneNumber']", FieldMaping), XMLMessage);
            string[] name;
            String EmrLName = "";
            String EmrFName = "";
            if (PersonName != "")
            {
                // The name is split on commas: "Doe,Jane" gives last "Doe" and first "Jane", "Doe"
                // gives only a last name, and any parts after the second are ignored.
                name = PersonName.Split(',');

                if (name.Length == 1)
                {
                    EmrLName = name[0];
                }
                else if (name.Length > 1)
                {
                    EmrLName = name[0];
                    EmrFName = name[1];
                }

                // A blank contact row is added when the collection lacks the first contact row
                // found for this person. From here on only entry 0 of the collection is edited.
                if (!patientObj.Person.PersonContactPerson.Contains((new PersonContactFactory(objectContext)).FindFirst("PersonUid={0}", patientObj.Person.PersonUid)))
                    patientObj.Person.PersonContactPerson.Add((new PersonContactFactory(objectContext)).CreateObject());

                // The first entry's own contact person is reused when its last and first name match,
                // otherwise a new one is created; either way the names are then overwritten.
                patientObj.Person.PersonContactPerson[0].ContactPerson = (new PersonFactory(objectContext)).FindFirst("LastName like {0} and FirstName like {1} and PersonUid={2}", EmrLName, EmrFName, patientObj.Person.PersonContactPerson[0].ContactPersonUid) == null ? (new PersonFactory(objectContext)).CreateObject() : (new PersonFactory(objectContext)).FindFirst("LastName like {0} and FirstName like {1} and PersonUid={2}", EmrLName, EmrFName, patientObj.Person.PersonContactPerson[0].ContactPersonUid);
                // Names are overwritten even on a reused contact person. A missing first name is
                // stored as empty text, not null.
                patientObj.Person.PersonContactPerson[0].ContactPerson.LastName = EmrLName;
                patientObj.Person.PersonContactPerson[0].ContactPerson.FirstName = EmrFName;

                // A sent contact phone is always typed Home; an absent one deletes the contact's
                // phone record.
                if (ContactPhone != "")
                {
                    patientObj.Person.PersonContactPerson[0].ContactPerson.Phone1.SetPhoneType(patientObj.Context, SystemGuid.PhoneType_Home);
                    patientObj.Person.PersonContactPerson[0].ContactPerson.Phone1.PhoneNumber = ContactPhone;
                }
                else
                {
                    patientObj.Person.PersonContactPerson[0].ContactPerson.Phone1.Delete();
                }
            }

            // write code for Employer
            EmployerFactory EmployerFact = new EmployerFactory(objectContext);
            CorporationFactory CorporationFact = new CorporationFactory(objectContext);
            PersonEmployerFactory PersonEmployerfact = new PersonEmployerFactory(objectContext);
            // Employer data is handled only when a company name is sent. The corporation is
            // matched by name and created if missing, and an employer is then found or created for
            // that corporation's uid.
            string CompanyName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonEmployer.Employer.Corporation.Name']", FieldMaping), XMLMessage);
            string CompanyPhone = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonEmployer.Employer.Corporation.Phone1.PhoneNumber']", FieldMaping), XMLMessage);
            if (CompanyName != "")
            {
                // Follows the same pattern as contacts: add a blank employer row if the collection
                // lacks the first one found for this person, then edit only entry 0.
                if (!patientObj.Person.PersonEmployerPerson.Contains((new PersonEmployerFactory(objectContext)).FindFirst("PersonUid={0}", patientObj.Person.PersonUid)))
                    patientObj.Person.PersonEmployerPerson.Add((new PersonEmployerFactory(objectContext)).CreateObject());

                Corporation CorporationObj = (new CorporationFactory(objectContext)).FindFirst("Name like {0}", CompanyName);
                if (CorporationObj == null)
                {
                    CorporationObj = (new CorporationFactory(objectContext)).CreateObject();
                    CorporationObj.Name = CompanyName;
                }

                Employer EmployerObj = (new EmployerFactory(objectContext)).FindFirst("CorporationUid={0}", CorporationObj.CorporationUid) == null ? new EmployerFactory(objectContext).CreateObject(CorporationObj.CorporationUid) : (new EmployerFactory(objectContext)).FindFirst("CorporationUid={0}", CorporationObj.CorporationUid);

                // Person is reloaded by uid rather than taken from patientObj.Person. EmployerUid
                // is set from the employer's CorporationUid value.
                patientObj.Person.PersonEmployerPerson[0].Person = (new PersonFactory(objectContext)).FindFirst("PersonUid={0}", patientObj.Person.PersonUid);
                patientObj.Person.PersonEmployerPerson[0].EmployerUid = EmployerObj.CorporationUid;
                // The company phone is written on the corporation record reached through the
                // employer, not on the person. The number is set before the Work type, and an
                // absent phone leaves the stored one in place.
                if (CompanyPhone != "")
                {
                    patientObj.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.PhoneNumber = CompanyPhone;
                    patientObj.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.SetPhoneType(patientObj.Context, SystemGuid.PhoneType_Work);
                }
            }

            ViewProviderFactory viewProviderFact = new ViewProviderFactory(objectContext);
            // Provider and service site are matched only on the four ExternalID forms, with no
            // ANSICode or Name fallback.
            string ProviderExternalId = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']", FieldMaping), XMLMessage);
            string ServiceSiteExternalId = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ServiceSite.ExternalID']", FieldMaping), XMLMessage);
            ListServiceSiteFactory serviceSiteFact = new ListServiceSiteFactory(objectContext);
            if (ProviderExternalId != "")
            {
                ViewProvider providerObj = ((new ViewProviderFactory(objectContext)).FindFirst("ExternalID like {0}", ProviderExternalId) != null) ? (new ViewProviderFactory(objectContext)).FindFirst("ExternalID like {0}", ProviderExternalId) : ((new ViewProviderFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + ProviderExternalId) != null) ? (new ViewProviderFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + ProviderExternalId) : ((new ViewProviderFactory(objectContext)).FindFirst("ExternalID like {0}", ProviderExternalId + ",%") != null) ? (new ViewProviderFactory(objectContext)).FindFirst("ExternalID like {0}", ProviderExternalId + ",%") : (new ViewProviderFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + ProviderExternalId + ",%");

                // On a miss, the unmatched id is logged with a numeric code and the run stops.
                if (providerObj == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(9, ProviderExternalId, "ADTA08", objectContext, message.HL7MessageUid));
                    return;
                }
                // The patient stores the provider view's PersonUid, not the view row.
                patientObj.ProviderUid = providerObj.PersonUid;
            }
            if (ServiceSiteExternalId != "")
            {
                patientObj.ServiceSite = ((new ListServiceSiteFactory(objectContext)).FindFirst("ExternalID like {0}", ServiceSiteExternalId) != null) ? (new ListServiceSiteFactory(objectContext)).FindFirst("ExternalID like {0}", ServiceSiteExternalId) : ((new ListServiceSiteFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + ServiceSiteExternalId) != null) ? (new ListServiceSiteFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + ServiceSiteExternalId) : ((new ListServiceSiteFactory(objectContext)).FindFirst("ExternalID like {0}", ServiceSiteExternalId + ",%") != null) ? (new ListServiceSiteFactory(objectContext)).FindFirst("ExternalID like {0}", ServiceSiteExternalId + ",%") : (new ListServiceSiteFactory(objectContext)).FindFirst("ExternalID like {0}", "%," + ServiceSiteExternalId + ",%");

                if (patientObj.ServiceSite == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(10, ServiceSiteExternalId, "ADTA08", objectContext, message.HL7MessageUid));
                    return;
                }
            }

            // ProcessGT1 handles the guarantor data. When it returns false, the edits so far are
            // saved and the run ends before insurance and status updates, so the message is not
            // marked processed here.
            if (!ProcessGT1(objectContext, message, FieldMaping, XMLMessage, patientObj))
            {
                objectContext.SaveChanges(true, 30, null);
                return;
            }

            GenericFunctions oGenericFunctions = new GenericFunctions(message.MessageType, objectContext);
            // Insurance processing reports its outcome as text. RejectCleanTables is called before
            // that text is checked.
            string InsuranceProcessResults = oGenericFunctions.GenericInsuranceSegment(XMLMessage, FieldMaping, patientObj);
            CommonBase.RejectCleanTables(objectContext);
            // The message row is fetched with FindUnique and dereferenced in the success branch,
            // so it must exist.
            HL7Message hl7Message = hl7messageFactory.FindUnique("HL7MessageUid={0}", message.HL7MessageUid);

            // A result starting with "Error" is logged verbatim and ends the run without the save
            // below.
            if (InsuranceProcessResults.StartsWith("Error"))
            {

                logErrors.LogErrorMessage(new HL7InterfaceException(0, InsuranceProcessResults, "ADTA08", objectContext, message.HL7MessageUid));
                return;
            }
            else
            {
                hl7Message.Status = HL7MessageStatus.Processed;
                hl7Message.LastModifiedDate = DateTime.UtcNow;
            }

            // Persists the patient edits and the Processed status in one save.
            objectContext.SaveChanges(true, 30, null);

            //Delete if any Error log message is there
            ((MessagesToConsumeBase)message).HL7Message.Status = HL7MessageStatus.Processed;
            // Only the first error row found for this message is deleted, and a second save runs
            // only in that case. The Processed status set on the message's own HL7Message just
            // above is followed by a save only when such a row exists.
            HL7MessageError HL7ME = new HL7MessageErrorFactory(objectContext).FindFirst("HL7MessageUid = {0}", message.HL7MessageUid);
            if (HL7ME != null)
            {
                HL7ME.Delete();
                objectContext.SaveChanges(true, 30, null);
            }
        }
    }
}
