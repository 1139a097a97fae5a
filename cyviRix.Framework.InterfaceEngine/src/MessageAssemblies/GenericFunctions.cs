using System;
using System.Xml;
using Neo.Core;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Insurance of the inbound ADT processors: each IN1 segment with plan data becomes the insured
    /// person's PersonInsurancePlan and, when the patient's main account has a current period, an
    /// AccountInsurance in segment order. Also the exception helper of the processors.
    /// Mapping FieldNames (IN1 segment): InsurancePlan.ExternalID, InsurancePlan.Name,
    /// PersonInsurancePlan.PlanMemberID/PlanGroupID/EffectiveDate/ExpirationDate, AccountInsurance.Relationship,
    /// InsuredParty.LastName/FirstName/MiddleName/Birthdate/Gender/SocialSecurityNumber, InsuredParty.Address.*.
    /// </summary>
    public class GenericFunctions : CommonBase
    {
        private readonly string messageType;
        private readonly ObjectContext objectContext;
        /// <summary>
        /// Passed to SetField for the plan's member and group IDs only; the fields of a newly
        /// created insured person always pass false.
        /// </summary>
        private readonly bool deleteEmptyFields;

        public GenericFunctions(string messageType, ObjectContext objectContext)
            : this(messageType, objectContext, false)
        {
        }

        /// <summary>The message (MRN-only mode) adds nothing the insurance rows need.</summary>
        public GenericFunctions(string messageType, ObjectContext objectContext, bool deleteEmptyFields, MessagesToConsume message)
            : this(messageType, objectContext, deleteEmptyFields)
        {
        }

        public GenericFunctions(string messageType, ObjectContext objectContext, bool deleteEmptyFields)
        {
            this.messageType = messageType;
            this.objectContext = objectContext;
            this.deleteEmptyFields = deleteEmptyFields;
        }

        /// <summary>
        /// Returned rather than thrown, so the caller decides whether to throw; Source is set from
        /// the second argument.
        /// </summary>
        public static Exception GenerateException(string message, string source)
        {
            return new ApplicationException(message) { Source = source };
        }

        /// <summary>
        /// Returns "" when every IN1 segment was applied, else a text starting with "Error" (the
        /// caller then logs it and does not save).
        /// </summary>
        public string GenericInsuranceSegment(XmlDocument xMessage, XmlDocument xField, Patient patient)
        {
            // "//IN1" matches IN1 elements at any depth. A message with no IN1 at all counts as
            // success.
            XmlNodeList segments = xMessage.SelectNodes("//IN1");
            if (segments.Count == 0)
            {
                return "";
            }

            // Only the patient's main account gets AccountInsurance rows. With no main account, or
            // no period covering now, only PersonInsurancePlan rows are written.
            Account account = new AccountFactory(objectContext).FindFirst("PersonUid={0} and IsMain=1", patient.PersonUid);
            AccountPeriod period = account == null ? null : account.GetAccountPeriod(DateTime.Now);
            // Counts only segments that reach a plan, so skipped segments leave no gaps: IN1s 1
            // and 3 with plan data and 2 without give orders 1 and 2.
            int displayOrder = 0;
            foreach (XmlNode segment in segments)
            {
                DataForGenericFunctions data = ReadSegment(segment, xField);
                // An IN1 with neither plan ID nor plan name is skipped, not reported.
                if (!data.messageHasPlanInfo)
                {
                    continue;
                }

                // ExternalID is tried first, and the name only when the ID is empty or matches
                // nothing. An empty value is never used as a search key.
                InsurancePlan plan = (data.insPlanID == "" ? null : new InsurancePlanFactory(objectContext).FindFirst("ExternalID = {0}", data.insPlanID))
                    ?? (data.insPlanName == "" ? null : new InsurancePlanFactory(objectContext).FindFirst("Name = {0}", data.insPlanName));
                if (plan == null)
                {
                    // The first failing segment ends the loop. Rows already changed for earlier
                    // segments stay in the object context.
                    return "Error: " + messageType + " Insurance Segment::Insurance plan not found. With ExternalID or Name :" + (data.insPlanID != "" ? data.insPlanID : data.insPlanName);
                }

                ListRelationship relationship = (ListRelationship)FindListItem(data.sRelation, new ListRelationshipFactory(objectContext));
                // An empty relationship is allowed and is treated as Self below. Only a non-empty
                // value that matches no item is an error.
                if (relationship == null && data.sRelation != "")
                {
                    return "Error: " + messageType + " Insurance Segment::Relation to Patient not found. With ExternalID or ANSICODE :" + data.sRelation;
                }

                // No relationship, or one named Self in any case, makes the patient the insured.
                // Otherwise the insured party is found or created from the IN1's insured-party
                // fields.
                bool self = relationship == null || string.Equals(relationship.Name, "Self", StringComparison.OrdinalIgnoreCase);
                Person insured = self ? patient.Person : FindOrCreateInsured(data);
                if (insured == null)
                {
                    return "Error: " + messageType + " Insurance Segment::Insured party's last name is missing";
                }

                // One PersonInsurancePlan per person and plan, so a repeated IN1 for the same plan
                // updates the same row.
                PersonInsurancePlan personPlan = new PersonInsurancePlanFactory(objectContext).FindFirst("PersonUid = {0} AND InsurancePlanUid = {1}", insured.PersonUid, plan.InsurancePlanUid);
                if (personPlan == null)
                {
                    personPlan = new PersonInsurancePlanFactory(objectContext).CreateObject();
                    personPlan.Person = insured;
                    personPlan.InsurancePlan = plan;
                }
                SetField(personPlan, "PlanMemberID", data.sPlanMemberID, deleteEmptyFields);
                SetField(personPlan, "PlanGroupID", data.sPlanGroupID, deleteEmptyFields);
                // An empty date leaves the stored date unchanged whatever deleteEmptyFields is.
                // Convert.ToDateTime parses with the current culture and throws FormatException on
                // text it can't read.
                if (data.sEffDate != "")
                {
                    personPlan.EffectiveDate = Convert.ToDateTime(data.sEffDate);
                }
                if (data.sExpirDate != "")
                {
                    personPlan.ExpirationDate = Convert.ToDateTime(data.sExpirDate);
                }

                // Incremented even without a current period, so the count always follows the plans
                // applied.
                displayOrder++;
                if (period != null)
                {
                    // Searched within this period only, so the same plan on a new period gets a
                    // new row.
                    AccountInsurance accountInsurance = period.AccountInsuranceAccountPeriod.FindFirst("PersonInsurancePlanUid = {0}", personPlan.PersonInsurancePlanUid);
                    if (accountInsurance == null)
                    {
                        accountInsurance = new AccountInsuranceFactory(objectContext).CreateObject();
                        accountInsurance.AccountPeriod = period;
                        accountInsurance.PersonInsurancePlan = personPlan;
                    }
                    // Set again on every message, so the order follows the IN1 order of the latest
                    // message.
                    accountInsurance.DisplayOrder = displayOrder;
                    // With no relationship in the segment, the row keeps the one it had.
                    if (relationship != null)
                    {
                        accountInsurance.Relationship = relationship;
                    }
                }
            }
            return "";
        }

        private DataForGenericFunctions ReadSegment(XmlNode segment, XmlDocument xField)
        {
            var data = new DataForGenericFunctions();
            data.insPlanID = GetMessageValue("InsurancePlan.ExternalID", xField, segment);
            data.insPlanName = GetMessageValue("InsurancePlan.Name", xField, segment);
            // This flag alone decides whether the segment is processed at all.
            data.messageHasPlanInfo = data.insPlanID != "" || data.insPlanName != "";
            data.sRelation = GetMessageValue("AccountInsurance.Relationship", xField, segment);
            data.sPlanMemberID = GetMessageValue("PersonInsurancePlan.PlanMemberID", xField, segment);
            data.sPlanGroupID = GetMessageValue("PersonInsurancePlan.PlanGroupID", xField, segment);
            data.sEffDate = ProcessorMessageBase.CleanDateOnlyField(GetMessageValue("PersonInsurancePlan.EffectiveDate", xField, segment));
            data.sExpirDate = ProcessorMessageBase.CleanDateOnlyField(GetMessageValue("PersonInsurancePlan.ExpirationDate", xField, segment));
            data.sLastName = GetMessageValue("InsuredParty.LastName", xField, segment);
            data.sFirstName = GetMessageValue("InsuredParty.FirstName", xField, segment);
            data.sMiddleName = GetMessageValue("InsuredParty.MiddleName", xField, segment);
            data.sBirthDate = GetMessageValue("InsuredParty.Birthdate", xField, segment);
            ProcessorMessageBase.CleanBirthDate(ref data.sBirthDate);
            data.sGender = GetMessageValue("InsuredParty.Gender", xField, segment);
            data.insPerSSN = GetMessageValue("InsuredParty.SocialSecurityNumber", xField, segment);
            ProcessorMessageBase.CleanSSN(ref data.insPerSSN);
            data.insuredPartyAddress = GetAddress("IN1", "InsuredParty.Address", segment, xField);
            return data;
        }

        /// <summary>
        /// The insured party (not the patient) by name and birth date, else a new person; null
        /// without a last name.
        /// </summary>
        private Person FindOrCreateInsured(DataForGenericFunctions data)
        {
            // Null makes the caller report a missing last name.
            if (data.sLastName == "")
            {
                return null;
            }

            // Only the date part is kept, so it matches a stored birth date whatever time the
            // message carried.
            DateTime? birthdate = data.sBirthDate == "" ? (DateTime?)null : Convert.ToDateTime(data.sBirthDate).Date;
            // Without a birth date the match is on last and first name alone.
            Person person = birthdate == null
                ? new PersonFactory(objectContext).FindFirst("LastName = {0} AND FirstName = {1}", data.sLastName, data.sFirstName)
                : new PersonFactory(objectContext).FindFirst("LastName = {0} AND FirstName = {1} AND Birthdate = {2}", data.sLastName, data.sFirstName, birthdate.Value);
            // A found person is returned as is; only a new person gets the message's other fields.
            if (person != null)
            {
                return person;
            }

            person = new PersonFactory(objectContext).CreateObject();
            person.LastName = data.sLastName;
            SetField(person, "FirstName", data.sFirstName, false);
            SetField(person, "MiddleName", data.sMiddleName, false);
            SetField(person, "SocialSecurityNumber", data.insPerSSN, false);
            if (birthdate != null)
            {
                person.Birthdate = birthdate.Value;
            }
            // An unknown gender leaves the field unset rather than failing the segment.
            ListGender gender = (ListGender)FindListItem(data.sGender, new ListGenderFactory(objectContext));
            if (gender != null)
            {
                person.Gender = gender;
            }
            SetAddressField(objectContext, person, "Address1", data.insuredPartyAddress, false);
            person.LastModifiedDate = DateTime.UtcNow;
            return person;
        }
    }
}
