/*
 * Builds an XML form of a DFT-style HL7 message, wrapped in a DFTP03 root, from patient and visit
 * data. GenerateXMLSegments reads the partner's field-mapping XML, walks its HL7Segment type
 * attributes in document order and calls one private generator for each recognised segment,
 * joining their strings. The PID and ROL generators read objects through the factories built in
 * the constructor. PV1, PR1, DG1, FT1 and DB1 fetch a DataSet by stored-procedure name into the
 * shared dsTable field, and each one disposes and nulls that field in its finally block. Every
 * node is written as raw text by OpenParentNode, CreateNode and CloseParentNode, and most dates
 * pass through SplitJoinDate, which shifts them by the local UTC offset.
 */
using System;
using System.Xml;
using System.Data;
using Neo.Core;
using Neo.Core.DatabaseStorage;
using Neo.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Framework;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Keeps per-call state in instance fields: dsTable, MissingField, VisitID and FacilityID are
    /// overwritten by each generator or validator run. Two calls running on one instance at the
    /// same time would therefore share and overwrite them.
    /// </summary>
    public class SegmentGenerator_DFT_DST
    {
        /// <summary>
        /// Holds the result set of whichever DataSet generator is running. It is assigned in a
        /// using header, read by the row-based RequiredFieldValidation overload, and set to null in
        /// each generator's finally, so it holds data only while one generator is running.
        /// </summary>
        private DataSet dsTable;
        /// <summary>
        /// Index of the last failing entry found by a RequiredFieldValidation overload; callers use
        /// it to name the field in their "Required field -" messages. It is never reset, so it
        /// keeps its value until the next failure overwrites it.
        /// </summary>
        private int MissingField = 0;

        public string missingFields;
        public string missingPV1;
        public string missingDG1;
        public string missingOBR;
        public string missingORC;

        /// <summary>
        /// Context shared by every factory created in this class and by the DbDataStore that runs
        /// the HL7Fetch procedures, so all lookups for one message go through the same context.
        /// </summary>
        private Neo.Core.ObjectContext objectContext;

        private HL7PartnerMessageFactory hl7PMFact;
        private PatientFactory patientFactory;
        private VisitFactory visitFact;
        /// <summary>
        /// Set from the "Visit ID" column while PV1 is built, and written to both PV1.19 and
        /// PV1.50.
        /// </summary>
        private string VisitID;
        /// <summary>
        /// Set from the "Facility ID" column while PV1 is built, and written to PV1.3.4.1.
        /// </summary>
        private string FacilityID;

        /// <summary>
        /// Binds the partner-message, patient and visit factories to the given context once;
        /// GenerateFT1 also creates its own visit and service-site factories on the same context
        /// for each call.
        /// </summary>
        public SegmentGenerator_DFT_DST(Neo.Core.ObjectContext objContext)
        {
            objectContext = objContext;
            hl7PMFact = new HL7PartnerMessageFactory(objectContext);
            patientFactory = new PatientFactory(objectContext);
            visitFact = new VisitFactory(objectContext);
        }

        //Get the HL7PartnerMessage Object to check the mapping details and send the same for 
        //segment generation
        public string GenerateXMLSegments(string sPartnerMessageUid, string sPersonUid, string sVisitUid)
        {
            // The three ids arrive as strings and are parsed with new Guid, so a malformed value
            // throws a FormatException, which the catch below turns into a plain exception. The
            // person id feeds only PID; every other segment, ROL included, works from the visit
            // id.
            string sSegments;
            try
            {
                //Get The hl7 object; check the mapping details which records are been requests and call that function.
                HL7PartnerMessage hl7PM = hl7PMFact.FindUnique("HL7PartnerMessageUid = {0}", new Guid(sPartnerMessageUid));
                string strMapping = hl7PM.FieldMappingTable;
                XmlDocument xMapping = new XmlDocument();
                xMapping.LoadXml(strMapping);
                xMapping.PreserveWhitespace = false;

                XmlNode rootNode = xMapping.DocumentElement;

                // The XPath selects the type attribute of every HL7Segment element anywhere in the
                // document, in document order. The mapping therefore controls both which segments
                // are produced and their sequence, and a type listed twice yields its segment
                // twice.
                XmlNodeList nodes = rootNode.SelectNodes("//HL7Segment/@type");

                // The root is opened here as text and closed after the loop, with the segment
                // strings appended between them; a mapping with no matching type gives just an
                // empty DFTP03 pair.
                string sSegmentList = "<DFTP03>";
                int i;

                for (i = 0; i < nodes.Count; i++)
                {
                    // Types are compared after ToUpper, so "pid" and "PID" both select
                    // GeneratePID; any other value falls to default and adds nothing.
                    switch ((nodes[i].Value.ToUpper()))
                    {
                        case "PID":
                            sSegmentList += GeneratePID(sPersonUid);
                            break;

                        case "PV1":
                            sSegmentList += GeneratePV1(sVisitUid);
                            break;

                        case "PR1":
                            sSegmentList += GeneratePR1(sVisitUid);
                            break;

                        case "DG1":
                            sSegmentList += GenerateDG1(sVisitUid);
                            break;
                        
                        case "ROL":
                            sSegmentList += GenerateROL(sVisitUid);
                            break;

                        case "FT1":
                            sSegmentList += GenerateFT1(sVisitUid);
                            break;

                        default:
                            break;
                    }
                }
                sSegmentList = sSegmentList + "</DFTP03>";

                return sSegmentList;
            }
            catch (Exception ex)
            {
                // Each generator has already wrapped its own failure, so this second wrap keeps
                // the message text and the Source of the exception that reached it. The original
                // exception object and its stack trace are not attached.
                throw GenerateException(ex.Message, ex.Source);
            }
        }

        /// <summary>
        /// Generates the PID Segment dynamically by fetching Duplicated
        /// data from the Database,validation if any requiredField 
        /// is empty it will generate an exception,finally 
        /// returns the string which contains the generated value.
        /// </summary>
        /// <param name="PersonUid">Unique Id of the Patient you want to Generate</param>
        ///<returns>xmlstring</returns>
        private string GeneratePID(string PersonUid)
        {
            // Builds one PID segment for the patient whose Guid is given, reading the Patient
            // through patientFactory and then its Person. Each field is either filled from those
            // objects or written as an empty self-closing element, so PID.1 to PID.30 all appear
            // in order whenever the segment is built.
            try
            {
                Patient objPatient = patientFactory.FindObject(new Guid(PersonUid));
                Person objPerson = objPatient.Person;

                string sPIDReturnString = "";

                if (objPerson != null)
                {
                    // Names listed in OptionalFields are checked as strings by the one-argument
                    // RequiredFieldValidation overload, which fails on the first blank entry and
                    // records its index in MissingField.
                    string[] MandatoryFields = new string[] { };
                    string[] OptionalFields = new string[] { };

                    if (RequiredFieldValidation(ref OptionalFields))
                    {
                        sPIDReturnString += OpenParentNode("PID", "Segment");
                        sPIDReturnString += CreateNode("PID.1", "Element", "numeric", "1");
                        // Replace removes every "PT" in the external ID, not only a leading one,
                        // so "PT00123" becomes "00123". The same stripped ID is repeated in
                        // PID.3.1, PID.4.1 and PID.18.1.
                        sPIDReturnString += CreateNode("PID.2", "Element", "string", objPatient.ExternalID.Replace("PT", ""));
                        sPIDReturnString += OpenParentNode("PID.3", "Composite Element");
                        sPIDReturnString += CreateNode("PID.3.1", "Sub Component", "string", objPatient.ExternalID.Replace("PT", ""));
                        sPIDReturnString += CloseParentNode("PID.3");
                        sPIDReturnString += OpenParentNode("PID.4", "Composite Element");
                        sPIDReturnString += CreateNode("PID.4.1", "Sub Component", "string", objPatient.ExternalID.Replace("PT", ""));
                        sPIDReturnString += CloseParentNode("PID.4");
                        sPIDReturnString += OpenParentNode("PID.5", "Composite Element");//PID Segment.
                        sPIDReturnString += CreateNode("PID.5.1", "Sub Component", "string",
                                                       objPerson.LastName);
                        sPIDReturnString += CreateNode("PID.5.2", "Sub Component", "string",
                                                       objPerson.FirstName);
                        sPIDReturnString += CreateNode("PID.5.3", "Sub Component", "string",
                                                       objPerson.MiddleName);
                        sPIDReturnString += CreateNode("PID.5.4", "Sub Component", "string",
                                                       objPerson.Suffix);
                        sPIDReturnString += CreateNode("PID.5.5", "Sub Component", "string",
                                                       objPerson.Prefix);
                        sPIDReturnString += CloseParentNode("PID.5");
                        sPIDReturnString += OpenParentNode("PID.6", "Composite Element");//PID Segment.
                        sPIDReturnString += CreateNode("PID.6.1", "Sub Component", "string",
                                                       objPerson.AkaLastName);
                        sPIDReturnString += CreateNode("PID.6.2", "Sub Component", "string",
                                                       objPerson.AkaFirstName);
                        sPIDReturnString += CloseParentNode("PID.6");

                        // Birthdate is turned into text and back. The default minimum date prints
                        // with "1/1/0001" and is treated as no date. Parse uses the current
                        // culture, while the output uses the invariant culture, giving a
                        // four-digit year, two-digit month and two-digit day. Unlike the dates
                        // that go through SplitJoinDate, the birth date is not shifted by the UTC
                        // offset.
                        string sDOB = objPerson.Birthdate.ToString();
                        sDOB = (sDOB != null && sDOB != "" && sDOB.IndexOf("1/1/0001") == -1)
                                   ? System.DateTime.Parse(sDOB).ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)
                                   : "";
                        if (sDOB != null && sDOB.Trim() != "")
                        {
                            // The first 8 characters are the yyyyMMdd date part of the unshifted
                            // value. The check above skips the cut when the date is "", so
                            // Substring never runs on an empty string.
                            sDOB = sDOB.Substring(0, 8);
                        }
                        // The type "datetime" makes CreateNode write the eight digits as raw text
                        // rather than inside CDATA.
                        sPIDReturnString += CreateNode("PID.7", "Element", "datetime", sDOB);

                        // Gender, Phone1, Language, MaritalStatus and PrimaryEthnicity are
                        // optional references. Each is tested for null, and an absent one gives an
                        // empty CDATA value instead of an exception.
                        sPIDReturnString += CreateNode("PID.8", "Element", "string",
                                                       (objPerson.Gender != null ? objPerson.Gender.ANSICode : ""));
                        sPIDReturnString += CreateNode("PID.9", "Element");
                        sPIDReturnString += CreateNode("PID.10", "Element");

                        sPIDReturnString += OpenParentNode("PID.11", "Composite Element");//PID Segment.
                        // Without Address1, the six address sub-components are still written
                        // empty, so PID.11 has the same shape either way.
                        if (objPerson.Address1 != null)
                        {
                            sPIDReturnString += CreateNode("PID.11.1", "Sub Component", "string",
                                                           objPerson.Address1.Address1);
                            sPIDReturnString += CreateNode("PID.11.2", "Sub Component", "string",
                                                           objPerson.Address1.Address2);
                            sPIDReturnString += CreateNode("PID.11.3", "Sub Component", "string",
                                                           objPerson.Address1.City);
                            sPIDReturnString += CreateNode("PID.11.4", "Sub Component", "string",
                                                           objPerson.Address1.State);
                            sPIDReturnString += CreateNode("PID.11.5", "Sub Component", "string",
                                                           objPerson.Address1.Zip);
                            sPIDReturnString += CreateNode("PID.11.6", "Sub Component", "string",
                                                           objPerson.Address1.Country);
                        }
                        else
                        {
                            sPIDReturnString += CreateNode("PID.11.1", "Sub Component", "string", "");
                            sPIDReturnString += CreateNode("PID.11.2", "Sub Component", "string", "");
                            sPIDReturnString += CreateNode("PID.11.3", "Sub Component", "string", "");
                            sPIDReturnString += CreateNode("PID.11.4", "Sub Component", "string", "");
                            sPIDReturnString += CreateNode("PID.11.5", "Sub Component", "string", "");
                            sPIDReturnString += CreateNode("PID.11.6", "Sub Component", "string", "");
                        }
                        sPIDReturnString += CloseParentNode("PID.11");
                        sPIDReturnString += CreateNode("PID.12", "Element");
                        sPIDReturnString += OpenParentNode("PID.13", "Composite Element");//PID Segment.
                        sPIDReturnString += CreateNode("PID.13.1", "Sub Component", "string",
                                                       (objPerson.Phone1 != null ? objPerson.Phone1.PhoneNumber : ""));
                        sPIDReturnString += CloseParentNode("PID.13");
                        sPIDReturnString += CreateNode("PID.14", "Element");

                        sPIDReturnString += OpenParentNode("PID.15", "Composite Element");//PID Segment.
                        // PID.15.1 and PID.15.2 both carry the language's ExternalID.
                        sPIDReturnString += CreateNode("PID.15.1", "Sub Component", "string",
                                                       objPerson.Language != null ? objPerson.Language.ExternalID : "");
                        sPIDReturnString += CreateNode("PID.15.2", "Sub Component", "string",
                                                       objPerson.Language != null ? objPerson.Language.ExternalID : "");
                        sPIDReturnString += CloseParentNode("PID.15");
                        sPIDReturnString += CreateNode("PID.16", "Element", "string",
                                                       objPerson.MaritalStatus != null
                                                           ? objPerson.MaritalStatus.ExternalID
                                                           : "");
                        sPIDReturnString += CreateNode("PID.17", "Element");

                        sPIDReturnString += OpenParentNode("PID.18", "Composite Element");//PID Segment.
                        sPIDReturnString += CreateNode("PID.18.1", "Sub Component", "string",
                                                       objPatient.ExternalID.Replace("PT", ""));
                        sPIDReturnString += CloseParentNode("PID.18");
                        sPIDReturnString += CreateNode("PID.19", "Element", "string",
                                                       objPerson.SocialSecurityNumber);
                        sPIDReturnString += OpenParentNode("PID.20", "Composite Element");//PID Segment.
                        sPIDReturnString += CreateNode("PID.20.1", "Sub Component", "string",
                                                       objPerson.DriverLicenseNumber);
                        sPIDReturnString += CloseParentNode("PID.20");
                        sPIDReturnString += CreateNode("PID.21", "Element");
                        sPIDReturnString += CreateNode("PID.22", "Element", "string",
                                                       (objPerson.PrimaryEthnicity != null
                                                            ? objPerson.PrimaryEthnicity.ANSICode
                                                            : ""));
                        sPIDReturnString += CreateNode("PID.23", "Element");
                        sPIDReturnString += CreateNode("PID.24", "Element");
                        sPIDReturnString += CreateNode("PID.25", "Element");
                        sPIDReturnString += CreateNode("PID.26", "Element");
                        sPIDReturnString += CreateNode("PID.27", "Element");
                        sPIDReturnString += CreateNode("PID.28", "Element");
                        // Trailing '0' characters are trimmed from the death date text before
                        // SplitJoinDate parses it. SplitJoinDate returns "" for blank text or the
                        // minimum date, and otherwise a 14-digit yyyyMMddHHmmss value shifted by
                        // the local UTC offset.
                        string dDOB =
                            SplitJoinDate(objPerson.Deathdate.ToString().TrimEnd(new[] { '0' }));
                        if (dDOB != null && dDOB.Trim() != "")
                        {
                            // Only the yyyyMMdd part of the shifted value is kept, and an empty
                            // result is written as an empty date.
                            dDOB = dDOB.Substring(0, 8);
                        }
                        sPIDReturnString += CreateNode("PID.29", "Element", "datetime", dDOB);
                        sPIDReturnString += CreateNode("PID.30", "Element");
                        sPIDReturnString += CloseParentNode("PID");
                    }
                    else
                    {
                        throw GenerateException(
                            "Required field -" + MandatoryFields[MissingField] + " is missing in PID Segment",
                            "SegmentGenerator.GeneratePID()");
                    }
                }
                else
                    throw GenerateException("No data found", "SegmentGenerator.GeneratePID()");
                return sPIDReturnString;
            }
            catch (Exception e)
            {
                // Every failure inside the try, including the two thrown above, is rethrown here
                // with "1-" in front of its message. A missing person therefore reaches
                // GenerateXMLSegments as "1-No data found", with this method as Source.
                throw GenerateException("1-" + e.Message, "SegmentGenerator.GeneratePID()");
            }
        }
        /// <summary>
        /// Generates the PV1 Segment dynamically by fetching Duplicated
        /// data from the Database,validation if any requiredField 
        /// is empty it will generate an exception,finally 
        /// returns the string which contains the generated value.
        /// </summary>
        /// <param name="VisitUid">Unique Id of the Visit you want to Generate</param>
        /// <returns>xmlstring</returns>
        private string GeneratePV1(string VisitUid)
        {
            // Builds one PV1 segment from the first row of the HL7FetchVisit result for the visit,
            // ignoring any further rows. It also stores FacilityID and VisitID on this instance.
            string sPV1ReturnString = "";
            try
            {
                object[] searchParam = { "@VisitUid", VisitUid };
                // The DataSet is assigned to the shared dsTable field because
                // RequiredFieldValidation reads that field rather than a parameter. The using
                // disposes the set on exit, and the finally then clears, disposes and nulls the
                // field.
                using (dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchVisit", searchParam))
                {
                    string[] MandatoryFields = new string[]
					{
					};
                    // A result with no tables and one whose first table is empty both end in "No
                    // data found". The table-count test comes first because Tables[0] throws on an
                    // empty table collection.
                    if (dsTable.Tables.Count == 0)
                    {
                        throw GenerateException("No data found", "GeneratePV1");
                    }
                    if (dsTable.Tables[0].Rows.Count > 0)
                    {
                        // Only row 0 is validated because only that row is read below.
                        if (RequiredFieldValidation(ref MandatoryFields, 0))
                        {
                            sPV1ReturnString += OpenParentNode("PV1", "Segment");//PV1 Segment.
                            sPV1ReturnString += CreateNode("PV1.1", "Element", "numeric", "1");
                            sPV1ReturnString += CreateNode("PV1.2", "Element", "string", dsTable.Tables[0].Rows[0]["Patient Class"].ToString());
                            sPV1ReturnString += OpenParentNode("PV1.3", "Composite Element");
                            sPV1ReturnString += CreateNode("PV1.3.1", "Sub Component");
                            sPV1ReturnString += CreateNode("PV1.3.2", "Sub Component");
                            sPV1ReturnString += CreateNode("PV1.3.3", "Sub Component");
                            // PV1.3.4 is a composite nested inside the PV1.3 composite, so it must
                            // be closed before PV1.3; opens and closes must pair in reverse order
                            // or the fragment is not well-formed XML.
                            sPV1ReturnString += OpenParentNode("PV1.3.4", "Composite Element");//PV1 Segment.
                            FacilityID = dsTable.Tables[0].Rows[0]["Facility ID"].ToString();
                            sPV1ReturnString += CreateNode("PV1.3.4.1", "Sub Component", "string",
                                                           FacilityID);
                            sPV1ReturnString += CloseParentNode("PV1.3.4");
                            sPV1ReturnString += CloseParentNode("PV1.3");
                            sPV1ReturnString += CreateNode("PV1.4", "Element");
                            sPV1ReturnString += CreateNode("PV1.5", "Element");
                            sPV1ReturnString += CreateNode("PV1.6", "Element");

                            sPV1ReturnString += OpenParentNode("PV1.7", "Composite Element");//PV1 Segment.
                            // Replace strips every "PR" from the provider ID, so "PR0042" gives
                            // "0042". DBNull columns print as "", so null name parts become empty
                            // CDATA values.
                            sPV1ReturnString += CreateNode("PV1.7.1", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer ID"].ToString().Replace("PR", ""));
                            sPV1ReturnString += CreateNode("PV1.7.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer LastName"].ToString());
                            sPV1ReturnString += CreateNode("PV1.7.3", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer FirstName"].ToString());
                            sPV1ReturnString += CreateNode("PV1.7.4", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer Middle"].ToString());
                            sPV1ReturnString += CreateNode("PV1.7.5", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer Suffix"].ToString());
                            sPV1ReturnString += CreateNode("PV1.7.6", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer Prefix"].ToString());
                            sPV1ReturnString += CreateNode("PV1.7.7", "Sub Component");
                            sPV1ReturnString += CreateNode("PV1.7.8", "Sub Component");
                            sPV1ReturnString += OpenParentNode("PV1.7.9", "Composite Element");
                            // The UPIN triplet is written only when the UPIN column is non-blank
                            // after Trim; otherwise PV1.7.9 is an empty open/close pair. The
                            // referring provider's PV1.8.9 follows the same rule.
                            if (dsTable.Tables[0].Rows[0]["Renderer UPIN"].ToString().Trim() != "")
                            {
                                sPV1ReturnString += CreateNode("PV1.7.9.1", "Element");
                                sPV1ReturnString += CreateNode("PV1.7.9.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer UPIN"].ToString());
                                sPV1ReturnString += CreateNode("PV1.7.9.3", "Element", "string", "UPIN");
                            }
                            sPV1ReturnString += CloseParentNode("PV1.7.9");
                            sPV1ReturnString += CloseParentNode("PV1.7");

                            sPV1ReturnString += OpenParentNode("PV1.8", "Composite Element");//PV1 Segment.
                            sPV1ReturnString += CreateNode("PV1.8.1", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring ID"].ToString().Replace("PR", ""));
                            sPV1ReturnString += CreateNode("PV1.8.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring LastName"].ToString());
                            sPV1ReturnString += CreateNode("PV1.8.3", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring FirstName"].ToString());
                            sPV1ReturnString += CreateNode("PV1.8.4", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring Middle"].ToString());
                            sPV1ReturnString += CreateNode("PV1.8.5", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring Suffix"].ToString());
                            sPV1ReturnString += CreateNode("PV1.8.6", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring Prefix"].ToString());
                            sPV1ReturnString += CreateNode("PV1.8.7", "Sub Component");
                            sPV1ReturnString += CreateNode("PV1.8.8", "Sub Component");
                            sPV1ReturnString += OpenParentNode("PV1.8.9", "Composite Element");
                            if (dsTable.Tables[0].Rows[0]["Referring UPIN"].ToString().Trim() != "")
                            {
                                sPV1ReturnString += CreateNode("PV1.8.9.1", "Element");
                                sPV1ReturnString += CreateNode("PV1.8.9.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring UPIN"].ToString());
                                sPV1ReturnString += CreateNode("PV1.8.9.3", "Element", "string", "UPIN");
                            }
                            sPV1ReturnString += CloseParentNode("PV1.8.9");
                            sPV1ReturnString += CloseParentNode("PV1.8");

                            // Fields 9 to 18 inclusive, ten elements, are written as empty
                            // self-closing placeholders so the positions before PV1.19 stay
                            // continuous.
                            for (int i = 9; i <= 18; i++)
                            {
                                sPV1ReturnString += CreateNode("PV1." + i, "Element");
                            }
                            VisitID = dsTable.Tables[0].Rows[0]["Visit ID"].ToString();
                            sPV1ReturnString += CreateNode("PV1.19", "Element", "string", VisitID);
                            // This loop stops before 44 because PV1.44 carries the admit time, and
                            // the next loop fills 45 to 49 before PV1.50 repeats the visit ID.
                            for (int i = 20; i < 44; i++)
                            {
                                sPV1ReturnString += CreateNode("PV1." + i, "Element");
                            }
                            // sDOB here holds the admit date/time, turned into 14 digits by
                            // SplitJoinDate; a blank column or the minimum date gives an empty
                            // datetime element.
                            string sDOB =
                                SplitJoinDate(dsTable.Tables[0].Rows[0]["Admit Date/Time"].ToString());
                            sPV1ReturnString += CreateNode("PV1.44", "Element", "datetime", sDOB);
                            for (int i = 45; i < 50; i++)
                            {
                                sPV1ReturnString += CreateNode("PV1." + i, "Element");
                            }
                            sPV1ReturnString += CreateNode("PV1.50", "Element", "string", VisitID);
                            sPV1ReturnString += CloseParentNode("PV1");
                        }
                        else
                        {
                            throw GenerateException(
                                "Required field -" + MandatoryFields[MissingField] + " is missing in PV1 Segment",
                                "SegmentGenerator.GeneratePV1()");
                        }
                    }
                    else
                        throw GenerateException("No data found", "SegmentGenerator.GeneratePV1()");
                    // Clearing before the return empties the tables while the using block still
                    // owns the set; the finally below still runs after the return.
                    dsTable.Clear();

                    return sPV1ReturnString;
                }
            }
            catch (Exception ex)
            {
                // The catch clears the set and rewraps the failure with a "2-" prefix, so the
                // empty-result case reaches the caller as "2-No data found".
                dsTable.Clear();
                throw GenerateException("2-" + ex.Message, "SegmentGenerator.GeneratePV1()");
            }
            finally
            {
                // The finally runs after both the return and the catch, and leaves dsTable null so
                // the next generator starts from its own fetch.
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }
        /// <summary>
        /// Generates the PR1 Segment dynamically by fetching Duplicated
        /// data from the Database,validation if any requiredField 
        /// is empty it will generate an exception,finally 
        /// returns the string which contains the generated value.
        /// </summary>
        /// <param name="VisitUid">Unique Id of the Visit you want to Generate</param>
        /// <returns>xmlstring</returns>
        private string GeneratePR1(string VisitUid)
        {
            // Emits one PR1 segment for each row of the HL7FetchSBProcs result, in row order. Zero
            // rows give an empty string, and the message then has no PR1 segment.
            string sPR1ReturnString = "";
            try
            {
                object[] searchParam = { "@VisitUid", VisitUid };
                // Follows the same shared-field pattern as GeneratePV1: the procedure rows go into
                // dsTable so RequiredFieldValidation can read row i.
                using (dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchSBProcs", searchParam))
                {
                    string[] MandatoryFields = new string[]
					{
					};
                    // Each row is validated just before it is written, so a failure on a later row
                    // throws away the segments already built for earlier rows along with the
                    // exception.
                    for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                    {
                        if (RequiredFieldValidation(ref MandatoryFields, i))
                        {
                            sPR1ReturnString += OpenParentNode("PR1", "Segment");//PR1 Segment
                            // PR1.1 is the 1-based row position, so rows 0, 1 and 2 become set IDs
                            // 1, 2 and 3.
                            int j = i + 1;
                            sPR1ReturnString += CreateNode("PR1.1", "Element", "numeric", j.ToString());
                            sPR1ReturnString += CreateNode("PR1.2", "Element");
                            sPR1ReturnString += OpenParentNode("PR1.3", "Composite Element");
                            sPR1ReturnString += CreateNode("PR1.3.1", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Procedure ID"].ToString());
                            sPR1ReturnString += CreateNode("PR1.3.2", "Sub Component");
                            sPR1ReturnString += CreateNode("PR1.3.3", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Procedure code"].ToString());
                            sPR1ReturnString += CloseParentNode("PR1.3");
                            sPR1ReturnString += CreateNode("PR1.4", "Element", "string", dsTable.Tables[0].Rows[i]["Procedure Description"].ToString());
                            // The procedure date/time is shifted and formatted by SplitJoinDate;
                            // an empty value or the minimum date leaves PR1.5 empty.
                            string sDOB = SplitJoinDate(dsTable.Tables[0].Rows[i]["Procedure date/time"].ToString());
                            sPR1ReturnString += CreateNode("PR1.5", "Element", "datetime", sDOB);
                            // Fields 6 to 14, nine placeholders, are written empty so PR1.15 keeps
                            // its position after PR1.5.
                            for (int j1 = 6; j1 < 15; j1++)
                            {
                                sPR1ReturnString += CreateNode("PR1." + j1, "Element");
                            }
                            sPR1ReturnString += OpenParentNode("PR1.15", "Composite Element");//PR1 Segment
                            // PR1.15 repeats the diagnosis ID and code of the same row, in the
                            // same sub-component layout as DG1.3.
                            sPR1ReturnString += CreateNode("PR1.15.1", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Diags ID"].ToString());
                            sPR1ReturnString += CreateNode("PR1.15.2", "Sub Component");
                            sPR1ReturnString += CreateNode("PR1.15.3", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Diags Code"].ToString());
                            sPR1ReturnString += CloseParentNode("PR1.15");
                            sPR1ReturnString += CloseParentNode("PR1");
                        }
                        else
                        {
                            throw GenerateException(
                                "Required field -" + MandatoryFields[MissingField] + " is missing in PR1 Segment",
                                "Segmentgenerator.GeneratePR1()");
                        }
                    }
                }
                return sPR1ReturnString;
            }
            catch (Exception e)
            {
                // Unlike PID and PV1, no numeric prefix is added here, so only the Source tells a
                // PR1 failure apart.
                throw GenerateException(e.Message, "Segmentgenerator.GeneratePR1");
            }
            finally
            {
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }
        /// <summary>
        /// Generates the DG1 Segment dynamically by fetching Duplicated
        /// data from the Database,validation if any requiredField 
        /// is empty it will generate an exception,finally 
        /// returns the string which contains the generated value.
        /// </summary>
        /// <param name="VisitUid">Unique Id of the Visit you want to Generate</param>
        /// <returns>xmlstring</returns>
        private string GenerateDG1(string VisitUid)
        {
            // Emits one DG1 segment for each row of HL7FetchSBDiags and numbers them from 1 in
            // DG1.1, as PR1 does. DG1.3 holds the diagnosis ID in its first sub-component and the
            // code in its third, with the second left empty.
            string sDG1ReturnString = "";
            try
            {
                object[] searchParam = { "@VisitUid", VisitUid };
                using (dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchSBDiags", searchParam))
                {
                    string[] MandatoryFields = new string[]
					{
					};
                    for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                    {
                        if (RequiredFieldValidation(ref MandatoryFields, i))
                        {
                            sDG1ReturnString += OpenParentNode("DG1", "Segment");//DG1 Segment
                            int j = i + 1;
                            sDG1ReturnString += CreateNode("DG1.1", "Element", "numeric", j.ToString());
                            sDG1ReturnString += CreateNode("DG1.2", "Element"); //Code Value from list
                            sDG1ReturnString += OpenParentNode("DG1.3", "Composite Element");//DG1 Segment
                            sDG1ReturnString += CreateNode("DG1.3.1", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Diags ID"].ToString());
                            sDG1ReturnString += CreateNode("DG1.3.2", "Sub Component");// string contains the Diagnosed description
                            sDG1ReturnString += CreateNode("DG1.3.3", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Diags Code"].ToString());//HL70051
                            sDG1ReturnString += CloseParentNode("DG1.3");
                            sDG1ReturnString += CloseParentNode("DG1");
                        }
                        else
                        {
                            throw GenerateException(
                                "Required field -" + MandatoryFields[MissingField] + " is missing in DG1 Segment",
                                "SegmentGenerator.GenerateDG1()");
                        }
                    }
                    // The return sits inside the using block, so the DataSet is disposed by using
                    // before the finally clears and nulls the field.
                    return sDG1ReturnString;
                }
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "SegmentGenerator.GenerateDG1()");
            }
            finally
            {
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }
        /// <summary>
        /// Generates the FT1 Segment dynamically by fetching Duplicated
        /// data from the Database,validation if any requiredField 
        /// is empty it will generate an exception,finally 
        /// returns the string which contains the generated value.
        /// </summary>
        /// <param name="VisitUid">Unique Id of the Visit you want to Generate</param>
        /// <returns>xmlstring</returns>
        private string GenerateFT1(string VisitUid)
        {
            // Emits one FT1 charge segment for each row of HL7FetchFT1. Unlike PR1 and DG1, an
            // empty result is an error rather than an empty string.
            string sFT1ReturnString = "";
            // Stays empty unless the visit, its service site and that site's type are all found;
            // the same value fills FT1.18 in every row.
            string ls_externalID = "";

            try
            {
                object[] searchParam = { "@VisitUid", VisitUid };
                using (dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchFT1", searchParam))
                {
                    if (dsTable.Tables[0].Rows.Count == 0)
                    {
                        throw GenerateException("Procedure code or Diagnosis code is not selected in the charges",
                                                "GenerateFT1()");
                    }
                    // The visit is looked up again here through a new factory on the same context
                    // to reach its ServiceSiteUid; Guid.Empty means no site and skips the site and
                    // site-type lookups.
                    VisitFactory Visitfact = new VisitFactory(objectContext);
                    Visit visit = Visitfact.FindUnique("VisitUid = {0}", new Guid(VisitUid));

                    if (visit != null && visit.ServiceSiteUid != Guid.Empty)
                    {
                        ListServiceSiteFactory serviceSitefact = new ListServiceSiteFactory(objectContext);
                        ListServiceSite serviceSite = serviceSitefact.FindUnique("ServiceSiteUid = {0}",
                                                                                 visit.ServiceSiteUid);
                        if (serviceSite != null)
                        {
                            ListServiceSiteTypeFactory listServiceSiteTypeFact = new ListServiceSiteTypeFactory(objectContext);
                            ListServiceSiteType serviceSiteType = listServiceSiteTypeFact.FindUnique("ServiceSiteTypeUid = {0}", serviceSite.ServiceSiteTypeUid);
                            ls_externalID = serviceSiteType.ExternalID;
                        }
                    }

                    string[] MandatoryFields = new string[]
					{
					};
                    string[] OptionalFields = new string[]
					{
					};

                    // Every charge row becomes its own FT1 segment, and the validation runs per
                    // row before anything is appended for it.
                    for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                    {
                        if (RequiredFieldValidation(ref OptionalFields, i))
                        {
                            sFT1ReturnString += OpenParentNode("FT1", "Segment");
                            // FT1.1 is the 1-based row number, written with type "string" so it
                            // lands in CDATA, unlike the numeric set IDs of PR1 and DG1.
                            sFT1ReturnString += CreateNode("FT1.1", "Element", "string", Convert.ToString((i + 1)));
                            sFT1ReturnString += CreateNode("FT1.2", "Element", "string", "");
                            sFT1ReturnString += CreateNode("FT1.3", "Element");
                            string sDOS = SplitJoinDate(dsTable.Tables[0].Rows[i]["DateOfService"].ToString());
                            sFT1ReturnString += CreateNode("FT1.4", "Element", "datetime", sDOS);
                            sFT1ReturnString += CreateNode("FT1.5", "Element");
                            // CreateNode lowercases ValueType before matching, so "String" here
                            // still wraps the constant in CDATA.
                            sFT1ReturnString += CreateNode("FT1.6", "Element", "String", "CG");
							for (int j = 7; j < 10; j++)
							{
								sFT1ReturnString += CreateNode("FT1." + j, "Element");
							}
							// The quantity is written with type "numeric", so it goes out as raw
							// text without CDATA.
							sFT1ReturnString += CreateNode("FT1.10", "Element", "numeric", dsTable.Tables[0].Rows[i]["Transaction Quantity"].ToString());
							for (int j = 11; j < 14; j++)
							{
								sFT1ReturnString += CreateNode("FT1." + j, "Element");
							}
							sFT1ReturnString += CreateNode("FT1.14", "Element", "string", dsTable.Tables[0].Rows[i]["InsurancePlanName"].ToString());
							sFT1ReturnString += CreateNode("FT1.15", "Element");
							sFT1ReturnString += CreateNode("FT1.16", "Element");
							sFT1ReturnString += CreateNode("FT1.17", "Element");
							sFT1ReturnString += CreateNode("FT1.18", "Element", "string", ls_externalID);
							string[] strdiagcode=null;
							// Split on ',' turns the Diagnosis column into one sub-component per
							// entry, numbered from 1, so "A,B,C" gives FT1.19.1 to FT1.19.3. An
							// empty column still yields one empty FT1.19.1, because splitting an
							// empty string returns one empty entry. Spaces after commas are kept.
							strdiagcode = dsTable.Tables[0].Rows[i]["Diagnosis"].ToString().Split(',');
							sFT1ReturnString += OpenParentNode("FT1.19", "Repeater Element");
							for (int j = 1; j < strdiagcode.Length + 1; j++)
							{
								sFT1ReturnString += CreateNode("FT1.19." + j.ToString(), "Sub Component", "string",
															   strdiagcode[j - 1]);
							}
							sFT1ReturnString += CloseParentNode("FT1.19");
							sFT1ReturnString += CreateNode("FT1.20", "Element", "string", dsTable.Tables[0].Rows[i]["PerformedBy External ID"].ToString());
							sFT1ReturnString += CreateNode("FT1.21", "Element");
							// FT1.22 to FT1.24 are empty placeholders that keep the procedure ID
							// at FT1.25.
							for (int j = 22; j < 25; j++)
							{
								sFT1ReturnString += CreateNode("FT1." + j, "Element");
							}
							sFT1ReturnString += CreateNode("FT1.25", "Element", "string", dsTable.Tables[0].Rows[i]["Procedure External ID"].ToString());
							string[] strprocmodifier = null;
							// Modifiers follow the same rule as the diagnosis list, producing
							// FT1.26.1 upward from the comma-separated column.
							strprocmodifier = dsTable.Tables[0].Rows[i]["Modifiers"].ToString().Split(',');
							sFT1ReturnString += OpenParentNode("FT1.26", "Repeater Element");
							for (int j = 1; j < strprocmodifier.Length + 1; j++)
							{
								sFT1ReturnString += CreateNode("FT1.26." + j.ToString(), "Sub Component", "string",
															   strprocmodifier[j - 1]);
							}
							sFT1ReturnString += CloseParentNode("FT1.26");

							sFT1ReturnString += CloseParentNode("FT1");
                        }
                        else
                        {
                            throw GenerateException(
                                "Required field -" + OptionalFields[MissingField] + " is missing in FT1 Segment",
                                "SegmentGenerator.GenerateFT1()");
                        }
                    }

                    return sFT1ReturnString;
                }
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "SegmentGenerator.GenerateFT1()");
            }
            finally
            {
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }
        /// <summary>
        /// Generates the ROL Segment dynamically by fetching Duplicated
        /// data from the Database,validation if any requiredField 
        /// is empty it will generate an exception,finally 
        /// returns the string which contains the generated value.
        /// </summary>
        /// <param name="VisitUid">Unique Id of the Visit you want to Generate</param>
        /// <returns>xmlstring</returns>
        private string GenerateROL(string VisitUid)
        {
            // Builds a single ROL segment that names the visit's patient in ROL.4. It uses the
            // factories rather than a DataSet, so dsTable is not assigned here.
            try
            {
                string strROLReturnString = "";
                // The patient is reached through the visit's PatientUid, so ROL names the visit's
                // patient even if a different person Guid was passed to GenerateXMLSegments.
                Visit visit = visitFact.FindUnique("VisitUid={0}", new Guid(VisitUid));
                Patient objPatient = patientFactory.FindObject(visit.PatientUid);
                Person objPerson = objPatient.Person;
                strROLReturnString += OpenParentNode("ROL", "Segment");
                for (int i = 1; i < 4; i++)
                {
                    strROLReturnString += CreateNode("ROL." + i, "Element");
                }
                strROLReturnString += OpenParentNode("ROL.4", "Composite Element");
                strROLReturnString += CreateNode("ROL.4.1", "Sub Component", "string", objPatient.ExternalID.Replace("PT", ""));
                strROLReturnString += CreateNode("ROL.4.2", "Sub Component", "string", objPerson.LastName);
                strROLReturnString += CreateNode("ROL.4.3", "Sub Component", "string", objPerson.FirstName);
                strROLReturnString += CreateNode("ROL.4.4", "Sub Component", "string", objPerson.MiddleName);
                strROLReturnString += CreateNode("ROL.4.5", "Sub Component", "string", objPerson.Suffix);
                strROLReturnString += CreateNode("ROL.4.6", "Sub Component", "string", objPerson.Prefix);
                strROLReturnString += CreateNode("ROL.4.7", "Sub Component");
                strROLReturnString += CreateNode("ROL.4.8", "Sub Component");
                strROLReturnString += CloseParentNode("ROL.4");
                strROLReturnString += CloseParentNode("ROL");
                return strROLReturnString;
            }
            catch (Exception ex)
            {
                throw GenerateException(ex.Message, "SegmentGenerator.GenerateROL()");
            }
            finally
            {
                // dsTable is normally null at this point because every DataSet generator nulls it
                // in its finally, so the null test keeps this cleanup from throwing.
                if (dsTable != null)
                    dsTable.Clear();
            }
        }
        /// <summary>
        /// Generates the DB1 Segment from the disability details
        /// fetched from the Database for the visit and
        /// returns the string which contains the generated value.
        /// </summary>
        /// <param name="VisitUid">Unique Id of the Visit you want to Generate</param>
        /// <returns>xmlstring</returns>
        private string GenerateDB1(string VisitUid)
        {
            // Emits one DB1 segment for each row of HL7FetchDisabilityInfo, with no validation
            // step. Only the disabled-person identifier and the four disability dates carry
            // values, and zero rows give an empty string.
            string strDB1ReturnString = "";
            try
            {
                object[] searchParam = { "@VisitUid", VisitUid };
                using (dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchDisabilityInfo", searchParam))
                {
                    for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                    {
                        strDB1ReturnString += OpenParentNode("DB1", "Segment");//DB1 Segment
                        strDB1ReturnString += CreateNode("DB1.1", "Element");
                        strDB1ReturnString += CreateNode("DB1.2", "Element");
                        strDB1ReturnString += OpenParentNode("DB1.3", "Composite Element");
                        strDB1ReturnString += CreateNode("DB1.3.1", "Sub Component");
                        strDB1ReturnString += CreateNode("DB1.3.2", "Sub Component");
                        strDB1ReturnString += CreateNode("DB1.3.3", "Sub Component");
                        strDB1ReturnString += CreateNode("DB1.3.4", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Disabled person identifier"].ToString());
                        strDB1ReturnString += CloseParentNode("DB1.3");
                        strDB1ReturnString += CreateNode("DB1.4", "Element");
                        // Each of the four dates goes through SplitJoinDate on its own, so a blank
                        // or minimum date empties only its own element; sDate is reused for all
                        // four.
                        string sDate = SplitJoinDate(dsTable.Tables[0].Rows[i]["Disability start date"].ToString());
                        strDB1ReturnString += CreateNode("DB1.5", "Element", "datetime", sDate);
                        sDate = SplitJoinDate(dsTable.Tables[0].Rows[i]["Disability End date"].ToString());
                        strDB1ReturnString += CreateNode("DB1.6", "Element", "datetime", sDate);
                        sDate = SplitJoinDate(dsTable.Tables[0].Rows[i]["Disability return to work date"].ToString());
                        strDB1ReturnString += CreateNode("DB1.7", "Element", "datetime", sDate);
                        sDate = SplitJoinDate(dsTable.Tables[0].Rows[i]["Disability unable to work date"].ToString());
                        strDB1ReturnString += CreateNode("DB1.8", "Element", "datetime", sDate);
                        strDB1ReturnString += CloseParentNode("DB1");
                    }
                    return strDB1ReturnString;
                }
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "SegmentGenerator.GenerateDB1()");
            }
            finally
            {
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }
        /// <summary>
        /// Left-pads a one- or two-character string with zeros to three characters: "7" gives "007"
        /// and "42" gives "042". Empty strings and strings of three or more characters come back
        /// unchanged.
        /// </summary>
        private string CheckDate(string date)
        {
            string strDate = date;
            if (date != "" && date.Length < 3)
            {
                if (date.Length == 2)
                {
                    strDate = "0" + date;
                }
                else if (date.Length == 1)
                {
                    strDate = "00" + date;
                }
            }
            return strDate;
        }
        //Check for Required Fields
        /// <summary>
        /// Iterates all values in the array of passed string parameter
        /// and find out the collection having less than one length value
        /// </summary>
        /// <param name="Fields"></param>
        /// <returns>true/false</returns>
        private bool RequiredFieldValidation(ref string[] Fields, int iRowIndex)
        {
            // Checks the named columns of row iRowIndex in dsTable in array order and stops at the
            // first one whose trimmed text is empty, storing its index in MissingField. DBNull
            // prints as "", so a null column counts as missing, and a name that is not a column
            // throws from the row indexer. An empty array returns true.
            if (Fields.Length > 0)
            {
                for (int i = 0; i < Fields.Length; i++)
                {
                    string value = dsTable.Tables[0].Rows[iRowIndex][Fields[i]].ToString().Trim();
                    if (value == null || value == "")
                    {
                        MissingField = i;
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Iterates all values in the array of passed string parameter
        /// and collects the names of the fields having an empty value
        /// </summary>
        /// <param name="Fields"></param>
        /// <returns>true/false</returns>
        private bool RequiredFieldValidation(ref string[] Fields, int iRowIndex, DataSet dsTable, ref string missingFields)
        {
            // Unlike the two-argument overload, this one reads the DataSet passed in, which hides
            // the dsTable field, and checks every field without stopping early. Each empty column
            // name is appended with a trailing comma to missingFields, and MissingField ends as
            // the last such index. For fields A, B and C with A and C empty, missingFields gains
            // "A,C," and MissingField becomes 2. It returns true in every case, so callers learn
            // of gaps only through missingFields.
            if (Fields.Length > 0)
            {
                for (int i = 0; i < Fields.Length; i++)
                {
                    string value = dsTable.Tables[0].Rows[iRowIndex][Fields[i].Trim()].ToString();
                    if (value == null || value == "")
                    {
                        missingFields = missingFields + Fields[i] + ",";
                        MissingField = i;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Iterates all values in the array of passed string parameter
        /// and find out the collection having less than one length value
        /// </summary>
        /// <param name="Fields"></param>
        /// <returns>true/false</returns>
        private bool RequiredFieldValidation(ref string[] Fields)
        {
            // Checks the array entries themselves, not any data row: the first entry that is blank
            // after Trim sets MissingField to its index and returns false, and an empty array
            // returns true.
            if (Fields.Length > 0)
            {
                for (int i = 0; i < Fields.Length; i++)
                {
                    string value = Fields[i].Trim();
                    if (value == null || value == "")
                    {
                        MissingField = i;
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Generates the Open Node for the segment with attribute type
        /// </summary>
        /// <param name="NodeName"></param>
        /// <param name="NodeType"></param>
        /// <returns>Open Node</returns>
        private string OpenParentNode(string NodeName, string NodeType)
        {
            // Names and types are inserted without escaping, so NodeName must already be a valid
            // XML element name; names such as "PID.3" qualify because dots are allowed after the
            // first character.
            return ("<" + NodeName + " Type=\"" + NodeType + "\">");
        }
        /// <summary>
        /// Generates the close node for the Segment Element
        /// </summary>
        /// <param name="NodeName"></param>
        /// <returns>close node</returns>
        private string CloseParentNode(string NodeName)
        {
            // Must receive the same name as its matching OpenParentNode, and closes must come in
            // reverse order of opening.
            return ("</" + NodeName + ">");
        }
        /// <summary>
        /// Generates the Two node  for the Segment Elemt
        /// </summary>
        /// <param name="NodeName">Name of the Node</param>
        /// <param name="NodeType">Node type</param>
        /// <param name="Value">Value of data inside the node</param>
        /// <returns></returns>
        private string CreateNode(string NodeName, string NodeType, string ValueType, string Value)
        {
            // String values are wrapped in CDATA, so characters such as '<' or '&' in names and
            // addresses pass through unescaped. Every other ValueType, such as numeric or
            // datetime, is inserted as raw text. For example, ("PID.1", "Element", "numeric", "1")
            // gives <PID.1 Type="Element">1</PID.1>.
            string sReturnString = "<" + NodeName + " Type=\"" + NodeType + "\">";
            switch (ValueType.ToLower())
            {
                case "string":
                    sReturnString += "<![CDATA[" + Value + "]]>";
                    break;
                default:
                    sReturnString += Value;
                    break;
            }

            sReturnString += "</" + NodeName + ">";
            return sReturnString;
        }

        /// <summary>
        /// Writes an empty self-closing element that keeps a field position when no value is sent:
        /// ("PID.9", "Element") gives &lt;PID.9 Type="Element"/&gt;.
        /// </summary>
        private string CreateNode(string NodeName, string NodeType)
        {
            return ("<" + NodeName + " Type=\"" + NodeType + "\"/>");
        }
        /// <summary>
        /// Turns date text into a 14-digit yyyyMMddHHmmss value after GetDayLightTime adds the
        /// local UTC offset; text that is empty or contains "1/1/0001" gives "". Parse follows the
        /// current culture. With an offset of minus five hours, 14:07:09 becomes 09:07:09 on the
        /// same day, so the digits end in "090709"; a time near midnight can move the day.
        /// </summary>
        private string SplitJoinDate(string sDate)
        {
            if (sDate != "" && sDate != null && sDate.IndexOf("1/1/0001") == -1)
            {
                System.DateTime dt = GetDayLightTime(System.DateTime.Parse(sDate));

                string sAdtDate = dt.Year.ToString().PadLeft(4, '0') +
                                  dt.Month.ToString().PadLeft(2, '0') +
                                  dt.Day.ToString().PadLeft(2, '0') +
                                  dt.Hour.ToString().PadLeft(2, '0') +
                                  dt.Minute.ToString().PadLeft(2, '0') +
                                  dt.Second.ToString().PadLeft(2, '0');
                return sAdtDate;
            }
            else
                return "";
        }
        /// <summary>
        /// To Split the date value
        /// </summary>
        /// <param name="sDate">Parameter of the input date</param>
        private string SplitJoinDateorm(string sDate)
        {
            // Gives only the eight-digit yyyyMMdd part of the offset-shifted date. Month and day
            // are padded to two digits by hand, but the year is not padded, so years below 1000
            // print with fewer digits.
            string mdate;
            if (sDate != "" && sDate != null)
            {
                System.DateTime dt = GetDayLightTime(System.DateTime.Parse(sDate));
                string year = dt.Year.ToString();
                string month = dt.Month.ToString();
                if (month.Length == 1)
                {
                    month = "0" + month;
                }
                string day = dt.Day.ToString();
                if (day.Length == 1)
                {
                    day = "0" + day;
                }
                mdate = year + month + day;
                return mdate;
            }
            else
                return "";
        }
        /// <summary>
        /// To Convert dates to Local Time
        /// </summary>
        /// <param name="RawDate">Date to Convert</param>
        /// <returns>Converted Date</returns>
        private System.DateTime GetDayLightTime(System.DateTime RawDate)
        {
            System.DateTime dt;

            // dLight spans the current year's range and rawDateDLight spans RawDate's year, each
            // with a one-hour delta. Both are passed to TimeZone.IsDaylightSavingTime, which tests
            // a time against explicit start and end values rather than the machine's rules.
            System.DateTime[] dtDate = GetDayLightDateRange(System.DateTime.Now.Year);
            System.Globalization.DaylightTime dLight = new System.Globalization.DaylightTime(dtDate[0], dtDate[1],
                                                                                             new System.TimeSpan(
                                                                                                 1, 0, 0));

            dtDate = GetDayLightDateRange(RawDate.Year);
            System.Globalization.DaylightTime rawDateDLight = new System.Globalization.DaylightTime(dtDate[0],
                                                                                                    dtDate[1],
                                                                                                    new System.
                                                                                                        TimeSpan(
                                                                                                        1, 0, 0));

            // Only the local UTC offset for RawDate is added. It already includes daylight saving
            // time for that date, so the result does not depend on when the message is built.
            if (System.TimeZone.IsDaylightSavingTime(System.DateTime.Now, dLight))
            {
                if (System.TimeZone.IsDaylightSavingTime(RawDate, rawDateDLight))
                    dt = RawDate.Add(System.TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                else
                    dt = RawDate.Add(System.TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
            }
            else
            {
                if (System.TimeZone.IsDaylightSavingTime(RawDate, rawDateDLight))
                    dt = RawDate.Add(System.TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                else
                    dt = RawDate.Add(System.TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
            }
            return dt;
        }

        /// <summary>
        /// To Get Days
        /// </summary>
        /// <param name="iYear">Parameter is Year</param>
        /// <returns>Returns the Days</returns>
        public System.DateTime[] GetDayLightDateRange(int iYear)
        {
            // Returns the first Sunday on or after April 1 and the last Sunday on or before
            // October 31 of iYear, each at midnight. If April 1 is a Thursday, dtBegin steps three
            // days forward to Sunday; if October 31 is itself a Sunday, dtEnd stays on it.
            System.DateTime dtBegin = new System.DateTime(iYear, 4, 1);

            while (dtBegin.DayOfWeek != System.DayOfWeek.Sunday)
            {
                dtBegin = dtBegin.Add(new System.TimeSpan(1, 0, 0, 0));
            }
            System.DateTime dtEnd = new System.DateTime(iYear, 10, 31);

            while (dtEnd.DayOfWeek != System.DayOfWeek.Sunday)
            {
                dtEnd = dtEnd.Subtract(new System.TimeSpan(1, 0, 0, 0));
            }
            return new System.DateTime[] { dtBegin, dtEnd };
        }
        /// <summary>
        /// Generates an then throws the exception with the information containing
        /// the overloaded message and source
        /// </summary>
        /// <param name="sMessage"/>
        /// <param name="sSource"/>
        /// <returns/>
        private Exception GenerateException(string sMessage, string sSource)
        {
            // Only builds the exception; every caller throws it itself. Source is set to the given
            // text so the catch blocks can report which generator failed, since no inner exception
            // is kept.
            Exception ex = new Exception(sMessage);
            ex.Source = sSource;
            return ex;
        }
    }
}
