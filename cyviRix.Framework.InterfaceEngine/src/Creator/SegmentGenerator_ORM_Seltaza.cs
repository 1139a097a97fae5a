/*
 * Builds an HL7 order message as XML text: an ORM root holding segment elements filled from
 * patient, insurance, guarantor, order and visit records that are loaded through business-object
 * factories sharing one object context. GenerateXMLSegments reads the list of segments from a
 * partner message's field-mapping XML and calls one generator per segment type in that order,
 * joining their output; GenerateOBR in turn adds DG1 and OBX segments after each performed
 * procedure. The generators pass values to one another through instance fields. IN1 and GT1 set
 * the flags that choose the OBR bill type, ORC stores the tracking number that OBR queries by, and
 * OBR stores the procedure code that OBX writes, so the mapping must list IN1, GT1 and ORC before
 * OBR. Helpers build element text, reformat dates and phone numbers, check required values and
 * create the exceptions that each generator wraps with a numeric prefix.
 */
using System;
using System.Xml;
using System.Xml;
using System.Globalization;
using cyviRix.Prm.BusinessObject;
namespace cyviRix.Framework.InterfaceEngine.Creator
{
	/// <summary>
	/// SegmentGenerator_ORM_Seltaza class : Compatible with Seltaza Hospital
	/// </summary>
    public class SegmentGenerator_ORM_Seltaza
    {
        /// <summary>
        /// Set to true by GenerateIN1 once it writes an IN1 segment, and read by GenerateOBR to
        /// choose bill type T. Nothing here sets it back to false, so on a reused instance the
        /// value carries over into later messages.
        /// </summary>
        private bool blnIN1 = false;
        /// <summary>
        /// Set to true by GenerateGT1 when an account's responsible person has a relationship other
        /// than "self". When no IN1 was written, GenerateOBR then chooses bill type P. Like blnIN1,
        /// it is not reset between calls.
        /// </summary>
        private bool blnGT1 = false;
        /// <summary>
        /// Loaded by GeneratePID and kept on the instance. The person field below holds that
        /// patient's Person.
        /// </summary>
        cyviRix.Prm.BusinessObject.Patient patient;
        cyviRix.Prm.BusinessObject.Person person;
        /// <summary>
        /// Tracking number of the visit's first observation order. GenerateORC stores it and
        /// GenerateOBR uses it as a query parameter, so OBR depends on ORC having run earlier in
        /// the same message.
        /// </summary>
        private string strTrackingNumber;
        /// <summary>
        /// Shared DataSet that receives the stored-procedure results in GenerateORC and
        /// GeneratePV1, and whose first table the row-based RequiredFieldValidation overload reads.
        /// Both generators dispose it and set it to null in their finally blocks, so it holds data
        /// only during one of those calls.
        /// </summary>
        System.Data.DataSet dsTable;
        public string missingFields = "";
        /// <summary>
        /// Index of the first blank value found by RequiredFieldValidation. Callers use it to pick
        /// the field name for their exception text, so a caller's value array and name array must
        /// list fields in the same order.
        /// </summary>
        private int MissingField;
        /// <summary>
        /// ExternalID of the procedure on the order GenerateOBR wrote last; GenerateOBX puts it
        /// into OBX.3.1. An order without a procedure leaves it unchanged, so that order's OBX
        /// segments carry the code of an earlier order.
        /// </summary>
        private string sTestOrderCode;
        /// <summary>
        /// One-letter value for OBR.19, chosen by GenerateOBR from the two flags above: T when an
        /// IN1 was written, P when only a non-self guarantor was found, and C when neither.
        /// </summary>
        private string sBilltype;
        public int setID = 1;
        /// <summary>
        /// Object context passed to every factory. All entity lookups and both stored-procedure
        /// calls in this class go through it.
        /// </summary>
        private Neo.Core.ObjectContext objectContext;

        /// <summary>
        /// These factories are created once in the constructor on the shared object context.
        /// Several generators also create short-lived factories of their own on the same context.
        /// </summary>
        HL7PartnerMessageFactory hl7PMFact;
        PatientFactory patientFactory;
        ListQuestionFactory listQfactory;
        ObservationValueFactory obsValuefactory;
        ObservationOrderFactory obsorderfactory;
        VisitFactory visitfactory;
        VisitProcedureFactory visitprocedurefactory;
        AccountFactory accountfactory;
        SuperbillFactory superbillfactory;
        ListObservationFactory listobservationfactory;
        PersonInsurancePlanFactory personinsuranceplanfactory;
        PersonEmployerFactory personemployerfactory;
        AccountInsuranceFactory Accountinsurancefactory;
        RelProcedureDpnFactory relproceduredpnfact;

        // For Seltaza HOL code
        System.Xml.XmlDocument xmlDoc = new XmlDocument();

        /// <summary>
        /// Constructor with DB 
        /// </summary>
        /// <param name="objContext1"></param>
        public SegmentGenerator_ORM_Seltaza(Neo.Core.ObjectContext objContext1)
        {
            // Every factory below is built on this context, so a usable context must be supplied
            // before any generator runs.
            objectContext = objContext1;

            // Instatiate Business Object Factories
            hl7PMFact = new HL7PartnerMessageFactory(objectContext);
            patientFactory = new PatientFactory(objectContext);

            // Order, visit and visit-procedure lookups used by NTE, ORC, OBR and OBX come from
            // these factories.
            listQfactory = new ListQuestionFactory(objectContext);
            obsValuefactory = new ObservationValueFactory(objectContext);
            obsorderfactory = new ObservationOrderFactory(objectContext);
            visitfactory = new VisitFactory(objectContext);
            visitprocedurefactory = new VisitProcedureFactory(objectContext);

            accountfactory = new AccountFactory(objectContext);
            superbillfactory = new SuperbillFactory(objectContext);

            listobservationfactory = new ListObservationFactory(objectContext);
            // Plan, employer and account-insurance lookups used by GenerateIN1 come from these
            // factories.
            personinsuranceplanfactory = new PersonInsurancePlanFactory(objectContext);
            personemployerfactory = new PersonEmployerFactory(objectContext);
            Accountinsurancefactory = new AccountInsuranceFactory(objectContext);
            relproceduredpnfact = new RelProcedureDpnFactory(objectContext);
        }

        #region Public Method(s)

        /// <summary>
        /// This method is used to generate message segments for HL7 messages
        /// </summary>
        /// <param name="sPartnerMessageUid">Unique ID of the HL7PartnerMessage whose FieldMappingTable holds the current message structure</param>
        /// <param name="sPersonUid">Unique ID for which this message is generated</param>
        /// <param name="sVisitUid">Unique ID of the visit</param>
        /// <param name="sMessageType">Message type</param>
        /// <returns>string: xml structure representing the message in converted format</returns>
        public string GenerateXMLSegments(string sPartnerMessageUid, string sPersonUid, string sVisitUid, string sMessageType)
        {
            try
            {
                // The partner message is looked up by its Guid. A string that is not a valid Guid
                // makes the Guid constructor throw FormatException, which the catch below rewraps.
                HL7PartnerMessage aMessageMapping = hl7PMFact.FindUnique("HL7PartnerMessageUid = {0}", new Guid(sPartnerMessageUid));
                // FieldMappingTable holds the mapping XML that lists the segments to produce in
                // order. It is loaded into the instance field xmlDoc, so GetMergType can read the
                // root's attributes after this call returns.
                string x = aMessageMapping.FieldMappingTable;

                // For Seltaza HOL code
                xmlDoc = new XmlDocument();
                // A fresh document is made on every call, so GetMergType reflects the mapping of
                // the latest call and not an earlier one.
                xmlDoc.LoadXml(x);
                xmlDoc.PreserveWhitespace = false;

                // Fetch XMLnode with highest level
                System.Xml.XmlNode parentNode = xmlDoc.DocumentElement;
                // Fetch all HL7Segements
                System.Xml.XmlNodeList segments = parentNode.SelectNodes("//HL7Segment/@type");

                // Create Root node
                string sMessages = "<ORM>";

                // Iterate through all Segments
                for (int i = 0; i < segments.Count; i++)
                {
                    // The attribute value is upper-cased, so matching ignores case. A type not
                    // listed in the cases writes nothing.
                    switch ((segments[i].Value).ToUpper())
                    {
                        // DG1 segments are written by GenerateOBR right after each performed
                        // procedure's OBR, so a DG1 entry in the mapping adds nothing at this
                        // point.
                        case "DG1": break;//moved to OBR for Seltaza Hospital;
                        case "PID":
                            // Loads the patient and person into fields and fails with a 1-
                            // prefixed message when last name, first name, external id or gender
                            // is blank.
                            sMessages += GeneratePID(sPersonUid, sVisitUid);
                            Console.WriteLine("$$$$$$$$$$$$ PID Generated $$$$$$$$$");
                            break;
                        case "NTE":
                            // Returns null when no order of the visit has notes. Appending null to
                            // a string adds no text, so the message simply has no NTE element.
                            sMessages += GenerateNTE(sPersonUid, sVisitUid);
                            Console.WriteLine("$$$$$$$$$$$$ NTE Generated $$$$$$$$$");
                            break;
                        case "IN1":
                            // Sets blnIN1 when at least one IN1 is written. That must happen
                            // before OBR runs for the order to get bill type T.
                            sMessages += GenerateIN1(sPersonUid);
                            Console.WriteLine("$$$$$$$$$$$$ IN1 Generated $$$$$$$$$");
                            break;
                        case "GT1":
                            // Sets blnGT1 for a non-self responsible person. That must happen
                            // before OBR for bill type P to be chosen.
                            sMessages += GenerateGT1(sPersonUid);
                            Console.WriteLine("$$$$$$$$$$$$ GT1 Generated $$$$$$$$$");
                            break;
                        case "ORC":
                            // Stores strTrackingNumber. OBR's order query uses it, so ORC has to
                            // come before OBR in the mapping.
                            sMessages += GenerateORC(sVisitUid);
                            Console.WriteLine("$$$$$$$$$$$$ ORC Generated $$$$$$$$$");
                            break;
                        case "OBR":
                            // Writes one OBR per matching order, each followed by its DG1 and OBX
                            // segments when its procedure was performed.
                            sMessages += GenerateOBR(sVisitUid);
                            Console.WriteLine("$$$$$$$$$$$$ OBR Generated $$$$$$$$$");
                            break;
                        case "PV1":
                            // Built from the first row of a visit stored procedure; an empty
                            // result ends in a "No data found" error.
                            sMessages += GeneratePV1(sVisitUid);
                            Console.WriteLine("$$$$$$$$$$$$ PV1 Generated $$$$$$$$$");
                            break;
                    }
                }
                // Close Root node
                sMessages += "</ORM>";

                // The result is returned as text and is not parsed here, so every generator must
                // produce balanced opening and closing elements.
                return sMessages;
            }
            catch (Exception ex)
            {
                // A failure from a generator arrives already wrapped with a numeric prefix and a
                // Source naming that generator. Both are kept, so callers see, for example,
                // "1-Required field -FirstName is missing in PID Segment" together with the PID
                // source.
                throw GenerateException(ex.Message, ex.Source);
            }
        }//GenerateXMLSegments

        /// <summary>
        /// Name	: GeneratePID
        /// Function: Generate Patient Identification Segment
        /// </summary>
        /// <param name="PersonUid">Guid PersonUid</param>
        /// <returns>string</returns>
        /// <example>
        /// PID	PatientIdentification	PID-3.5=MR PID-5.7=L * 7.2 PID-5.7=S		1 R		7.3
        /// </example>
        private string GeneratePID(string PersonUid, string sVisitUid)
        {
            try
            {
                // The patient is found by the Guid passed as PersonUid. The patient and its Person
                // are stored in fields, not kept local to this method.
                patient = patientFactory.FindObject(new Guid(PersonUid));
                person = patient.Person;
                cyviRix.Prm.BusinessObject.Visit visit = visitfactory.FindObject(new Guid(sVisitUid));
                string sMessages = "";

                // Names of the four required values, in the same order as the values in
                // aPersonFields below, so MissingField indexes both arrays.
                string[] sPIDFields = { "LastName", "FirstName", "ExternalID", "Gender" };
                string[] aPersonFields;
                // A null Gender becomes an empty string. That fails the required-value check with
                // MissingField 3, so a patient without a gender is reported as missing Gender.
                if (person.Gender != null)
                {
                    string[] aPersonFields1 = { person.LastName, person.FirstName, patient.ExternalID, person.Gender.ANSICode };
                    aPersonFields = aPersonFields1;
                }
                else
                {
                    string[] aPersonFields1 = { person.LastName, person.FirstName, patient.ExternalID, "" };
                    aPersonFields = aPersonFields1;
                }

                // Returns false at the first null or blank value after trimming. For example, a
                // filled last name and a first name of only spaces set MissingField to 1, and the
                // else branch throws naming FirstName.
                if (RequiredFieldValidation(ref aPersonFields))
                {
                    sMessages += OpenParentNode("PID", "Segment");
                    sMessages += CreateNode("PID.1", "Element", "string", "1");
                    // The patient ExternalID is written both as PID.2 and as PID.3.1.
                    sMessages += CreateNode("PID.2", "Element", "string", patient.ExternalID);

                    sMessages += OpenParentNode("PID.3", "Composite Element");
                    sMessages += CreateNode("PID.3.1", "Sub Component", "string", patient.ExternalID);
                    sMessages += CloseParentNode("PID.3");

                    // The two-argument CreateNode writes an empty self-closing element, which
                    // keeps the position of a field that has no value.
                    sMessages += CreateNode("PID.4", "Element");

                    sMessages += OpenParentNode("PID.5", "Composite Element");
                    sMessages += CreateNode("PID.5.1", "Sub Component", "string", person.LastName);
                    sMessages += CreateNode("PID.5.2", "Sub Component", "string", person.FirstName);
                    sMessages += CloseParentNode("PID.5");
                    sMessages += CreateNode("PID.6", "Element", "string", "");

                    // The birth date is written as year, two-digit month and two-digit day, with
                    // no time shift. Text containing 1/1/0001 gives an empty string.
                    string sDOB = SplitJoinDateorm(person.Birthdate.ToString());
                    // The datetime value type skips the CDATA wrapping in CreateNode, so the
                    // digits are written as plain element text.
                    sMessages += CreateNode("PID.7", "Element", "datetime", sDOB);
                    sMessages += CreateNode("PID.8", "Element", "string", person.Gender != null ? person.Gender.ANSICode : "");
                    sMessages += CreateNode("PID.9", "Element");
                    sMessages += CreateNode("PID.10", "Element");
                    sMessages += OpenParentNode("PID.11", "Composite Element");
                    // When Address1 is null, all five address parts are still written empty, so
                    // PID.11 always has the same five children.
                    if (person.Address1 != null)
                    {
                        sMessages += CreateNode("PID.11.1", "Sub Component", "string", person.Address1 != null ? person.Address1.Address1 : "");
                        sMessages += CreateNode("PID.11.2", "Sub Component", "string", person.Address1 != null ? person.Address1.Address2 : "");
                        sMessages += CreateNode("PID.11.3", "Sub Component", "string", person.Address1 != null ? person.Address1.City : "");
                        sMessages += CreateNode("PID.11.4", "Sub Component", "string", person.Address1 != null ? person.Address1.State : "");
                        sMessages += CreateNode("PID.11.5", "Sub Component", "string", person.Address1 != null ? person.Address1.Zip : "");
                    }
                    else
                    {
                        sMessages += CreateNode("PID.11.1", "Sub Component", "string", "");
                        sMessages += CreateNode("PID.11.2", "Sub Component", "string", "");
                        sMessages += CreateNode("PID.11.3", "Sub Component", "string", "");
                        sMessages += CreateNode("PID.11.4", "Sub Component", "string", "");
                        sMessages += CreateNode("PID.11.5", "Sub Component", "string", "");
                    }
                    sMessages += CloseParentNode("PID.11");
                    sMessages += CreateNode("PID.12", "Element");
                    sMessages += OpenParentNode("PID.13", "Composite Element");
                    // Phone1 is split into an area code for PID.13.6 and a local number without
                    // dashes for PID.13.7. For example, "(555)123-4567" gives "555" and "1234567".
                    sMessages += CreateNode("PID.13.6", "Sub Component", "string", person.Phone1 != null ? FormatPhoneAreaCode(person.Phone1.PhoneNumber) : "");
                    sMessages += CreateNode("PID.13.7", "Sub Component", "string", person.Phone1 != null ? FormatPhone(person.Phone1.PhoneNumber) : "");
                    sMessages += CloseParentNode("PID.13");
                    // Phone2 goes into PID.14 as stored, with no splitting or dash removal.
                    sMessages += CreateNode("PID.14", "Element", "string", (person.Phone2) != null ? person.Phone2.PhoneNumber : "");

                    sMessages += CreateNode("PID.15", "Element");
                    sMessages += CreateNode("PID.16", "Element");
                    sMessages += CreateNode("PID.17", "Element");
                    // A null medical record number is written as an empty PID.18.
                    sMessages += CreateNode("PID.18", "Element", "string", patient.MedicalRecordNumber != null ? patient.MedicalRecordNumber : "");
                    // Dashes are removed, so a stored "12-34" is written as "1234". A null or
                    // empty number gives an empty PID.19.
                    sMessages += CreateNode("PID.19", "Element", "string", (person.SocialSecurityNumber != null) && (person.SocialSecurityNumber != "") ? person.SocialSecurityNumber.Replace("-", "") : "");
                    sMessages += CreateNode("PID.20", "Element");
                    sMessages += CreateNode("PID.21", "Element");
                    sMessages += CreateNode("PID.22", "Element");
                    sMessages += CreateNode("PID.23", "Element");
                    sMessages += CreateNode("PID.24", "Element");
                    sMessages += CreateNode("PID.25", "Element");
                    sMessages += CreateNode("PID.26", "Element");
                    sMessages += CreateNode("PID.27", "Element");
                    sMessages += CreateNode("PID.28", "Element");
                    sMessages += CreateNode("PID.29", "Element");
                    sMessages += CreateNode("PID.30", "Element");

                    sMessages += CloseParentNode("PID");
                }
                else
                {
                    // This method's own catch rewraps the exception, so callers receive the
                    // message with 1- in front.
                    throw GenerateException("Required field -" + sPIDFields[MissingField] + " is missing in PID Segment", "SegmentGenerator_ORM.GeneratePID()");
                }

                return sMessages;
            }
            catch (Exception ex)
            {
                // Every failure in this method, including failed lookups and date parsing, is
                // reported with a 1- prefix and this method's name as Source.
                throw GenerateException("1-" + ex.Message, "SegmentGenerator_ORM.GeneratePID()");
            }
        }//GeneratePID

        /// <summary>
        /// Name	: GenerateNTE
        /// Function: Generate NTE Segment
        /// </summary>
        /// <param name="PersonUid">Person Id</param>
        /// <param name="VisitUid">Visit Id</param>
        /// <returns>Returns NTE Patient note</returns>
        /// <example>
        /// NTE	Notes and Comments	NTE-2=P
        /// </example>
        private string GenerateNTE(string PersonUid, string VisitUid)
        {
            try
            {
                string sMessages = null;
                Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.ObservationOrder> obsorder;
                // Orders are matched by comparing PatientUid with the PersonUid passed in,
                // together with the visit Guid.
                obsorder = obsorderfactory.Find("PatientUid={0} and VisitUid={1}", new object[] { new Guid(PersonUid), new Guid(VisitUid) });
                // i numbers the NTE segments and rises only when a segment is written, so set ids
                // stay consecutive. For example, three orders where only the first and third have
                // notes give NTE.1 values 1 and 2.
                int i = 1;
                foreach (ObservationOrder order in obsorder)
                {
                    string[] sNTEFields = { };
                    string[] aPersonFields = { };
                    // aPersonFields is empty, so RequiredFieldValidation returns true without
                    // checking anything.
                    if (RequiredFieldValidation(ref aPersonFields))
                    {
                        // The test passes for any non-null Notes, including an empty string. An
                        // order with empty notes therefore still gets an NTE with an empty NTE.3;
                        // only orders whose notes are null are skipped.
                        if ((order.Notes != null) || (order.Notes == ""))
                        {
                            sMessages += OpenParentNode("NTE", "Segment");
                            sMessages += CreateNode("NTE.1", "Element", "string", i.ToString());
                            sMessages += CreateNode("NTE.2", "Element", "string", "P");
                            sMessages += CreateNode("NTE.3", "Element", "string", order.Notes);
                            sMessages += CloseParentNode("NTE");
                            i++;
                        }
                    }
                    else
                    {
                        throw GenerateException("Required field -" + sNTEFields[MissingField] + " is missing in NTE Segment", "SegmentGenerator_ORM.GenerateNTE()");
                    }
                }
                // Stays null when no order has notes.
                return sMessages;
            }
            catch (Exception ex)
            {
                throw GenerateException("2-" + ex.Message, "SegmentGenerator_ORM.GenerateNTE()");
            }
        }//GenerateNTE

        /// <summary>
        /// Name	: GenerateIN1
        /// Function: Generate Insurance
        /// </summary>
        /// <param name="PersonUid">string PersonUid</param>
        /// <returns>string</returns>
        /// <example>
        /// IN1	InsuranceSegment	IN1-49
        /// </example>
        private string GenerateIN1(string PersonUid)
        {
            try
            {
                string[] sIN1Fields = { };
                string sMessages = null;
                Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.PersonInsurancePlan> personinsuranceplan;
                // Plans registered to the patient's own person are used first.
                personinsuranceplan = personinsuranceplanfactory.Find("PersonUid={0}", new object[] { new Guid(PersonUid) });
                int i = 1;

                string fromdate = null;
                string todate = null;

                // With no plans of its own, the patient's first account is checked. If its
                // responsible party is a person whose relationship is not "self" (compared in
                // lower case), that person's plans are used instead. acc[0] needs at least one
                // account; an empty list throws, and the error comes back with the 2- prefix.
                if (personinsuranceplan.Count == 0)
                {
                    Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.Account> acc;
                    acc = accountfactory.Find("PersonUid = {0}", new Guid(PersonUid));
                    if ((acc[0].AccountResponsibleParty.Person != null) &&
                        (acc[0].ResponsiblePartyRelationship.Name.ToLower() != "self"))
                    {
                        string sPersUid = Convert.ToString(acc[0].AccountResponsibleParty.Person.PersonUid);
                        personinsuranceplan = personinsuranceplanfactory.Find("PersonUid={0}", new object[] { new Guid(sPersUid) });
                    }
                }
                foreach (PersonInsurancePlan personinsurance in personinsuranceplan)
                {
                    // The employer record of the plan holder supplies the employer name,
                    // employment status and employer address for IN1.11, IN1.42 and IN1.44.
                    // Without such a record, those fields are written empty.
                    PersonEmployer person = personemployerfactory.FindUnique("PersonUid = {0}", personinsurance.PersonUid);
                    Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.AccountInsurance> accountinsuranceplan;
                    // A plan can be linked to several account insurance rows, and each active one
                    // produces its own IN1. A plan linked to two active accounts therefore yields
                    // two segments.
                    accountinsuranceplan = Accountinsurancefactory.Find("PersonInsurancePlanUid = {0}",
                                                                                personinsurance.PersonInsurancePlanUid);
                    foreach (AccountInsurance accountinsurance in accountinsuranceplan)
                    {
                        if (accountinsurance != null)
                        {
                            if ((accountinsurance.AccountPeriod != null))
                            {
                                // A period counts as active when its effective date is unset or
                                // not in the future, and its expiration is unset or not in the
                                // past. Unset means the date's text equals "1/1/0001 12:00:00 AM",
                                // the DateTime.MinValue form under a month/day/year culture with a
                                // 12-hour clock.
                                if ((Convert.ToString
                                    (accountinsurance.AccountPeriod.EffectiveDate) == "1/1/0001 12:00:00 AM") ||
                                    (accountinsurance.AccountPeriod.EffectiveDate <= DateTime.Now))
                                {
                                    // For example, a period that expired yesterday fails both
                                    // tests, and its account insurance is skipped without any
                                    // output or error.
                                    if ((accountinsurance.AccountPeriod.ExpirationDate >= DateTime.Now) ||
                                        (Convert.ToString(accountinsurance.AccountPeriod.ExpirationDate) ==
                                         "1/1/0001 12:00:00 AM"))
                                    {
                                        string[] sIN1Fields1 = { };
                                        // sIN1Fields1 is empty, so the check always passes.
                                        if (RequiredFieldValidation(ref sIN1Fields1))
                                        {
                                            Console.WriteLine("$$$$$$$$$$$$ IN1 Start  $$$$$$$$$");
                                            // Records that an IN1 was written, so GenerateOBR
                                            // later chooses bill type T.
                                            blnIN1 = true;
                                            sMessages += OpenParentNode("IN1", "Segment");
                                            // i counts written IN1 segments across all plans,
                                            // starting at 1, so set ids run 1, 2, 3 in the order
                                            // the links are found.
                                            sMessages += CreateNode("IN1.1", "Element", "string", i.ToString());
                                            sMessages += CreateNode("IN1.2", "Element");

                                            sMessages += OpenParentNode("IN1.3", "Composite Element");
                                            // The carrier corporation's ExternalID fills IN1.3.1.
                                            // A null ExternalID writes an empty part, and IN1.3.2
                                            // to IN1.3.6 are always empty.
                                            if (((Corporation)((InsuranceCarrier)personinsurance.InsurancePlan.InsuranceCarrier).Corporation).ExternalID != null)
                                            {
                                                sMessages += CreateNode("IN1.3.1", "Sub Component", "string", personinsurance.InsurancePlan.InsuranceCarrier.Corporation != null ? (personinsurance.InsurancePlan.InsuranceCarrier.Corporation).ExternalID : "");
                                            }
                                            else
                                            {
                                                sMessages += CreateNode("IN1.3.1", "Sub Component", "string", "");
                                            }
                                            sMessages += CreateNode("IN1.3.2", "Sub Component", "string", "");
                                            sMessages += CreateNode("IN1.3.3", "Sub Component", "string", "");
                                            sMessages += CreateNode("IN1.3.4", "Sub Component", "string", "");
                                            sMessages += CreateNode("IN1.3.5", "Sub Component", "string", "");
                                            sMessages += CreateNode("IN1.3.6", "Sub Component", "string", "");
                                            sMessages += CloseParentNode("IN1.3");
                                            // The carrier corporation's name goes into IN1.4, and
                                            // its address parts into IN1.5.1 to IN1.5.5 when an
                                            // address exists.
                                            sMessages += CreateNode("IN1.4", "Element", "string", personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Name);
                                            sMessages += OpenParentNode("IN1.5", "Composite Element");
                                            sMessages += CreateNode("IN1.5.1", "Sub Component", "string", personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? (personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Address).Address1 : "");
                                            sMessages += CreateNode("IN1.5.2", "Sub Component", "string", personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? (personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Address).Address2 : "");
                                            sMessages += CreateNode("IN1.5.3", "Sub Component", "string", personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? (personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Address).City : "");
                                            sMessages += CreateNode("IN1.5.4", "Sub Component", "string", personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? (personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Address).State : "");
                                            sMessages += CreateNode("IN1.5.5", "Sub Component", "string", personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? (personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Address).Zip : "");
                                            sMessages += CloseParentNode("IN1.5");
                                            sMessages += CreateNode("IN1.6", "Element");



                                            sMessages += OpenParentNode("IN1.7", "Composite Element");
                                            sMessages += CreateNode("IN1.7.1", "Sub Component", "string", "");
                                            sMessages += CreateNode("IN1.7.2", "Sub Component", "string", "");
                                            sMessages += CreateNode("IN1.7.3", "Sub Component", "string", "");
                                            sMessages += CreateNode("IN1.7.4", "Sub Component", "string", "");
                                            sMessages += CreateNode("IN1.7.5", "Sub Component", "string", "");
                                            // The carrier's Phone1 is split into area code, local
                                            // digits and extension for IN1.7.6 to IN1.7.8. For
                                            // example, "(555)123-4567 x89" gives "555", "1234567"
                                            // and "89".
                                            sMessages += CreateNode("IN1.7.6", "Sub Component", "string", (personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Phone1 != null) ? FormatPhoneAreaCode((personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Phone1).PhoneNumber) : "");
                                            sMessages += CreateNode("IN1.7.7", "Sub Component", "string", (personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Phone1 != null) ? FormatPhone((personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Phone1).PhoneNumber) : "");
                                            sMessages += CreateNode("IN1.7.8", "Sub Component", "string", (personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Phone1 != null) ? FormatPhoneExtension((personinsurance.InsurancePlan.InsuranceCarrier.Corporation.Phone1).PhoneNumber) : "");
                                            sMessages += CloseParentNode("IN1.7");
                                            // A null group id is written as an empty IN1.8.
                                            sMessages += CreateNode("IN1.8", "Element", "string", personinsurance.PlanGroupID != null ? personinsurance.PlanGroupID : "");

                                            // IN1.9 takes the Name of the person's plan record.
                                            sMessages += CreateNode("IN1.9", "Element", "string", personinsurance.Name);


                                            sMessages += CreateNode("IN1.10", "Element");
                                            // Any failure while reading the employer name is
                                            // rethrown with the same message, and the outer catch
                                            // then adds the 2- prefix.
                                            try
                                            {
                                                if (person != null)
                                                {
                                                    if (person.Employer != null)
                                                    {
                                                        sMessages += CreateNode("IN1.11", "Element", "string", person.Employer.Corporation != null ? (person.Employer.Corporation).Name : "");
                                                    }
                                                    else
                                                    {
                                                        sMessages += CreateNode("IN1.11", "Element", "string", "");
                                                    }
                                                }
                                                else
                                                {
                                                    sMessages += CreateNode("IN1.11", "Element", "string", "");
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                throw new Exception(ex.Message);
                                            }
                                            fromdate = null;
                                            todate = null;
                                            sMessages += CreateNode("IN1.12", "Sub Component", "string", "");
                                            if (accountinsurance != null)
                                            {
                                                if (accountinsurance.AccountPeriod != null)
                                                {
                                                    // Both period dates go through SplitJoinDate, which
                                                    // shifts by the machine's UTC offset and writes
                                                    // year, month, day, hour and minute. Only todate,
                                                    // the expiration, is placed in IN1.13; an unset
                                                    // expiration gives "".
                                                    fromdate = SplitJoinDate(accountinsurance.AccountPeriod.EffectiveDate.ToString());
                                                    todate = SplitJoinDate(accountinsurance.AccountPeriod.ExpirationDate.ToString());
                                                }
                                                sMessages += CreateNode("IN1.13", "Element", "string", todate);
                                                sMessages += CreateNode("IN1.14", "Element", "string", "");
                                            }
                                            else
                                            {
                                                sMessages += CreateNode("IN1.13", "Element", "string", "");
                                                sMessages += CreateNode("IN1.14", "Element", "string", "");
                                            }
                                            Console.WriteLine("$$$$$$$$$$$$ IN1 15 Start  $$$$$$$$$");

                                            sMessages += CreateNode("IN1.15", "Element");
                                            sMessages += OpenParentNode("IN1.16", "Composite Element");
                                            // The insured's last, first and middle name and suffix
                                            // come from the plan holder, who may be the
                                            // responsible party and not the patient.
                                            sMessages += CreateNode("IN1.16.1", "Sub Component", "string", personinsurance.Person.LastName);
                                            sMessages += CreateNode("IN1.16.2", "Sub Component", "string", personinsurance.Person.FirstName);
                                            sMessages += CreateNode("IN1.16.3", "Sub Component", "string", personinsurance.Person.MiddleName);
                                            sMessages += CreateNode("IN1.16.4", "Sub Component", "string", personinsurance.Person.Suffix);
                                            sMessages += CloseParentNode("IN1.16");

                                            sMessages += CreateNode("IN1.17", "Element", "string", "");
                                            // The holder's birth date in eight-digit form. The
                                            // value 19000101 is treated like a missing date and
                                            // leaves IN1.18 as an empty element.
                                            string sDOBinsurdup = SplitJoinDateorm(personinsurance.Person.Birthdate.ToString());
                                            if (sDOBinsurdup == "19000101" || sDOBinsurdup == null || sDOBinsurdup == "")
                                            {
                                                sMessages += CreateNode("IN1.18", "Element");
                                            }
                                            else
                                            {
                                                sMessages += CreateNode("IN1.18", "Element", "string", sDOBinsurdup);
                                            }

                                            sMessages += OpenParentNode("IN1.19", "Composite Element");
                                            // The plan holder's Address1 parts; a null address
                                            // gives five empty parts.
                                            sMessages += CreateNode("IN1.19.1", "Sub Component", "string", personinsurance.Person.Address1 != null ? (personinsurance.Person.Address1).Address1 : "");
                                            sMessages += CreateNode("IN1.19.2", "Sub Component", "string", personinsurance.Person.Address1 != null ? (personinsurance.Person.Address1).Address2 : "");
                                            sMessages += CreateNode("IN1.19.3", "Sub Component", "string", personinsurance.Person.Address1 != null ? (personinsurance.Person.Address1).City : "");
                                            sMessages += CreateNode("IN1.19.4", "Sub Component", "string", personinsurance.Person.Address1 != null ? (personinsurance.Person.Address1).State : "");
                                            sMessages += CreateNode("IN1.19.5", "Sub Component", "string", personinsurance.Person.Address1 != null ? (personinsurance.Person.Address1).Zip : "");
                                            sMessages += CloseParentNode("IN1.19");
                                            sMessages += CreateNode("IN1.20", "Element");
                                            sMessages += CreateNode("IN1.21", "Element");
                                            sMessages += CreateNode("IN1.22", "Element", "string", "");
                                            sMessages += CreateNode("IN1.23", "Element");
                                            sMessages += CreateNode("IN1.24", "Element");
                                            sMessages += CreateNode("IN1.25", "Element");
                                            sMessages += CreateNode("IN1.26", "Element");
                                            sMessages += CreateNode("IN1.27", "Element");
                                            sMessages += CreateNode("IN1.28", "Element");
                                            sMessages += CreateNode("IN1.29", "Element");
                                            sMessages += CreateNode("IN1.30", "Element");
                                            sMessages += CreateNode("IN1.31", "Element");
                                            sMessages += CreateNode("IN1.32", "Element");
                                            sMessages += CreateNode("IN1.33", "Element");
                                            sMessages += CreateNode("IN1.34", "Element");
                                            sMessages += CreateNode("IN1.35", "Element");
                                            // The plan member id is written into IN1.36 as stored.
                                            sMessages += CreateNode("IN1.36", "Element", "string", personinsurance.PlanMemberID);
                                            sMessages += CreateNode("IN1.37", "Element");
                                            sMessages += CreateNode("IN1.38", "Element");
                                            sMessages += CreateNode("IN1.39", "Element");
                                            sMessages += CreateNode("IN1.40", "Element");
                                            sMessages += CreateNode("IN1.41", "Element");

                                            Console.WriteLine("$$$$$$$$$$$$ IN1 42 Start $$$$$$$$$");
                                            // IN1.42 takes the ExternalID of the holder's
                                            // employment status. It is empty when there is no
                                            // employer record or no status.
                                            if (person != null)
                                            {
                                                if (person.EmploymentStatus != null)
                                                {
                                                    sMessages += CreateNode("IN1.42", "Element", "string", (person.EmploymentStatus).ExternalID);
                                                }
                                                else
                                                {
                                                    sMessages += CreateNode("IN1.42", "Element", "string", "");
                                                }
                                            }
                                            else
                                            {
                                                sMessages += CreateNode("IN1.42", "Element", "string", "");
                                            }
                                            sMessages += CreateNode("IN1.43", "Element");
                                            sMessages += OpenParentNode("IN1.44", "Composite Element");
                                            if (person != null)
                                            {
                                                // The employer's corporation address fills IN1.44
                                                // only when both the employer and its corporation
                                                // are present; otherwise all five parts are empty.
                                                if ((person.Employer != null) && (person.Employer.Corporation != null))
                                                {
                                                    sMessages += CreateNode("IN1.44.1", "Sub Component", "string", ((Corporation)(person.Employer.Corporation)).Address != null ? ((Corporation)(person.Employer.Corporation)).Address.Address1 : "");
                                                    sMessages += CreateNode("IN1.44.2", "Sub Component", "string", ((Corporation)(person.Employer.Corporation)).Address != null ? ((Corporation)(person.Employer.Corporation)).Address.Address2 : "");
                                                    sMessages += CreateNode("IN1.44.3", "Sub Component", "string", ((Corporation)(person.Employer.Corporation)).Address != null ? ((Corporation)(person.Employer.Corporation)).Address.City : "");
                                                    sMessages += CreateNode("IN1.44.4", "Sub Component", "string", ((Corporation)(person.Employer.Corporation)).Address != null ? ((Corporation)(person.Employer.Corporation)).Address.State : "");
                                                    sMessages += CreateNode("IN1.44.5", "Sub Component", "string", ((Corporation)(person.Employer.Corporation)).Address != null ? ((Corporation)(person.Employer.Corporation)).Address.Zip : "");
                                                }
                                                else
                                                {
                                                    sMessages += CreateNode("IN1.44.1", "Sub Component", "string", "");
                                                    sMessages += CreateNode("IN1.44.2", "Sub Component", "string", "");
                                                    sMessages += CreateNode("IN1.44.3", "Sub Component", "string", "");
                                                    sMessages += CreateNode("IN1.44.4", "Sub Component", "string", "");
                                                    sMessages += CreateNode("IN1.44.5", "Sub Component", "string", "");
                                                }
                                            }
                                            else
                                            {
                                                sMessages += CreateNode("IN1.44.1", "Sub Component", "string", "");
                                                sMessages += CreateNode("IN1.44.2", "Sub Component", "string", "");
                                                sMessages += CreateNode("IN1.44.3", "Sub Component", "string", "");
                                                sMessages += CreateNode("IN1.44.4", "Sub Component", "string", "");
                                                sMessages += CreateNode("IN1.44.5", "Sub Component", "string", "");
                                            }

                                            sMessages += CloseParentNode("IN1.44");

                                            // This field is added for Seltaza Hospital
                                            sMessages += CreateNode("IN1.45", "Element");
                                            sMessages += CreateNode("IN1.46", "Element");
                                            sMessages += CreateNode("IN1.47", "Element");
                                            sMessages += CreateNode("IN1.48", "Element");
                                            sMessages += CreateNode("IN1.49", "Element");

                                            // Closes the segment. The counter below advances only
                                            // after a full IN1 has been written.
                                            sMessages += CloseParentNode("IN1");
                                            i++;
                                            Console.WriteLine("$$$$$$$$$$$$ IN1 OK $$$$$$$$$");
                                        }
                                        else
                                        {
                                            throw GenerateException("Required field -" + sIN1Fields[MissingField] + " is missing in IN1 Segment", "SegmentGenerator_ORM.GenerateIN1()");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Null when no active insurance link was found. The message then has no IN1, and
                // blnIN1 keeps its earlier value.
                return sMessages;
            }
            catch (Exception ex)
            {
                // The message is also written to the console before it is wrapped with the 2-
                // prefix.
                Console.WriteLine(ex.Message);
                throw GenerateException("2-" + ex.Message, "SegmentGenerator_ORM.GenerateIN1()");
            }
        }//GenerateIN1

        /// <summary>
        /// Name	: GenerateGT1
        /// Function: Generate Guarantor
        /// </summary>
        /// <param name="PersonUid">string PersonUid</param>
        /// <returns>string: xml structure holding the data for the GT1 segment</returns>
        /// <example>
        /// GT1	Guarantor Segment	GT1-2
        /// </example>
        private string GenerateGT1(string PersonUid)
        {
            try
            {
                string[] sGT1Fileds = { };
                string sMessages = null;

                Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.Account> acc;
                // One GT1 is written for each account found for the person.
                acc = accountfactory.Find("PersonUid = {0}", new Guid(PersonUid));
                for (int i = 0; i < acc.Count; i++)
                {
                    string[] sGT1Fields1 = { };

                    // sGT1Fields1 is empty, so the check always passes.
                    if (RequiredFieldValidation(ref sGT1Fields1))
                    {
                        sMessages += OpenParentNode("GT1", "Segment");

                        // A person as responsible party fills name, address, phone, gender,
                        // relationship, social security and employer fields. Otherwise the branch
                        // below builds the guarantor from the party's corporation.
                        if ((acc[i].AccountResponsibleParty.Person != null))
                        {
                            // Only a responsible person other than "self" sets blnGT1. A self
                            // guarantor still gets a GT1 but leaves the flag unchanged.
                            if ((acc[i].ResponsiblePartyRelationship.Name.ToLower() != "self"))
                            {
                                blnGT1 = true;
                            }
                            // GT1.1 is the account's one-based position in the list, so the second
                            // account gives 2.
                            sMessages += CreateNode("GT1.1", "Element", "string", Convert.ToString(i + 1));
                            sMessages += CreateNode("GT1.2", "Element");

                            sMessages += OpenParentNode("GT1.3", "Composite Element");
                            sMessages += CreateNode("GT1.3.1", "Sub Component", "string", acc[i].AccountResponsibleParty.Person.LastName);
                            sMessages += CreateNode("GT1.3.2", "Sub Component", "string", acc[i].AccountResponsibleParty.Person.FirstName);
                            sMessages += CloseParentNode("GT1.3");
                            sMessages += CreateNode("GT1.4", "Element", "string", "");

                            sMessages += OpenParentNode("GT1.5", "Composite Element");
                            if ((acc[i].AccountResponsibleParty.Person.Address1 != null))
                            {
                                sMessages += CreateNode("GT1.5.1", "Sub Component", "string", acc[i].AccountResponsibleParty.Person.Address1 != null ? (acc[i].AccountResponsibleParty.Person.Address1).Address1 : "");
                                sMessages += CreateNode("GT1.5.2", "Sub Component", "string", acc[i].AccountResponsibleParty.Person.Address1 != null ? (acc[i].AccountResponsibleParty.Person.Address1).Address2 : "");

                                sMessages += CreateNode("GT1.5.3", "Sub Component", "string", acc[i].AccountResponsibleParty.Person.Address1 != null ? (acc[i].AccountResponsibleParty.Person.Address1).City : "");
                                sMessages += CreateNode("GT1.5.4", "Sub Component", "string", acc[i].AccountResponsibleParty.Person.Address1 != null ? (acc[i].AccountResponsibleParty.Person.Address1).State : "");
                                sMessages += CreateNode("GT1.5.5", "Sub Component", "string", acc[i].AccountResponsibleParty.Person.Address1 != null ? (acc[i].AccountResponsibleParty.Person.Address1).Zip : "");
                            }
                            else
                            {
                                sMessages += CreateNode("GT1.5.1", "Sub Component", "string", "");
                                sMessages += CreateNode("GT1.5.2", "Sub Component", "string", "");

                                sMessages += CreateNode("GT1.5.3", "Sub Component", "string", "");
                                sMessages += CreateNode("GT1.5.4", "Sub Component", "string", "");
                                sMessages += CreateNode("GT1.5.5", "Sub Component", "string", "");
                            }
                            sMessages += CloseParentNode("GT1.5");
                            sMessages += OpenParentNode("GT1.6", "Composite Element");
                            // Phone1 area code and local number go into GT1.6.6 and GT1.6.7. This
                            // branch writes no extension.
                            sMessages += CreateNode("GT1.6.6", "Sub Component", "string", acc[i].AccountResponsibleParty.Person.Phone1 != null ? FormatPhoneAreaCode((acc[i].AccountResponsibleParty.Person.Phone1).PhoneNumber) : "");
                            sMessages += CreateNode("GT1.6.7", "Sub Component", "string", acc[i].AccountResponsibleParty.Person.Phone1 != null ? FormatPhone((acc[i].AccountResponsibleParty.Person.Phone1).PhoneNumber) : "");
                            sMessages += CloseParentNode("GT1.6");
                            sMessages += OpenParentNode("GT1.7", "Composite Element");
                            sMessages += CreateNode("GT1.7.1", "Sub Component", "string", "");
                            sMessages += CloseParentNode("GT1.7");
                            string sDOB1 = SplitJoinDateorm(acc[i].AccountResponsibleParty.Person.Birthdate.ToString());
                            sMessages += CreateNode("GT1.8", "Element", "string", "");
                            // The guarantor's gender ANSI code, or empty when Gender is null.
                            sMessages += CreateNode("GT1.9", "Element", "string", acc[i].AccountResponsibleParty.Person.Gender != null ? (acc[i].AccountResponsibleParty.Person.Gender).ANSICode : "");
                            sMessages += CreateNode("GT1.10", "Element", "string", "");
                            // The relationship's ExternalID, or empty when it is null.
                            sMessages += CreateNode("GT1.11", "Element", "string", acc[i].ResponsiblePartyRelationship.ExternalID != null ? (acc[i].ResponsiblePartyRelationship).ExternalID : "");
                            // Dashes are stripped from the responsible person's social security
                            // number, and an empty or null value gives an empty GT1.12.
                            sMessages += CreateNode("GT1.12", "Element", "string", (acc[i].AccountResponsibleParty.Person.SocialSecurityNumber != "") && (acc[i].AccountResponsibleParty.Person.SocialSecurityNumber != null) ? acc[i].AccountResponsibleParty.Person.SocialSecurityNumber.Replace("-", "") : "");

                            sMessages += CreateNode("GT1.13", "Element");
                            sMessages += CreateNode("GT1.14", "Element");
                            sMessages += CreateNode("GT1.15", "Element");


                            // This local factory has the same name as the field and hides it for
                            // the rest of the block; both use the same context.
                            PersonEmployerFactory personemployerfactory = new PersonEmployerFactory(objectContext);
                            Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.PersonEmployer> personemployer;
                            personemployer = personemployerfactory.Find("PersonUid={0}", new object[] { acc[i].AccountResponsibleParty.Person.PersonUid });
                            if (personemployer.Count != 0)
                            {
                                // GT1.16, GT1.19 and GT1.20 are written once per employer record,
                                // so a person with two records gets each of these elements twice.
                                // GT1.19 takes the responsible party's ExternalID, not an employer
                                // value.
                                foreach (PersonEmployer person in personemployer)
                                {
                                    sMessages += CreateNode("GT1.16", "Element", "string", (person.Employer != null && person.Employer.Corporation != null) ? person.Employer.Corporation.Name : "");
                                    sMessages += CreateNode("GT1.19", "Element", "string", acc[i].AccountResponsibleParty.ExternalID);
                                    sMessages += CreateNode("GT1.20", "Element", "string", person.EmploymentStatus != null ? person.EmploymentStatus.ExternalID : "");
                                }
                            }
                            else
                            {
                                // Without an employer record, the three elements are still written
                                // empty so the later positions stay the same.
                                sMessages += CreateNode("GT1.16", "Element", "string", "");
                                sMessages += CreateNode("GT1.19", "Element", "string", "");
                                sMessages += CreateNode("GT1.20", "Element", "string", "");
                            }
                            sMessages += CreateNode("GT1.21", "Element", "string", "");
                        }
                        else
                        {
                            // Corporate guarantor: name and identifier fields stay empty, and the
                            // address and phones come from the party's Corporation.
                            sMessages += CreateNode("GT1.1", "Element");
                            sMessages += CreateNode("GT1.2", "Element");

                            sMessages += OpenParentNode("GT1.3", "Composite Element");
                            sMessages += CreateNode("GT1.3.1", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.3.2", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.3.3", "Sub Component", "string", "");
                            sMessages += CloseParentNode("GT1.3");
                            sMessages += CreateNode("GT1.4", "Element", "string", "");

                            sMessages += OpenParentNode("GT1.5", "Composite Element");
                            sMessages += CreateNode("GT1.5.1", "Sub Component", "string", (acc[i].AccountResponsibleParty.Corporation.Address != null) ? (acc[i].AccountResponsibleParty.Corporation.Address).Address1 : "");
                            sMessages += CreateNode("GT1.5.2", "Sub Component", "string", (acc[i].AccountResponsibleParty.Corporation.Address != null) ? (acc[i].AccountResponsibleParty.Corporation.Address).Address2 : "");

                            sMessages += CreateNode("GT1.5.3", "Sub Component", "string", (acc[i].AccountResponsibleParty.Corporation.Address != null) ? (acc[i].AccountResponsibleParty.Corporation.Address).City : "");
                            sMessages += CreateNode("GT1.5.4", "Sub Component", "string", (acc[i].AccountResponsibleParty.Corporation.Address != null) ? (acc[i].AccountResponsibleParty.Corporation.Address).State : "");
                            sMessages += CreateNode("GT1.5.5", "Sub Component", "string", (acc[i].AccountResponsibleParty.Corporation.Address != null) ? (acc[i].AccountResponsibleParty.Corporation.Address).Zip : "");

                            sMessages += CloseParentNode("GT1.5");
                            sMessages += OpenParentNode("GT1.6", "Composite Element");
                            sMessages += CreateNode("GT1.6.1", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.6.2", "Sub Component", "string", "");

                            sMessages += CreateNode("GT1.6.3", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.6.4", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.6.5", "Sub Component", "string", "");

                            // Corporation Phone1 fills GT1.6.6 to GT1.6.8 as area code, local
                            // digits and extension. Phone2 fills GT1.7.6 to GT1.7.8 the same way.
                            sMessages += CreateNode("GT1.6.6", "Sub Component", "string", (acc[i].AccountResponsibleParty.Corporation.Phone1 != null) ? FormatPhoneAreaCode((acc[i].AccountResponsibleParty.Corporation.Phone1).PhoneNumber) : "");
                            sMessages += CreateNode("GT1.6.7", "Sub Component", "string", (acc[i].AccountResponsibleParty.Corporation.Phone1 != null) ? FormatPhone((acc[i].AccountResponsibleParty.Corporation.Phone1).PhoneNumber) : "");
                            sMessages += CreateNode("GT1.6.8", "Sub Component", "string", (acc[i].AccountResponsibleParty.Corporation.Phone1 != null) ? FormatPhoneExtension((acc[i].AccountResponsibleParty.Corporation.Phone1).PhoneNumber) : "");

                            sMessages += CloseParentNode("GT1.6");
                            sMessages += OpenParentNode("GT1.7", "Composite Element");
                            sMessages += CreateNode("GT1.7.1", "Sub Component", "string", "");

                            sMessages += CreateNode("GT1.7.2", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.7.3", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.7.4", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.7.5", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.7.6", "Sub Component", "string", (acc[i].AccountResponsibleParty.Corporation.Phone2 != null) ? FormatPhoneAreaCode((acc[i].AccountResponsibleParty.Corporation.Phone2).PhoneNumber) : "");
                            sMessages += CreateNode("GT1.7.7", "Sub Component", "string", (acc[i].AccountResponsibleParty.Corporation.Phone2 != null) ? FormatPhone((acc[i].AccountResponsibleParty.Corporation.Phone2).PhoneNumber) : "");
                            sMessages += CreateNode("GT1.7.8", "Sub Component", "string", (acc[i].AccountResponsibleParty.Corporation.Phone2 != null) ? FormatPhoneExtension((acc[i].AccountResponsibleParty.Corporation.Phone2).PhoneNumber) : "");
                            sMessages += CloseParentNode("GT1.7");



                            sMessages += CreateNode("GT1.8", "Element", "string", "");

                            sMessages += CreateNode("GT1.9", "Element", "string", "");
                            // GT1.10 is fixed at "I" for a corporate guarantor, while the person
                            // branch writes it empty.
                            sMessages += CreateNode("GT1.10", "Element", "string", "I");

                            sMessages += CreateNode("GT1.11", "Element", "string", "");
                            sMessages += CreateNode("GT1.12", "Element", "string", "");
                            sMessages += CreateNode("GT1.13", "Element");
                            sMessages += CreateNode("GT1.14", "Element");
                            sMessages += CreateNode("GT1.15", "Element");

                            sMessages += CreateNode("GT1.16", "Element", "string", "");

                            sMessages += OpenParentNode("GT1.17", "Composite Element");
                            sMessages += CreateNode("GT1.17.1", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.17.2", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.17.3", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.17.4", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.17.5", "Sub Component", "string", "");

                            sMessages += CloseParentNode("GT1.17");
                            sMessages += OpenParentNode("GT1.18", "Composite Element");
                            sMessages += CreateNode("GT1.18.1", "Sub Component");
                            sMessages += CreateNode("GT1.18.2", "Sub Component");
                            sMessages += CreateNode("GT1.18.3", "Sub Component");
                            sMessages += CreateNode("GT1.18.4", "Sub Component");
                            sMessages += CreateNode("GT1.18.5", "Sub Component");
                            sMessages += CreateNode("GT1.18.6", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.18.7", "Sub Component", "string", "");
                            sMessages += CreateNode("GT1.18.8", "Sub Component", "string", "");
                            sMessages += CloseParentNode("GT1.18");

                            sMessages += CreateNode("GT1.19", "Element", "string", "");
                            sMessages += CreateNode("GT1.20", "Element", "string", "");
                            if (acc[i].AccountResponsibleParty != null)
                            {
                                // The corporation name goes into GT1.21, or empty when there is no
                                // corporation.
                                sMessages += CreateNode("GT1.21", "Element", "string", acc[i].AccountResponsibleParty.Corporation != null ? acc[i].AccountResponsibleParty.Corporation.Name : "");
                            }
                            else
                            {
                                sMessages += CreateNode("GT1.21", "Element", "string", "");
                            }
                        }

                        // Both branches end with the same 34 empty elements, GT1.22 through
                        // GT1.55, before the segment is closed.
                        for (int j = 22; j <= 55; j++)
                        {
                            sMessages += CreateNode("GT1." + j.ToString(), "Element");
                        }

                        sMessages += CloseParentNode("GT1");
                    }
                    else
                    {
                        throw GenerateException("Required field -" + sGT1Fileds[MissingField] + " is missing in GT1 Segment", "SegmentGenerator_VXU.GeneratePD1()");
                    }
                }
                // Null when the person has no accounts, so no GT1 is written and blnGT1 keeps its
                // earlier value.
                return sMessages;
            }
            catch (Exception ex)
            {
                // Errors are wrapped with the 2- prefix and the source text given here.
                throw GenerateException("2-" + ex.Message, "SegmentGenerator_VXU.GeneratePD1()");
            }
        }//GenerateGT1

        /// <summary>
        /// Name	: GenerateORC
        /// Function: Generate Common Order Segment
        /// </summary>
        /// <param name="sVisitUid">string VisitUid</param>
        /// <returns>string</returns>
        /// <example>
        /// ORC	OrderSegment	ORC-1=NW ORC-2.0		1 RE		
        /// </example>
        private string GenerateORC(string sVisitUid)
        {
            try
            {
                // The parameter array alternates a name and a value, here the single @VisitUid
                // pair.
                object[] param = { "@VisitUid", sVisitUid };
                // The stored-procedure result goes into the shared dsTable field. The using
                // statement disposes it on exit, and the finally block disposes it again and
                // clears the field.
                using (dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchMessageUids", param))
                {
                    string[] sORCFields = { };
                    string[] aPersonFields = { };
                    string sMessages = null;

                    // Only the first observation order of the visit feeds ORC. Its tracking number
                    // becomes the key GenerateOBR uses to collect the orders of this message.
                    ObservationOrder ord = obsorderfactory.FindFirst("VisitUid={0}", new Guid(sVisitUid));
                    // aPersonFields is empty, so the segment is always written once ord has been
                    // found.
                    if (RequiredFieldValidation(ref aPersonFields))
                    {
                        sMessages += OpenParentNode("ORC", "Segment");
                        // ORC.1 is fixed at NW.
                        sMessages += CreateNode("ORC.1", "Element", "string", "NW");

                        sMessages += OpenParentNode("ORC.2", "Composite Element");
                        sMessages += CreateNode("ORC.2.1", "Sub Component", "string", ord.TrackingNum);
                        // Saved for GenerateOBR, which must run later in the same message.
                        strTrackingNumber = ord.TrackingNum;
                        sMessages += CloseParentNode("ORC.2");

                        sMessages += CreateNode("ORC.3", "Element");
                        sMessages += CreateNode("ORC.4", "Element");
                        sMessages += CreateNode("ORC.5", "Element");
                        sMessages += CreateNode("ORC.6", "Element");
                        sMessages += CreateNode("ORC.7", "Element");
                        sMessages += CreateNode("ORC.8", "Element");
                        // The order time is written in SplitJoinDate's twelve-digit form, after
                        // the UTC offset shift.
                        string sOrderDate = SplitJoinDate(ord.OrderDateTime.ToString());
                        sMessages += CreateNode("ORC.9", "Element", "string", sOrderDate);
                        // The technician text goes into ORC.10 as stored.
                        sMessages += CreateNode("ORC.10", "Element", "string", ord.Technician);
                        sMessages += CreateNode("ORC.11", "Element", "string", "");

                        sMessages += OpenParentNode("ORC.12", "Composite Element");
                        // Without an OrderProvider the parts are written empty, as in OBR.16.
                        sMessages += CreateNode("ORC.12.1", "Sub Component", "string", ord.OrderProvider != null ? ord.OrderProvider.ExternalID : "");
                        sMessages += CreateNode("ORC.12.2", "Sub Component", "string", ord.OrderProvider != null ? ord.OrderProvider.Person.LastName : "");
                        sMessages += CreateNode("ORC.12.3", "Sub Component", "string", ord.OrderProvider != null ? ord.OrderProvider.Person.FirstName : "");
                        sMessages += CloseParentNode("ORC.12");

                        sMessages += CreateNode("ORC.13", "Element");
                        sMessages += CreateNode("ORC.15", "Element");
                        sMessages += CreateNode("ORC.16", "Element");
                        sMessages += CreateNode("ORC.17", "Element");
                        sMessages += CreateNode("ORC.18", "Element");
                        sMessages += CreateNode("ORC.19", "Element");
                        sMessages += CreateNode("ORC.20", "Element", "string", "");
                        sMessages += CreateNode("ORC.21", "Element");
                        sMessages += CreateNode("ORC.22", "Element");
                        sMessages += CreateNode("ORC.23", "Element");
                        sMessages += CreateNode("ORC.24", "Element");
                        sMessages += CloseParentNode("ORC");
                    }
                    else
                    {
                        throw GenerateException("Required field -" + sORCFields[MissingField] + " is missing in ORC Segment", "SegmentGenerator_ORM.GenerateORC()");
                    }
                    return sMessages;
                }
            }
            catch (Exception ex)
            {
                throw GenerateException("2-" + ex.Message, "SegmentGenerator_ORM.GenerateORC()");
            }
            finally
            {
                // Setting the field to null leaves it unusable until the next stored-procedure
                // call assigns it again.
                dsTable.Dispose();
                dsTable = null;
            }
        }//GenerateORC

        /// <summary>
        /// Name	: GenerateOBR
        /// Function: Generate Observation Request
        /// </summary>
        /// <param name="sVisitUid">string VisitUid</param>
        /// <returns>string: xml structure holding the data for the OBR segment</returns>
        /// <example>
        /// ORC	OrderSegment	OBR-4
        /// </example>
        private string GenerateOBR(string sVisitUid)
        {
            try
            {
                int i1;
                Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.ObservationOrder> order;
                // Selects orders with a performed visit procedure, using this visit's Guid, a null
                // VisitProcedureUid argument and the tracking number stored by GenerateORC. If ORC
                // has not run, strTrackingNumber still holds its default null.
                order = obsorderfactory.Find("VisitProcedure.IsPerformed = 1 and VisitUid={0} and VisitProcedureUid ={1} and TrackingNum={2}", new object[] { new Guid(sVisitUid), null, strTrackingNumber });
                i1 = order.Count;
                string[] sOBRFields = { };
                string[] aPersonFields = { };
                string sMessages = null;
                int i = 1;

                // The bill type is decided once per call from flags set earlier by IN1 and GT1. An
                // IN1 gives T whatever GT1 found; no IN1 but a non-self guarantor gives P; neither
                // gives C.
                if (blnIN1)
                {
                    sBilltype = "T";
                }
                else if (blnGT1 && (!blnIN1))
                {
                    sBilltype = "P";
                }
                else if ((!blnGT1) && (!blnIN1))
                {
                    sBilltype = "C";
                }

                foreach (ObservationOrder ord in order)
                {
                    // aPersonFields is empty, so every order gets a segment.
                    if (RequiredFieldValidation(ref aPersonFields))
                    {
                        ListProcedurePanelFactory procpanelfact = new ListProcedurePanelFactory(objectContext);
                        string sWhClause = "";

                        Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.ObservationOrder> orderRp;
                        orderRp = obsorderfactory.Find("VisitUid={0} and VisitProcedureUid ={1} and TrackingNum={2}", new object[] { new Guid(sVisitUid), null, strTrackingNumber });
                        foreach (ObservationOrder ordRp in orderRp)
                        {
                            sWhClause += "ProcedureUid= new Guid(";
                            sWhClause = string.Format(sWhClause + ordRp.VisitProcedure.Procedure.ProcedureUid.ToString() + ") and ");
                        }
                        sMessages += OpenParentNode("OBR", "Segment");
                        // OBR.1 is the one-based position of the order in the result list. It
                        // advances for every order, including ones without a procedure.
                        sMessages += CreateNode("OBR.1", "Element", "string", Convert.ToString(i));

                        sMessages += OpenParentNode("OBR.2", "Composite Element");
                        // Each OBR repeats the shared tracking number in OBR.2.1.
                        sMessages += CreateNode("OBR.2.1", "Sub Component", "string", ord.TrackingNum);
                        sMessages += CloseParentNode("OBR.2");

                        sMessages += CreateNode("OBR.3", "Element");

                        sMessages += OpenParentNode("OBR.4", "Composite Element");
                        if (ord.VisitProcedure != null)
                        {
                            if (ord.VisitProcedure.Procedure != null)
                            {
                                // Kept for OBX.3.1 of the OBX segments written after this order.
                                sTestOrderCode = ord.VisitProcedure.Procedure.ExternalID;
                                sMessages += CreateNode("OBR.4.1", "Sub Component", "string", ord.VisitProcedure.Procedure.ExternalID);
                                sMessages += CreateNode("OBR.4.2", "Sub Component", "string", ord.VisitProcedure.Procedure.ShortDescription);
                            }
                            else
                            {
                                sMessages += CreateNode("OBR.4.1", "Sub Component", "string", "");
                                sMessages += CreateNode("OBR.4.2", "Sub Component", "string", "");
                            }
                        }
                        else
                        {
                            sMessages += CreateNode("OBR.4.1", "Sub Component", "string", "");
                            sMessages += CreateNode("OBR.4.2", "Sub Component", "string", "");
                        }
                        sMessages += CloseParentNode("OBR.4");

                        sMessages += CreateNode("OBR.5", "Element");
                        sMessages += CreateNode("OBR.6", "Element");

                        // The order time is written in twelve-digit form after the UTC offset
                        // shift.
                        string orderdate = SplitJoinDate(ord.OrderDateTime.ToString());
                        sMessages += CreateNode("OBR.7", "Element", "string", orderdate);
                        sMessages += CreateNode("OBR.8", "Element");
                        sMessages += CreateNode("OBR.9", "Element");
                        sMessages += CreateNode("OBR.10", "Element");
                        sMessages += CreateNode("OBR.11", "Element");
                        sMessages += CreateNode("OBR.12", "Element");
                        sMessages += CreateNode("OBR.13", "Element");
                        sMessages += CreateNode("OBR.14", "Element");
                        // OBR.15 is written with a single empty part.
                        sMessages += OpenParentNode("OBR.15", "Composite Element");
                        sMessages += CreateNode("OBR.15.1", "Sub Component");
                        sMessages += CloseParentNode("OBR.15");
                        sMessages += OpenParentNode("OBR.16", "Composite Element");
                        // Ordering provider id, last name and first name. Without a provider, the
                        // three parts are written empty.
                        if (ord.OrderProvider != null)
                        {
                            sMessages += CreateNode("OBR.16.1", "Sub Component", "string", ord.OrderProvider.ExternalID);
                            sMessages += CreateNode("OBR.16.2", "Sub Component", "string", ord.OrderProvider.Person.LastName);
                            sMessages += CreateNode("OBR.16.3", "Sub Component", "string", ord.OrderProvider.Person.FirstName);
                            sMessages += CloseParentNode("OBR.16");
                        }
                        else
                        {
                            sMessages += CreateNode("OBR.16.1", "Sub Component", "string", "");
                            sMessages += CreateNode("OBR.16.2", "Sub Component", "string", "");
                            sMessages += CreateNode("OBR.16.3", "Sub Component", "string", "");
                            sMessages += CloseParentNode("OBR.16");
                        }


                        sMessages += CreateNode("OBR.17", "Element");
                        sMessages += CreateNode("OBR.18", "Element");
                        // Bill type T, P or C, chosen above.
                        sMessages += CreateNode("OBR.19", "Element", "string", sBilltype);
                        sMessages += CreateNode("OBR.20", "Element");
                        sMessages += CreateNode("OBR.21", "Element");
                        sMessages += CreateNode("OBR.22", "Element");
                        sMessages += CreateNode("OBR.23", "Element");
                        sMessages += CreateNode("OBR.24", "Element");
                        sMessages += CreateNode("OBR.25", "Element");

                        sMessages += CreateNode("OBR.26", "Element");

                        sMessages += CreateNode("OBR.28", "Element");
                        sMessages += CreateNode("OBR.29", "Element");
                        sMessages += CreateNode("OBR.30", "Element");
                        sMessages += CreateNode("OBR.31", "Element", "string", "");
                        sMessages += CreateNode("OBR.32", "Element");
                        sMessages += CreateNode("OBR.33", "Element");
                        sMessages += CreateNode("OBR.34", "Element");
                        sMessages += CreateNode("OBR.35", "Element");
                        sMessages += CreateNode("OBR.36", "Element");
                        sMessages += CreateNode("OBR.37", "Element");
                        sMessages += CreateNode("OBR.38", "Element");
                        sMessages += CreateNode("OBR.39", "Element");
                        sMessages += CreateNode("OBR.40", "Element");
                        sMessages += CreateNode("OBR.41", "Element");
                        sMessages += CreateNode("OBR.42", "Element");
                        sMessages += CreateNode("OBR.43", "Element");
                        sMessages += CreateNode("OBR.44", "Element");
                        sMessages += CreateNode("OBR.45", "Element");
                        sMessages += CloseParentNode("OBR");

                        // DG1 and OBX follow this OBR only when the order has a performed visit
                        // procedure with a non-empty Guid. The output therefore reads OBR, then
                        // its DG1 segments, then its OBX segments, before the next OBR.
                        if ((ord.VisitProcedure != null) && (ord.VisitProcedure.IsPerformed) && (ord.VisitProcedureUid != System.Guid.Empty))
                        {
                            sMessages += GenerateDG1(ord.VisitProcedureUid.ToString());
                            Console.WriteLine("$$$$$$$$$$$$ DG1 Generated $$$$$$$$$");

                            sMessages += GenerateOBX(ord.VisitProcedureUid.ToString());
                            Console.WriteLine("$$$$$$$$$$$$ OBX Generated $$$$$$$$$");
                        }
                    }
                    else
                    {
                        throw GenerateException("Required field -" + sOBRFields[MissingField] + " is missing in OBR Segment", "SegmentGenerator_ORM.GenerateOBR()");
                    }
                    // Advances once per order, whether or not DG1 and OBX were added.
                    i++;
                }
                // Null when no order matches.
                return sMessages;
            }
            catch (Exception ex)
            {
                throw GenerateException("2-" + ex.Message, "SegmentGenerator_ORM.GenerateOBR()");
            }
        }//GenerateOBR

        /// <summary>
        /// Name	: GenerateDG1
        /// Function: Generate Diagnosis
        /// </summary>
        /// <param name="VisitProcedureUid">string VisitProcedureUid</param>
        /// <returns>string</returns>
        /// <example>
        /// DG1	DiagnosisSegment	DG1-3
        /// </example>
        private string GenerateDG1(string VisitProcedureUid)
        {
            try
            {
                string sMessages = null;
                string[] sDGFields = { };
                Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.VisitProcedureDiagnosis> diagnosis = null;
                string[] aPersonFields = { };

                // Only diagnoses of this procedure with a DisplayOrder above zero are included, in
                // the order the factory returns them.
                diagnosis = new VisitProcedureDiagnosisFactory(objectContext).Find("VisitProcedureUid = {0} AND DisplayOrder > 0", new Guid(VisitProcedureUid));
                for (int diagIndex = 0; diagIndex < diagnosis.Count; diagIndex++)
                {
                    // aPersonFields is empty, so each diagnosis gets a segment.
                    if (RequiredFieldValidation(ref aPersonFields))
                    {
                        sMessages += OpenParentNode("DG1", "Segment");

                        // DG1.1 runs 1, 2, 3 by position in the list. Numbering restarts for each
                        // procedure because this method is called once per OBR.
                        sMessages += CreateNode("DG1.1", "Element", "string", Convert.ToString(diagIndex + 1));
                        sMessages += CreateNode("DG1.2", "Element");

                        sMessages += OpenParentNode("DG1.3", "Composite Element");
                        // Diagnosis code and description are reached through the visit diagnosis
                        // link.
                        sMessages += CreateNode("DG1.3.1", "Sub Component", "string", diagnosis[diagIndex].VisitDiagnosis.Diagnosis.Code);
                        sMessages += CreateNode("DG1.3.2", "Sub Component", "string", diagnosis[diagIndex].VisitDiagnosis.Diagnosis.CodeDescription);
                        sMessages += CloseParentNode("DG1.3");

                        sMessages += CreateNode("DG1.4", "Element");
                        sMessages += CreateNode("DG1.5", "Element");
                        sMessages += CreateNode("DG1.6", "Element");
                        sMessages += CreateNode("DG1.7", "Element");
                        sMessages += CreateNode("DG1.8", "Element");
                        sMessages += CreateNode("DG1.9", "Element");
                        sMessages += CreateNode("DG1.10", "Element");
                        sMessages += CreateNode("DG1.11", "Element");
                        sMessages += CreateNode("DG1.12", "Element");
                        sMessages += CreateNode("DG1.13", "Element");
                        sMessages += CreateNode("DG1.14", "Element");
                        sMessages += CreateNode("DG1.15", "Element");
                        sMessages += CreateNode("DG1.16", "Element");
                        sMessages += CreateNode("DG1.17", "Element");
                        sMessages += CreateNode("DG1.18", "Element");
                        sMessages += CreateNode("DG1.19", "Element");
                        sMessages += CloseParentNode("DG1");
                    }
                    else
                    {
                        throw GenerateException("Required field -" + sDGFields[MissingField] + " is missing in DG1 Segment", "SegmentGenerator_ORM.GenerateDG1()");
                    }
                }
                // Null when the procedure has no diagnosis with a positive display order.
                return sMessages;
            }
            catch (Exception ex)
            {
                throw GenerateException("2-" + ex.Message, "SegmentGenerator_ORM.GenerateDG1()");
            }
        }//GenerateDG1

        /// <summary>
        /// Name	: GenerateOBX
        /// Function: Generate Observation Result
        /// </summary>
        /// <param name="VisitProcedureUid">string VisitProcedureUid</param>
        /// <returns>string: xml structure holding the data for the OBX segment</returns>
        /// <example>
        /// OBX	ObservationsResult	OBX-2=ST OBX-3=User Defined Control Name ^ User Defined Control Label OBX-5 OBX-11		1..* OR		7.21
        /// </example>
        private string GenerateOBX(string VisitProcedureUid)
        {
            try
            {
                string sMessages = null;
                string[] sOBXFields = { };
                string[] aPersonFields = { };
                VisitProcedure vp = null;
                // The procedure and template Guids of the visit procedure select the relation row
                // that links them. Without such a row, no OBX is written and null is returned.
                vp = visitprocedurefactory.FindUnique("VisitProcedureUid = {0}", new Guid(VisitProcedureUid));
                RelProcedureDpn reldpnprow = relproceduredpnfact.FindUnique("ProcedureUid = {0} and UserDefinedTemplateUid = {1}", vp.ProcedureUid, vp.UserDefinedTemplateUid);
                if (reldpnprow != null)
                {
                    ListUserDefinedTemplateFactory usertempFact = new ListUserDefinedTemplateFactory(objectContext);
                    // Template, then control group, then controls: each step is a unique lookup by
                    // the Guid found in the step before.
                    ListUserDefinedTemplate userdefinedtemp = usertempFact.FindUnique("UserDefinedTemplateUid = {0}", reldpnprow.UserDefinedTemplateUid);
                    ListUserDefinedControlGroupFactory udcgfact = new ListUserDefinedControlGroupFactory(objectContext);
                    ListUserDefinedControlGroup udcgrow = udcgfact.FindUnique("UserDefinedControlGroupUid = {0}", userdefinedtemp.UserDefinedControlGroupUid);
                    ListUserDefinedControlFactory udcfact = new ListUserDefinedControlFactory(objectContext);
                  
                    Neo.Core.IEntityObjectList<cyviRix.Prm.BusinessObject.ListUserDefinedControl> uslist;
                    // One OBX is written for each control in the group, numbered from 1 by setid.
                    uslist = udcfact.Find("UserDefinedControlGroupUid = {0}", udcgrow.UserDefinedControlGroupUid);
                    int setid = 1;
                    foreach (ListUserDefinedControl userdefinedctrl in uslist)
                    {
                        if (RequiredFieldValidation(ref aPersonFields))
                        {
                            sMessages += OpenParentNode("OBX", "Segment");

                            sMessages += CreateNode("OBX.1", "Element", "string", setid.ToString());

                            // The value type is fixed at ST for every control.
                            sMessages += CreateNode("OBX.2", "Element", "string", "ST");

                            sMessages += OpenParentNode("OBX.3", "Composite Element");
                            // The procedure code that GenerateOBR stored for the current order.
                            sMessages += CreateNode("OBX.3.1", "Sub Component", "string", sTestOrderCode);
                            // OBX.3.2 nests another composite that holds the control's name and
                            // label.
                            sMessages += OpenParentNode("OBX.3.2", "Composite Element");
                            sMessages += CreateNode("OBX.3.2.1", "Sub Component", "string", userdefinedctrl.Name);
                            sMessages += CreateNode("OBX.3.2.2", "Sub Component", "string", userdefinedctrl.Label);
                            sMessages += CloseParentNode("OBX.3.2");
                            sMessages += CreateNode("OBX.3.3", "Sub Component", "string", "");
                            sMessages += CloseParentNode("OBX.3");
                            sMessages += CreateNode("OBX.4", "Element");

                            // This local document hides the field xmlDoc, so parsing the note does
                            // not change what GetMergType reads. The note XML is parsed again for
                            // every control.
                            System.Xml.XmlDocument xmlDoc = new XmlDocument();
                            xmlDoc.LoadXml(vp.UserDefinedProcedureNoteXml);

                            // Every Control element at any depth of the procedure note is
                            // examined.
                            System.Xml.XmlNodeList abc = xmlDoc.SelectNodes(".//Control");
                            if (abc.Count > 0)
                            {
                                foreach (System.Xml.XmlNode xmlN in abc)
                                {
                                    // Within a Control, the trimmed text of the second child
                                    // (index 1) is compared with the control name, and on a match
                                    // the third child's text becomes OBX.5. Two matching Control
                                    // elements write two OBX.5 elements; no match leaves OBX.5
                                    // out.
                                    if (xmlN.ChildNodes.Item(1).InnerText.ToString().Trim() == userdefinedctrl.Name)
                                    {
                                        sMessages += CreateNode("OBX.5", "Element", "string", xmlN.ChildNodes.Item(2).InnerText.ToString());
                                    }
                                }

                            }


                            sMessages += CreateNode("OBX.6", "Element");

                            sMessages += CreateNode("OBX.7", "Element");
                            sMessages += CreateNode("OBX.8", "Element");
                            sMessages += CreateNode("OBX.9", "Element");
                            sMessages += CreateNode("OBX.10", "Element");
                            sMessages += CreateNode("OBX.11", "Element");
                            sMessages += CreateNode("OBX.12", "Element");
                            sMessages += CreateNode("OBX.13", "Element");
                            sMessages += CreateNode("OBX.14", "Element");
                            sMessages += CreateNode("OBX.15", "Element");
                            sMessages += CreateNode("OBX.16", "Element");
                            sMessages += CreateNode("OBX.17", "Element");

                            sMessages += CloseParentNode("OBX");
                            setid++;
                        }
                        else
                        {
                            throw GenerateException("Required field -" + sOBXFields[MissingField] + " is missing in OBX Segment", "SegmentGenerator_ORM.GenerateOBX()");
                        }
                    }
                }
                return sMessages;
            }
            catch (Exception Ex)
            {
                // Failures here are reported with the 6- prefix.
                throw GenerateException("6-" + Ex.Message, "SegmentGenerator_ORM.GenerateOBX()");
            }

        }//GenerateOBX

        /// <summary>
        /// Name	: updateResultStatus
        /// Function: Update Result status
        /// </summary>
        /// <param name="objectContext">objectContext</param>
        /// <param name="combinedObservationOrderUid">combinedObservationOrderUid</param>
        private void updateResultStatus(Neo.Core.ObjectContext objectContext, string combinedObservationOrderUid)
        {
            // Multiple Observation orderUids are joined here.
            string[] sObservationOrderUids = combinedObservationOrderUid.Split(',');

            // Empty entries, such as from a trailing comma or two commas in a row, are skipped.
            // For example, "a,,b," splits into four parts, and only a and b are looked up.
            for (int i = 0; i < sObservationOrderUids.Length; i++)
            {
                if (sObservationOrderUids[i] != "")
                {
                    ObservationOrder OrderObj = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", new Guid(sObservationOrderUids[i]));
                    // Sets ResultStatusID to InProcess, cast to short, on the loaded order.
                    // Nothing in this method commits the change.
                    OrderObj.ResultStatusID = (short)ResultStatus.InProcess; // In Process status
                }
            }
        }
        /// <summary>
        /// Name	: GeneratePV1
        /// Function: Generate Patient Visit
        /// </summary>
        /// <param name="VisitUid">string VisitUid</param>
        /// <returns>string</returns>
        /// <example>
        /// PV1	PatientVisit	PV1-50
        /// </example>
        private string GeneratePV1(string VisitUid)
        {
            string sMessages = "";
            try
            {
                object[] param = { "@VisitUid", VisitUid };
                // The _SO procedure is tried first.
                using (dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchVisit_SO", param))
                {
                    // A result with no tables falls back to HL7FetchVisit. The using statement
                    // keeps its reference to the first DataSet and disposes that one, while the
                    // finally block disposes the reassigned field.
                    if (dsTable.Tables.Count == 0)
                    {
                        dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchVisit", param);
                    }
                    // When both procedures return no tables, the error is "No data found".
                    if (dsTable.Tables.Count == 0)
                    {
                        throw GenerateException("No data found", "GeneratePV1");
                    }

                    // A first table with no rows also ends in "No data found". Only the first row
                    // is used.
                    if (dsTable.Tables[0].Rows.Count > 0)
                    {
                        string[] sPV1Fields = { };

                        // sPV1Fields is empty, so this row-based check returns true without
                        // reading dsTable.
                        if (RequiredFieldValidation(ref sPV1Fields, 0))
                        {
                            sMessages += OpenParentNode("PV1", "Segment");
                            // The numeric value type writes "1" as plain text, without CDATA.
                            sMessages += CreateNode("PV1.1", "Element", "numeric", "1");
                            sMessages += CreateNode("PV1.2", "Element", "string", "");
                            sMessages += CreateNode("PV1.3", "Element", "string", "");
                            sMessages += CreateNode("PV1.4", "Element");
                            sMessages += CreateNode("PV1.5", "Element");
                            sMessages += CreateNode("PV1.6", "Element");
                            sMessages += OpenParentNode("PV1.7", "Composite Element");
                            // Every occurrence of "PR" in the renderer id is removed, so "PR123"
                            // becomes "123".
                            sMessages += CreateNode("PV1.7.1", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer ID"].ToString().Replace("PR", ""));
                            sMessages += CreateNode("PV1.7.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer LastName"].ToString());
                            sMessages += CreateNode("PV1.7.3", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer FirstName"].ToString());
                            sMessages += CloseParentNode("PV1.7");
                            sMessages += CloseParentNode("PV1");
                        }

                        else
                        {
                            throw GenerateException("Required field -" + sPV1Fields[MissingField] + " is missing in PV1 Segment", "SegmentGenerator.GeneratePV1()");
                        }
                    }
                    else
                    {
                        throw GenerateException("No data found", "SegmentGenerator.GeneratePV1()");
                    }
                    // The data is cleared before the segment text is returned.
                    dsTable.Clear();
                    return sMessages;
                }
            }
            catch (Exception ex)
            {
                // The data is cleared before the error is rewrapped with the 2- prefix.
                dsTable.Clear();
                throw GenerateException("2-" + ex.Message, "SegmentGenerator.GeneratePV1()");
            }
            finally
            {
                dsTable.Dispose();
                dsTable = null;
            }
        }//GeneratePV1

        /// <summary>
        /// Name	: GetMergType
        /// Function: Get Merge Type
        /// </summary>
        /// <returns>string</returns>
        public string GetMergType()
        {
            // For Seltaza HOL code
            System.Xml.XmlElement element = ((XmlElement)(xmlDoc.SelectSingleNode("ORM")));
            // Null when the document has no root element named ORM. This includes the time before
            // any GenerateXMLSegments call, when xmlDoc is still an empty document, so the result
            // is "".
            if (element != null)
            {
                // GetAttribute returns an empty string when MergType is absent, so a missing
                // attribute and an empty one look the same.
                string mergType = element.GetAttribute("MergType");
                return mergType;
            }
            else
            {
                return "";
            }
        }//GetMergType

        /// <summary>
        /// Name	: CheckDate
        /// Function: Check Date
        /// </summary>
        /// <param name="date">string date</param>
        /// <returns>string</returns>
        private string CheckDate(string date)
        {
            string sDate = date;
            // Pads strings of one or two characters to three with leading zeros: "7" becomes "007"
            // and "42" becomes "042". Empty strings and strings of three or more characters are
            // returned unchanged.
            if ((date != "") && (date.Length < 3))
            {
                if (date.Length == 2)
                {
                    sDate = "0" + date;
                }
                else if (date.Length == 1)
                {
                    sDate = "00" + date;
                }
            }
            return sDate;
        }//CheckDate

        /// <summary>
        /// Name	: Required Field Validation
        /// Function: To validate the text fields
        /// </summary>
        /// <param name="Fields">string Array</param>
        /// <param name="iRowIndex">int row index</param>
        /// <returns>bool</returns>
        private bool RequiredFieldValidation(ref string[] Fields, int iRowIndex)
        {
            {
                // Each name in Fields is a column of dsTable's first table, read at row iRowIndex.
                // An empty Fields array returns true at once. The first blank column stops the
                // loop and returns false; for columns A, B and C with B blank, MissingField
                // becomes 1.
                if (Fields.Length != 0)
                {

                    for (int i = 0; i < Fields.Length; i++)
                    {
                        // ToString turns a DBNull into an empty string, so a null database value
                        // counts as missing. Values are trimmed, so one made only of spaces counts
                        // as missing too.
                        string sFieldValue = dsTable.Tables[0].Rows[iRowIndex][Fields[i]].ToString().Trim();
                        if ((sFieldValue == null) || (sFieldValue == ""))
                        {
                            MissingField = i;
                            return false;
                        }
                    }
                }
                return true;
            }
        }//RequiredFieldValidation

        /// <summary>
        /// Checks every listed column without stopping, and appends each blank column's name plus a
        /// comma to missingFields. MissingField ends as the index of the last blank column: A
        /// blank, B filled and C blank append "A,C," and leave 2. The result is always true.
        /// </summary>
        private bool RequiredFieldValidation(ref string[] Fields, int iRowIndex, System.Data.DataSet dsTable, ref string missingFields)
        {
            {
                if (Fields.Length != 0)
                {
                    for (int i = 0; i < Fields.Length; i++)
                    {
                        // Column names are trimmed before lookup, but the value is not, so a value
                        // of spaces counts as present. The dsTable parameter hides the field of
                        // the same name.
                        string sFieldValue = dsTable.Tables[0].Rows[iRowIndex][Fields[i].Trim()].ToString();
                        if ((sFieldValue == null) || (sFieldValue == ""))
                        {
                            missingFields += Fields[i] + ",";
                            MissingField = i;
                        }
                    }
                }
                return true;
            }
        }//RequiredFieldValidation

        /// <summary>
        /// This method check whether the value exist or not without particular row index
        /// </summary>
        /// <param name="Fields">string[] Fields</param>
        /// <returns>bool</returns>
        private bool RequiredFieldValidation(ref string[] Fields)
        {
            // Checks the values themselves rather than column names. The first null or
            // whitespace-only entry sets MissingField and returns false; an empty array returns
            // true.
            if (Fields.Length != 0)
            {
                for (int i = 0; i < Fields.Length; i++)
                {
                    string sFieldValue;
                    // A null entry stays null, so the test below catches it without calling Trim
                    // on null.
                    if (Fields[i] != null)
                    {
                        sFieldValue = Fields[i].Trim();
                    }
                    else
                    {
                        sFieldValue = Fields[i];
                    }
                    if ((sFieldValue == null) || (sFieldValue == ""))
                    {
                        MissingField = i;
                        return false;
                    }
                }
            }
            return true;
        }//RequiredFieldValidation

        /// <summary>
        /// Name	: OpenParentNode
        /// Function: To Open Parent Node
        /// </summary>
        /// <param name="NodeName">strimg NodeName</param>
        /// <param name="NodeType">strimg NodeType</param>
        /// <returns>strimg</returns>
        private string OpenParentNode(string NodeName, string NodeType)
        {
            // Opens an element named NodeName with a Type attribute. The caller must later add
            // CloseParentNode with the same name. Names such as PID.3 are used as element names as
            // they stand.
            return "<" + NodeName + " Type=\"" + NodeType + "\">";
        }//OpenParentNode

        /// <summary>
        /// Name	: CloseParentNode
        /// Function: To Close parent Node
        /// </summary>
        /// <param name="NodeName">strimg NodeName</param>
        /// <returns>strimg</returns>
        private string CloseParentNode(string NodeName)
        {
            // Closes the element opened by OpenParentNode with the same name. Nesting is kept only
            // by the order of calls.
            return "</" + NodeName + ">";
        }//CloseParentNode

        /// <summary>
        /// Name	: CreateNode
        /// Function: To Create Node
        /// </summary>
        /// <param name="NodeName">strimg NodeName</param>
        /// <param name="NodeType">strimg NodeType</param>
        /// <param name="ValueType">strimg ValueType</param>
        /// <param name="Value">strimg Value</param>
        /// <returns>strimg</returns>
        private string CreateNode(string NodeName, string NodeType, string ValueType, string Value)
        {
            string Result = "<" + NodeName + " Type=\"" + NodeType + "\">";
            // ValueType is compared in lower case. "string" wraps the value in a CDATA section, so
            // characters such as < and & are written as text. Any other type, such as datetime or
            // numeric, inserts the value as raw content. A null value gives an empty element.
            switch (ValueType.ToLower())
            {
                case "string":
                    Result += "<![CDATA[" + Value + "]]>";
                    break;
                default:
                    Result += Value;
                    break;
            }
            Result += "</" + NodeName + ">";
            return Result;
        }//CreateNode

        /// <summary>
        /// Name	: CreateNode
        /// Function: To Create Node
        /// </summary>
        /// <param name="NodeName">strimg NodeName</param>
        /// <param name="NodeType">strimg NodeType</param>
        /// <returns>strimg</returns>
        private string CreateNode(string NodeName, string NodeType)
        {
            // Writes a self-closing element with no value, used for fields that are left blank.
            return "<" + NodeName + " Type=\"" + NodeType + "\"/>";
        }//CreateNode

        /// <summary>
        /// Name	: SplitJoinDate
        /// Function: SplitJoin the Date
        /// </summary>
        /// <param name="sDate">string Date</param>
        /// <returns>string</returns>
        private string SplitJoinDate(string sDate)
        {
            try
            {
                // Empty, null, or text containing 1/1/0001 gives "". Otherwise the text is parsed
                // with the current culture, shifted by GetDayLightTime, and written as a
                // four-digit year followed by two-digit month, day, 24-hour hour and minute.
                if ((sDate != "") && (sDate != null) && (sDate.IndexOf("1/1/0001") == -1))
                {
                    DateTime RawBirthDate = GetDayLightTime(DateTime.Parse(sDate));
                    // For example, 2:07 PM on the fifth of March with a zero offset gives the year
                    // followed by 03051407.
                    string sSplitDate = RawBirthDate.Year.ToString().PadLeft(4, '0') + RawBirthDate.Month.ToString().PadLeft(2, '0') + RawBirthDate.Day.ToString().PadLeft(2, '0') + RawBirthDate.Hour.ToString().PadLeft(2, '0') + RawBirthDate.Minute.ToString().PadLeft(2, '0');
                    return (sSplitDate);
                }
                else
                {
                    return "";
                }
            }
            catch (Exception Ex)
            {
                // Parse failures are rethrown with the same message, and the calling generator
                // then adds its prefix.
                throw new Exception(Ex.Message);
            }
        }//SplitJoinDate

        /// <summary>
        /// Name	: FormatPhoneAreaCode
        /// Function: To Format Phone Area Code
        /// </summary>
        /// <param name="sPhone">string Phone</param>
        /// <returns>string</returns>
        private string FormatPhoneAreaCode(string sPhone)
        {
            if ((sPhone != "") && (sPhone != null))
            {
                // With a "(", this returns the text after it, for a length one less than the index
                // of ")". For "(555)123-4567", that is Substring(1, 3), or "555".
                if (sPhone.IndexOf("(") > -1)
                {
                    string sPhoneAreaCode = sPhone.Substring(sPhone.IndexOf("(") + 1, sPhone.IndexOf(")") - 1);
                    return sPhoneAreaCode;
                }
                else
                {
                    // Without parentheses, only a twelve-character value gives an area code, its
                    // first three characters: "555-123-4567" gives "555". Any other length gives
                    // "".
                    if (sPhone.Length == 12)
                    {
                        string sPhoneAreaCode = sPhone.Substring(0, 3);
                        return sPhoneAreaCode;
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            else
            {
                return "";
            }
        }//FormatPhoneAreaCode

        /// <summary>
        /// Name	: FormatPhoneExtension
        /// Function: To Format Phone Code Etn
        /// </summary>
        /// <param name="sPhone">string Phone</param>
        /// <returns>string</returns>
        private string FormatPhoneExtension(string sPhone)
        {
            try
            {
                if ((sPhone != "") && (sPhone != null))
                {
                    // The extension is everything after the first lowercase x, as long as that x
                    // is not the first character: "(555)123-4567 x89" gives "89". An uppercase X
                    // or no x gives "".
                    if (sPhone.IndexOf('x') > 0)
                    {
                        return sPhone.Substring(sPhone.IndexOf("x") + 1, sPhone.Length - sPhone.IndexOf("x") - 1);
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }
            }
            catch (Exception Ex)
            {
                throw new Exception(Ex.Message);
            }
        }//FormatPhoneExtension

        /// <summary>
        /// Name	: FormatPhone
        /// Function: To Format Phone Number
        /// </summary>
        /// <param name="sPhone">strig Phone</param>
        /// <returns>string</returns>
        private string FormatPhone(string sPhone)
        {
            if ((sPhone != "") && (sPhone != null))
            {
                string sFormattedPhone = null;
                string TestPhone = sPhone;
                try
                {
                    // Only a value that starts with "(" takes this branch, where the text after
                    // ")" becomes the number.
                    if (sPhone.IndexOf("(") == 0)
                    {
                        if (TestPhone.IndexOf("x") > 0)
                        {
                            // With a leading "(", the local part runs from just past ")" up to the
                            // "x", less any trailing spaces. For "(555)123-4567 x89", ")" is at 4
                            // and "x" at 14, so Substring(5, 14 - 4 - 1 = 9) trimmed gives
                            // "123-4567". The dash is removed below, giving "1234567".
                            sFormattedPhone = TestPhone.Substring(TestPhone.IndexOf(")") + 1, ((sPhone.IndexOf("x") - TestPhone.IndexOf(")") - 1))).TrimEnd();
                        }
                        else
                        {
                            // Without an extension, the rest after ")" is kept whole:
                            // "(555)123-4567" has ")" at 4 and length 13, so Substring(5, 8) gives
                            // "123-4567".
                            sFormattedPhone = TestPhone.Substring(TestPhone.IndexOf(")") + 1, (TestPhone.Length - TestPhone.IndexOf(")")) - 1);
                        }
                    }

                    if (sFormattedPhone != null)
                    {
                        // Dashes are removed from the part found above, so "123-4567" becomes
                        // "1234567".
                        sFormattedPhone = sFormattedPhone.Replace("-", "");

                    }
                    else
                    {
                        // Without a leading "(", a twelve-character value such as "555-123-4567"
                        // drops its first four characters, giving "123-4567" and then "1234567".
                        // Any other length keeps all its characters but loses its dashes.
                        if (sPhone.Length == 12)
                        {
                            sPhone = sPhone.Substring(4, 8);
                            sFormattedPhone = sPhone.Replace("-", "");
                        }
                        else
                        {
                            sFormattedPhone = sPhone.Replace("-", "");
                        }
                    }
                }
                catch (Exception Ex)
                {
                    throw new Exception(Ex.Message);
                }

                // Returns only the local part, without area code or extension; those come from
                // FormatPhoneAreaCode and FormatPhoneExtension.
                return sFormattedPhone;
            }
            else
            {
                return "";
            }
        }//FormatPhone

        /// <summary>
        /// Name	: SplitJoinDateorm
        /// Function: SplitJoin the Date orm
        /// </summary>
        /// <param name="sDate">string Date</param>
        /// <returns>string</returns>
        private string SplitJoinDateorm(string sDate)
        {
            try
            {
                // The same empty-date rule applies as in SplitJoinDate: empty, null, or text
                // containing 1/1/0001 gives "".
                if ((sDate != "") && (sDate != null) && (sDate.IndexOf("1/1/0001") == -1))
                {
                    // The parsed value is formatted without a time shift, so the printed day is
                    // the stored birth date.
                    DateTime RawBirthDate = DateTime.Parse(sDate);
                    string sSplitDate;
                    // Month and day are padded to two digits, and the year is written as ToString
                    // gives it. A birth date on the fifth of March gives the year followed by
                    // 0305.
                    string sSplitYear = RawBirthDate.Year.ToString();
                    string sSplitMonth = RawBirthDate.Month.ToString();
                    if (sSplitMonth.Length == 1)
                    {
                        sSplitMonth = "0" + sSplitMonth;
                    }
                    string sSplitDay = RawBirthDate.Day.ToString();
                    if (sSplitDay.Length == 1)
                    {
                        sSplitDay = "0" + sSplitDay;
                    }
                    sSplitDate = sSplitYear + sSplitMonth + sSplitDay;
                    return (sSplitDate);
                }
                else
                {
                    return "";
                }
            }
            catch (Exception Ex)
            {
                throw new Exception(Ex.Message);
            }
        }//SplitJoinDateorm

        /// <summary>
        /// Name	: GetDayLightTime
        /// Function: Gets the Day Light Time
        /// </summary>
        /// <param name="RawDate">DateTime RawDate</param>
        /// <returns>DateTime</returns>
        private DateTime GetDayLightTime(DateTime RawDate)
        {
            // Shifts RawDate by the machine's UTC offset at that value, which already includes
            // daylight saving time, whichever side of the window the current moment is on.
            DateTime dt;
            // Get the DayLight Savings Dates for This year
            DateTime[] dtSysDates = GetDayLightDateRange(DateTime.Now.Year);
            // The window for the current year is built with a one-hour delta, and
            // TimeZone.IsDaylightSavingTime tests the current moment against it below. A second
            // window is built the same way for RawDate's year.
            DaylightTime dlSys = new DaylightTime(dtSysDates[0], dtSysDates[1], new TimeSpan(1, 0, 0));
            // Get the DayLight Savings Dates for BirthDate
            dtSysDates = GetDayLightDateRange(RawDate.Year);
            DaylightTime dlDate = new DaylightTime(dtSysDates[0], dtSysDates[1], new TimeSpan(1, 0, 0));
            // Decision Logic to Get the Accurate Time
            if (TimeZone.IsDaylightSavingTime(DateTime.Now, dlSys))
            {
                if (TimeZone.IsDaylightSavingTime(RawDate, dlDate))
                {
                    dt = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                }
                else
                {
                    // The current moment is in the window but RawDate is not; only the offset is
                    // added.
                    dt = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                }
            }
            else if (TimeZone.IsDaylightSavingTime(RawDate, dlDate))
            {
                // RawDate is in the window but the current moment is not; only the offset is
                // added.
                dt = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
            }
            else
            {
                // For example, on a machine whose offset at RawDate is minus five hours, 14:00
                // becomes 09:00. With an offset of plus two hours, it becomes 16:00.
                dt = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
            }
            return dt;
        }//GetDayLightTime
        /// <summary>
        /// Name	: GetDayLightDateRange
        /// Function: Gets the Day Light Date Range
        /// </summary>
        /// <param name="iYear">int iYear</param>
        /// <returns>DateTime Array</returns>
        public DateTime[] GetDayLightDateRange(int iYear)
        {
            // Get the First Sunday Of April
            DateTime dtApr = new DateTime(iYear, 4, 1);
            // Steps forward one day at a time from April 1 until a Sunday, so the start is the
            // first Sunday on or after April 1. If the first falls on a Wednesday, four steps are
            // taken.
            while (dtApr.DayOfWeek != DayOfWeek.Sunday)
            {
                dtApr = dtApr.Add(new TimeSpan(1, 0, 0, 0));
            }
            // Get the Last Sunday of October
            DateTime dtOct = new DateTime(iYear, 10, 31);
            // Steps back from October 31 to the last Sunday of October. If the 31st is a Tuesday,
            // two steps are taken. Both values are at midnight.
            while (dtOct.DayOfWeek != DayOfWeek.Sunday)
            {
                dtOct = dtOct.Subtract(new TimeSpan(1, 0, 0, 0));
            }
            // Index 0 holds the start and index 1 the end, which is the order GetDayLightTime
            // reads them in.
            return new DateTime[] { dtApr, dtOct };
        }//GetDayLightDateRange

        /// <summary>
        /// This method generates the exceptions in Segment Generator
        /// </summary>
        /// <param name="sMessage">string Messsage</param>
        /// <param name="sSource">string(source)[where exception occured]</param>
        /// <returns>string</returns>
        private Exception GenerateException(string sMessage, string sSource)
        {
            // Builds the exception but does not throw it, so callers write throw
            // GenerateException(...). Source is set to the given text so that GenerateXMLSegments
            // can pass it on when it rewraps.
            Exception ex = new Exception(sMessage);
            ex.Source = sSource;
            return ex;
        }//GenerateException

        #endregion Public Method(s)
    }
}
