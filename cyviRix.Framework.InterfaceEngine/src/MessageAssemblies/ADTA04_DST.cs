/*
 * Imports one HL7 ADT A04 message, already held as XML, into patient records, driven by a second
 * XML document that maps business field names to XPaths into the message. ConsumeMessage
 * repeatedly asks GetHL7AttValue for the XPath mapped to a field and then asks GetHL7FieldValue to
 * read that XPath from the message. It validates the name and birth date, finds or creates the
 * patient, and then fills in demographics, coded lookups, contact, employer, provider, service
 * site, guarantor and insurance. Any failed check logs an HL7InterfaceException and returns early.
 * Only when every step succeeds is the stored message marked consumed, the context saved and any
 * earlier error row for the message deleted.
 */
using System;
using System.Xml;
using Neo.Core;
using Neo.Framework.BusinessObject;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    #region ADTA04
    /// <summary>
    /// Concrete implementation of the <see cref="IInterfaceProcessor">IInterfaceProcessor</see> interface.  
    /// </summary>
    /// 
    /// <remarks> 
    /// <p>
    /// This is a concrete class for processing HL7-ADTA04 messages.
    /// </p>
    /// </remarks>
    public class ADTA04_DST : CommonBase, IInterfaceProcessor
    {
        /// <summary>
        /// Every rejection in ConsumeMessage is reported through this one logger instead of being
        /// thrown. Each report is an HL7InterfaceException that carries the stored message's uid,
        /// so a failure can be traced back to the message. The constructor creates the logger once
        /// per processor instance, and nothing reassigns it.
        /// </summary>
        LogError logErrors;

        /// <summary>
        /// The logger has to exist before ConsumeMessage runs, because every early-return path in
        /// that method calls logErrors.LogErrorMessage.
        /// </summary>
        public ADTA04_DST()
        {
            logErrors = new LogError();
        }

        /// <summary>
        /// returns a boolean if the error should be handled in the MessageJob
        /// </summary>
        public bool HandleErrors
        {
            // The getter returns a constant and reads no state, so every instance reports the same
            // value.
            get { return true; }
        }

        /// <summary>
        /// All arguments are ignored and an empty string is returned for every call. This processor
        /// only does work on the consuming side, in ConsumeMessage.
        /// </summary>
        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, Guid uid, string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {
            return "";
        }

        private void UpdateDB()
        {
        }
        /// <summary>
        /// The work runs in a fixed order: validate the input, match or create the patient, set the
        /// person fields and coded lookups, then the contact, employer, provider, site, guarantor
        /// and insurance. Only then is the message marked consumed and saved. Every failure logs an
        /// HL7InterfaceException and returns before this method's SaveChanges call. Later checks
        /// can still reject the message after earlier steps have already changed the patient in
        /// objectContext. Lookup sections that depend on one another, such as the guarantor's main
        /// account, need the patient to be resolved first.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
        {
            PersonFactory pfact = new PersonFactory(objectContext);
            XmlDocument xmlFieldMapping = new XmlDocument();
            XmlDocument xmlHL7Message = new XmlDocument();
            Guid hl7MessageUid = Guid.Empty;
            // The uid is captured once so that every error logged further down refers to the same
            // stored message.
            hl7MessageUid = message.HL7MessageUid;
            // If either the message XML or the mapping table is null, there is nothing to parse,
            // so the method logs and stops before any XmlDocument.LoadXml call could fail on empty
            // input.
            if (message.XmlMessage == null || messageXmlDefinition.FieldMappingTable == null)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "XMLMessage contains no data", "ADTA04", objectContext, hl7MessageUid));
                return;
            }
            // The mapping table is parsed as-is. Its HL7FieldMapping nodes are searched by the
            // FieldName attribute in every GetHL7AttValue call below.
            xmlFieldMapping.LoadXml((messageXmlDefinition.FieldMappingTable).ToString());
            // Carriage returns and line feeds are removed before parsing. Without this, InnerText
            // values read by GetHL7FieldValue could carry line breaks into names, numbers and
            // lookup keys, and the exact-match lookups would then fail.
            xmlHL7Message.LoadXml(message.XmlMessage.ToString().Replace("\r", "").Replace("\n", ""));

            // Each value is read in two steps: the field name selects a mapping node, and that
            // node's XPath selects text from the message. A missing mapping gives "", and
            // GetHL7FieldValue returns "" for an empty XPath, so these strings come back empty
            // rather than null.
            string sExternalID = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", xmlFieldMapping), xmlHL7Message);
            string sFirstName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.FirstName']", xmlFieldMapping), xmlHL7Message);
            string sLastName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.LastName']", xmlFieldMapping), xmlHL7Message);
            string sPatientBirthDate = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", xmlFieldMapping), xmlHL7Message);
            string PhoneType = "";
            string sPhoneNumber = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", xmlFieldMapping), xmlHL7Message);
            string sPh1Area = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberArea']", xmlFieldMapping), xmlHL7Message);
            string sPh1PhoneNumber = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumber']", xmlFieldMapping), xmlHL7Message);
            string sPh1Ext = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberExt']", xmlFieldMapping), xmlHL7Message);
            // This summary of the identifying fields is used only in the error texts below, so a
            // rejected message can be recognised in the log without opening the XML.
            string PatientName = "Birth Date = " + sPatientBirthDate + ", Phone Number = " + sPhoneNumber + ", First Name = " + sFirstName + " and Last Name = " + sLastName;
            // First name, last name and birth date are all required to match a patient. A message
            // missing any of them is rejected before any database lookup.
            if (sFirstName == "")
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "Patient First Name - Not found for patient " + PatientName, "ADTA04", objectContext, hl7MessageUid));
                return;
            }
            if (sLastName == "")
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "Patient Last Name - Not found for patient " + PatientName, "ADTA04", objectContext, hl7MessageUid));
                return;
            }
            // A birth date shorter than eight characters cannot hold a full yyyyMMdd date, so it
            // is rejected. For example, "1980" has length 4 and is logged here.
            if (sPatientBirthDate.Length < 8)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "Length of Birth date Should be more than 8 characters", "ADTA04", objectContext, hl7MessageUid));
                return;
            }
            if (sPatientBirthDate == "" || sPatientBirthDate == "00000000")
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "Patient Birth Date - Not found for patient " + PatientName, "ADTA04", objectContext, hl7MessageUid));
                return;
            }

            Patient patient = null;
            string dayCount = null;
            string _TimeCount = "";
            // Timestamps longer than ten characters are padded to fourteen with zeros and
            // rewritten as "yyyy-MM-dd HH:mm:ss". For example, "198002151230" becomes
            // "19800215123000", which splits into "19800215" and "12:30:00". After the dashes are
            // inserted at 4 and 7, the result is "1980-02-15 12:30:00".
            if (sPatientBirthDate.Length > 10)
            {
                sPatientBirthDate = sPatientBirthDate.PadRight(14, '0');
                dayCount = sPatientBirthDate.Substring(0, 8).ToString();
                _TimeCount = sPatientBirthDate.Substring(8, 2) + ":" + sPatientBirthDate.Substring(10, 2) + ":" + sPatientBirthDate.Substring(12);
                dayCount = dayCount.Insert(4, "-").Insert(7, "-");
                sPatientBirthDate = dayCount + " " + _TimeCount;
            }
            else if (sPatientBirthDate.Length != 10 && sPatientBirthDate.Length == 8)
            {
                sPatientBirthDate = sPatientBirthDate.Insert(4, "-").Insert(7, "-");
            }
            patient = null;
            // A patient is matched only when all four values agree: first name, last name, birth
            // date and phone number. The birth date is parsed from the normalized string with
            // Convert.ToDateTime, which uses the current culture. A different phone number
            // therefore gives zero matches, even when the name and birth date are the same.
            IEntityObjectList<ViewFindPatient> ViewPat = new ViewFindPatientFactory(objectContext).Find("FirstName={0} and LastName={1} and Birthdate={2} and PhoneNumber={3}", new object[] { sFirstName, sLastName, Convert.ToDateTime(sPatientBirthDate), sPhoneNumber });
            if (ViewPat.Count == 0)
            {
                // With no match on the four fields, the external id is checked separately. More
                // than one existing patient with this id rejects the message. Zero or one existing
                // patient lets a new patient be created.
                if ((sExternalID != "") && (sExternalID != null))
                {
                    IEntityObjectList<ViewFindPatient> ViewOfPat = new ViewFindPatientFactory(objectContext).Find("ExternalID={0}", new object[] { sExternalID });
                    if (ViewOfPat.Count > 1)
                    {
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, "Duplication of external id not allowed for the Patient " + sExternalID, "ADTA04", objectContext, hl7MessageUid));
                        return;
                    }
                }
                // From here on, the same code fills either this new patient or an existing one.
                // The field assignments below do not depend on which branch produced it.
                patient = new PatientFactory(objectContext).CreateObject();
            }
            else if (ViewPat.Count == 1)
            {

                // The view row only supplies the PersonUid. The full Patient entity is loaded by
                // that uid so its Person and related collections can be updated.
                patient = new PatientFactory(objectContext).FindFirst("PersonUid={0}", new object[] { ViewPat[0].PersonUid });
            }
            else
            {
                // Several stored patients share the name, birth date and phone combination. The
                // message cannot be tied to one of them, so nothing is updated.
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "Multiple patient for " + PatientName + " Combination  is matching", "ADTA04", objectContext, message.HL7MessageUid));
                return;
            }
            // The external id is overwritten even when it is empty. On a matched patient, an empty
            // PID id therefore replaces whatever id was stored.
            patient.ExternalID = sExternalID;
            if (sFirstName != "")
                patient.Person.FirstName = sFirstName;
            if (sLastName != "")
                patient.Person.LastName = sLastName;
            
            
            // The birth date is parsed again from the same normalized string used in the match
            // query, so the stored value equals the value that was matched.
            patient.Person.Birthdate = Convert.ToDateTime(sPatientBirthDate);
            // The patient is marked active on every successful pass. A matched patient that was
            // inactive is reactivated by this message.
            patient.Inactive = false;
            // The death date is optional. When it is present, it goes through the same
            // normalization as the birth date. When it is empty, any stored death date is left
            // untouched.
            string sPatientDeathDate = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Deathdate']", xmlFieldMapping), xmlHL7Message);
            if (sPatientDeathDate != "")
            {
                string dayCount1 = null;
                string _TimeCount1 = "";
                if (sPatientDeathDate.Length > 10)
                {
                    sPatientDeathDate = sPatientDeathDate.PadRight(14, '0');
                    dayCount1 = sPatientDeathDate.Substring(0, 8).ToString();
                    _TimeCount1 = sPatientDeathDate.Substring(8, 2) + ":" + sPatientDeathDate.Substring(10, 2) + ":" + sPatientDeathDate.Substring(12);
                    dayCount1 = dayCount1.Insert(4, "-").Insert(7, "-");
                    sPatientDeathDate = dayCount1 + " " + _TimeCount1;
                }
                else if (sPatientDeathDate.Length != 10 && sPatientDeathDate.Length == 8)
                {
                    sPatientDeathDate = sPatientDeathDate.Insert(4, "-").Insert(7, "-");
                }
                patient.Person.Deathdate = Convert.ToDateTime(sPatientDeathDate);
            }
            string sMedicalRecordNumber = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'MedicalRecordNumber']", xmlFieldMapping), xmlHL7Message);
            // If no medical record number is mapped or sent, the external id is used instead. This
            // way a new patient always gets a record number, even if that number is empty.
            if (sMedicalRecordNumber == "" || sMedicalRecordNumber == null)
            {
                patient.MedicalRecordNumber = sExternalID;
            }
            else
            {
                patient.MedicalRecordNumber = sMedicalRecordNumber;
            }
            //Added for Patient Class Update in PV1 - Start 
            string sPatientClass = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Patient.PatientClass.ANSICode']", xmlFieldMapping), xmlHL7Message);
            // An empty PV1 patient class defaults to "O". That guarantees the lookup below always
            // runs with a non-empty key.
            if (sPatientClass == "")
            {
                sPatientClass = "O";
            }
            if (sPatientClass != "")
            {
                // The search tries six queries in order and takes the first hit. All of them
                // require Inactive=0. First comes an exact ExternalID, then ExternalID ending in
                // ",X", then starting with "X,", then containing ",X,". After that it tries
                // ANSICode, and finally Name. ExternalID can therefore hold a comma list. For
                // example, ExternalID "O,OUT" matches "O" on the "X,%" pattern. Each query that
                // returns a hit is run twice, once for the null test and once to fetch the result.
                patient.PatientClass = (new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sPatientClass }) == null) ? ((new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sPatientClass }) == null) ? ((new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sPatientClass + ",%" }) == null) ? ((new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sPatientClass + ",%" }) == null) ? ((new ListPatientClassFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sPatientClass }) == null) ? new ListPatientClassFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { sPatientClass }) : new ListPatientClassFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sPatientClass })) : new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sPatientClass + ",%" })) : new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sPatientClass + ",%" })) : new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sPatientClass })) : new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sPatientClass });
                // Not even the Name fallback matched, so the class cannot be resolved. The code is
                // logged with the raw class value as its detail.
                if (patient.PatientClass == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(26, sPatientClass, "ADTA04", objectContext, hl7MessageUid));
                    return;
                }

            }
            //Added for Patient Class Update in PV1 - End 
            patient.ExternalID = sExternalID;
            string sPrefix = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Prefix']", xmlFieldMapping), xmlHL7Message);
            // This is the pattern for optional person fields down to the driver's license. A
            // non-empty value overwrites the stored one. An empty value leaves the stored value as
            // it was, so a message cannot clear these fields.
            if (sPrefix != "")
            {
                patient.Person.Prefix = sPrefix;
            }

            string sMiddleName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MiddleName']", xmlFieldMapping), xmlHL7Message);
            if (sMiddleName != "")
            {
                patient.Person.MiddleName = sMiddleName;
            }

            string sSuffix = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Suffix']", xmlFieldMapping), xmlHL7Message);
            if (sSuffix != "")
            {
                patient.Person.Suffix = sSuffix;
            }
            string sEmail1 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Email1']", xmlFieldMapping), xmlHL7Message);
            if (sEmail1 != "")
            {
                patient.Person.Email1 = sEmail1;
            }

            string sAkaFirstName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaFirstName']", xmlFieldMapping), xmlHL7Message);
            if (sAkaFirstName != "")
            {
                patient.Person.AkaFirstName = sAkaFirstName;
            }
            string sAkaLastName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaLastName']", xmlFieldMapping), xmlHL7Message);
            if (sAkaLastName != "")
            {
                patient.Person.AkaLastName = sAkaLastName;
            }
            string sSocialSecurityNumber = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", xmlFieldMapping), xmlHL7Message);
            // A social security number of all zeros is treated like a missing one. Both cases set
            // the property to null through SetProperty rather than storing an empty or zero
            // string.
            if (sSocialSecurityNumber != "" && sSocialSecurityNumber != "000000000")
            {
                patient.Person.SocialSecurityNumber = sSocialSecurityNumber;
            }
            else
            {
                patient.Person.SetProperty("SocialSecurityNumber", null);
            }
            string sDriverLicenseNumber = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.DriverLicenseNumber']", xmlFieldMapping), xmlHL7Message);
            if (sDriverLicenseNumber != "")
            {
                patient.Person.DriverLicenseNumber = sDriverLicenseNumber;
            }
            //Get Gender Id 
            string sGender = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Gender.ANSICode']", xmlFieldMapping), xmlHL7Message);
            // Gender is only resolved when the message supplies it. An empty value leaves the
            // patient's current gender unchanged.
            if (sGender != "")
            {
                // This is the same six-step ExternalID/ANSICode/Name search as the patient class,
                // here against the gender list. An unresolved gender rejects the message.
                patient.Person.Gender = (new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sGender }) == null) ? ((new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sGender }) == null) ? ((new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sGender + ",%" }) == null) ? ((new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sGender + ",%" }) == null) ? ((new ListGenderFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sGender }) == null) ? new ListGenderFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { sGender }) : new ListGenderFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sGender })) : new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sGender + ",%" })) : new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sGender + ",%" })) : new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sGender })) : new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sGender });
                if (patient.Person.Gender == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(3, sGender, "ADTA04", objectContext, hl7MessageUid));
                    return;
                }
            }

            //Precaution Code: Extracting Language Name if External id is not present
            string vLanguageEId = "";
            // If the language external id is not mapped or is empty, the language name field is
            // used as the key instead. Either value then goes through the same search below.
            vLanguageEId = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.ExternalID']", xmlFieldMapping), xmlHL7Message);
            if (vLanguageEId == "")
                vLanguageEId = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.Name']", xmlFieldMapping), xmlHL7Message);

            if (vLanguageEId != "")
            {
                // The language search has only five steps. It tries the four ExternalID patterns
                // with Inactive=0, and then a Name match that has no Inactive condition. There is
                // no ANSICode step in this chain.
                patient.Person.Language = (new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { vLanguageEId }) == null) ? ((new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + vLanguageEId }) == null) ? ((new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { vLanguageEId + ",%" }) == null) ? ((new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + vLanguageEId + ",%" }) == null) ? new ListLanguageFactory(objectContext).FindFirst("Name Like {0}", new object[] { vLanguageEId }) : new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + vLanguageEId + ",%" })) : new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { vLanguageEId + ",%" })) : new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + vLanguageEId })) : new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { vLanguageEId });

                if (patient.Person.Language == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(4, vLanguageEId, "ADTA04", objectContext, hl7MessageUid));
                    return;
                }
            }
            //Get Marital Status Id
            string sMaritalStatus = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MaritalStatus.ExternalID']", xmlFieldMapping), xmlHL7Message).Replace("\"", "");
            // Double quotes were stripped when the value was read. A field sent as two quote
            // characters therefore becomes empty, and the marital status lookup is skipped.
            if (sMaritalStatus != "")
            {
                // This is the same six-step search, against the marital status list. A non-empty
                // status that cannot be resolved rejects the message.
                patient.Person.MaritalStatus = (new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sMaritalStatus }) == null) ? ((new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sMaritalStatus }) == null) ? ((new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sMaritalStatus + ",%" }) == null) ? ((new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sMaritalStatus + ",%" }) == null) ? ((new ListMaritalStatusFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sMaritalStatus }) == null) ? new ListMaritalStatusFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { sMaritalStatus }) : new ListMaritalStatusFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sMaritalStatus })) : new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sMaritalStatus + ",%" })) : new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sMaritalStatus + ",%" })) : new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sMaritalStatus })) : new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sMaritalStatus });
                if (patient.Person.MaritalStatus == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(5, sMaritalStatus, "ADTA04", objectContext, hl7MessageUid));
                    return;
                }
            }

            //Get Ethnicity Id
            string sEthnicity = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Ethnicity.ANSICode']", xmlFieldMapping), xmlHL7Message);
            // When an ethnicity is sent and resolved, it is linked to the person. An empty value
            // adds or changes no link.
            if (sEthnicity != "")
            {
                // This is the same six-step search, against the ethnicity list. An unresolved
                // value rejects the message.
                ListEthnicity Ethnicity = (new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sEthnicity }) == null) ? ((new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sEthnicity }) == null) ? ((new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sEthnicity + ",%" }) == null) ? ((new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sEthnicity + ",%" }) == null) ? ((new ListEthnicityFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sEthnicity }) == null) ? new ListEthnicityFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { sEthnicity }) : new ListEthnicityFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sEthnicity })) : new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sEthnicity + ",%" })) : new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sEthnicity + ",%" })) : new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sEthnicity })) : new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sEthnicity });
                if (Ethnicity == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(6, sEthnicity, "ADTA04", objectContext, hl7MessageUid));
                    return;
                }
                // If the person is already linked to this ethnicity, that link is reused, so
                // repeated messages do not create duplicate links. Links to other ethnicities are
                // not removed.
                RelPersonEthnicity relPersonEthnicity = patient.Person.RelPersonEthnicityPerson.FindFirst("EthnicityUid = {0}", new object[] { Ethnicity.EthnicityUid }) ??
                        new RelPersonEthnicityFactory(objectContext).CreateObject();

                relPersonEthnicity.Person = patient.Person;
                relPersonEthnicity.Ethnicity = Ethnicity;
                // Whether the link is reused or new, it is set to display order 0 and gets a fresh
                // UTC modification time.
                relPersonEthnicity.DisplayOrder = 0;
                relPersonEthnicity.LastModifiedDate = DateTime.UtcNow;
            }

            //Get Race Id
            string sRace = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Race.ExternalID']", xmlFieldMapping), xmlHL7Message).Replace("\"", "");
            // Race follows the same path as ethnicity. Quotes are stripped on read, the six-step
            // search runs, an existing link with this race is reused or a new one is created, and
            // other race links are kept.
            if (sRace != "")
            {
                ListRace race = (new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sRace }) == null) ? ((new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sRace }) == null) ? ((new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sRace + ",%" }) == null) ? ((new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sRace + ",%" }) == null) ? ((new ListRaceFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sRace }) == null) ? new ListRaceFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { sRace }) : new ListRaceFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sRace })) : new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sRace + ",%" })) : new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sRace + ",%" })) : new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sRace })) : new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sRace });
                if (race == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(7, sRace, "ADTA04", objectContext, hl7MessageUid));
                    return;
                }
                // The lookup is scoped to this person's own race links, so another person's link
                // to the same race is never reused here.
                RelPersonRace relPersonRace = patient.Person.RelPersonRacePerson.FindFirst("RaceUid = {0}", new object[] { race.RaceUid }) ??
                        new RelPersonRaceFactory(objectContext).CreateObject();

                relPersonRace.Person = patient.Person;
                relPersonRace.Race = race;
                relPersonRace.DisplayOrder = 0;
                relPersonRace.LastModifiedDate = DateTime.UtcNow;
            }

            //Get Address1
            string sAddress1 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address1']", xmlFieldMapping), xmlHL7Message);
            // All address parts are read before any of them is applied. The block further down
            // then updates only the parts that arrived non-empty.
            string sAddress2 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address2']", xmlFieldMapping), xmlHL7Message);
            string sCity = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.City']", xmlFieldMapping), xmlHL7Message);

            // Issue about more than 3 digit state code. Align to the pervasive table. Pervasive address state table col limit to 3
            
            string sState = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.State']", xmlFieldMapping), xmlHL7Message);
            // For example, a state value "Ontario" is cut to "Ont" before it is stored.
            if (sState.Length > 3)
            {
                sState = sState.Substring(0, 3);
            }

            // The zip and country are taken as sent, with no length limit or format check.
            string sZip = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Zip']", xmlFieldMapping), xmlHL7Message);
            string sCountry = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Country']", xmlFieldMapping), xmlHL7Message);

            //Get Phone1
            if (sPhoneNumber != "")
            {
                // The attribute value for the Phone1 mapping is read here as a plain string, not
                // used as an XPath. It is compared with the two literal markers below.
                PhoneType =
                    GetHL7AttValue(
                        "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']",
                        xmlFieldMapping);
                String vXPath = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']";
                // A mapping attribute of "//TelHome" or "//TelWorking" fixes the phone type
                // directly. Any other mapping takes the type from the text after the
                // PhoneDelimiter in the phone value.
                if (PhoneType == "//TelHome" || PhoneType == "//TelWorking")
                {
                    PhoneType = PhoneType.Substring(5); // to remove //Tel from extracted Phone Type (ex: //TelHome to Home)
                }
                else
                {
                    // For example, with PhoneDelimiter "^" and a value of "5551234^Work",
                    // GetPhoneType gives "Work". Without a delimiter in the mapping or in the
                    // value, the type is "Home".
                    PhoneType = GetPhoneType(sPhoneNumber, xmlFieldMapping, vXPath);
                }
                // The number is cut at the same delimiter, so "5551234^Work" is stored as
                // "5551234". This replaces the raw value used in the earlier patient match.
                sPhoneNumber = GetPhoneNumber(sPhoneNumber, xmlFieldMapping, vXPath);
                // The type is resolved by name. If no phone type matches, the Phone1 type uid
                // stays Guid.Empty, which the following checks detect.
                patient.Person.Phone1.SetPhoneType(patient.Context, PhoneType);
                // An unknown type name falls back to "other". The message is rejected only if that
                // fallback cannot be resolved either.
                if (patient.Person.Phone1.PhoneTypeUid == Guid.Empty)
                {
                    patient.Person.Phone1.SetPhoneType(patient.Context, "other");
                }
                if (patient.Person.Phone1.PhoneTypeUid == Guid.Empty)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(8, PhoneType, "ADTA04", objectContext, hl7MessageUid));
                    return;

                }
                patient.Person.Phone1.PhoneNumber = sPhoneNumber;
            }

            //Get Phone2
            string sPh2PhoneNumber = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", xmlFieldMapping), xmlHL7Message);
            // The Phone2 area, number and extension are read one by one here, but the
            // concatenation below reads them again through their XPaths.
            string sPh2Area = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberArea']", xmlFieldMapping), xmlHL7Message);
            string sPh2Number = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumber']", xmlFieldMapping), xmlHL7Message);
            string sPh2Ext = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberExt']", xmlFieldMapping), xmlHL7Message);
            // If Phone2 is not mapped or sent as a whole number, it is built from its parts by
            // Getphone. For example, area "555", number "1234567" and extension "89" give
            // "555123456789".
            if (sPh2PhoneNumber == "")
            {
                sPh2PhoneNumber = Getphone(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberArea']", xmlFieldMapping),
                    GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumber']", xmlFieldMapping),
                    GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberExt']", xmlFieldMapping), xmlHL7Message);
            }
            // Phone2 follows the Phone1 steps for type and delimiter. A non-empty value is still
            // split on the PhoneDelimiter of the Phone2 mapping.
            if (sPh2PhoneNumber != "")
            {
                PhoneType =
                    GetHL7AttValue(
                        "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']",
                        xmlFieldMapping);
                String vXPath = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']";
                if (PhoneType == "//TelHome" || PhoneType == "//TelWorking")
                {
                    PhoneType = PhoneType.Substring(5); // to remove //Tel from extracted Phone Type (ex: //TelHome to Home)
                }
                else
                {
                    PhoneType = GetPhoneType(sPh2PhoneNumber, xmlFieldMapping, vXPath);
                }
                sPh2PhoneNumber = GetPhoneNumber(sPh2PhoneNumber, xmlFieldMapping, vXPath);
                // The type is set without the "other" fallback or error check used for Phone1. The
                // number below is stored whatever the type lookup found.
                patient.Person.Phone2.SetPhoneType(patient.Context, PhoneType);

                patient.Person.Phone2.PhoneNumber = sPh2PhoneNumber;
            }
            // The address block is entered only when at least one part is present. Inside it, each
            // part overwrites the stored value only when it is non-empty, so a partial address
            // keeps the other stored parts.
            if (sAddress1 != "" || sAddress2 != "" || sCity != "" || sState != "" || sZip != "" || sCountry != "")
            {
                if (sAddress1 != "")
                {
                    patient.Person.Address1.Address1 = sAddress1;
                }
                if (sAddress2 != "")
                {
                    patient.Person.Address1.Address2 = sAddress2;
                }
                if (sCity != "")
                {
                    patient.Person.Address1.City = sCity;
                }
                if (sState != "")
                {
                    patient.Person.Address1.State = sState;
                }
                if (sZip != "")
                {
                    patient.Person.Address1.Zip = sZip;
                }
                if (sCountry != "")
                {
                    patient.Person.Address1.Country = sCountry;
                }
                // The person's modification time is refreshed only when some address part arrived.
                // Other person field changes above do not set it.
                patient.Person.LastModifiedDate = DateTime.UtcNow;
            }
            //Get PersonContact start

            PersonContactFactory contactFactory = new PersonContactFactory(objectContext);
            // The contact name and phone come from the PV1 mappings. The name is expected as
            // "Last,First" and is split below.
            string IName = GetHL7FieldValue(GetHL7AttValue
                    ("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonContact.Person.Name']", xmlFieldMapping), xmlHL7Message);
            string ICNPhoneNumber = GetHL7FieldValue(GetHL7AttValue
                ("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonContact.Person.Phone1.PhoneNumber']", xmlFieldMapping), xmlHL7Message);
            string iCLastName = "";
            string iCFirstName = "";
            if (IName != "")
            {
                // The name is split on commas. "Doe,Jane" gives last name "Doe" and first name
                // "Jane", "Doe" alone gives only a last name, and any third part such as
                // "Doe,Jane,A" is ignored.
                string[] sFilterPattern = IName.Split(',');
                if (sFilterPattern.Length == 1)
                {
                    iCLastName = sFilterPattern[0];
                }
                else if (sFilterPattern.Length > 1)
                {
                    iCLastName = sFilterPattern[0];
                    iCFirstName = sFilterPattern[1];
                }
                // If the first contact row found for this person is not already in the loaded
                // collection, a new contact row is added. Index 0 below then always refers to an
                // existing entry.
                if (!patient.Person.PersonContactPerson.Contains(contactFactory.FindFirst("PersonUid={0}", new object[] { patient.Person.PersonUid })))
                {
                    patient.Person.PersonContactPerson.Add(new PersonContactFactory(objectContext).CreateObject());
                }
                // The first entry's own contact person is reused when its name matches the
                // contact's last and first name. Otherwise a new person is created for the contact.
                patient.Person.PersonContactPerson[0].ContactPerson = (
                    new PersonFactory(objectContext).FindFirst("LastName like {0} and  FirstName like {1} and PersonUid={2}", new object[] { iCLastName, iCFirstName, patient.Person.PersonContactPerson[0].ContactPersonUid })) == null ?
                    new PersonFactory(objectContext).CreateObject() :
                    new PersonFactory(objectContext).FindFirst("LastName like {0} and  FirstName like {1} and PersonUid={2}", new object[] { iCLastName, iCFirstName, patient.Person.PersonContactPerson[0].ContactPersonUid });

                // The names from the message are written onto whichever contact person was chosen,
                // so a newly created contact person gets the message's names.
                patient.Person.PersonContactPerson[0].ContactPerson.LastName = iCLastName;
                patient.Person.PersonContactPerson[0].ContactPerson.FirstName = iCFirstName;
                // A sent contact phone is stored as a home phone. An empty one deletes the contact
                // person's Phone1, so a message without a contact phone clears a stored one.
                if (ICNPhoneNumber != "")
                {
                    patient.Person.PersonContactPerson[0].ContactPerson.Phone1.SetPhoneType(patient.Context, SystemGuid.PhoneType_Home);
                    patient.Person.PersonContactPerson[0].ContactPerson.Phone1.PhoneNumber = ICNPhoneNumber;
                }
                else
                    patient.Person.PersonContactPerson[0].ContactPerson.Phone1.Delete();
            }
            //Get PersonContact End

            //Get Employer Start
            EmployerFactory EmpFactory = new EmployerFactory(objectContext);
            // The employer is resolved in three layers: a Corporation found by name, the Employer
            // keyed by that corporation's uid, and the PersonEmployer link at index 0 of the
            // person's collection.
            CorporationFactory CorFactory = new CorporationFactory(objectContext);
            PersonEmployerFactory PersonEmpFactory = new PersonEmployerFactory(objectContext);

            string Employer_name = GetHL7FieldValue(
                                GetHL7AttValue(
                                @"//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonEmployer.Employer.Corporation.Name']",
                                xmlFieldMapping), xmlHL7Message);
            string Employer_Phone = GetHL7FieldValue(GetHL7AttValue
                ("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonEmployer.Employer.Corporation.Phone1.PhoneNumber']", xmlFieldMapping), xmlHL7Message);
            if (Employer_name != "")
            {
                // This works like the contact block. A new link row is added unless the first
                // stored link for this person is already in the collection, so index 0 exists
                // below.
                if (!patient.Person.PersonEmployerPerson.Contains(PersonEmpFactory.FindFirst("PersonUid={0}", new object[] { patient.Person.PersonUid })))
                {
                    patient.Person.PersonEmployerPerson.Add(new PersonEmployerFactory(objectContext).CreateObject());
                }

                // The corporation is matched on Name with a LIKE comparison and created if
                // missing. Its name is then set to the sent value, so an existing corporation's
                // name is normalized to the message text.
                Corporation corporation = (new CorporationFactory(objectContext).FindFirst("Name like {0}", new object[] { Employer_name })) == null ?
                new CorporationFactory(objectContext).CreateObject() :
                new CorporationFactory(objectContext).FindFirst("Name like {0}", new object[] { Employer_name });
                corporation.Name = Employer_name;
                // An Employer that does not exist yet for the corporation is created with the
                // corporation uid passed to CreateObject. The link below stores that corporation
                // uid as the EmployerUid.
                Employer emp = new EmployerFactory(objectContext).FindFirst("CorporationUid={0}", new object[] { corporation.CorporationUid }) == null ?
                    new EmployerFactory(objectContext).CreateObject(corporation.CorporationUid) :
                    new EmployerFactory(objectContext).FindFirst("CorporationUid={0}", new object[] { corporation.CorporationUid });

                // The person is reloaded by the patient's own PersonUid and assigned to the first
                // employer link.
                patient.Person.PersonEmployerPerson[0].Person = new PersonFactory(objectContext).FindFirst("PersonUid={0}", new object[] { patient.Person.PersonUid });
                patient.Person.PersonEmployerPerson[0].EmployerUid = emp.CorporationUid;
                // An employer phone is stored as a work phone on the corporation, so every person
                // linked to that corporation sees the same number.
                if (Employer_Phone != "")
                {
                    patient.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.PhoneNumber = Employer_Phone;

                    patient.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.SetPhoneType(patient.Context, SystemGuid.PhoneType_Work);
                }
            }
            //Get Employer End
            // Assigning  Provider.ExternalID to Patient.ProviderUid.
            // Assigning  ServiceSite.ExternalID to Patient.ServiceSite.
            string sProviderId = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']", xmlFieldMapping), xmlHL7Message);
            string sServiceSiteId = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ServiceSite.ExternalID']", xmlFieldMapping), xmlHL7Message);
            // The provider is searched only by the four ExternalID patterns with Inactive=0.
            // Unlike the coded lists, there is no ANSICode or Name step.
            if (sProviderId != "")
            {
                // For example, provider ExternalID "P12,P12-OLD" is found for "P12" by the "X,%"
                // pattern.
                ViewProvider vprovider = (new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sProviderId }) == null) ? ((new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sProviderId }) == null) ? ((new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sProviderId + ",%" }) == null) ? new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sProviderId + ",%" }) : new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sProviderId + ",%" })) : new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sProviderId })) : new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sProviderId });
                if (vprovider == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(9, sProviderId, "ADTA04", objectContext, hl7MessageUid));
                    return;
                }
                // Only the provider's PersonUid is kept on the patient. The view row itself is not
                // attached.
                patient.ProviderUid = vprovider.PersonUid;
            }
            if (sServiceSiteId != "")
            {
                // The service site uses the same four ExternalID patterns as the provider. An id
                // that cannot be resolved rejects the message with its own code.
                patient.ServiceSite = (new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sServiceSiteId }) == null) ? ((new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sServiceSiteId }) == null) ? ((new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sServiceSiteId + ",%" }) == null) ? new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sServiceSiteId + ",%" }) : new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sServiceSiteId + ",%" })) : new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sServiceSiteId })) : new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sServiceSiteId });
                if (patient.ServiceSite == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(10, sServiceSiteId, "ADTA04", objectContext, hl7MessageUid));
                    return;
                }
            }
            // This timestamp is set after all patient-level fields and before the guarantor and
            // insurance steps, so it is refreshed even if a later step rejects the message.
            patient.LastModifiedDate = DateTime.UtcNow;
            string sGT1ExternalID = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'ExternalID']", xmlFieldMapping), xmlHL7Message);
            string sGT1LastName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'LastName']", xmlFieldMapping), xmlHL7Message);
            string sGT1RelationshipName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Relationship.Name']", xmlFieldMapping), xmlHL7Message);
            // The guarantor is processed only when the GT1 external id is non-empty. The GT1 last
            // name and relationship are read earlier but are used only inside this block.
            if (sGT1ExternalID != null && sGT1ExternalID != "")
            {
                string sGT1SSN = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'SocialSecurityNumber']", xmlFieldMapping), xmlHL7Message);
                // An existing responsible party with this external id means the guarantor already
                // exists. Its person is then reused as stored, and none of the GT1 name, address
                // or phone fields are applied to it.
                AccountResponsibleParty accountresponsibleParty = new AccountResponsiblePartyFactory(objectContext).FindFirst("ExternalID={0}", new object[] { sGT1ExternalID });
                Person GT1Person = null;
                if (accountresponsibleParty != null)
                {
                    GT1Person = new PersonFactory(objectContext).FindFirst("PersonUid={0} ", new object[] { accountresponsibleParty.PersonUid });
                }
                else
                {
                    // These GT1 fields are read only when no responsible party exists yet, because
                    // they are used only to build a new guarantor person.
                    string sGT1FirstName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'FirstName']", xmlFieldMapping), xmlHL7Message);
                    string sGT1MiddleName = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'MiddleName']", xmlFieldMapping), xmlHL7Message);
                    string sGT1Phone1 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Phone1.PhoneNumber']", xmlFieldMapping), xmlHL7Message);
                    string sGT1Phone2 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Phone2.PhoneNumber']", xmlFieldMapping), xmlHL7Message);
                    string sGT1Gender = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Gender.ANSICode']", xmlFieldMapping), xmlHL7Message);
                    string sBirthdate = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Birthdate']", xmlFieldMapping), xmlHL7Message);
                    // The guarantor birth date goes through the same yyyyMMdd or timestamp
                    // normalization as the patient's. Empty and all-zero dates are left as they
                    // are and stored as null below.
                    if (sBirthdate != "" && sBirthdate != "00000000")
                    {
                        string BirthdateString = null;
                        string BirthdateTimeString = "";
                        if (sBirthdate.Length > 10)
                        {
                            sBirthdate = sBirthdate.PadRight(14, '0');
                            BirthdateString = sBirthdate.Substring(0, 8).ToString();
                            BirthdateTimeString = sBirthdate.Substring(8, 2) + ":" + sBirthdate.Substring(10, 2) + ":" + sBirthdate.Substring(12);
                            BirthdateString = BirthdateString.Insert(4, "-").Insert(7, "-");
                            sBirthdate = BirthdateString + " " + BirthdateTimeString;
                        }
                        else if (sBirthdate.Length != 10 && sBirthdate.Length == 8)
                        {
                            sBirthdate = sBirthdate.Insert(4, "-").Insert(7, "-");
                        }
                    }
                    // GT1Person was set to null before this branch, so a new guarantor person is
                    // created here from the GT1 fields.
                    if (GT1Person == null)
                    {
                        GT1Person = new PersonFactory(objectContext).CreateObject();
                        // Missing GT1 names and SSN are stored as null through SetProperty. The
                        // last name is the exception: it gets a single space instead, so the
                        // person always has a non-null last name.
                        if (sGT1SSN != "")
                            GT1Person.SocialSecurityNumber = sGT1SSN;
                        else
                            GT1Person.SetProperty("SocialSecurityNumber", null);
                        if (sGT1FirstName != "")
                            GT1Person.FirstName = sGT1FirstName;
                        else
                            GT1Person.SetProperty("FirstName", null);
                        if (sGT1MiddleName != "")
                            GT1Person.MiddleName = sGT1MiddleName;
                        else
                            GT1Person.SetProperty("MiddleName", null);
                        if (sGT1LastName != "")
                            GT1Person.LastName = sGT1LastName;
                        else
                            GT1Person.LastName = " ";
                        // An empty or all-zero GT1 birth date stores null. Any other value is
                        // parsed from the normalized string.
                        if (sBirthdate != "" && sBirthdate != "00000000")
                        {
                            GT1Person.Birthdate = Convert.ToDateTime(sBirthdate);
                        }
                        else
                        {
                            GT1Person.SetProperty("Birthdate", null);
                        }
                        GT1Person.LastModifiedDate = DateTime.UtcNow;
                        if (sGT1Gender != "")
                        {
                            // The guarantor gender uses the same six-step search as the patient
                            // gender and is logged with the same code when it cannot be resolved.
                            GT1Person.Gender = (new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sGT1Gender }) == null) ? ((new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sGT1Gender }) == null) ? ((new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sGT1Gender + ",%" }) == null) ? ((new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sGT1Gender + ",%" }) == null) ? ((new ListGenderFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sGT1Gender }) == null) ? new ListGenderFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { sGT1Gender }) : new ListGenderFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sGT1Gender })) : new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sGT1Gender + ",%" })) : new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sGT1Gender + ",%" })) : new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sGT1Gender })) : new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sGT1Gender });
                            if (GT1Person.Gender == null)
                            {
                                logErrors.LogErrorMessage(new HL7InterfaceException(3, sGT1Gender, "ADTA04", objectContext, message.HL7MessageUid));
                                return;
                            }
                        }
                        string sAddress11 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.Address1']", xmlFieldMapping), xmlHL7Message);
                        string sAddress21 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.Address2']", xmlFieldMapping), xmlHL7Message);
                        string sCity1 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.City']", xmlFieldMapping), xmlHL7Message);

                        // Issue about more than 3 digit state code. Align to the pervasive table. Pervasive address state table col limit to 3
                        string sState1 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.State']", xmlFieldMapping), xmlHL7Message);
                        // The guarantor's state is cut to three characters in the same way as the
                        // patient's state.
                        if (sState1.Length > 3)
                        {
                            sState1 = sState1.Substring(0, 3);
                        }


                        string sZip1 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.Zip']", xmlFieldMapping), xmlHL7Message);
                        string sCountry1 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.Country']", xmlFieldMapping), xmlHL7Message);
                        // The guarantor address is set part by part, but only for parts that
                        // arrived non-empty.
                        if (sAddress11 != "" || sAddress21 != "" || sCity1 != "" || sState1 != "" || sZip1 != "" || sCountry1 != "")
                        {
                            if (sAddress11 != "")
                                GT1Person.Address1.Address1 = sAddress11;
                            if (sAddress21 != "")
                                GT1Person.Address1.Address2 = sAddress21;
                            if (sCity1 != "")
                                GT1Person.Address1.City = sCity1;
                            if (sState1 != "")
                                GT1Person.Address1.State = sState1;
                            if (sZip1 != "")
                                GT1Person.Address1.Zip = sZip1;
                            if (sCountry1 != "")
                                GT1Person.Address1.Country = sCountry1;
                        }

                        // Both guarantor phones are stored with the home phone type, whatever
                        // their position in GT1.
                        if (sGT1Phone1 != "")
                        {
                            GT1Person.Phone1.SetPhoneType(GT1Person.Context, SystemGuid.PhoneType_Home);
                            GT1Person.Phone1.PhoneNumber = sGT1Phone1;
                        }

                        if (sGT1Phone2 != "")
                        {
                            GT1Person.Phone2.SetPhoneType(GT1Person.Context, SystemGuid.PhoneType_Home);
                            GT1Person.Phone2.PhoneNumber = sGT1Phone2;
                        }
                    }
                }

                // Whichever guarantor person was chosen, the responsible party is looked up by
                // that person's uid and created if none exists. There is at most one lookup per
                // person here.
                AccountResponsibleParty GT1accountresponsibleParty = new AccountResponsiblePartyFactory(objectContext).FindFirst("PersonUid={0}", new object[] { GT1Person.PersonUid });
                if (GT1accountresponsibleParty == null)
                {
                    GT1accountresponsibleParty = new AccountResponsiblePartyFactory(objectContext).CreateObject();
                    GT1accountresponsibleParty.PersonUid = GT1Person.PersonUid;
                }
                // The external id from GT1 is written even onto a responsible party found by
                // person, so that person's id is replaced with the sent one.
                GT1accountresponsibleParty.ExternalID = sGT1ExternalID;

                // Only the patient's main account, the one with IsMain=1, receives the responsible
                // party. If the patient has no main account, for example when it was just created,
                // the link is skipped without an error.
                Account account = new AccountFactory(objectContext).FindFirst("PersonUid={0} and IsMain=1", new object[] { patient.PersonUid });
                if (account != null)
                {
                    account.AccountResponsiblePartyUid = GT1accountresponsibleParty.AccountResponsiblePartyUid;
                }

                ListRelationship listRelationship;
                // A sent relationship goes through the six-step search. An empty one falls back to
                // the list entry named "other". Either way, the message is rejected if nothing is
                // found.
                if (sGT1RelationshipName != "")
                {
                    listRelationship = (new ListRelationshipFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sGT1RelationshipName }) == null) ? ((new ListRelationshipFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sGT1RelationshipName }) == null) ? ((new ListRelationshipFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sGT1RelationshipName + ",%" }) == null) ? ((new ListRelationshipFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sGT1RelationshipName + ",%" }) == null) ? ((new ListRelationshipFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sGT1RelationshipName }) == null) ? new ListRelationshipFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { sGT1RelationshipName }) : new ListRelationshipFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sGT1RelationshipName })) : new ListRelationshipFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sGT1RelationshipName + ",%" })) : new ListRelationshipFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sGT1RelationshipName + ",%" })) : new ListRelationshipFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sGT1RelationshipName })) : new ListRelationshipFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sGT1RelationshipName });
                    if (listRelationship == null)
                    {
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, "Insurance Segment::Relation to Patient not found. With ExternalID or ANSICODE :" + sGT1RelationshipName, "ADTA08", objectContext, message.HL7MessageUid));
                        return;
                    }
                }
                else
                {
                    listRelationship = new ListRelationshipFactory(objectContext).FindFirst("Name LIKE 'other'", null);
                    if (listRelationship == null)
                    {
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, "Insurance Segment::Relation to Patient not found. With ExternalID or ANSICODE : Other ", "ADTA08", objectContext, message.HL7MessageUid));
                        return;
                    }
                }
                // The relationship is stored on the same main account as the responsible party.
                // Without a main account, the resolved relationship is not stored anywhere.
                if (account != null)
                {
                    account.ResponsiblePartyRelationshipUid = listRelationship.RelationshipUid;
                }
            }
            GenericFunctions genericfunctions = new GenericFunctions(message.MessageType, objectContext);
            string vstringerrorout = "";
            // The insurance segments are handled by GenericFunctions against the same message,
            // mapping and patient. The method reports failure through a returned string rather
            // than an exception.
            vstringerrorout = genericfunctions.GenericInsuranceSegment(xmlHL7Message, xmlFieldMapping, patient);
            CommonBase.RejectCleanTables(objectContext);
            // The stored message row is loaded by its uid so that its status can be changed below.
            HL7Message hl7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid={0}", new object[] { message.HL7MessageUid });
            // A result starting with "Error" is logged with the returned text and leaves the
            // message status unchanged. Nothing below runs in that case.
            if (vstringerrorout.StartsWith("Error"))
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, vstringerrorout, "ADTA04", objectContext, hl7MessageUid));
                return;
            }
            // Marking the message consumed and saving happen together, so the patient changes and
            // the consumed status are written in the same SaveChanges call.
            hl7Message.Status = HL7MessageStatus.Consumed;
            hl7Message.LastModifiedDate = DateTime.UtcNow;
            objectContext.SaveChanges();
            // The consumed status is also set on the HL7Message reached through the incoming
            // message object, which the caller holds.
            message.HL7Message.Status = HL7MessageStatus.Consumed;
            // Any error row recorded for this message by an earlier attempt is removed once the
            // message is consumed. Because of that, a second SaveChanges is needed after the
            // delete.
            HL7MessageError hl7MessageError = new HL7MessageErrorFactory(objectContext).FindFirst("HL7MessageUid = {0}", new object[] { message.HL7MessageUid });
            if (hl7MessageError != null)
            {
                hl7MessageError.Delete();
                objectContext.SaveChanges();
            }
        }
        /// <summary>
        /// Returns the value of the second attribute (the HL7 XPath) of the field mapping node found by the given XPath.
        /// </summary>
        /// <param name="sXPath">XPath of the node.</param>
        /// <param name="xDocument">Field Mapping Xml</param>
        /// <returns>Attribute value, or an empty string if the node is not found</returns> 
        private string GetHL7AttValue(string sXPath, XmlDocument xDocument)
        {
            // The XPath is evaluated against the field-mapping document, never the message. A
            // FieldName with no mapping node returns "", and callers treat that as a missing
            // field.
            XmlElement xmlElemnetSS = (XmlElement)xDocument.SelectSingleNode(sXPath);
            string sHL7Fieldvalue = "";
            if (xmlElemnetSS != null)
            {
                // The attribute is taken by position, not by name, so the order of attributes in
                // the mapping XML decides which value is returned.
                sHL7Fieldvalue = xmlElemnetSS.Attributes[1].Value.ToString();
            }
            else
            {
                return "";
            }
            return sHL7Fieldvalue;
        }
        /// <summary>
        /// The number is the text before the first character of the PhoneDelimiter attribute. For
        /// example, with "^" the value "5551234^Home" gives "5551234". Without a delimiter, or when
        /// the value does not split, it is returned unchanged.
        /// </summary>
        private string GetPhoneNumber(string sPhoneNumber, XmlDocument xField, string xPath)
        {
            char[] chartostring = null;
            string[] splitvalue = null;
            string vPhoneNumber = sPhoneNumber;
            XmlElement txtNode = (XmlElement)xField.SelectSingleNode(xPath);
            if (txtNode != null)
            {
                // XmlElement.GetAttribute returns "" when the attribute is absent. That gives an
                // empty array, which the length check below treats as no delimiter.
                chartostring = txtNode.GetAttribute("PhoneDelimiter").ToCharArray();
            }
            if (chartostring != null && chartostring.Length != 0)
            {
                // Only the first character of the attribute is used. A delimiter of "^~" splits on
                // "^" alone.
                splitvalue = sPhoneNumber.Split(chartostring[0]);
            }
            if (splitvalue != null && splitvalue.Length > 1)
            {
                vPhoneNumber = splitvalue[0].ToString();
            }

            return vPhoneNumber;

        }
        /// <summary>
        /// Returns the inner text of the HL7 message node found by the given XPath.
        /// </summary>
        /// <param name="sXPath">XPath of the node.</param>
        /// <param name="xDocument">HL7 Message Xml</param>
        /// <returns>Field value, or an empty string if the node is not found</returns> 
        private string GetHL7FieldValue(string sXPath, XmlDocument xDocument)
        {
            // An empty XPath, which comes from a missing mapping, returns "" without querying the
            // message.
            if (sXPath != "")
            {
                XmlElement xmlElemnetSS = (XmlElement)xDocument.SelectSingleNode(sXPath);
                string sHL7Fieldvalue = "";

                if (xmlElemnetSS != null)
                {
                    sHL7Fieldvalue = xmlElemnetSS.InnerText;
                }
                else
                {
                    // If the node is missing and the XPath ends in ".1", the last ".1" is dropped
                    // and the read is retried on the parent. For example, "//A/A.3.1" is retried
                    // as "//A/A.3". A first component can then be read from a field that arrived
                    // without component children.
                    int sLastDotPosition = sXPath.LastIndexOf(".");
                    if (sLastDotPosition > -1)
                    {
                        string sLastValue = sXPath.Substring(sLastDotPosition + 1);
                        // Only a final ".1" triggers the retry. A path ending in ".2" or ".12"
                        // returns "" when its node is missing.
                        if (sLastValue == "1")
                        {
                            sXPath = sXPath.Substring(0, sLastDotPosition);
                            XmlNode nodeTest1 = xDocument.SelectSingleNode(sXPath);
                            // The parent is read only when its first child is text or CDATA, that
                            // is, when the field holds a plain value. A parent with element
                            // children gives "".
                            if (nodeTest1 != null && nodeTest1.HasChildNodes)
                            {
                                if (nodeTest1.FirstChild.NodeType == XmlNodeType.Text || nodeTest1.FirstChild.NodeType == XmlNodeType.CDATA)
                                {
                                    // The recursive call finds the parent node directly, so the
                                    // recursion goes one level deep here.
                                    sHL7Fieldvalue = GetHL7FieldValue(sXPath, xDocument);
                                }
                            }
                        }
                    }
                }
                return sHL7Fieldvalue;
            }
            else
                return "";
        }

        /// <summary>
        /// The arguments are XPaths into the message, not values. Each is read with
        /// GetHL7FieldValue, and the non-empty results are joined with no separator.
        /// </summary>
        private string Getphone(string Xpath1, string Xpath2, string Xpath3, XmlDocument xMessage)
        {
            string phone = "";
            string FieldValue1 = "";
            string FieldValue2 = "";
            string FieldValue3 = "";
            FieldValue1 = GetHL7FieldValue(Xpath1, xMessage);
            FieldValue2 = GetHL7FieldValue(Xpath2, xMessage);
            FieldValue3 = GetHL7FieldValue(Xpath3, xMessage);
            // Each part is appended only when non-empty. If every part is empty, the result is "",
            // and the caller then skips Phone2.
            if (FieldValue1 != "")
            {
                phone = FieldValue1;
            }
            if (FieldValue2 != "")
            {
                phone += FieldValue2;
            }
            if (FieldValue3 != "")
            {
                phone += FieldValue3;
            }
            return phone;
        }
        /// <summary>
        /// This reads the same delimiter as GetPhoneNumber, but returns the text after it. For
        /// example, "5551234^Work" gives "Work".
        /// </summary>
        private string GetPhoneType(string sPhoneNumber, XmlDocument xField, string xPath)
        {
            // "Home" is returned when the mapping has no delimiter or the value contains none. The
            // type is then resolved by that name.
            string vPhoneType = "Home";
            char[] chartostring = null;
            string[] splitvalue = null;
            XmlElement txtNode = (XmlElement)xField.SelectSingleNode(xPath);
            if (txtNode != null)
            {
                chartostring = txtNode.GetAttribute("PhoneDelimiter").ToCharArray();
            }
            if (chartostring != null && chartostring.Length != 0)
            {
                // Only the first delimiter character is used, as in GetPhoneNumber, so both
                // methods split the value at the same places.
                splitvalue = sPhoneNumber.Split(chartostring[0]);
            }
            if (splitvalue != null && splitvalue.Length > 1)
            {
                // The second piece is taken even if more follow. For example, "555^Work^x" gives
                // "Work".
                vPhoneType = splitvalue[1].ToString();
            }

            return vPhoneType;

        }

    }
    #endregion
}
