/*
 * Builds HL7 v2 segments (PID, PV1, PR1, DG1, FT1, ROL, DB1) for one patient or visit as nested
 * node text, appending the output of the inherited OpenParentNode, CreateNode and CloseParentNode
 * helpers into one string per call. Data comes either from the PatientFactory and VisitFactory
 * made in the constructor, or from stored procedures run through the object context's data store
 * into the inherited dsTable field, which each such method clears, disposes and sets to null
 * before it finishes. GeneratePV1 stores the facility ID in a field that GenerateFT1 reads later,
 * so on one instance PV1 must be generated before FT1 for FT1's facility sub-components to be
 * filled. PID, PV1, PR1, DG1 and FT1 validate required fields first, and every method with a try
 * block rethrows any failure through GenerateException, tagged with its own name.
 */
using System;
using cyviRix.Prm.BusinessObject;
using Neo.Framework;


namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Overrides the segment methods of DFTSegmentGeneratorBase shown here; each returns only the
    /// text of its own segment(s), and joining them into a message is left to the caller.
    /// </summary>
    public class SegmentGenerator : DFTSegmentGeneratorBase
    {        
        public string missingFields ;
        public string missingPV1 ;
        public string missingDG1 ;
        public string missingOBR ;
        public string missingORC ;
        /// <summary>
        /// Shared by GeneratePID and GenerateROL to load a Patient by its Guid.
        /// </summary>
        PatientFactory patientFactory;
        /// <summary>
        /// Read only by GenerateROL; GeneratePV1 and GeneratePR1 declare a local of the same name,
        /// which hides this field inside those methods, and GenerateFT1 builds its own factory
        /// inline.
        /// </summary>
        VisitFactory visitFact = null;
        /// <summary>
        /// Set by GeneratePV1 from the "Visit ID" column and written to both PV1.19 and PV1.50.
        /// </summary>
        string VisitID;
        string FacilityID;
        /// <summary>
        /// objectContext is assigned before the factories are built because both take it, and the
        /// same context later serves the stored-procedure calls.
        /// </summary>
        public SegmentGenerator(Neo.Core.ObjectContext objContext)
        {
            this.objectContext = objContext;
            patientFactory = new PatientFactory(objectContext);
            visitFact = new VisitFactory(objectContext);
        }
        
        /// <summary>
        /// Returns an empty string, so this generator adds no MSH content of its own.
        /// </summary>
        protected override string GenerateMSH(string VisitUid)
        {
            return "";
        }

        /// <summary>
        /// Loads the Patient by Guid and its Person, validates required fields, then emits PID.1 to
        /// PID.30 in order, with empty nodes for fields that carry no data so every field number is
        /// present.
        /// </summary>
        protected override string GeneratePID(string PersonUid)
        {
            try
            {
                string strSegment = "";
                // new Guid throws a FormatException on a malformed uid string; the catch below
                // turns it into a GenerateException with a "1-" prefix.
                Patient patObj = patientFactory.FindObject(new Guid(PersonUid));
                Person perObj = patObj.Person;
                if (perObj != null)
                {
                    // Starts empty and is passed by ref, so RequiredFieldValidation can fill it;
                    // on failure the entry at MissingField names the field in the error.
                    string[] missingRequiredFields = new string[0] ;

                    if (RequiredFieldValidation(ref missingRequiredFields))
                    {
                        //--START SEGMENT PID
                        strSegment += OpenParentNode("PID", "Segment");
                        strSegment += CreateNode("PID.1", "Element", "numeric", "1");
                        // Replace removes every "PT" in the external ID, e.g. "PT1001" becomes
                        // "1001"; the same stripped value goes into PID.2, PID.3.1, PID.4.1 and
                        // PID.18.1.
                        strSegment += CreateNode("PID.2", "Element", "string", patObj.ExternalID.Replace("PT", ""));
                        //Patient ID
                        strSegment += OpenParentNode("PID.3", "Composite Element");
                        strSegment += CreateNode("PID.3.1", "Sub Component", "string", patObj.ExternalID.Replace("PT", ""));
                        strSegment += CloseParentNode("PID.3");

                        //Patient Account Number
                        strSegment += OpenParentNode("PID.4", "Composite Element");
                        strSegment += CreateNode("PID.4.1", "Sub Component", "string", patObj.ExternalID.Replace("PT", ""));
                        strSegment += CloseParentNode("PID.4");

                        strSegment += OpenParentNode("PID.5", "Composite Element");
                        strSegment += CreateNode("PID.5.1", "Sub Component", "string", perObj.LastName);
                        strSegment += CreateNode("PID.5.2", "Sub Component", "string", perObj.FirstName);
                        strSegment += CreateNode("PID.5.3", "Sub Component", "string", perObj.MiddleName);
                        strSegment += CreateNode("PID.5.4", "Sub Component", "string", perObj.Suffix);
                        strSegment += CreateNode("PID.5.5", "Sub Component", "string", perObj.Prefix);
                        strSegment += CloseParentNode("PID.5");

                        strSegment += OpenParentNode("PID.6", "Composite Element");
                        strSegment += CreateNode("PID.6.1", "Sub Component", "string", perObj.AkaLastName);
                        strSegment += CreateNode("PID.6.2", "Sub Component", "string", perObj.AkaFirstName);
                        strSegment += CloseParentNode("PID.6");

                        // Dates are passed as the text of ToString(); PID.7 and PID.29 are the
                        // only nodes here called with the extra true argument.
                        strSegment += CreateNode("PID.7", "Element", "datetime", perObj.Birthdate.ToString(), true);
                        // A null Gender yields an empty string instead of a null dereference;
                        // Phone1, Language, MaritalStatus and PrimaryEthnicity below use the same
                        // guard.
                        strSegment += CreateNode("PID.8", "Element", "string", perObj.Gender != null ? perObj.Gender.ANSICode : "");
                        // Calls with only a name and type emit a valueless node, keeping PID.9 and
                        // PID.10 in place so the following field numbers stay in sequence.
                        strSegment += CreateNode("PID.9", "Element");
                        strSegment += CreateNode("PID.10", "Element");
                        strSegment += OpenParentNode("PID.11", "Composite Element");

                        // With no Address1 the six address sub-components are still emitted with
                        // empty values, so PID.11 has the same shape either way.
                        if (perObj.Address1 != null)
                        {
                            strSegment += CreateNode("PID.11.1", "Sub Component", "string", perObj.Address1.Address1);
                            strSegment += CreateNode("PID.11.2", "Sub Component", "string", perObj.Address1.Address2);
                            strSegment += CreateNode("PID.11.3", "Sub Component", "string", perObj.Address1.City);
                            strSegment += CreateNode("PID.11.4", "Sub Component", "string", perObj.Address1.State);
                            strSegment += CreateNode("PID.11.5", "Sub Component", "string", perObj.Address1.Zip);
                            strSegment += CreateNode("PID.11.6", "Sub Component", "string", perObj.Address1.Country);
                        }
                        else
                        {
                            strSegment += CreateNode("PID.11.1", "Sub Component", "string", "");
                            strSegment += CreateNode("PID.11.2", "Sub Component", "string", "");
                            strSegment += CreateNode("PID.11.3", "Sub Component", "string", "");
                            strSegment += CreateNode("PID.11.4", "Sub Component", "string", "");
                            strSegment += CreateNode("PID.11.5", "Sub Component", "string", "");
                            strSegment += CreateNode("PID.11.6", "Sub Component", "string", "");
                        }
                        strSegment += CloseParentNode("PID.11");

                        strSegment += CreateNode("PID.12", "Element");
                        strSegment += OpenParentNode("PID.13", "Composite Element");
                        strSegment += CreateNode("PID.13.1", "Sub Component", "string", perObj.Phone1 != null ? perObj.Phone1.PhoneNumber : "");
                        strSegment += CloseParentNode("PID.13");
                        strSegment += CreateNode("PID.14", "Element");
                        strSegment += OpenParentNode("PID.15", "Composite Element");
                        // PID.15.1 and PID.15.2 both receive the Language ExternalID.
                        strSegment += CreateNode("PID.15.1", "Sub Component", "string", perObj.Language != null ? perObj.Language.ExternalID : "");
                        strSegment += CreateNode("PID.15.2", "Sub Component", "string", perObj.Language != null ? perObj.Language.ExternalID : "");
                        strSegment += CloseParentNode("PID.15");

                        strSegment += CreateNode("PID.16", "Element", "string", perObj.MaritalStatus != null ? perObj.MaritalStatus.ExternalID : "");
                        strSegment += CreateNode("PID.17", "Element");  //religion

                        strSegment += OpenParentNode("PID.18", "Composite Element");
                        strSegment += CreateNode("PID.18.1", "Sub Component", "string", patObj.ExternalID.Replace("PT", ""));
                        strSegment += CloseParentNode("PID.18");

                        strSegment += CreateNode("PID.19", "Element", "string", perObj.SocialSecurityNumber);
                        strSegment += OpenParentNode("PID.20", "Composite Element");
                        strSegment += CreateNode("PID.20.1", "Sub Component", "string", perObj.DriverLicenseNumber);
                        strSegment += CloseParentNode("PID.20");
                        strSegment += CreateNode("PID.21", "Element");
                        strSegment += CreateNode("PID.22", "Element", "string", perObj.PrimaryEthnicity != null ? perObj.PrimaryEthnicity.ANSICode : "");
                        strSegment += CreateNode("PID.23", "Element");
                        strSegment += CreateNode("PID.24", "Element");
                        strSegment += CreateNode("PID.25", "Element");
                        strSegment += CreateNode("PID.26", "Element");
                        strSegment += CreateNode("PID.27", "Element");
                        strSegment += CreateNode("PID.28", "Element");
                        strSegment += CreateNode("PID.29", "Element", "datetime", perObj.Deathdate.ToString(), true);
                        strSegment += CreateNode("PID.30", "Element");
                        //--END SEGMENT PID
                        strSegment += CloseParentNode("PID");
                    }
                    else
                    {
                        //Throw a exception
                        throw GenerateException("Required field -" + missingRequiredFields[MissingField] + " is missing in PID Segment", "SegmentGenerator.GeneratePID()");
                    }
                }
                else
                {
                    // A patient with no Person ends here; this exception is also caught below and
                    // rewrapped with the "1-" prefix.
                    throw GenerateException("No data found", "SegmentGenerator.GeneratePID()");
                }

                return strSegment;
            }
            catch (Exception ex)
            {
                // Catches the exceptions thrown inside this try as well, so a missing field
                // reaches the caller as "1-" followed by the inner message.
                throw GenerateException("1-" + ex.Message, "SegmentGenerator.GeneratePID()");

            }
        }

        /// <summary>
        /// Builds one PV1 from the first row of the "HL7FetchVisit" result plus the Visit object's
        /// date, and records VisitID and FacilityID in fields for later use.
        /// </summary>
        protected override string GeneratePV1(string VisitUid)
        {
            string strSegment = "";
            try
            {
                // The result set is held in the inherited dsTable field and released at the end of
                // this method on both the success and failure paths.
                dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchVisit",new object[]{"@VisitUid",VisitUid});
                VisitFactory visitFact = new VisitFactory(this.objectContext);
                Visit visitObj = visitFact.FindObject(new Guid(VisitUid));
                string[] missingRequiredFields = new string[0];

                // No result table or no Visit is treated as "No data found"; the dataset is
                // checked again for zero rows below.
                if (dsTable.Tables.Count == 0 || visitObj == null)
                {
                    throw GenerateException("No data found", "GeneratePV1");
                }

                // Only row 0 is read; any further rows the procedure returns are ignored.
                if (dsTable.Tables[0].Rows.Count > 0)
                {
                    // The row index 0 is passed to RequiredFieldValidation, matching the only row
                    // used below.
                    if (RequiredFieldValidation(ref missingRequiredFields, 0))
                    {
                        strSegment += OpenParentNode("PV1", "Segment");
                        strSegment += CreateNode("PV1.1", "Element", "numeric", "1");
                        // DataRow values go through ToString(), so a DBNull column becomes an
                        // empty string rather than raising an error.
                        strSegment += CreateNode("PV1.2", "Element", "string", dsTable.Tables[0].Rows[0]["Patient Class"].ToString());
                        strSegment += OpenParentNode("PV1.3", "Composite Element");
                        strSegment += CreateNode("PV1.3.1", "Sub Component");
                        strSegment += CreateNode("PV1.3.2", "Sub Component");
                        strSegment += CreateNode("PV1.3.3", "Sub Component");
                        strSegment += OpenParentNode("PV1.3.4", "Composite Element");
                        // Stored in the field as well as written here, because GenerateFT1 later
                        // reuses it for FT1.16.
                        FacilityID = dsTable.Tables[0].Rows[0]["Facility ID"].ToString();
                        strSegment += CreateNode("PV1.3.4.1", "Sub Component", "string", FacilityID);
                        strSegment += CloseParentNode("PV1.3.4");
                        strSegment += CloseParentNode("PV1.3");
                        strSegment += CreateNode("PV1.4", "Element");
                        strSegment += CreateNode("PV1.5", "Element");
                        strSegment += CreateNode("PV1.6", "Element");
                        strSegment += OpenParentNode("PV1.7", "Composite Element");
                        // "PR" is stripped from provider IDs, e.g. "PR42" becomes "42"; the
                        // referring provider in PV1.8.1 gets the same treatment.
                        strSegment += CreateNode("PV1.7.1", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer ID"].ToString().Replace("PR", ""));
                        strSegment += CreateNode("PV1.7.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer LastName"].ToString());
                        strSegment += CreateNode("PV1.7.3", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer FirstName"].ToString());
                        strSegment += CreateNode("PV1.7.4", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer Middle"].ToString());
                        strSegment += CreateNode("PV1.7.5", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer Suffix"].ToString());
                        strSegment += CreateNode("PV1.7.6", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer Prefix"].ToString());
                        strSegment += CreateNode("PV1.7.7", "Sub Component");
                        strSegment += CreateNode("PV1.7.8", "Sub Component");
                        strSegment += OpenParentNode("PV1.7.9", "Composite Element");
                        // PV1.7.9 is always opened and closed, but gets its three children only
                        // when the UPIN is non-blank after trimming; otherwise it stays an empty
                        // composite.
                        if (dsTable.Tables[0].Rows[0]["Renderer UPIN"].ToString().Trim() != "")
                        {
                            strSegment += CreateNode("PV1.7.9.1", "Element");
                            strSegment += CreateNode("PV1.7.9.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer UPIN"].ToString());
                            strSegment += CreateNode("PV1.7.9.3", "Element", "string", "UPIN");
                        }
                        strSegment += CloseParentNode("PV1.7.9");
                        strSegment += CloseParentNode("PV1.7");

                        strSegment += OpenParentNode("PV1.8", "Composite Element");
                        strSegment += CreateNode("PV1.8.1", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring ID"].ToString().Replace("PR", ""));
                        strSegment += CreateNode("PV1.8.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring LastName"].ToString());
                        strSegment += CreateNode("PV1.8.3", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring FirstName"].ToString());
                        strSegment += CreateNode("PV1.8.4", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring Middle"].ToString());
                        strSegment += CreateNode("PV1.8.5", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring Suffix"].ToString());
                        strSegment += CreateNode("PV1.8.6", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring Prefix"].ToString());
                        strSegment += CreateNode("PV1.8.7", "Sub Component");
                        strSegment += CreateNode("PV1.8.8", "Sub Component");
                        strSegment += OpenParentNode("PV1.8.9", "Composite Element");
                        // Same rule as the rendering provider: an empty or all-space referring
                        // UPIN leaves PV1.8.9 without children.
                        if (dsTable.Tables[0].Rows[0]["Referring UPIN"].ToString().Trim() != "")
                        {
                            strSegment += CreateNode("PV1.8.9.1", "Element");
                            strSegment += CreateNode("PV1.8.9.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring UPIN"].ToString());
                            strSegment += CreateNode("PV1.8.9.3", "Element", "string", "UPIN");
                        }
                        strSegment += CloseParentNode("PV1.8.9");
                        strSegment += CloseParentNode("PV1.8");
                        // Emits ten empty elements, PV1.9 through PV1.18 inclusive.
                        for (int i = 9; i <= 18; i++)
                        {
                            strSegment += CreateNode("PV1." + i.ToString(), "Element");
                        }

                        // Read into the field before use because PV1.50 below repeats the same
                        // value.
                        VisitID = dsTable.Tables[0].Rows[0]["Visit ID"].ToString();
                        strSegment += CreateNode("PV1.19", "Element", "string", VisitID);

                        // Emits 24 empty elements, PV1.20 through PV1.43.
                        for (int i = 20; i < 44; i++)
                        {
                            strSegment += CreateNode("PV1." + i.ToString(), "Element");
                        }

                        // The visit date comes from the Visit object, not from the dataset row.
                        strSegment += CreateNode("PV1.44", "Element", "datetime", visitObj.VisitDate.ToString());

                        // Emits five empty elements, PV1.45 through PV1.49.
                        for (int i = 45; i < 50; i++)
                        {
                            strSegment += CreateNode("PV1." + i.ToString(), "Element");
                        }

                        strSegment += CreateNode("PV1.50", "Element", "string", VisitID);
                        strSegment += CloseParentNode("PV1");
                    }
                    else
                    {
                        throw GenerateException("Required field -" + missingRequiredFields[MissingField] + " is missing in PV1 Segment", "SegmentGenerator.GeneratePV1()");
                    }
                }
                else
                {
                    throw GenerateException("No data found", "SegmentGenerator.GeneratePV1()");
                }

                // Releases the dataset on the success path before returning; the catch below does
                // the same on failure.
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;

                return strSegment;
            }
            catch (Exception ex)
            {
                // Cleanup here precedes the rethrow, which prefixes the message with "2-" whether
                // the error was a thrown validation message or a data failure.
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;

                throw GenerateException("2-" + ex.Message, "SegmentGenerator.GeneratePV1()");
            }

        }

        /// <summary>
        /// Emits one PR1 segment per procedure row for the visit, all stamped with the visit's
        /// date.
        /// </summary>
        protected override string GeneratePR1(string VisitUid)
        {
            string strSegment = "";
            try
            {
                VisitFactory visitFact = new VisitFactory(this.objectContext);
                Visit visitObj = visitFact.FindObject(new Guid(VisitUid));
                // The Visit is looked up before the procedure rows are fetched because PR1.5 needs
                // its date for every row.
                dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchSBProcs", new object[] { "@VisitUid", VisitUid });
                string[] missingRequiredFields = new string[0];

                // With zero procedure rows the loop does not run and an empty string is returned
                // without error.
                for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                {
                    if (RequiredFieldValidation(ref missingRequiredFields, i))
                    {

                        strSegment += OpenParentNode("PR1", "Segment");

                        // Set IDs are 1-based, e.g. the third row (i = 2) gets PR1.1 = "3".
                        strSegment += CreateNode("PR1.1", "Element", "numeric", (i + 1).ToString());
                        strSegment += CreateNode("PR1.2", "Element");
                        strSegment += OpenParentNode("PR1.3", "Composite Element");
                        strSegment += CreateNode("PR1.3.1", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Procedure ID"].ToString());
                        strSegment += CreateNode("PR1.3.2", "Sub Component");
                        strSegment += CreateNode("PR1.3.3", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Procedure code"].ToString());
                        strSegment += CloseParentNode("PR1.3");

                        strSegment += CreateNode("PR1.4", "Element", "string", dsTable.Tables[0].Rows[i]["Procedure Description"].ToString());
                        strSegment += CreateNode("PR1.5", "Element", "datetime", visitObj.VisitDate.ToString());

                        // Emits nine empty elements, PR1.6 through PR1.14.
                        for (int j = 6; j < 15; j++)
                        {
                            strSegment += CreateNode("PR1." + j.ToString(), "Element");
                        }

                        strSegment += OpenParentNode("PR1.15", "Composite Element");
                        // Each procedure row also carries its diagnosis ID and code in PR1.15.
                        strSegment += CreateNode("PR1.15.1", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Diags ID"].ToString());
                        strSegment += CreateNode("PR1.15.2", "Sub Component");
                        strSegment += CreateNode("PR1.15.3", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Diags Code"].ToString());
                        strSegment += CloseParentNode("PR1.15");

                        strSegment += CloseParentNode("PR1");
                    }
                    else
                    {
                        // Thrown inside the try, so the catch below wraps it once more under the
                        // "Segmentgenerator.GeneratePR1" location.
                        throw GenerateException("Required field -" + missingRequiredFields[MissingField] + " is missing in PR1 Segment", "Segmentgenerator.GeneratePR1()");
                    }

                }

                return strSegment;
            }
            catch (Exception ex)
            {
                throw GenerateException(ex.Message, "Segmentgenerator.GeneratePR1");
            }
            finally
            {
                // The finally runs after both the return and the rethrow, so the dataset field is
                // null once this method exits.
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;

            }
        }

        /// <summary>
        /// Emits one DG1 segment per diagnosis row returned by "HL7FetchSBDiags", numbered from 1.
        /// </summary>
        protected override string GenerateDG1(string VisitUid)
        {
            string strSegment = "";
            try
            {
                dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchSBDiags", new object[]{"@VisitUid",VisitUid});
                string[] missingRequiredFields = new string[0];

                // Zero rows yield an empty string; validation runs per row, so a bad row stops the
                // whole method even if earlier rows were fine.
                for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                {
                    if (RequiredFieldValidation(ref missingRequiredFields, i))
                    {

                        strSegment += OpenParentNode("DG1", "Segment");

                        // The set ID is the 1-based row position, e.g. the first row gets "1".
                        strSegment += CreateNode("DG1.1", "Element", "numeric", (i + 1).ToString());
                        strSegment += CreateNode("DG1.2", "Element");
                        strSegment += OpenParentNode("DG1.3", "Composite Element");
                        strSegment += CreateNode("DG1.3.1", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Diags ID"].ToString());
                        strSegment += CreateNode("DG1.3.2", "Sub Component");
                        strSegment += CreateNode("DG1.3.3", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Diags Code"].ToString());
                        strSegment += CloseParentNode("DG1.3");
                        strSegment += CloseParentNode("DG1");

                    }
                    else
                    {
                        throw GenerateException("Required field -" + missingRequiredFields[MissingField] + " is missing in DG1 Segment", "SegmentGenerator.GenerateDG1()");
                    }



                }

                return strSegment;
            }
            catch (Exception ex)
            {
                // Both validation failures and data errors leave through this single rethrow, and
                // the finally still releases the dataset.
                throw GenerateException(ex.Message, "SegmentGenerator.GenerateDG1()");
            }
            finally
            {
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }

        /// <summary>
        /// Emits one FT1 charge segment per row of "HL7FetchFT1", combining row columns, the visit
        /// date, the current time and the FacilityID field set by GeneratePV1.
        /// </summary>
        protected override string GenerateFT1(string VisitUid)
        {
            string strSegment = "";
            try
            {
                dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchFT1", new object[] { "@VisitUid", VisitUid });
                // Uses its own VisitFactory rather than the visitFact field.
                Visit visitObj = new VisitFactory(objectContext).FindObject(new Guid(VisitUid));
                // Unlike PR1 and DG1, zero rows here is an error instead of an empty result.
                if (dsTable.Tables[0].Rows.Count == 0)
                {
                    throw GenerateException("No data found", "GenerateFT1()");
                }

                string[] requiredfields = new string[0];

                for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                {
                    if (RequiredFieldValidation(ref requiredfields, i))
                    {
                        strSegment += OpenParentNode("FT1", "Segment");
                        // FT1.1 is left empty rather than numbered per row as PR1.1 and DG1.1 are.
                        strSegment += CreateNode("FT1.1", "Element");
                        strSegment += CreateNode("FT1.2", "Element", "string", "");
                        strSegment += CreateNode("FT1.3", "Element");
                        strSegment += CreateNode("FT1.4", "Element", "datetime", visitObj.VisitDate.ToString());
                        // DateTime.Now is the local time when this runs, so generating the same
                        // visit twice gives different FT1.5 values.
                        strSegment += CreateNode("FT1.5", "Element", "datetime", DateTime.Now.ToString());
                        // The transaction type is the constant "CG" for every row.
                        strSegment += CreateNode("FT1.6", "Element", "string", "CG");


                        // Emits FT1.7 through FT1.9 as empty elements.
                        for (int j = 7; j < 10; j++)
                        {
                            strSegment += CreateNode("FT1." + j, "Element");
                        }

                        strSegment += CreateNode("FT1.10", "Element", "numeric", dsTable.Tables[0].Rows[i]["Transaction Quantity"].ToString());
                        // Emits FT1.11 through FT1.13 as empty elements.
                        for (int j = 11; j < 14; j++)
                        {
                            strSegment += CreateNode("FT1." + j.ToString(), "Element");
                        }
                        strSegment += CreateNode("FT1.14", "Element", "string", dsTable.Tables[0].Rows[i]["InsurancePlanName"].ToString());
                        strSegment += CreateNode("FT1.15", "Element");

                        strSegment += OpenParentNode("FT1.16", "Composite Element");
                        // FacilityID is whatever the last GeneratePV1 call on this instance
                        // stored, or null if none ran.
                        strSegment += CreateNode("FT1.16.1", "Sub Component", "string", FacilityID);
                        strSegment += CreateNode("FT1.16.2", "Sub Component");
                        strSegment += CreateNode("FT1.16.3", "Sub Component");
                        strSegment += OpenParentNode("FT1.16.4", "Composite Element");
                        strSegment += CreateNode("FT1.16.4.1", "Sub Component", "string", FacilityID);
                        strSegment += CloseParentNode("FT1.16.4");
                        strSegment += CloseParentNode("FT1.16");

                        strSegment += CreateNode("FT1.17", "Element");
                        strSegment += CreateNode("FT1.18", "Element");

                        //Diagnosis
                        string[] diagsArray = dsTable.Tables[0].Rows[i]["Diagnosis"].ToString().Split(',');
                        // The "Diagnosis" column is split on commas: "A,B" gives FT1.19.1 = "A"
                        // and FT1.19.2 = "B"; an empty column still gives one empty FT1.19.1, and
                        // spaces after commas are kept.
                        strSegment += OpenParentNode("FT1.19", "Repeater Element");
                        // j runs 1 to Length so the node numbers are 1-based while the array is
                        // read at j - 1.
                        for (int j = 1; j < diagsArray.Length + 1; j++)
                        {
                            strSegment += CreateNode("FT1.19." + j.ToString(), "Sub Component", "string", diagsArray[j - 1].ToString());
                        }
                        strSegment += CloseParentNode("FT1.19");

                        strSegment += OpenParentNode("FT1.20", "Composite Element");
                        // Performing provider IDs have "PR" stripped, as in PV1.
                        strSegment += CreateNode("FT1.20.1", "Sub Component", "string", dsTable.Tables[0].Rows[i]["PerformedBy External ID"].ToString().Replace("PR", ""));
                        strSegment += CreateNode("FT1.20.2", "Sub Component", "string", dsTable.Tables[0].Rows[i]["PerformedBy Last Name"].ToString());
                        strSegment += CreateNode("FT1.20.3", "Sub Component", "string", dsTable.Tables[0].Rows[i]["PerformedBy First name"].ToString());
                        strSegment += CreateNode("FT1.20.4", "Sub Component", "string", dsTable.Tables[0].Rows[i]["PerformedBy Middle Name"].ToString());
                        strSegment += CreateNode("FT1.20.5", "Sub Component", "string", dsTable.Tables[0].Rows[i]["PerformedBy Suffix"].ToString());
                        strSegment += CreateNode("FT1.20.6", "Sub Component", "string", dsTable.Tables[0].Rows[i]["PerformedBy Prefix"].ToString());
                        strSegment += OpenParentNode("FT1.20.7", "Composite Element");
                        // FT1.20.7 gets children only when the performing provider's UPIN is
                        // non-blank; FT1.21.7 below follows the same rule for the ordering
                        // provider.
                        if (dsTable.Tables[0].Rows[i]["PerformedBy UPIN"].ToString().Trim() != "")
                        {
                            strSegment += CreateNode("FT1.20.7.1", "Sub Component");
                            strSegment += CreateNode("FT1.20.7.2", "Sub Component", "string", dsTable.Tables[0].Rows[i]["PerformedBy UPIN"].ToString());
                            strSegment += CreateNode("FT1.20.7.3", "Sub Component", "string", "UPIN");
                        }
                        strSegment += CloseParentNode("FT1.20.7");
                        strSegment += CloseParentNode("FT1.20");


                        strSegment += OpenParentNode("FT1.21", "Composite Element");
                        strSegment += CreateNode("FT1.21.1", "Sub Component", "string", dsTable.Tables[0].Rows[i]["OrderedBy External ID"].ToString().Replace("PR", ""));
                        strSegment += CreateNode("FT1.21.2", "Sub Component", "string", dsTable.Tables[0].Rows[i]["OrderedBy Last Name"].ToString());
                        strSegment += CreateNode("FT1.21.3", "Sub Component", "string", dsTable.Tables[0].Rows[i]["OrderedBy First name"].ToString());
                        strSegment += CreateNode("FT1.21.4", "Sub Component", "string", dsTable.Tables[0].Rows[i]["OrderedBy Middle Name"].ToString());
                        strSegment += CreateNode("FT1.21.5", "Sub Component", "string", dsTable.Tables[0].Rows[i]["OrderedBy Suffix"].ToString());
                        strSegment += CreateNode("FT1.21.6", "Sub Component", "string", dsTable.Tables[0].Rows[i]["OrderedBy Prefix"].ToString());
                        strSegment += OpenParentNode("FT1.21.7", "Composite Element");
                        if (dsTable.Tables[0].Rows[i]["OrderedBy UPIN"].ToString().Trim() != "")
                        {
                            strSegment += CreateNode("FT1.21.7.1", "Sub Component");
                            strSegment += CreateNode("FT1.21.7.2", "Sub Component", "string", dsTable.Tables[0].Rows[i]["OrderedBy UPIN"].ToString());
                            strSegment += CreateNode("FT1.21.7.3", "Sub Component", "string", "UPIN");
                        }
                        strSegment += CloseParentNode("FT1.21.7");
                        strSegment += CloseParentNode("FT1.21");

                        // Emits FT1.22 through FT1.24 as empty elements.
                        for (int j = 22; j < 25; j++)
                        {
                            strSegment += CreateNode("FT1." + j.ToString(), "Element");
                        }

                        strSegment += CreateNode("FT1.25", "Element", "string", dsTable.Tables[0].Rows[i]["Procedure External ID"].ToString());

                        //Modifiers
                        string[] ModifiersArray = dsTable.Tables[0].Rows[i]["Modifiers"].ToString().Split(',');
                        // Modifiers follow the same comma split as diagnoses, so an empty column
                        // still yields one empty FT1.26.1.
                        strSegment += OpenParentNode("FT1.26", "Repeater Element");
                        for (int j = 1; j < ModifiersArray.Length + 1; j++)
                        {
                            strSegment += CreateNode("FT1.26." + j.ToString(), "Sub Component", "string", ModifiersArray[j - 1].ToString());
                        }
                        strSegment += CloseParentNode("FT1.26");

                        strSegment += CloseParentNode("FT1");

                    }
                    else
                    {
                        throw GenerateException("Required field -" + requiredfields[MissingField] + " is missing in FT1 Segment", "SegmentGenerator.GenerateFT1()");
                    }
                }

                return strSegment;
            }
            catch (Exception ex)
            {
                throw GenerateException(ex.Message, "SegmentGenerator.GenerateFT1()");
            }
            finally
            {
                // Runs after both return and rethrow, leaving the dataset field null.
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }
        /// <summary>
        /// Builds a single ROL segment that names the visit's patient in ROL.4, with no
        /// required-field check and no dataset.
        /// </summary>
        protected override string GenerateROL(string VisitUid)
        {
            string strSegment = "";
            try
            {
                // The field factory is cast to ObjectFactoryView<Visit> to use FindUnique with the
                // "VisitUid={0}" filter and the parsed Guid.
                Visit visitObj = ((ObjectFactoryView<Visit>)visitFact).FindUnique("VisitUid={0}", new Guid(VisitUid));
                // The patient is reached through the visit's PatientUid, so the argument here is a
                // visit uid, not a person uid as in GeneratePID.
                Patient pat = patientFactory.FindObject(visitObj.PatientUid);
                Person pers = pat.Person;
                strSegment += OpenParentNode("ROL", "Segment");

                // Emits ROL.1 through ROL.3 as empty elements.
                for (int i = 1; i < 4; i++)
                    strSegment += CreateNode("ROL." + i, "Element");

                strSegment += OpenParentNode("ROL.4", "Composite Element");
                // The patient ID has every "PT" removed, the same as in PID.
                strSegment += CreateNode("ROL.4.1", "Sub Component", "string", pat.ExternalID.Replace("PT", ""));
                strSegment += CreateNode("ROL.4.2", "Sub Component", "string", pers.LastName);
                strSegment += CreateNode("ROL.4.3", "Sub Component", "string", pers.FirstName);
                strSegment += CreateNode("ROL.4.4", "Sub Component", "string", pers.MiddleName);
                strSegment += CreateNode("ROL.4.5", "Sub Component", "string", pers.Suffix);
                strSegment += CreateNode("ROL.4.6", "Sub Component", "string", pers.Prefix);
                strSegment += CreateNode("ROL.4.7", "Sub Component");
                strSegment += CreateNode("ROL.4.8", "Sub Component");

                strSegment += CloseParentNode("ROL.4");
                strSegment += CloseParentNode("ROL");

                return strSegment;
            }
            catch (Exception ex)
            {
                throw GenerateException(ex.Message, "SegmentGenerator.GenerateROL()");
            }
        }

        /// <summary>
        /// Emits one DB1 segment per row of "HL7FetchDisabilityInfo", with no required-field
        /// validation.
        /// </summary>
        protected override string GenerateDB1(string VisitUid)
        {
            string strSegment = "";
            try
            {

                dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchDisabilityInfo", new object[] { "@VisitUid", VisitUid });
                // Zero rows yield an empty string without error.
                for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                {
                    strSegment += OpenParentNode("DB1", "Segment");
                    strSegment += CreateNode("DB1.1", "Element");
                    strSegment += CreateNode("DB1.2", "Element");

                    strSegment += OpenParentNode("DB1.3", "Composite Element");
                    strSegment += CreateNode("DB1.3.1", "Sub Component");
                    strSegment += CreateNode("DB1.3.2", "Sub Component");
                    strSegment += CreateNode("DB1.3.3", "Sub Component");
                    // Only the fourth sub-component of DB1.3 carries data; the first three are
                    // emitted empty to hold their positions.
                    strSegment += CreateNode("DB1.3.4", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Disabled person identifier"].ToString());
                    strSegment += CloseParentNode("DB1.3");

                    strSegment += CreateNode("DB1.4", "Element");
                    // The four disability dates are written as the column text, so a DBNull date
                    // becomes an empty value.
                    strSegment += CreateNode("DB1.5", "Element", "datetime", dsTable.Tables[0].Rows[i]["Disability start date"].ToString());
                    strSegment += CreateNode("DB1.6", "Element", "datetime", dsTable.Tables[0].Rows[i]["Disability End date"].ToString());
                    strSegment += CreateNode("DB1.7", "Element", "datetime", dsTable.Tables[0].Rows[i]["Disability return to work date"].ToString());
                    strSegment += CreateNode("DB1.8", "Element", "datetime", dsTable.Tables[0].Rows[i]["Disability unable to work date"].ToString());

                    strSegment += CloseParentNode("DB1");
                }
                return strSegment;

            }
            catch (Exception ex)
            {
                throw GenerateException(ex.Message, "SegmentGenerator.GenerateDB1()");
            }
            finally
            {
                // Runs after both return and rethrow, so the dataset field is null once the method
                // exits.
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }
    }
}
