/*
 * Builds an XML rendering of an HL7 v2 VXU^V04 immunization update for one patient and visit,
 * returned as a single string. GenerateXMLSegments reads a partner's field-mapping XML and walks
 * its HL7Segment type attributes in document order. For each type it appends a PID, PD1, PV1, NK1
 * or RXA block, and each RXA block is followed by RXR, OBX and NTE blocks built from the same
 * immunization record. Each generator loads entities through factories that share one
 * ObjectContext, checks its required values with RequiredFieldValidation, and emits elements
 * through OpenParentNode, CreateNode and CloseParentNode, with string values placed in CDATA. Date
 * text passes through SplitJoinDate, which shifts it by the local UTC offset before formatting it.
 * Failures surface as plain Exceptions whose message carries the failing generator's numeric
 * prefix and whose Source names that method.
 */
using System;
using System.Data;
using System.Globalization;
using System.Xml;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using System.Linq;
using System.Data.SqlClient;
namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Instances keep scratch state in fields that every generation call overwrites: the
    /// immunization table, the history list and the missing-field index.
    /// </summary>
    public class SegmentGenerator_VXU
    {
        /// <summary>
        /// Index into the caller's RequiredFields array. RequiredFieldValidation writes it at the
        /// first blank value, and the caller reads it at once to name that field in its exception.
        /// The value persists between calls, so it only means something right after a false return.
        /// </summary>
        private int MissingField;
        /// <summary>
        /// Source for the row-based RequiredFieldValidation overload, which reads columns by name
        /// from this DataSet's first table.
        /// </summary>
        private DataSet dsTable;
        /// <summary>
        /// Holds one row per immunization history record and is rebuilt on every GenerateRXA call.
        /// The constructor fixes its columns, and the RXA output is read back from its sorted
        /// default view.
        /// </summary>
        DataTable dtIMMHistory = new DataTable();
        /// <summary>
        /// History group that marks a PatientHistory or ListQuestion as immunization data;
        /// GenerateRXA filters both histories and questions by it.
        /// </summary>
        public const string cGUID_HISTORYGROUP_IMMUNIZATION = "00000000-0000-0000-0000-000000000111";
        /// <summary>
        /// Question identifiers that GenerateRXA compares against
        /// PatientHistoryDetail.QuestionUid.ToString(). Guid.ToString() gives lowercase hyphenated
        /// text, and these constants hold only digits and hyphens, so the text comparison matches
        /// exactly.
        /// </summary>
        public const string cGUID_Immunization_Vaccine = "00000000-0000-0000-0000-000000111201";
        public const string cGUID_Immunization_TypeofVaccine = "00000000-0000-0000-0000-000000111202";
        /// <summary>
        /// DateGiven, VISGivenDate and Initial have no case in GenerateRXA's switch, so answers to
        /// those questions are not copied into the table.
        /// </summary>
        public const string cGUID_Immunization_DateGiven = "00000000-0000-0000-0000-000000111203";
        public const string cGUID_Immunization_Route = "00000000-0000-0000-0000-000000111204";
        public const string cGUID_Immunization_SiteGiven = "00000000-0000-0000-0000-000000111205";
        public const string cGUID_Immunization_LotNum = "00000000-0000-0000-0000-000000111206";
        public const string cGUID_Immunization_Manufacture = "00000000-0000-0000-0000-000000111207";
        public const string cGUID_Immunization_ExpDate = "00000000-0000-0000-0000-000000111208";
        public const string cGUID_Immunization_VISDate = "00000000-0000-0000-0000-000000111209";
        public const string cGUID_Immunization_VISGivenDate = "00000000-0000-0000-0000-000000111210";
        public const string cGUID_Immunization_Initial = "00000000-0000-0000-0000-000000111211";
        public const string cGUID_Immunization_Notes = "00000000-0000-0000-0000-000000111212";
        /// <summary>
        /// Shared by every factory built in the constructor, so all lookups made by one instance go
        /// through the same context.
        /// </summary>
        ObjectContext objectContext;
        HL7PartnerMessageFactory hl7PMFact;
        PatientFactory patientFactory;
        VisitFactory visitFact;
        VisitProcedureFactory visitprocedurefactory;
        /// <summary>
        /// Reassigned on each GenerateRXA call to the patient's histories in the immunization
        /// group.
        /// </summary>
        IEntityObjectList<PatientHistory> patientHistoryList;
        ListQuestionFactory listQfactory;
        ObservationValueFactory obsValuefactory;
        ObservationOrderFactory obsorderfactory;
        VisitFactory visitfactory;
        AccountFactory accountfactory;
        SuperbillFactory superbillfactory;
        ListObservationFactory listobservationfactory;
        /// <summary>
        /// Defines the scratch table's schema before any factory is created. GenerateRXA relies on
        /// these exact column names and types, and RXA output reads them back by name.
        /// </summary>
        public SegmentGenerator_VXU(ObjectContext objContext)
        {
            dtIMMHistory.Columns.Add(new DataColumn("PatientHistoryUid", typeof(System.Guid)));
            dtIMMHistory.Columns.Add(new DataColumn("Vaccine", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("VaccineExternalId", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("VaccineType", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("VaccineTypeExternalId", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("Route", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("RouteExternalId", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("SiteGiven", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("SiteGivenExternalId", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("LotNumber", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("Manufacturer", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("ManuExternalId", typeof(string)));
            // ExpiryDate, VISDate and InactiveDate are DateTime columns, so text assigned to them
            // is converted on set. Text that does not convert throws, and GenerateRXA reports that
            // with its "4-" prefix.
            dtIMMHistory.Columns.Add(new DataColumn("ExpiryDate", typeof(System.DateTime)));
            dtIMMHistory.Columns.Add(new DataColumn("VISDate", typeof(DateTime)));
            dtIMMHistory.Columns.Add(new DataColumn("FacilityId", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("ProviderExternalId", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("Notes", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("InactiveDate", typeof(System.DateTime)));
            dtIMMHistory.Columns.Add(new DataColumn("HistoryStatus", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("RecordStatus", typeof(string)));
            dtIMMHistory.Columns.Add(new DataColumn("VisitProcedureUid", typeof(System.Guid)));
            // Every factory below wraps this one context.
            objectContext = objContext;
            hl7PMFact = new HL7PartnerMessageFactory(objectContext);
            patientFactory = new PatientFactory(objectContext);
            visitFact = new VisitFactory(objectContext);
            visitprocedurefactory = new VisitProcedureFactory(objectContext);
            listQfactory = new ListQuestionFactory(objectContext);
            obsValuefactory = new ObservationValueFactory(objectContext);
            obsorderfactory = new ObservationOrderFactory(objectContext);
            visitfactory = new VisitFactory(objectContext);
            accountfactory = new AccountFactory(objectContext);
            superbillfactory = new SuperbillFactory(objectContext);
            listobservationfactory = new ListObservationFactory(objectContext);
        }

        /// <summary>
        /// Returns the VXU body wrapped in a VXUV04 root element. sPartnerMessageUid must parse as
        /// a Guid and name an HL7PartnerMessage whose FieldMappingTable holds well-formed XML. Any
        /// failure is rethrown with the caught exception's message and Source.
        /// </summary>
        public string GenerateXMLSegments(string sPartnerMessageUid, string sPersonUid, string sVisitUid, string sMessageType)
        {
            try
            {
                HL7PartnerMessage hl7PMssg = hl7PMFact.FindUnique("HL7PartnerMessageUid = {0}", new Guid(sPartnerMessageUid));
                string sFieldMappingTable = hl7PMssg.FieldMappingTable;
                XmlDocument xmlFellDocument = new XmlDocument();
                // LoadXml throws on malformed mapping text, and the catch below reports the
                // XmlException's message.
                xmlFellDocument.LoadXml(sFieldMappingTable);
                xmlFellDocument.PreserveWhitespace = false;
                XmlNode xmlFieldSegments = xmlFellDocument.DocumentElement;
                // The XPath //HL7Segment/@type selects the type attribute of every HL7Segment
                // element at any depth, in document order. The mapping's order therefore sets the
                // segment order, and a type listed twice produces its segment twice.
                XmlNodeList nodeList = xmlFieldSegments.SelectNodes("//HL7Segment/@type");
                // The root element's name is fixed here, and segment text is appended inside it in
                // mapping order.
                string doc = "<VXUV04>";
                for (int iCount = 0; iCount < nodeList.Count; iCount++)
                {
                    // Matching ignores case through ToUpper, and any type other than the five
                    // below adds nothing. A generator that returns null, as GenerateRXA does when
                    // the patient has no immunization history, also adds nothing, because
                    // concatenating null leaves the string unchanged.
                    switch (nodeList[iCount].Value.ToUpper())
                    {
                        case "PID":
                            {
                                doc += this.GeneratePID(sPersonUid);
                                break;
                            }
                        case "PD1":
                            {
                                doc += this.GeneratePD1(sPersonUid, sVisitUid);
                                break;
                            }
                        case "PV1":
                            {
                                doc += this.GeneratePV1(sVisitUid);
                                break;
                            }
                        case "NK1":
                            {
                                doc += this.GenerateNK1(sVisitUid);
                                break;
                            }
                        case "RXA":
                            {
                                doc += this.GenerateRXA(sVisitUid, sPersonUid);
                                break;
                            }
                    }
                }
                doc += "</VXUV04>";
                return doc;
            }
            catch (Exception exp)
            {
                // Rethrows with only the message and Source of the caught exception. A blank last
                // name therefore arrives as "1-Required field -LastName is missing in PID Segment"
                // with Source "SegmentGenerator_VXU.GeneratePID()", and both keep the generator's
                // prefix and name.
                throw GenerateException(exp.Message, exp.Source);
            }
        }
        /// <summary>
        /// Builds the PID block for the patient whose key is PersonUid. Five related objects must
        /// exist (Person, Gender, PrimaryRace, Address1 and Phone1), and then thirteen values must
        /// be non-blank before any XML is written. Either failure throws, and the catch adds the
        /// "1-" prefix to the message.
        /// </summary>
        private string GeneratePID(string PersonUid)
        {
            try
            {
                Patient patientBo = patientFactory.FindObject(new Guid(PersonUid));
                Person person = patientBo.Person;
                string PIDSegment = "";
                // Testing these objects first keeps the Fields array below from dereferencing
                // null. Optional values such as Language are tested inline where they are written.
                if (person != null && person.Gender != null && person.PrimaryRace != null && person.Address1 != null && person.Phone1 != null)
                {
                    // These names run parallel to Fields, since RequiredFields[MissingField] names
                    // the first blank entry. Both arrays must keep the same order and the same
                    // length of thirteen.
                    string[] RequiredFields = {"MedicalRecordNumber","LastName","FirstName","MiddleName",
											  "Suffix","Birthdate","Gender",
											  "Race","Address1","City","State",
											  "Zip","PhoneNumber"};
                    // Each entry is trimmed and checked, and a null or whitespace-only string
                    // fails. For example, a MiddleName of a single space makes "MiddleName", at
                    // index 3, the reported field.
                    string[] Fields = {patientBo.MedicalRecordNumber , person.LastName , person.FirstName , person.MiddleName ,
										 person.Suffix , person.Birthdate.ToString() , person.Gender.ANSICode ,
										 person.PrimaryRace.ExternalID , person.Address1.Address1 , person.Address1.City , person.Address1.State ,
										 person.Address1.Zip , person.Phone1.PhoneNumber };

                    if (this.RequiredFieldValidation(ref Fields))
                    {
                        // The segment is built by string concatenation in field order. Positional
                        // fields with no value are still emitted as self-closing elements, so
                        // every field keeps its numbered name.
                        PIDSegment += this.OpenParentNode("PID", "Segment");
                        PIDSegment += this.CreateNode("PID.1", "Element");
                        PIDSegment += this.CreateNode("PID.2", "Element");
                        // PID.3 repeats. The first identifier carries the medical record number
                        // tagged "MR", and the second carries the social security number tagged
                        // "SS". SocialSecurityNumber is not in the required list, so that value
                        // may be empty.
                        PIDSegment += this.OpenParentNode("PID.3", "Repeater Element");
                        PIDSegment += this.OpenParentNode("PID.3.1", "Composite Element");
                        PIDSegment += this.CreateNode("PID.3.1.1", "Sub Component", "string", patientBo.MedicalRecordNumber);//Medical Record number
                        PIDSegment += this.CreateNode("PID.3.1.2", "Sub Component");
                        PIDSegment += this.CreateNode("PID.3.1.3", "Sub Component");
                        PIDSegment += this.CreateNode("PID.3.1.4", "Sub Component");
                        PIDSegment += this.CreateNode("PID.3.1.5", "Sub Component", "string", "MR");
                        PIDSegment += this.CloseParentNode("PID.3.1");
                        PIDSegment += this.OpenParentNode("PID.3.2", "Composite Element");
                        PIDSegment += this.CreateNode("PID.3.2.1", "Sub Component", "string", person.SocialSecurityNumber);
                        PIDSegment += this.CreateNode("PID.3.2.2", "Sub Component");
                        PIDSegment += this.CreateNode("PID.3.2.3", "Sub Component");
                        PIDSegment += this.CreateNode("PID.3.2.4", "Sub Component");
                        PIDSegment += this.CreateNode("PID.3.2.5", "Sub Component", "string", "SS");
                        PIDSegment += this.CloseParentNode("PID.3.2");
                        PIDSegment += this.CloseParentNode("PID.3");
                        PIDSegment += this.CreateNode("PID.4", "Element");
                        PIDSegment += this.OpenParentNode("PID.5", "Composite Element");
                        PIDSegment += this.CreateNode("PID.5.1", "Sub Component", "string", person.LastName);
                        PIDSegment += this.CreateNode("PID.5.2", "Sub Component", "string", person.FirstName);
                        PIDSegment += this.CreateNode("PID.5.3", "Sub Component", "string", person.MiddleName);
                        PIDSegment += this.CreateNode("PID.5.4", "Sub Component", "string", person.Suffix);
                        PIDSegment += this.CreateNode("PID.5.5", "Sub Component", "string", person.Prefix);
                        PIDSegment += this.CloseParentNode("PID.5");
                        PIDSegment += this.OpenParentNode("PID.6", "Composite Element");
                        // PID.6 is written as two empty CDATA values rather than as self-closing
                        // elements.
                        PIDSegment += this.CreateNode("PID.6.1", "Sub Component", "string", "");
                        PIDSegment += this.CreateNode("PID.6.2", "Sub Component", "string", "");
                        PIDSegment += this.CloseParentNode("PID.6");
                        // Gives the unshifted birth date as a 14-digit yyyyMMddHHmmss string, or ""
                        // when no birth date is set.
                        string dtbirthdate = person.Birthdate.ToString("yyyyMMddHHmmss");
                        // The "datetime" value type writes the text without CDATA, so the digit
                        // string becomes plain element content.
                        PIDSegment += this.CreateNode("PID.7", "Element", "datetime", dtbirthdate);
                        PIDSegment += this.CreateNode("PID.8", "Element", "string", person.Gender != null ? person.Gender.ANSICode : "");//"MALE" / "FEMALE"
                        PIDSegment += this.OpenParentNode("PID.9", "Composite Element");
                        PIDSegment += this.CreateNode("PID.9.1", "Sub Component", "string", person.AkaFirstName);
                        PIDSegment += this.CreateNode("PID.9.2", "Sub Component", "string", person.AkaLastName);
                        // MiddleName passed the required check, so it holds at least one non-blank
                        // character and Substring(0, 1) never runs past its end. A value with a
                        // leading space would still yield that space.
                        PIDSegment += this.CreateNode("PID.9.3", "Sub Component", "string", person.MiddleName.Substring(0, 1));
                        PIDSegment += this.CreateNode("PID.9.4", "Sub Component", "string", person.Suffix);
                        PIDSegment += this.CreateNode("PID.9.5", "Sub Component", "string", person.Prefix);
                        PIDSegment += this.CloseParentNode("PID.9");
                        PIDSegment += this.OpenParentNode("PID.10", "Repeater Element");
                        // PID.10 carries only the race's ExternalID, which passed the required
                        // check above.
                        PIDSegment += this.CreateNode("PID.10.1", "Sub Component", "string", person.PrimaryRace.ExternalID);
                        PIDSegment += this.CloseParentNode("PID.10");
                        PIDSegment += this.OpenParentNode("PID.11", "Composite Element");
                        if (person.Address1 != null)
                        {
                            // Address2 is appended after a single space even when it is empty.
                            // Address1 "A" with an empty Address2 therefore gives "A " with a
                            // trailing space.
                            string sStreetAddr = person.Address1.Address1 + " " + person.Address1.Address2;
                            PIDSegment += this.CreateNode("PID.11.1", "Sub Component", "string", sStreetAddr);
                            PIDSegment += this.CreateNode("PID.11.2", "Sub Component");
                            PIDSegment += this.CreateNode("PID.11.3", "Sub Component", "string", person.Address1.City);
                            PIDSegment += this.CreateNode("PID.11.4", "Sub Component", "string", person.Address1.State);
                            PIDSegment += this.CreateNode("PID.11.5", "Sub Component", "string", person.Address1.Zip);
                        }
                        else
                        {
                            PIDSegment += this.CreateNode("PID.11.1", "Sub Component", "string", "");
                            PIDSegment += this.CreateNode("PID.11.2", "Sub Component", "string", "");
                            PIDSegment += this.CreateNode("PID.11.3", "Sub Component", "string", "");
                            PIDSegment += this.CreateNode("PID.11.4", "Sub Component", "string", "");
                            PIDSegment += this.CreateNode("PID.11.5", "Sub Component", "string", "");
                            PIDSegment += this.CreateNode("PID.11.6", "Sub Component", "string", "");
                        }
                        PIDSegment += this.CloseParentNode("PID.11");
                        PIDSegment += this.CreateNode("PID.12", "Element");
                        PIDSegment += this.CreateNode("PID.13", "Element", "string", person.Phone1 != null ? person.Phone1.PhoneNumber : "");
                        PIDSegment += this.CreateNode("PID.14", "Element");
                        PIDSegment += this.OpenParentNode("PID.15", "Composite Element");
                        // Language is optional, and both PID.15 parts fall back to empty CDATA
                        // when it is null.
                        PIDSegment += this.CreateNode("PID.15.1", "Sub Component", "string", person.Language != null ? person.Language.ExternalID : "");
                        PIDSegment += this.CreateNode("PID.15.2", "Sub Component", "string", person.Language != null ? person.Language.Name : "");
                        PIDSegment += this.CloseParentNode("PID.15");
                        PIDSegment += this.CreateNode("PID.16", "Element");
                        PIDSegment += this.CreateNode("PID.17", "Element");//Religion
                        PIDSegment += this.CreateNode("PID.18", "Element");
                        PIDSegment += this.CreateNode("PID.19", "Element");
                        PIDSegment += this.CreateNode("PID.20", "Element");
                        PIDSegment += this.CreateNode("PID.21", "Element");
                        // Only a true value selects the first code. Every other value selects the
                        // second, so PID.22 is never empty.
                        if (person.Hispanic == true)
                        {
                            PIDSegment += this.CreateNode("PID.22", "Element", "string", "2135-2");
                        }
                        else
                        {
                            PIDSegment += this.CreateNode("PID.22", "Element", "string", "2186-5");
                        }
                        PIDSegment += this.CreateNode("PID.23", "Element");
                        PIDSegment += this.CreateNode("PID.24", "Element", "string", "");
                        PIDSegment += this.CreateNode("PID.25", "Element", "string", "");
                        PIDSegment += this.CreateNode("PID.26", "Element");
                        PIDSegment += this.CreateNode("PID.27", "Element");
                        PIDSegment += this.CreateNode("PID.28", "Element");
                        // Deathdate goes through SplitJoinDate, so a 1/1/0001 text yields "".
                        string sDeathDate = this.SplitJoinDate(person.Deathdate.ToString());
                        PIDSegment += this.CreateNode("PID.29", "Element", "datetime", sDeathDate);
                        // PID.30 becomes "Y" whenever SplitJoinDate returned a non-empty string,
                        // which means Deathdate's text parsed and did not contain "1/1/0001";
                        // otherwise it becomes "N".
                        if (sDeathDate != "" && sDeathDate != null && sDeathDate.IndexOf("1/1/0001") == -1)
                        {
                            PIDSegment += this.CreateNode("PID.30", "Element", "string", "Y");
                        }
                        else
                        {
                            PIDSegment += this.CreateNode("PID.30", "Element", "string", "N");
                        }
                        PIDSegment += this.CloseParentNode("PID");
                    }
                    else
                    {
                        // MissingField was set by the RequiredFieldValidation call just made, so
                        // it indexes the matching name. The catch below then adds the "1-" prefix.
                        throw GenerateException("Required field -" + RequiredFields[MissingField] + " is missing in PID Segment", "SegmentGenerator_VXU.GeneratePID()");
                    }
                }
                else
                {
                    throw GenerateException("No data found", "SegmentGenerator_VXU.GeneratePID()");
                }
                return PIDSegment;
            }
            catch (Exception exp)
            {
                // This also catches the method's own throws, so messages read "1-No data found" or
                // "1-Required field -...". A PersonUid that does not parse, or a null Patient,
                // lands here as well.
                throw GenerateException("1-" + exp.Message, "SegmentGenerator_VXU.GeneratePID()");
            }
        }
        /// <summary>
        /// Builds the PD1 block from the visit's service site and the patient's provider, and both
        /// IDs must parse as Guids. Six values are validated, but only ServiceSite.ExternalID
        /// (PD1.3.3) and Provider.ExternalID (PD1.4.1) are written. Every other field is empty.
        /// </summary>
        private string GeneratePD1(string PersonUid, string VisitUid)
        {
            try
            {
                Patient patientBo = patientFactory.FindObject(new Guid(PersonUid));
                Visit visitBo = visitfactory.FindObject(new Guid(VisitUid));
                Person person = patientBo.Person;
                // The string starts as null, and the first += turns it into text, because
                // concatenating null with a string yields that string.
                string PD1Segment = null;
                // Provider.Person is not part of this check. A null there raises a
                // NullReferenceException while Fields is built, and the catch reports it with the
                // "2-" prefix.
                if (person != null && visitBo.ServiceSite != null && patientBo.Provider != null)
                {
                    string[] RequiredFields = {				    "FacilityID","ProviderExternalid","ProviderLastName","ProviderFirstName",
																"ProviderMiddleName","ProviderSuffix"};

                    string[] Fields = { 										visitBo .ServiceSite .ExternalID ,patientBo .Provider .ExternalID,
												   		   		patientBo .Provider .Person .LastName,patientBo .Provider .Person .FirstName ,
									   							patientBo .Provider .Person .MiddleName ,patientBo .Provider .Person .Suffix };
                    // All six values must be non-blank, including the provider's middle name and
                    // suffix. A provider without a suffix fails the whole message with "2-Required
                    // field -ProviderSuffix is missing in PD1 Segment".
                    if (this.RequiredFieldValidation(ref Fields))
                    {
                        PD1Segment += this.OpenParentNode("PD1", "Segment");
                        PD1Segment += this.CreateNode("PD1.1", "Element");
                        PD1Segment += this.CreateNode("PD1.2", "Element");
                        PD1Segment += this.OpenParentNode("PD1.3", "Composite Element");
                        PD1Segment += this.CreateNode("PD1.3.1", "Sub Component", "string", "");
                        PD1Segment += this.CreateNode("PD1.3.2", "Sub Component");
                        PD1Segment += this.CreateNode("PD1.3.3", "Sub Component", "string", visitBo.ServiceSite.ExternalID);
                        PD1Segment += this.CloseParentNode("PD1.3");
                        PD1Segment += this.OpenParentNode("PD1.4", "Composite Element");
                        PD1Segment += this.CreateNode("PD1.4.1", "Sub Component", "string", patientBo.Provider.ExternalID);
                        PD1Segment += this.CreateNode("PD1.4.2", "Sub Component", "string", "");
                        PD1Segment += this.CreateNode("PD1.4.3", "Sub Component", "string", "");
                        PD1Segment += this.CreateNode("PD1.4.4", "Sub Component", "string", "");
                        PD1Segment += this.CreateNode("PD1.4.5", "Sub Component", "string", "");
                        PD1Segment += this.CreateNode("PD1.4.6", "Sub Component");
                        PD1Segment += this.CreateNode("PD1.4.7", "Sub Component", "string", "");
                        PD1Segment += this.CloseParentNode("PD1.4");
                        PD1Segment += this.CreateNode("PD1.5", "Element");
                        PD1Segment += this.CreateNode("PD1.6", "Element");
                        PD1Segment += this.CreateNode("PD1.7", "Element");
                        PD1Segment += this.CreateNode("PD1.8", "Element");
                        PD1Segment += this.CreateNode("PD1.9", "Element");
                        PD1Segment += this.CreateNode("PD1.10", "Element");
                        PD1Segment += this.CreateNode("PD1.11", "Element", "string", "");
                        PD1Segment += this.CreateNode("PD1.12", "Element", "string", "");
                        PD1Segment += this.CreateNode("PD1.13", "Element");
                        PD1Segment += this.CreateNode("PD1.14", "Element");
                        PD1Segment += this.CreateNode("PD1.15", "Element");
                        PD1Segment += this.CreateNode("PD1.16", "Element", "string", "");
                        PD1Segment += this.CreateNode("PD1.17", "Element");
                        PD1Segment += this.CreateNode("PD1.18", "Element");
                        PD1Segment += this.CloseParentNode("PD1");
                    }
                    else
                    {
                        throw GenerateException("Required field -" + RequiredFields[MissingField] + " is missing in PD1 Segment", "SegmentGenerator_VXU.GeneratePD1()");
                    }
                }
                else
                {
                    throw GenerateException("No data found", "SegmentGenerator_VXU.GeneratePD1()");
                }
                return PD1Segment;
            }
            catch (Exception exp)
            {
                throw GenerateException("2-" + exp.Message, "SegmentGenerator_VXU.GeneratePD1()");
            }
        }
        /// <summary>
        /// Produces a PV1 block of 52 fields in which only PV1.20 holds a value, taken from the
        /// visit's account type. The type's Name must be non-blank, while its ExternalID is the
        /// value written to PV1.20, and that value may be empty.
        /// </summary>
        private string GeneratePV1(string VisitUid)
        {
            string PV1Segment = "";
            try
            {
                Visit visitBo = visitfactory.FindObject(new Guid(VisitUid));
                if (visitBo.AccountPeriod != null)
                {
                    if (visitBo.AccountPeriod.AccountType != null)
                    {
                        string[] RequiredFields = { "AccountType" };
                        string[] Fields = { visitBo.AccountPeriod.AccountType.Name };

                        if (this.RequiredFieldValidation(ref Fields))
                        {
                            PV1Segment += this.OpenParentNode("PV1", "Segment");
                            // The two loops emit PV1.1 to PV1.19 and PV1.21 to PV1.52 as empty
                            // elements on either side of PV1.20.
                            for (int i = 1; i <= 19; i++)
                            {
                                PV1Segment += this.CreateNode("PV1." + i.ToString(), "Element");
                            }
                            PV1Segment += this.CreateNode("PV1.20", "Element", "string", visitBo.AccountPeriod.AccountType.ExternalID);
                            for (int i = 21; i <= 52; i++)
                            {
                                PV1Segment += this.CreateNode("PV1." + i.ToString(), "Element");
                            }
                            PV1Segment += this.CloseParentNode("PV1");
                        }
                        else
                        {
                            throw GenerateException("Required field -" + RequiredFields[MissingField] + " is missing in PV1 Segment", "SegmentGenerator_VXU.GeneratePV1()");
                        }
                    }
                    else
                    {
                        // A missing AccountPeriod and a missing AccountType both end as "3-No data
                        // found".
                        throw GenerateException("No data found", "SegmentGenerator_VXU.GeneratePV1()");
                    }
                }
                else
                {
                    throw GenerateException("No data found", "SegmentGenerator_VXU.GeneratePV1()");
                }
                return PV1Segment;
            }
            catch (Exception exp)
            {
                throw GenerateException("3-" + exp.Message, "SegmentGenerator_VXU.GeneratePV1()");
            }
        }
        /// <summary>
        /// Builds one NK1 block for the responsible party of the visit's account. It places the
        /// name in NK1.2, the relationship name in NK1.3 and the SSN in NK1.33, and every other
        /// field up to NK1.37 stays empty. The person's last, first and middle name and SSN must
        /// all be non-blank.
        /// </summary>
        private string GenerateNK1(string VisitUid)
        {
            string NK1Segment = "";
            try
            {
                Visit visitBo = visitfactory.FindObject(new Guid(VisitUid));
                if (visitBo.Account != null)
                {
                    string[] RequiredFields = { "LastName", "FirstName", "MiddleName", "SocialSecurityNumber" };
                    // AccountResponsibleParty and its Person are dereferenced without a check, so
                    // a null in either throws while this array is built.
                    string[] Fields = {visitBo.Account.AccountResponsibleParty.Person.LastName,
										  visitBo.Account.AccountResponsibleParty.Person.FirstName,
										  visitBo.Account.AccountResponsibleParty.Person.MiddleName,
										  visitBo.Account.AccountResponsibleParty.Person.SocialSecurityNumber
									  };
                    if (this.RequiredFieldValidation(ref Fields))
                    {
                        NK1Segment += this.OpenParentNode("NK1", "Segment");
                        NK1Segment += this.CreateNode("NK1.1", "Element");//setID
                        NK1Segment += this.OpenParentNode("NK1.2", "Composite Element");
                        NK1Segment += this.CreateNode("NK1.2.1", "Sub Component", "string", visitBo.Account.AccountResponsibleParty.Person.LastName);
                        NK1Segment += this.CreateNode("NK1.2.2", "Sub Component", "string", visitBo.Account.AccountResponsibleParty.Person.FirstName);
                        NK1Segment += this.CreateNode("NK1.2.3", "Sub Component", "string", visitBo.Account.AccountResponsibleParty.Person.MiddleName);
                        NK1Segment += this.CloseParentNode("NK1.2");
                        // The relationship is optional and falls back to an empty CDATA value.
                        if (visitBo.Account.ResponsiblePartyRelationship != null)
                        {
                            NK1Segment += this.CreateNode("NK1.3", "Element", "string", visitBo.Account.ResponsiblePartyRelationship.Name);
                        }
                        else
                        {
                            NK1Segment += this.CreateNode("NK1.3", "Element", "string", "");
                        }
                        for (int i = 4; i <= 32; i++)
                        {
                            NK1Segment += this.CreateNode("NK1." + i.ToString(), "Element");
                        }
                        NK1Segment += this.OpenParentNode("NK1.33", "Composite Element");
                        NK1Segment += this.CreateNode("NK1.33.1", "Sub Component", "string", visitBo.Account.AccountResponsibleParty.Person.SocialSecurityNumber);//ssnnmber
                        NK1Segment += this.CreateNode("NK1.33.2", "Sub Component");
                        NK1Segment += this.CreateNode("NK1.33.3", "Sub Component");
                        NK1Segment += this.CreateNode("NK1.33.4", "Sub Component");
                        NK1Segment += this.CreateNode("NK1.33.5", "Sub Component", "string", "SS");
                        NK1Segment += this.CloseParentNode("NK1.33");
                        for (int i = 34; i <= 37; i++)
                        {
                            NK1Segment += this.CreateNode("NK1." + i.ToString(), "Element");
                        }
                        NK1Segment += this.CloseParentNode("NK1");
                    }
                    else
                    {
                        throw GenerateException("Required field -" + RequiredFields[MissingField] + " is missing in NK1 Segment", "SegmentGenerator_VXU.GenerateNK1()");
                    }
                }
                else
                {
                    throw GenerateException("No data found", "SegmentGenerator_VXU.GenerateNK1()");
                }
                return NK1Segment;
            }
            catch (Exception exp)
            {
                // This uses the same "3-" prefix as GeneratePV1, and the Source text tells the two
                // apart.
                throw GenerateException("3-" + exp.Message, "SegmentGenerator_VXU.GenerateNK1()");
            }
        }
        /// <summary>
        /// Builds one RXA block per immunization history of the patient, each followed by its RXR,
        /// OBX and NTE blocks. It first flattens every history into a dtIMMHistory row, taking
        /// answers from the history's details for each active question of the immunization group.
        /// It then sorts the rows by VISDate, newest first, and validates and renders them one by
        /// one. The first row that fails validation throws, and any blocks already built are
        /// discarded. With no histories the method returns null.
        /// </summary>
        private string GenerateRXA(string VisitUid, string PersonUid)
        {
            try
            {
                string RXASegment = null;
                Patient patientBO = patientFactory.FindObject(new Guid(PersonUid));
                Visit visit = visitfactory.FindObject(new Guid(VisitUid));
                PatientHistoryDetail ptHstDet = null;

                // Histories come from the patient's own collection, filtered to the immunization
                // group. All of them are used, whichever visit recorded them.
                patientHistoryList = patientBO.PatientHistoryPatient.Find("HistoryGroupUid = {0} and PatientUid={1}", new Guid(cGUID_HISTORYGROUP_IMMUNIZATION), new Guid(PersonUid));
                // Only active questions (Inactive = 0) of the immunization group are read, so an
                // answer to a deactivated question is not copied.
                IEntityObjectList<ListQuestion> listQ = listQfactory.Find("HistoryGroupUid = {0} and Inactive= {1}", new Guid(cGUID_HISTORYGROUP_IMMUNIZATION), 0);

                // The table is a field reused across calls, so rows from an earlier call are
                // cleared before it is refilled.
                dtIMMHistory.Rows.Clear();
                foreach (PatientHistory ptHistory in patientHistoryList)
                {
                    DataRow dr = dtIMMHistory.NewRow();
                    // Looks up performed procedures on this visit that match the history's
                    // VisitProcedureUid. HistoryStatus becomes "0" when one exists and "1"
                    // otherwise, and it goes straight into RXA.9.
                    IEntityObjectList<VisitProcedure> lstVPs = visitprocedurefactory.Find("IsPerformed = 1 and VisitUid={0} and VisitProcedureUid={1}", new Guid(VisitUid), ptHistory.VisitProcedureUid);
                    dr["VisitProcedureUid"] = ptHistory.VisitProcedureUid;
                    if (lstVPs.Count == 0)
                    {
                        dr["HistoryStatus"] = "1";
                    }
                    else
                    {
                        dr["HistoryStatus"] = "0";
                    }
                    foreach (ListQuestion lQ in listQ)
                    {
                        // Takes the first detail that answers this question. A history with no
                        // answer leaves that column as DBNull.
                        ptHstDet = ptHistory.PatientHistoryDetailPatientHistory.FindFirst("QuestionUid = {0}", lQ.QuestionUid);
                        if (ptHstDet == null)
                            continue;
                        // The coded cases also read Answer.ExternalID, so those details need their
                        // Answer set as well as AnswerName.
                        switch (ptHstDet.QuestionUid.ToString())
                        {
                            case cGUID_Immunization_Vaccine:
                                dr["Vaccine"] = ptHstDet.AnswerName;
                                dr["VaccineExternalId"] = ptHstDet.Answer.ExternalID;
                                break;
                            case cGUID_Immunization_TypeofVaccine:
                                dr["VaccineType"] = ptHstDet.AnswerName;
                                dr["VaccineTypeExternalId"] = ptHstDet.Answer.ExternalID;
                                break;
                            case cGUID_Immunization_Route:
                                dr["Route"] = ptHstDet.AnswerName;
                                dr["RouteExternalId"] = ptHstDet.Answer.ExternalID;
                                break;
                            case cGUID_Immunization_SiteGiven:
                                dr["SiteGiven"] = ptHstDet.AnswerName;
                                dr["SiteGivenExternalId"] = ptHstDet.Answer.ExternalID;
                                break;
                            case cGUID_Immunization_LotNum:
                                dr["LotNumber"] = ptHstDet.AnswerName;
                                break;
                            case cGUID_Immunization_Manufacture:
                                dr["Manufacturer"] = ptHstDet.AnswerName;
                                dr["ManuExternalId"] = ptHstDet.Answer.ExternalID;
                                break;
                            case cGUID_Immunization_ExpDate:
                                // The answer text is converted to DateTime on assignment, and text
                                // that does not convert fails the whole RXA build with the "4-"
                                // prefix.
                                dr["ExpiryDate"] = ptHstDet.AnswerName;
                                break;
                            case cGUID_Immunization_VISDate:
                                dr["VISDate"] = ptHstDet.AnswerName.ToString();
                                break;
                            case cGUID_Immunization_Notes:
                                dr["Notes"] = ptHstDet.AnswerName;
                                break;
                        }
                    }
                    // A DateTime.MinValue inactive date counts as active. RecordStatus below
                    // becomes "A" for it and "D" for any other value, and RXA.21 carries that
                    // status.
                    dr["InactiveDate"] = ptHistory.InactiveDate;
                    // The provider comes from the visit's rendering provider. Without one, the
                    // superbills for this patient and visit are scanned and the last one's
                    // claiming provider wins. When no superbill exists, the ID is empty.
                    if (visit.RenderingProvider != null)
                    {
                        dr["ProviderExternalId"] = visit.RenderingProvider.ExternalID;
                    }
                    else
                    {
                        IEntityObjectList<Superbill> objSB = superbillfactory.Find("PatientUid={0} and VisitUid={1}", new Guid(PersonUid), new Guid(VisitUid));
                        if (objSB.Count != 0)
                        {
                            foreach (Superbill sb in objSB)
                            {
                                dr["ProviderExternalId"] = sb.ClaimingProvider.ExternalID;
                            }
                        }
                        else
                            dr["ProviderExternalId"] = "";
                    }
                    // ServiceSite is read without a check, so a visit with no service site fails
                    // the RXA build.
                    dr["FacilityId"] = visit.ServiceSite.ExternalID;
                    if (ptHistory.InactiveDate != DateTime.MinValue)
                        dr["RecordStatus"] = "D";
                    else
                        dr["RecordStatus"] = "A";
                    dtIMMHistory.Rows.Add(dr);
                }

                // The default view sorts by VISDate, newest first, and RXA blocks come out in that
                // order. Rows without a VISDate hold DBNull, which sorts lowest and so comes last,
                // where validation then rejects it.
                DataView dvImmHistory = dtIMMHistory.DefaultView;
                dvImmHistory.Sort = "VISDate desc";

                for (int i = 0; i < dvImmHistory.Count; i++)
                {
                    // All eight values must be non-blank, including notes, lot number and both
                    // manufacturer values. A DBNull column reads as "" through ToString(), so any
                    // record missing one of them stops the whole message. For example, a missing
                    // lot number gives "4-Required field -LotNumber is missing in RXA Segment".
                    string[] RequiredFields = { "Date/TimeStartofAdministration",
												  "AdministeredCode",
												  "AdministeredText",
												  "Administered Notes",
												  "FacilityID",
												  "LotNumber",
												  "ManuFacturerCode",
												  "ManuFacturer"};
                    string[] Fields = {dvImmHistory[i]["VISDate"].ToString() ,dvImmHistory[i]["VaccineExternalId"].ToString() ,dvImmHistory[i]["Vaccine"].ToString() ,
										  dvImmHistory[i]["Notes"].ToString(),   dvImmHistory[i]["FacilityId"].ToString() ,
										  dvImmHistory[i]["LotNumber"].ToString() ,dvImmHistory[i]["ManuExternalId"].ToString() ,dvImmHistory[i]["Manufacturer"].ToString()
									  };

                    if (this.RequiredFieldValidation(ref Fields))
                    {
                        RXASegment += this.OpenParentNode("RXA", "Segment");
                        RXASegment += this.CreateNode("RXA.1", "Element");
                        RXASegment += this.CreateNode("RXA.2", "Element");
                        // RXA.3 is the VISDate column, shifted by the UTC offset and formatted as
                        // 14 digits in SplitJoinDate. Its ToString() uses the current culture,
                        // which DateTime.Parse in SplitJoinDate reads back.
                        RXASegment += this.CreateNode("RXA.3", "Element", "datetime", this.SplitJoinDate(dvImmHistory[i]["VISDate"].ToString()));
                        RXASegment += this.CreateNode("RXA.4", "Element");
                        RXASegment += this.OpenParentNode("RXA.5", "Composite Element");
                        RXASegment += this.CreateNode("RXA.5.1", "Sub Component", "string", dvImmHistory[i]["VaccineExternalId"].ToString());
                        RXASegment += this.CreateNode("RXA.5.2", "Sub Component", "string", dvImmHistory[i]["Vaccine"].ToString());
                        RXASegment += this.CreateNode("RXA.5.3", "Sub Component", "string", "CVX");
                        RXASegment += this.CloseParentNode("RXA.5");
                        RXASegment += this.CreateNode("RXA.6", "Element");
                        RXASegment += this.CreateNode("RXA.7", "Element");
                        RXASegment += this.CreateNode("RXA.8", "Element");
                        RXASegment += this.CreateNode("RXA.9", "Element", "string", dvImmHistory[i]["HistoryStatus"].ToString());
                        RXASegment += this.OpenParentNode("RXA.10", "Composite Element");
                        RXASegment += this.CreateNode("RXA.10.1", "Sub Component", "string", dvImmHistory[i]["ProviderExternalId"].ToString());
                        RXASegment += this.CreateNode("RXA.10.2", "Sub Component", "string", "");
                        RXASegment += this.CreateNode("RXA.10.3", "Sub Component", "string", "");
                        RXASegment += this.CreateNode("RXA.10.4", "Sub Component", "string", "");
                        RXASegment += this.CloseParentNode("RXA.10");
                        RXASegment += this.OpenParentNode("RXA.11", "Composite Element");
                        // Column lookup by name falls back to a case-insensitive match, so
                        // "FacilityID" reads the FacilityId column.
                        RXASegment += this.CreateNode("RXA.11.1", "Sub Component", "string", dvImmHistory[i]["FacilityID"].ToString());
                        RXASegment += this.CreateNode("RXA.11.2", "Sub Component");
                        RXASegment += this.CreateNode("RXA.11.3", "Sub Component");
                        RXASegment += this.CreateNode("RXA.11.4", "Sub Component", "string", "");
                        RXASegment += this.CloseParentNode("RXA.11");
                        RXASegment += this.CreateNode("RXA.12", "Element");
                        RXASegment += this.CreateNode("RXA.13", "Element");
                        RXASegment += this.CreateNode("RXA.14", "Element");
                        RXASegment += this.CreateNode("RXA.15", "Element", "string", dvImmHistory[i]["LotNumber"].ToString());
                        RXASegment += this.CreateNode("RXA.16", "Element");
                        RXASegment += this.OpenParentNode("RXA.17", "Composite Element");
                        RXASegment += this.CreateNode("RXA.17.1", "Sub Component", "string", dvImmHistory[i]["ManuExternalId"].ToString());
                        RXASegment += this.CreateNode("RXA.17.2", "Sub Component", "string", dvImmHistory[i]["Manufacturer"].ToString());
                        RXASegment += this.CreateNode("RXA.17.3", "Sub Component", "string", "MVX");
                        RXASegment += this.CloseParentNode("RXA.17");
                        RXASegment += this.CreateNode("RXA.18", "Element");
                        RXASegment += this.CreateNode("RXA.19", "Element");
                        RXASegment += this.CreateNode("RXA.20", "Element");
                        RXASegment += this.CreateNode("RXA.21", "Element", "string", dvImmHistory[i]["RecordStatus"].ToString());
                        RXASegment += this.CreateNode("RXA.22", "Element");
                        RXASegment += this.CloseParentNode("RXA");
                        // A DataRowView returns DBNull.Value for unset columns, not null. An RXR
                        // therefore follows every RXA, with empty text for any route or site value
                        // that was not recorded.
                        if (dvImmHistory[i]["RouteExternalId"] != null && dvImmHistory[i]["SiteGiven"] != null && dvImmHistory[i]["Route"] != null && dvImmHistory[i]["SiteGivenExternalId"] != null)
                        {
                            RXASegment += this.GenerateRXR(dvImmHistory[i]["Route"].ToString(), dvImmHistory[i]["RouteExternalId"].ToString(), dvImmHistory[i]["SiteGiven"].ToString(), dvImmHistory[i]["SiteGivenExternalId"].ToString());
                        }
                        // Each row's VisitProcedureUid comes from its history. OBX blocks are
                        // looked up only when that Guid is not empty, which is tested by comparing
                        // its default hyphenated text.
                        if (dvImmHistory[i]["VisitProcedureUid"].ToString() != null && dvImmHistory[i]["VisitProcedureUid"].ToString() != "00000000-0000-0000-0000-000000000000")
                        {
                            RXASegment += this.GenerateOBX(dvImmHistory[i]["VisitProcedureUid"].ToString(), VisitUid);
                        }
                        // Notes already passed the required check above, so the NTE written here
                        // always has text.
                        if (dvImmHistory[i]["Notes"] != null)
                        {
                            RXASegment += this.GenerateNTE(dvImmHistory[i]["Notes"].ToString());
                        }
                    }
                    else
                    {
                        throw GenerateException("Required field -" + RequiredFields[MissingField] + " is missing in RXA Segment", "SegmentGenerator_VXU.GenerateRXA()");
                    }
                }
                return RXASegment;
            }
            catch (Exception exp)
            {
                throw GenerateException("4-" + exp.Message, "SegmentGenerator_VXU.GenerateRXA()");
            }
        }
        /// <summary>
        /// Builds an RXR block with the route code and text in RXR.1 and the site code and text in
        /// RXR.2, leaving RXR.3 to RXR.5 empty. Inputs are written as given, so empty strings yield
        /// empty CDATA values.
        /// </summary>
        private string GenerateRXR(string sRoute, string sRoutCode, string sSiteGiven, string sSiteGivenCode)
        {
            try
            {
                string RXRSegment = null;
                RXRSegment += this.OpenParentNode("RXR", "Segment");
                RXRSegment += this.OpenParentNode("RXR.1", "Composite Element");
                RXRSegment += this.CreateNode("RXR.1.1", "Sub Component", "string", sRoutCode);
                RXRSegment += this.CreateNode("RXR.1.2", "Sub Component", "string", sRoute);
                RXRSegment += this.CloseParentNode("RXR.1");
                RXRSegment += this.OpenParentNode("RXR.2", "Composite Element");
                RXRSegment += this.CreateNode("RXR.2.1", "Sub Component", "string", sSiteGivenCode);
                RXRSegment += this.CreateNode("RXR.2.2", "Sub Component", "string", sSiteGiven);
                RXRSegment += this.CloseParentNode("RXR.2");
                RXRSegment += this.CreateNode("RXR.3", "Element");
                RXRSegment += this.CreateNode("RXR.4", "Element");
                RXRSegment += this.CreateNode("RXR.5", "Element");
                RXRSegment += this.CloseParentNode("RXR");
                return RXRSegment;
            }
            catch (Exception exp)
            {
                throw GenerateException("5-" + exp.Message, "SegmentGenerator_VXU.GenerateRXR()");
            }
        }
        /// <summary>
        /// Emits one OBX per observation value found among performed observation orders for this
        /// visit procedure and visit, limited to the two listed observation ExternalIDs. Every OBX
        /// carries the observation's ExternalID in OBX.3 and a fixed "Y" in OBX.5, and the value
        /// record's own content is not written. With no matches the method returns null.
        /// </summary>
        private string GenerateOBX(string VisitProcedureUid, string VisitUid)
        {
            try
            {
                string OBXSegment = null;
                IEntityObjectList<ListObservation> lstObservation = listobservationfactory.Find("ExternalID={0} or ExternalID={1}", "30963-3", "1648-5");
                foreach (ListObservation lObs in lstObservation)
                {

                    // The filter includes VisitProcedure.IsPerformed = 1, so orders on a procedure
                    // that was not performed produce no OBX.
                    IEntityObjectList<ObservationOrder> lstOODs = obsorderfactory.Find("VisitProcedure.IsPerformed = 1 and VisitProcedureUid={0} and VisitUid={1} and ObservationUid={2}", new Guid(VisitProcedureUid), new Guid(VisitUid), lObs.ObservationUid);
                    foreach (ObservationOrder oO in lstOODs)
                    {
                        IEntityObjectList<ObservationValue> lstOVs = obsValuefactory.Find("ObservationOrderUid={0}", oO.ObservationOrderUid);
                        foreach (ObservationValue ov in lstOVs)
                        {
                            string[] RequiredFields = { "ObservationIdentifier" };
                            string[] Fields = { 										lObs.ExternalID   };

                            if (this.RequiredFieldValidation(ref Fields))
                            {
                                OBXSegment += this.OpenParentNode("OBX", "Segment");
                                OBXSegment += this.CreateNode("OBX.1", "Element");
                                OBXSegment += this.CreateNode("OBX.2", "Element");
                                OBXSegment += this.CreateNode("OBX.3", "Element", "string", lObs.ExternalID);
                                OBXSegment += this.CreateNode("OBX.4", "Element");
                                OBXSegment += this.CreateNode("OBX.5", "Element", "string", "Y");
                                OBXSegment += this.CreateNode("OBX.6", "Element", "string", "");
                                OBXSegment += this.CreateNode("OBX.7", "Element");
                                OBXSegment += this.CreateNode("OBX.8", "Element");
                                OBXSegment += this.CreateNode("OBX.9", "Element");
                                OBXSegment += this.CreateNode("OBX.10", "Element");
                                OBXSegment += this.CreateNode("OBX.11", "Element");
                                OBXSegment += this.CreateNode("OBX.12", "Element");
                                OBXSegment += this.CreateNode("OBX.13", "Element");
                                OBXSegment += this.CreateNode("OBX.14", "Element");
                                OBXSegment += this.CreateNode("OBX.15", "Element");
                                OBXSegment += this.CreateNode("OBX.16", "Element");
                                OBXSegment += this.CreateNode("OBX.17", "Element");
                                OBXSegment += this.CloseParentNode("OBX");
                            }
                            else
                            {
                                throw GenerateException("Required field -" + RequiredFields[MissingField] + " is missing in OBX Segment", "SegmentGenerator_VXU.GenerateOBX()");
                            }
                        }
                    }
                }
                return OBXSegment;
            }
            catch (Exception exp)
            {
                throw GenerateException("6-" + exp.Message, "SegmentGenerator_VXU.GenerateOBX()");
            }
        }
        /// <summary>
        /// Places the note text in NTE.3 as CDATA and leaves NTE.1, NTE.2 and NTE.4 empty.
        /// </summary>
        private string GenerateNTE(string sNotes)
        {
            try
            {
                string NTESegment = null;
                NTESegment += this.OpenParentNode("NTE", "Segment");
                NTESegment += this.CreateNode("NTE.1", "Element");
                NTESegment += this.CreateNode("NTE.2", "Element");
                NTESegment += this.CreateNode("NTE.3", "Element", "string", sNotes);
                NTESegment += this.CreateNode("NTE.4", "Element");
                NTESegment += this.CloseParentNode("NTE");
                return NTESegment;
            }
            catch (Exception exp)
            {
                throw GenerateException("7-" + exp.Message, "SegmentGenerator_VXU.GenerateNTE()");
            }
        }
        /// <summary>
        /// Left-pads a one- or two-character string with zeros to three characters, so "7" becomes
        /// "007" and "45" becomes "045". Empty and longer strings come back unchanged. A null input
        /// throws on Length, because null is not equal to "".
        /// </summary>
        private string CheckDate(string date)
        {
            string dat = date;
            if (date != "" && date.Length < 3)
            {
                if (date.Length == 2)
                {
                    dat = "0" + date;
                }
                else if (date.Length == 1)
                {
                    dat = "00" + date;
                }
            }
            return dat;
        }

        /// <summary>
        /// Treats each entry of Fields as a column name in row iRowIndex of dsTable's first table.
        /// It trims each cell's text and fails at the first blank one, recording that index in
        /// MissingField. DBNull cells give "" and fail, while an unknown column name or row index
        /// throws.
        /// </summary>
        private bool RequiredFieldValidation(ref string[] Fields, int iRowIndex)
        {
            if (Fields.Length > 0)
            {
                for (int RequiredFieldIndex = 0; RequiredFieldIndex < Fields.Length; RequiredFieldIndex++)
                {
                    string val = dsTable.Tables[0].Rows[iRowIndex][Fields[RequiredFieldIndex]].ToString().Trim();
                    if (val == null || val == "")
                    {
                        this.MissingField = RequiredFieldIndex;
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Reports every blank column instead of stopping at the first. Each blank name is appended
        /// to missingFields with a trailing comma, and MissingField ends at the last blank index:
        /// blanks in columns 0 and 2 of {"A","B","C"} give "A,C," and 2. The method returns true in
        /// every case. The cell text is not trimmed, so a whitespace-only value is not reported.
        /// </summary>
        private bool RequiredFieldValidation(ref string[] Fields, int iRowIndex, DataSet dsTable, ref string missingFields)
        {
            if (Fields.Length > 0)
            {
                for (int RequiredFieldIndex = 0; RequiredFieldIndex < Fields.Length; RequiredFieldIndex++)
                {
                    string val = dsTable.Tables[0].Rows[iRowIndex][Fields[RequiredFieldIndex].Trim()].ToString();
                    if (val == null || val == "")
                    {
                        missingFields = missingFields + Fields[RequiredFieldIndex] + ",";
                        this.MissingField = RequiredFieldIndex;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Checks in-memory values, where null, empty and whitespace-only strings fail at their
        /// first occurrence and that index goes to MissingField. An empty array returns true.
        /// </summary>
        private bool RequiredFieldValidation(ref string[] Fields)
        {
            if (Fields.Length > 0)
            {
                for (int RequiredFieldIndex = 0; RequiredFieldIndex < Fields.Length; RequiredFieldIndex++)
                {
                    string val;
                    if (Fields[RequiredFieldIndex] != null)
                        val = Fields[RequiredFieldIndex].Trim();
                    else
                        val = Fields[RequiredFieldIndex];

                    if (val == null || val == "")
                    {
                        this.MissingField = RequiredFieldIndex;
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns an opening tag named NodeName with a Type attribute set to NodeType, such as PID
        /// with Type Segment. Each call needs a CloseParentNode with the same name, in reverse
        /// order of opening, for the text to be well-formed XML.
        /// </summary>
        private string OpenParentNode(string NodeName, string NodeType)
        {
            string sParentNode;
            sParentNode = "<" + NodeName + " Type=\"" + NodeType + "\">";
            return sParentNode;
        }

        /// <summary>
        /// Returns the closing tag for NodeName, the counterpart of OpenParentNode.
        /// </summary>
        private string CloseParentNode(string NodeName)
        {
            string sParentNode = "</" + NodeName + ">";
            return sParentNode;
        }
        /// <summary>
        /// Builds an element with content. A ValueType of "string", in any case, wraps Value in a
        /// CDATA section, and any other type such as "datetime" writes Value as raw text. A null
        /// Value concatenates as nothing and gives an empty element.
        /// </summary>
        private string CreateNode(string NodeName, string NodeType, string ValueType, string Value)
        {
            string sNode;
            sNode = "<" + NodeName + " Type=\"" + NodeType + "\">";
            string sType = ValueType.ToLower();
            switch (sType)
            {
                case "string":
                    {
                        sNode += "<![CDATA[" + Value + "]]>";
                        break;
                    }
                default:
                    {
                        sNode += Value;
                        break;
                    }
            }
            sNode += "</" + NodeName + ">";
            return sNode;
        }
        /// <summary>
        /// Returns a self-closing element, used for positional fields with no value so that each
        /// field keeps its numbered name in the output.
        /// </summary>
        private string CreateNode(string NodeName, string NodeType)
        {
            string sNode;
            sNode = "<" + NodeName + " Type=\"" + NodeType + "\"/>";
            return sNode;
        }
        /// <summary>
        /// Parses sDate with DateTime.Parse under the current culture, shifts it through
        /// GetDayLightTime, and formats year, month, day, hour, minute and second as 4+2+2+2+2+2
        /// zero-padded digits, 14 in all. Month 3 and hour 9 become "03" and "09". Null, empty, or
        /// text containing "1/1/0001" returns "", and text that does not parse throws
        /// FormatException.
        /// </summary>
        private string SplitJoinDate(string sDate)
        {
            if (sDate != "" && sDate != null && sDate.IndexOf("1/1/0001") == -1)
            {
                DateTime date = GetDayLightTime(DateTime.Parse(sDate));
                string sFormatedDate = date.Year.ToString().PadLeft(4, '0') + date.Month.ToString().PadLeft(2, '0') + date.Day.ToString().PadLeft(2, '0') + date.Hour.ToString().PadLeft(2, '0') + date.Minute.ToString().PadLeft(2, '0') + date.Second.ToString().PadLeft(2, '0');
                return sFormatedDate;
            }
            return "";
        }
        /// <summary>
        /// Uses the same parse and shift as SplitJoinDate but returns only year, month and day.
        /// Month and day gain a leading zero, while the year is not padded. There is no "1/1/0001"
        /// check, so a minimum date is shifted too, and with a negative UTC offset the Add in
        /// GetDayLightTime throws ArgumentOutOfRangeException.
        /// </summary>
        private string SplitJoinDateorm(string sDate)
        {
            if (sDate != "" && sDate != null)
            {
                DateTime date = GetDayLightTime(DateTime.Parse(sDate));
                string sFormatedDate;
                string year = date.Year.ToString();
                string month = date.Month.ToString();
                if (month.Length == 1)
                    month = "0" + month;
                string day = date.Day.ToString();
                if (day.Length == 1)
                    day = "0" + day;

                sFormatedDate = year + month + day;
                return sFormatedDate;
            }
            return "";
        }
        /// <summary>
        /// Adds the local zone's UTC offset for RawDate, which already includes daylight saving
        /// time for that date, so the result does not depend on DateTime.Now.
        /// </summary>
        private DateTime GetDayLightTime(DateTime RawDate)
        {
            // Both ranges come from GetDayLightDateRange with a one-hour delta and only decide
            // which branch runs; each branch adds GetUtcOffset(RawDate). For example, 10:00 on a
            // date whose local offset is -04:00 gives 06:00. A value within hours of
            // DateTime.MinValue or MaxValue makes Add throw.
            DateTime localTimediff;
            DateTime[] daylight = GetDayLightDateRange(DateTime.Now.Year);
            DaylightTime com_Day = new DaylightTime(daylight[0], daylight[1], new TimeSpan(1, 0, 0));
            daylight = GetDayLightDateRange(RawDate.Year);
            DaylightTime rawDay = new DaylightTime(daylight[0], daylight[1], new TimeSpan(1, 0, 0));
            if (TimeZone.IsDaylightSavingTime(DateTime.Now, com_Day))
            {
                if (TimeZone.IsDaylightSavingTime(RawDate, rawDay))
                {
                    localTimediff = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                }
                else
                {
                    localTimediff = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                }
            }
            else
            {
                if (TimeZone.IsDaylightSavingTime(RawDate, rawDay))
                {
                    localTimediff = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                }
                else
                {
                    localTimediff = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                }
            }
            return localTimediff;

        }
        /// <summary>
        /// Returns the first Sunday on or after April 1 and the last Sunday on or before October 31
        /// of iYear, both at midnight. If April 1 is a Thursday, the first loop adds three days and
        /// reaches April 4. If October 31 is itself a Sunday, the second loop does not move. iYear
        /// must lie between 1 and 9999, or the DateTime constructor throws.
        /// </summary>
        public DateTime[] GetDayLightDateRange(int iYear)
        {
            DateTime day = new DateTime(iYear, 4, 1);		//1st of April
            while (day.DayOfWeek != DayOfWeek.Sunday)		//Locate the sunday
            {
                day = day.Add(new TimeSpan(1, 0, 0, 0));
            }
            DateTime day1 = new DateTime(iYear, 10, 31);	//Last of October
            while (day1.DayOfWeek != DayOfWeek.Sunday)
            {
                day1 = day1.Subtract(new TimeSpan(1, 0, 0, 0));
            }
            return new DateTime[] { day, day1 };
        }
        /// <summary>
        /// Creates an Exception with the given message and Source but does not throw it; callers
        /// throw the result, and GenerateXMLSegments passes this Source on when it rethrows.
        /// </summary>
        private System.Exception GenerateException(string sMessage, string sSource)
        {
            System.Exception e = new System.Exception(sMessage);
            e.Source = sSource;
            return e;
        }
    }
}
