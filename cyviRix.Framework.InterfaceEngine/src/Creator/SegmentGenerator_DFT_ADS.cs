/*
 * Builds HL7 DFT segments for one visit as concatenated XML-node strings, overriding the segment
 * methods of DFTSegmentGeneratorBase. Each method loads its data through business-object factories
 * or through a stored-procedure dataset held in the shared dsTable field, then nests nodes with
 * OpenParentNode, CreateNode and CloseParentNode into segment, composite and sub-component levels.
 * PR1, DG1, FT1 and DB1 emit one segment per dataset row, and all but DB1 check each row with
 * RequiredFieldValidation first. Some state carries between calls: GenerateMSH sets servicesiteid
 * and GeneratePV1 sets FacilityID and VisitID. GenerateFT1's facility field therefore depends on
 * which of those methods already ran on this instance. Every failure is rethrown through
 * GenerateException, tagged with the method name.
 */
using Neo.Core;
using Neo.Framework;
using System;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Generates the segments of a DFT message for a visit, each written as XML nodes.
    /// </summary>
    public class SegmentGenerator_DFT_ADS : DFTSegmentGeneratorBase
    {
        #region InternalStructures

        public string missingFields;
        public string missingPV1;
        public string missingDG1;
        public string missingOBR;
        public string missingORC;

        #endregion

        #region Constructors

        /// <summary>
        /// Patient lookups for GeneratePID and GenerateROL; built once in the constructor on the
        /// shared object context.
        /// </summary>
        private cyviRix.Prm.BusinessObject.PatientFactory patientFactory;
        /// <summary>
        /// Visit lookups for GenerateROL only; the other methods construct a fresh VisitFactory on
        /// the same objectContext for each call.
        /// </summary>
        private cyviRix.Prm.BusinessObject.VisitFactory visitFact;
        /// <summary>
        /// Set by GeneratePV1 from the "Visit ID" column of the first visit row and written to both
        /// PV1.19 and PV1.50.
        /// </summary>
        private string VisitID;
        /// <summary>
        /// Set by GeneratePV1 from the "Facility ID" column and read later by GenerateFT1 for
        /// FT1.16, so its value depends on PV1 having run on this instance.
        /// </summary>
        private string FacilityID;
        /// <summary>
        /// Starts empty and is overwritten by GenerateMSH with the service site's ExternalID when
        /// the visit has a service site; otherwise it keeps whatever an earlier call left.
        /// GenerateFT1 falls back to it when FacilityID is null or empty.
        /// </summary>
        private string servicesiteid= string.Empty;
        /// <summary>
        /// This constructor initializes the object context and the patient and visit factories
        /// </summary>
        /// <param name="objContext"></param>
        public SegmentGenerator_DFT_ADS(Neo.Core.ObjectContext objContext)
        {
            // The context is stored before the factories are built so that the factories and the
            // later dataset fetches all work against the same context.
            objectContext = objContext;
            patientFactory = new cyviRix.Prm.BusinessObject.PatientFactory(objectContext);
            visitFact = new cyviRix.Prm.BusinessObject.VisitFactory(objectContext);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Builds the MSH header for the visit. It parses VisitUid as a Guid, loads the visit, and
        /// resolves the service site's external id plus its HL7 id mapping. Any failure, including
        /// a malformed Guid string, reaches the catch below and is rethrown with a "1-" prefix.
        /// </summary>
        protected override string GenerateMSH(string VisitUid)
        {
            string msh = string.Empty;
            
            try
            {
                cyviRix.Prm.BusinessObject.HL7IdMap objHL7IdMap = null;
                // Stays empty unless a mapping row for the visit's service site is found, so MSH.3
                // is written empty in that case.
                string externamId=string.Empty;

                cyviRix.Prm.BusinessObject.Visit objVisit= new cyviRix.Prm.BusinessObject.VisitFactory(objectContext).FindObject(new Guid(VisitUid));
                // Only a visit with a non-empty ServiceSiteUid gets a service site id and a
                // mapping lookup; without one, externamId stays empty and servicesiteid keeps its
                // prior value.
                if (objVisit.ServiceSiteUid != System.Guid.Empty)
                {
                    servicesiteid = objVisit.ServiceSite.ExternalID;
                   // Looks up the first HL7IdMap whose InternalUid equals the service site uid; a
                   // null result is turned into an empty string on the next line.
                   objHL7IdMap = new  cyviRix.Prm.BusinessObject.HL7IdMapFactory(objectContext).FindFirst("InternalUid = {0}", new object[] { objVisit.ServiceSiteUid });
                    externamId = objHL7IdMap != null ? objHL7IdMap.ExternalId : "";
                }


                XmlNode mshMapping = _fieldMapping.SelectSingleNode("//DFT/HL7Segment[@type = 'MSH']");

                // MSH.1 is fixed at "1" and MSH.2 and MSH.4 are written empty. MSH.3 holds the
                // mapped external id and MSH.5 holds the service site external id.
                msh += OpenParentNode("MSH", "Segment");

                msh += CreateNode("MSH.1", "Element", "numeric", "1");
                msh += CreateNode("MSH.2", "Element", "string", "");
                msh += CreateNode("MSH.3", "Element", "numeric", externamId);
                msh += CreateNode("MSH.4", "Element", "numeric", "");
                msh += CreateNode("MSH.5", "Element", "numeric",servicesiteid);

                msh += CloseParentNode("MSH");

                return msh;
            }
            catch (Exception ex)
            {
                // The message is prefixed with "1-" and tagged with this method's name before
                // being rethrown.
                throw this.GenerateException("1-"+ex.Message, "SegmentGenerator.GenerateMSH()");
            }
        }

        /// <summary>
        /// Despite the parameter name, the Guid is looked up as a patient, and the person comes
        /// from that patient's Person property. The segment is built only when the person exists
        /// and RequiredFieldValidation passes. Every exception, including the ones thrown inside,
        /// is rewrapped by the outer catch with a "1-" prefix.
        /// </summary>
        protected override string GeneratePID(string PersonUid)
        {
            try
            {
               cyviRix.Prm.BusinessObject.Patient objPatient = patientFactory.FindObject(new Guid(PersonUid));
              cyviRix.Prm.BusinessObject.Person person = objPatient.Person;
                string pid = "";
                // A patient without a Person ends in a "No data found" exception rather than an
                // empty segment.
                if (person != null)
                {
                    string[] missingfields;
                    missingfields = new string[] { };
                    string[] requiredFields = new string[] { };
                    // Unlike the row-based segments, this validation call passes no row index;
                    // only a true result produces output.
                    if (this.RequiredFieldValidation(ref requiredFields))
                    {
                        pid += OpenParentNode("PID", "Segment");

                        pid += CreateNode("PID.1", "Element", "numeric", "1");
                        // PID.2 and PID.3 are emitted empty so that later field numbers keep their
                        // positions.
                        pid += CreateNode("PID.2", "Element");
                        pid += CreateNode("PID.3", "Element");
                        pid += OpenParentNode("PID.4", "Composite Element");
                        // Replace removes every occurrence of "PT", not only a leading one:
                        // "PT1234" becomes "1234" and "PT12PT" becomes "12". PID.18.1 repeats the
                        // same value.
                        pid += CreateNode("PID.4.1", "Sub Component", "string", objPatient.ExternalID.Replace("PT", ""));
                        pid += CloseParentNode("PID.4");
                        pid += OpenParentNode("PID.5", "Composite Element");
                        pid += CreateNode("PID.5.1", "Sub Component", "string", person.LastName);
                        pid += CreateNode("PID.5.2", "Sub Component", "string", person.FirstName);
                        pid += CreateNode("PID.5.3", "Sub Component", "string", person.MiddleName);
                        pid += CreateNode("PID.5.4", "Sub Component", "string", person.Suffix);
                        pid += CreateNode("PID.5.5", "Sub Component", "string", person.Prefix);
                        pid += CloseParentNode("PID.5");
                        pid += OpenParentNode("PID.6", "Composite Element");
                        pid += CreateNode("PID.6.1", "Sub Component", "string", person.AkaLastName);
                        pid += CreateNode("PID.6.2", "Sub Component", "string", person.AkaFirstName);
                        pid += CloseParentNode("PID.6");
                        // Birthdate is converted with ToString and passed with the extra true
                        // flag; PID.29 handles Deathdate the same way.
                        pid += CreateNode("PID.7", "Element", "datetime", person.Birthdate.ToString(), true);
                        // Gender is optional: a null Gender gives an empty PID.8 instead of
                        // throwing.
                        pid += CreateNode("PID.8", "Element", "string", person.Gender!=null?person.Gender.ANSICode:"");

                        pid += CreateNode("PID.9", "Element");
                        pid += CreateNode("PID.10", "Element");

                        pid += OpenParentNode("PID.11", "Composite Element");
                        // When Address1 is missing, six empty sub components are written so that
                        // PID.11 has the same shape either way.
                        if (person.Address1 != null)
                        {
                            pid += CreateNode("PID.11.1", "Sub Component", "string", person.Address1.Address1);
                            pid += CreateNode("PID.11.2", "Sub Component", "string", person.Address1.Address2);
                            pid += CreateNode("PID.11.3", "Sub Component", "string", person.Address1.City);
                            pid += CreateNode("PID.11.4", "Sub Component", "string", person.Address1.State);
                            pid += CreateNode("PID.11.5", "Sub Component", "string", person.Address1.Zip);
                            pid += CreateNode("PID.11.6", "Sub Component", "string", person.Address1.Country);
                        }
                        else
                        {
                            pid += CreateNode("PID.11.1", "Sub Component", "string", "");
                            pid += CreateNode("PID.11.2", "Sub Component", "string", "");
                            pid += CreateNode("PID.11.3", "Sub Component", "string", "");
                            pid += CreateNode("PID.11.4", "Sub Component", "string", "");
                            pid += CreateNode("PID.11.5", "Sub Component", "string", "");
                            pid += CreateNode("PID.11.6", "Sub Component", "string", "");
                        }
                        pid += CloseParentNode("PID.11");
                        pid += CreateNode("PID.12", "Element");
                        pid += OpenParentNode("PID.13", "Composite Element");
                        // PID.13 takes Phone1 and PID.14 takes Phone2. Each is written empty when
                        // that phone object is null.
                        pid += CreateNode("PID.13.1", "Sub Component", "string", person.Phone1!=null?person.Phone1.PhoneNumber:"");
                        pid += CloseParentNode("PID.13");
                        pid += OpenParentNode("PID.14", "Composite Element");
                        pid += CreateNode("PID.14.1", "Sub Component", "string", person.Phone2!=null?person.Phone2.PhoneNumber:"");
                        pid += CloseParentNode("PID.14");
                        pid += OpenParentNode("PID.15", "Composite Element");
                        // PID.15.1 and PID.15.2 both carry the language's ExternalID, or empty
                        // when no language is set.
                        pid += CreateNode("PID.15.1", "Sub Component", "string", person.Language!=null?person.Language.ExternalID:"");
                        pid += CreateNode("PID.15.2", "Sub Component", "string", person.Language != null ? person.Language.ExternalID : "");
                        pid += CloseParentNode("PID.15");
                        // Marital status and, at PID.22, primary ethnicity follow the same
                        // null-to-empty pattern, using ExternalID and ANSICode respectively.
                        pid += CreateNode("PID.16", "Element", "string", person.MaritalStatus!=null?person.MaritalStatus.ExternalID:"");
                        pid += CreateNode("PID.17", "Element");
                        pid += OpenParentNode("PID.18", "Composite Element");
                        pid += CreateNode("PID.18.1", "Sub Component", "string", objPatient.ExternalID.Replace("PT", ""));
                        pid += CloseParentNode("PID.18");
                        // SSN and driver licence number are written as they stand on the person,
                        // with no null guard or reformatting.
                        pid += CreateNode("PID.19", "Element", "string", person.SocialSecurityNumber);
                        pid += OpenParentNode("PID.20", "Composite Element");
                        pid += CreateNode("PID.20.1", "Sub Component", "string", person.DriverLicenseNumber);
                        pid += CloseParentNode("PID.20");
                        // PID.21 and PID.23 to PID.28 are empty placeholders so that PID.29 keeps
                        // its position.
                        pid += CreateNode("PID.21", "Element");
                        pid += CreateNode("PID.22", "Element", "string", person.PrimaryEthnicity != null?person.PrimaryEthnicity.ANSICode:"");
                        pid += CreateNode("PID.23", "Element");
                        pid += CreateNode("PID.24", "Element");
                        pid += CreateNode("PID.25", "Element");
                        pid += CreateNode("PID.26", "Element");
                        pid += CreateNode("PID.27", "Element");
                        pid += CreateNode("PID.28", "Element");

                        pid += CreateNode("PID.29", "Element", "datetime", person.Deathdate.ToString(), true);

                        pid += CreateNode("PID.30", "Element");


                        pid += CloseParentNode("PID");
                    }
                    else
                    {
                        // Reached when validation fails; the thrown exception is caught by this
                        // method's own catch and rewrapped.
                        throw this.GenerateException("Required field -" + missingfields[this.MissingField] + " is missing in PID Segment", "SegmentGenerator.GeneratePID()");
                    }
                   
                    

                }
                else
                {
                    throw this.GenerateException("No data found", "SegmentGenerator.GeneratePID()");
                }
                
                return pid;
            }
            catch (Exception ex)
            {
                // Wraps every failure in this method, including "No data found", with a "1-"
                // prefix.
                throw this.GenerateException("1-" + ex.Message, "SegmentGenerator.GeneratePID()");
            }
        }

       //  Only generate one PV1 segment for the patient visit (VisitUid)
        protected override string GeneratePV1(string VisitUid)
        {
            string pv1 = "";
            try 
            {
              cyviRix.Prm.BusinessObject.Visit objVisit = new cyviRix.Prm.BusinessObject.VisitFactory(objectContext).FindObject(new Guid(VisitUid));
            
              // Stored-procedure arguments are passed as a flat name/value pair: parameter name
              // first, then the raw VisitUid string.
              object[] args = new object[] { "@VisitUid", VisitUid }; 
                using (dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchVisit", args))
                {

                    
                    string[] missingfields;


                    // Either a dataset with no tables or a visit that was not found stops
                    // generation with "No data found".
                    if (dsTable.Tables.Count == 0 || objVisit == null)
                   {
                    throw GenerateException("No data found","GeneratePV1");
                   }
                    
                    // Reads the OverrideDefaultMapping option from the PV1 entry of the DFT field
                    // mapping; when it is true, the hand-built layout below is skipped entirely.
                    XmlNode segmentNode = _fieldMapping.SelectSingleNode("//DFT/HL7Segment[@type = 'PV1']");
                    bool overrideDefaultMapping = GetMessageOption(segmentNode, "OverrideDefaultMapping");
                    // FacilityID is captured before the override branch, so GenerateFT1 can use it
                    // whichever path builds PV1.
                    FacilityID = dsTable.Tables[0].Rows[0]["Facility ID"].ToString();
                    if (overrideDefaultMapping == true)
                    {
                        // Returns the mapping-driven segment built from the visit object; the
                        // using and finally blocks still run on this return.
                        return GenerateSegmentFromMapping("PV1", objVisit);
                    }



                    if (dsTable.Tables[0].Rows.Count > 0)
                    {
                        missingfields = new string[] { };
                        // Validates only row 0, the single row this segment is built from.
                        if (this.RequiredFieldValidation(ref missingfields, 0))
                        {
                            pv1 += OpenParentNode("PV1", "Segment");

                            pv1 += CreateNode("PV1.1", "Element", "numeric", "1");
                            // Patient class is copied from the dataset as is.
                            pv1 += CreateNode("PV1.2", "Element", "string", dsTable.Tables[0].Rows[0]["Patient Class"].ToString()); // Inpt or Outpt
                            pv1 += OpenParentNode("PV1.3", "Element");
                            pv1 += CreateNode("PV1.3.1", "Sub Component"); //Room
                            pv1 += CreateNode("PV1.3.2", "Sub Component"); //Bed
                            pv1 += CreateNode("PV1.3.3", "Sub Component"); //Date Range
                            pv1 += OpenParentNode("PV1.3.4", "Composite Element");
                            pv1 += CreateNode("PV1.3.4.1", "Sub Component", "string", FacilityID);
                            pv1 += CloseParentNode("PV1.3.4");
                            pv1 += CloseParentNode("PV1.3");
                            pv1 += CreateNode("PV1.4", "Element");
                            pv1 += CreateNode("PV1.5", "Element");
                            pv1 += CreateNode("PV1.6", "Element");
                            pv1 += OpenParentNode("PV1.7", "Composite Element");
                            // "PR" is stripped from the renderer id, so "PR77" becomes "77";
                            // PV1.8.1 strips the referring id the same way.
                            pv1 += CreateNode("PV1.7.1", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer ID"].ToString().Replace("PR", ""));
                            pv1 += CreateNode("PV1.7.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer LastName"].ToString());
                            pv1 += CreateNode("PV1.7.3", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer FirstName"].ToString());
                            pv1 += CreateNode("PV1.7.4", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer Middle"].ToString());
                            pv1 += CreateNode("PV1.7.5", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer Suffix"].ToString());
                            pv1 += CreateNode("PV1.7.6", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer Prefix"].ToString());
                            pv1 += CreateNode("PV1.7.7", "Sub Component");
                            pv1 += CreateNode("PV1.7.8", "Sub Component");
                            pv1 += OpenParentNode("PV1.7.9", "Composite Element");
                            // The UPIN sub block, with an empty first item, the UPIN and the
                            // literal "UPIN", is written only when the trimmed UPIN is non-blank;
                            // otherwise PV1.7.9 is opened and closed empty.
                            if (dsTable.Tables[0].Rows[0]["Renderer UPIN"].ToString().Trim() != "")
                            {
                                pv1 += CreateNode("PV1.7.9.1", "Element");
                                pv1 += CreateNode("PV1.7.9.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer UPIN"].ToString());
                                pv1 += CreateNode("PV1.7.9.3", "Element", "string", "UPIN");
                            }
                            pv1 += CloseParentNode("PV1.7.9");
                            pv1 += CloseParentNode("PV1.7");
                            pv1 += OpenParentNode("PV1.8", "Composite Element");
                            pv1 += CreateNode("PV1.8.1", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring ID"].ToString().Replace("PR", ""));
                            pv1 += CreateNode("PV1.8.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring LastName"].ToString());
                            pv1 += CreateNode("PV1.8.3", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring FirstName"].ToString());
                            pv1 += CreateNode("PV1.8.4", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring Middle"].ToString());
                            pv1 += CreateNode("PV1.8.5", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring Suffix"].ToString());
                            pv1 += CreateNode("PV1.8.6", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring Prefix"].ToString());
                            pv1 += CreateNode("PV1.8.7", "Sub Component");
                            pv1 += CreateNode("PV1.8.8", "Sub Component");
                            pv1 += OpenParentNode("PV1.8.9", "Composite Element");
                            // Same non-blank UPIN rule as the renderer, applied to the referring
                            // provider under PV1.8.9.
                            if (dsTable.Tables[0].Rows[0]["Referring UPIN"].ToString().Trim() != "")
                            {
                                pv1 += CreateNode("PV1.8.9.1", "Element");
                                pv1 += CreateNode("PV1.8.9.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring UPIN"].ToString());
                                pv1 += CreateNode("PV1.8.9.3", "Element", "string", "UPIN");
                            }
                            pv1 += CloseParentNode("PV1.8.9");
                            pv1 += CloseParentNode("PV1.8");
                            // Fields PV1.9 through PV1.18 are empty placeholders so that PV1.19
                            // lands at its numbered position.
                            for (int i = 9; i <= 18; i++)
                            {
                                pv1 += CreateNode("PV1." + i.ToString(), "Element");
                            }
                            // Stored in the VisitID field and reused for PV1.50, so both fields
                            // always carry the same value.
                            VisitID = dsTable.Tables[0].Rows[0]["Visit ID"].ToString();
                            pv1 += CreateNode("PV1.19", "Element", "string", VisitID); // Visit ID  
                            // PV1.20 takes the FinancialCenter column.
                            pv1 += CreateNode("PV1.20", "Element", "string", dsTable.Tables[0].Rows[0]["FinancialCenter"].ToString());
                            // The loop stops before 44, so it writes the empty fields PV1.21
                            // through PV1.43.
                            for (int i = 21; i < 44; i++)
                            {
                                pv1 += CreateNode("PV1." + i.ToString(), "Element");
                            }

                            // The visit date comes from the business object, not the dataset.
                            pv1 += CreateNode("PV1.44", "Element", "datetime", objVisit.VisitDate.ToString()); // Visit Date

                            // Writes the empty fields PV1.45 through PV1.49 before PV1.50.
                            for (int i = 45; i < 50; i++)
                            {
                                pv1 += CreateNode("PV1." + i.ToString(), "Element");
                            }
                            pv1 += CreateNode("PV1.50", "Element", "string", VisitID);

                            pv1 += CloseParentNode("PV1");
                        }
                    else
                        {
                            throw this.GenerateException("Required field -" + missingfields[this.MissingField] + " is missing in PV1 Segment", "SegmentGenerator.GeneratePV1()");
                        }
                    }
                    else
                    {
                        throw this.GenerateException("No data found", "SegmentGenerator.GeneratePV1()");
                    }
                // The dataset is cleared before returning; the finally block clears it again and
                // disposes it.
                dsTable.Clear();
                    
                    return pv1;
                }
            }
            catch (Exception ex)
            {
                dsTable.Clear();
                // Rethrown with a "2-" prefix, which sets PV1 failures apart from the "1-" prefix
                // used by MSH and PID.
                throw this.GenerateException("2-"+ex.Message, "SegmentGenerator.GeneratePV1()");
            }
            finally
            {
                // The dataset is cleared, disposed and the field reset to null on every exit, so
                // the next method must fetch its own dataset.
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }
    
        /// <summary>
        /// Create a unique PR1 segment for each procedure associated with a visit
        /// </summary>
        /// <param name="VisitUid"></param>
        /// <returns>PR1 HL7 formatted segment</returns>
        protected override string GeneratePR1(string VisitUid)
        {
            string pr1 = "";

            try
            {
                // Same name/value argument form as PV1, here for the "HL7FetchSBProcs" procedure.
                object[] args = new object[] { "@VisitUid", VisitUid };
                using (dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchSBProcs", args))
                {
                // The visit is loaded only for its date, which PR1.5 uses for every procedure row.
                cyviRix.Prm.BusinessObject.Visit objVisit = new cyviRix.Prm.BusinessObject.VisitFactory(objectContext).FindObject(new Guid(VisitUid));
                string[] missingfields = new string[] { };

                //We want to generate one PR1 segment per procedure
                for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                {
                    // Each row is validated with its own index; one failing row throws and
                    // discards every PR1 already built in this call.
                    if (this.RequiredFieldValidation(ref missingfields,i))
                    {
                        pr1 += OpenParentNode("PR1", "Segment");

                        // The set ID counts rows from one: rows 0, 1 and 2 produce PR1.1 values 1,
                        // 2 and 3.
                        pr1 += CreateNode("PR1.1", "Element", "numeric", (i + 1).ToString()); // sequence number (first is 1)
                        pr1 += CreateNode("PR1.2", "Element");
                        pr1 += OpenParentNode("PR1.3", "Composite Element");
                        // PR1.3.1 holds the procedure id and PR1.3.3 the procedure code, with
                        // PR1.3.2 left empty between them.
                        pr1 += CreateNode("PR1.3.1", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Procedure ID"].ToString());
                        pr1 += CreateNode("PR1.3.2", "Sub Component");
                        pr1 += CreateNode("PR1.3.3", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Procedure code"].ToString());
                        pr1 += CloseParentNode("PR1.3");
                        pr1 += CreateNode("PR1.4", "Element", "string", dsTable.Tables[0].Rows[i]["Procedure Description"].ToString());      // Description of procedure
                        pr1 += CreateNode("PR1.5", "Element", "datetime", objVisit.VisitDate.ToString()); // Procedure Date

                        // Writes the empty fields PR1.6 through PR1.14.
                        for (int j = 6; j < 15; j++)
                        {
                            pr1 += CreateNode("PR1." + j.ToString(), "Element");
                        }

                        pr1 += OpenParentNode("PR1.15", "Composite Element");
                        // The diagnosis id and code come from the same procedure row, so each PR1
                        // carries its own linked diagnosis.
                        pr1 += CreateNode("PR1.15.1", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Diags ID"].ToString());           // ICD identifier
                        pr1 += CreateNode("PR1.15.2", "Sub Component");
                        pr1 += CreateNode("PR1.15.3", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Diags Code"].ToString());         // ICD code
                        pr1 += CloseParentNode("PR1.15");

                        pr1 += CloseParentNode("PR1");
                    }
                    else
                    {
                        throw this.GenerateException("Required field -" + missingfields[this.MissingField] + " is missing in PR1 Segment", "Segmentgenerator.GeneratePR1()");
                    }
                }

                // A visit with no procedure rows returns an empty string rather than throwing.
                return pr1;
                }
            }
            catch (Exception ex)
            {
                // Unlike PV1, the message is rethrown without a numeric prefix.
                throw this.GenerateException(ex.Message, "Segmentgenerator.GeneratePR1");
            }
            finally
            {
                // Same cleanup as PV1, so dsTable is null after this method returns or throws.
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }

        /// <summary>
        /// Generate a DG1 segment for each diagnoses code that is associated with the visit
        /// </summary>
        /// <param name="VisitUid"></param>
        /// <returns>"DG1 HL7 formatted segment"</returns>
        protected override string GenerateDG1(string VisitUid)
        {
            string dg1 = "";

            try
            {
                object[] args = new object[] { "@VisitUid", VisitUid };
                // Fetches "HL7FetchSBDiags"; each row becomes one DG1 segment.
                using (dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchSBDiags", args))
                {
                string[] missingfields = new string[] { };
                for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                {
                    // Per-row validation; a failure aborts the whole call with no partial output.
                    if (this.RequiredFieldValidation(ref missingfields, i))
                    {
                        dg1 += OpenParentNode("DG1", "Segment");

                        // DG1.1 numbers diagnoses from one in dataset order, so a two-row result
                        // gives 1 and 2.
                        dg1 += CreateNode("DG1.1", "Element", "numeric", (i + 1).ToString());
                        dg1 += CreateNode("DG1.2", "Element");
                        dg1 += OpenParentNode("DG1.3", "Composite Element");
                        // DG1.3.1 holds the diagnosis id and DG1.3.3 the code; DG1.3.2 stays
                        // empty.
                        dg1 += CreateNode("DG1.3.1", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Diags ID"].ToString());               // Unique Clinical Identifier
                        dg1 += CreateNode("DG1.3.2", "Sub Component");
                        dg1 += CreateNode("DG1.3.3", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Diags Code"].ToString());             // ICD code
                        dg1 += CloseParentNode("DG1.3");

                        dg1 += CloseParentNode("DG1");
                    }
                    else
                    {
                        throw this.GenerateException("Required field -" + missingfields[this.MissingField] + " is missing in DG1 Segment", "SegmentGenerator.GenerateDG1()");
                    }
                }
                // Zero diagnosis rows yield an empty string, not an exception.
                return dg1;
                }
            }
            catch (Exception ex)
            {
                throw this.GenerateException(ex.Message, "SegmentGenerator.GenerateDG1()");
            }
            finally
            {
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }

        /// <summary>
        /// Generate an FT1 segment for each charge that is associated with the visit
        /// </summary>
        /// <param name="VisitUid"></param>
        /// <returns>"FT1 HL7 formatted segment"</returns>
     
           protected override string GenerateFT1(string VisitUid)
        {
            string ft1 = "";
            string serviceSiteTypeExternalid = "";
            try
            {
                object[] args = new object[] { "@VisitUid", VisitUid };
                using (dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchFT1", args))
                {
                // A visit with no charge rows is treated as an error here.
                if (dsTable.Tables[0].Rows.Count == 0)
                {
                    throw this.GenerateException("No data found", "GenerateFT1()");
                }
                   cyviRix.Prm.BusinessObject.Visit objVisit =new cyviRix.Prm.BusinessObject.VisitFactory(objectContext).FindUnique("VisitUid = {0}",new object[]{new Guid(VisitUid)});
                  // The service-site-type id is resolved only when the visit exists and has a
                  // service site; otherwise serviceSiteTypeExternalid stays empty and FT1.18 is
                  // written empty.
                  if (objVisit != null && objVisit.ServiceSiteUid != System.Guid.Empty)
                  {
                      // The chain runs visit, then service site, then service site type; FT1.18
                      // gets the type's ExternalID.
                      cyviRix.Prm.BusinessObject.ListServiceSite serviceSite = new cyviRix.Prm.BusinessObject.ListServiceSiteFactory(objectContext).FindUnique("ServiceSiteUid = {0}", new object[] { objVisit.ServiceSiteUid });
                      if (serviceSite != null)
                      {
                          cyviRix.Prm.BusinessObject.ListServiceSiteType  objServiceSiteType = new cyviRix.Prm.BusinessObject.ListServiceSiteTypeFactory(objectContext).FindUnique("ServiceSiteTypeUid = {0}", new object[] { serviceSite.ServiceSiteTypeUid });
                          serviceSiteTypeExternalid = objServiceSiteType.ExternalID;
                      }
                  }
                  string[] missingfields;
                  missingfields = new string[] { };
                for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                {
                    // Each charge row is validated by its index before any of its nodes are
                    // appended.
                    if (this.RequiredFieldValidation(ref missingfields, i))
                    {
                        ft1 += OpenParentNode("FT1", "Segment");
                        // FT1.1 is the one-based row number, converted with Convert.ToString.
                        ft1 += CreateNode("FT1.1", "Element", "string", Convert.ToString(i + 1));

                        // FT1.2 is written as an explicitly empty string element.
                        ft1 += CreateNode("FT1.2", "Element", "string", "");            //Sequence Number                           
                        ft1 += CreateNode("FT1.3", "Element");
                        // Every charge uses the visit date as its transaction date.
                        ft1 += CreateNode("FT1.4", "Element", "datetime", objVisit.VisitDate.ToString());            //Transaction Date
                        ft1 += CreateNode("FT1.5", "Element");
                        // The transaction type is always the literal "CG".
                        ft1 += CreateNode("FT1.6", "Element", "string", "CG");            //Transaction Type                            
                        // Writes the empty fields FT1.7 through FT1.9.
                        for (int j = 7; j < 10; j++)
                        {
                            ft1 += CreateNode("FT1." + j.ToString(), "Element");
                        }
                        // The quantity is copied as text from the row.
                        ft1 += CreateNode("FT1.10", "Element", "numeric", dsTable.Tables[0].Rows[i]["Transaction Quantity"].ToString());      // Transaction Quantity
                        // Writes the empty fields FT1.11 through FT1.13.
                        for (int j = 11; j < 14; j++)
                        {
                            ft1 += CreateNode("FT1." + j.ToString(), "Element");
                        }
                        // FT1.14 takes the InsurancePlanName column, not an id.
                        ft1 += CreateNode("FT1.14", "Element", "string", dsTable.Tables[0].Rows[i]["InsurancePlanName"].ToString());    //Insurance Plan Id
                        ft1 += CreateNode("FT1.15", "Element");
                        // Facility choice: with FacilityID "F01" set by GeneratePV1, FT1.16 is
                        // "F01". If FacilityID is null or empty, servicesiteid from GenerateMSH is
                        // used, and that may itself be empty.
                        if (!string.IsNullOrEmpty(FacilityID))
                        {
                            ft1 += CreateNode("FT1.16", "Element", "string", FacilityID);                            // Facility
                        }
                        else
                        { 
                         ft1 += CreateNode("FT1.16", "Element", "string", servicesiteid);                            // Facility
                        }
                        ft1 += CreateNode("FT1.17", "Element");
                        ft1 += CreateNode("FT1.18", "Element", "string", serviceSiteTypeExternalid);        //ServiceSiteTypeExternalid  
                        // The comma-separated diagnosis list becomes a repeater with no trimming.
                        // "A,B" gives FT1.19.1 "A" and FT1.19.2 "B", "A, B" keeps the space in "
                        // B", and an empty value still yields one empty FT1.19.1.
                        string[] diagnosis = dsTable.Tables[0].Rows[i]["Diagnosis"].ToString().Split(',');
                        ft1 += OpenParentNode("FT1.19", "Repeater Element");
                        // The loop is one-based for node names while indexing the array from zero
                        // with k - 1.
                        for (int k = 1; k < diagnosis.Length+1; k++)
                        {
                            ft1 += CreateNode("FT1.19." + k.ToString(), "Sub Component", "string", diagnosis[k - 1]);
                        }
                        ft1 += CloseParentNode("FT1.19");
                        // FT1.20 takes the performing provider's external id.
                        ft1 += CreateNode("FT1.20", "Element", "string", dsTable.Tables[0].Rows[i]["PerformedBy External ID"].ToString());                          // PerformedBy
                        ft1 += CreateNode("FT1.21", "Element");
                        // Writes the empty fields FT1.22 through FT1.24.
                        for (int j = 22; j < 25; j++)
                        {
                            ft1 += CreateNode("FT1." + j.ToString(), "Element");
                        }
                        // FT1.25 holds the procedure's external id.
                        ft1 += CreateNode("FT1.25", "Element", "string", dsTable.Tables[0].Rows[i]["Procedure External ID"].ToString());                  // Procedure External ID

                        // Modifiers follow the same comma split as diagnoses: "25,59" gives
                        // FT1.26.1 "25" and FT1.26.2 "59", and an empty value gives one empty
                        // FT1.26.1.
                        string[] modifiers = dsTable.Tables[0].Rows[i]["Modifiers"].ToString().Split(',');
                        ft1 += OpenParentNode("FT1.26", "Repeater Element");
                        for (int k = 1; k < modifiers.Length + 1; k++)
                        {
                            ft1 += CreateNode("FT1.26." + k.ToString(), "Sub Component", "string", modifiers[k - 1]);
                        }
                        ft1 += CloseParentNode("FT1.26");
                        ft1 += CloseParentNode("FT1");
                    }
                    else
                    {
                        throw this.GenerateException("Required field -" + missingfields[this.MissingField] + " is missing in FT1 Segment", "SegmentGenerator.GenerateFT1()");
                    }
                }
                // Returns every FT1 segment concatenated in row order.
                return ft1;
                }
            }
            catch (Exception ex)
            {
                // Rethrown without a numeric prefix, like PR1 and DG1.
                throw this.GenerateException(ex.Message, "SegmentGenerator.GenerateFT1()");
            }
            finally
            {
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }

         /// <summary>
        /// Generate a Role segment for each Person associated with the visit
        /// </summary>
        /// <param name="VisitUid"></param>
        /// <returns>ROL</returns>
        protected override string GenerateROL(string VisitUid)
        {
            string rol = "";

            try
            {
                cyviRix.Prm.BusinessObject.Visit objVisit = visitFact.FindUnique("VisitUid={0}", new object[] { new Guid(VisitUid) });
                cyviRix.Prm.BusinessObject.Patient objPatient = patientFactory.FindObject(objVisit.PatientUid);
                cyviRix.Prm.BusinessObject.Person person = objPatient.Person;

                rol += OpenParentNode("ROL", "Segment");

                // ROL.1 through ROL.3 are empty placeholders.
                for (int i = 1; i < 4; i++)
                {
                    rol += CreateNode("ROL." + i.ToString(), "Element");
                }

                rol += OpenParentNode("ROL.4", "Composite Element");
                // The patient external id has every "PT" removed, as in PID, and is followed by
                // the person's name parts in ROL.4.2 through ROL.4.6.
                rol += CreateNode("ROL.4.1", "Sub Component", "string", objPatient.ExternalID.Replace("PT", ""));
                rol += CreateNode("ROL.4.2", "Sub Component", "string", person.LastName);
                rol += CreateNode("ROL.4.3", "Sub Component", "string", person.FirstName);
                rol += CreateNode("ROL.4.4", "Sub Component", "string", person.MiddleName);
                rol += CreateNode("ROL.4.5", "Sub Component", "string", person.Suffix);
                rol += CreateNode("ROL.4.6", "Sub Component", "string", person.Prefix);
                // ROL.4.7 and ROL.4.8 are empty sub components, which keep the composite at eight
                // parts.
                rol += CreateNode("ROL.4.7", "Sub Component");
                rol += CreateNode("ROL.4.8", "Sub Component");
                rol += CloseParentNode("ROL.4");


                rol += CloseParentNode("ROL");

                return rol;
            }
            catch (Exception ex)
            {
                // Rethrown without a numeric prefix.
                throw this.GenerateException(ex.Message, "SegmentGenerator.GenerateROL()");
            }
            finally
            {
                dsTable.Clear();
            }
        }

        /// <summary>
        /// Emits one DB1 segment per row of "HL7FetchDisabilityInfo". No required-field validation
        /// is done, and zero rows return an empty string.
        /// </summary>
        protected override string GenerateDB1(string VisitUid)
        {
            string db1 = "";
            try 
            {
                object[] args1 = new object[] { "@VisitUid", VisitUid };
                using (dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchDisabilityInfo", args1))
                {
                for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                {
                    db1 += OpenParentNode("DB1", "Segment");

                    // DB1.1 and DB1.2 are empty; only DB1.3.4 inside the DB1.3 composite carries a
                    // value.
                    db1 += CreateNode("DB1.1", "Element");
                    db1 += CreateNode("DB1.2", "Element");
                    db1 += OpenParentNode("DB1.3", "Composite Element");
                    db1 += CreateNode("DB1.3.1", "Sub Component");
                    db1 += CreateNode("DB1.3.2", "Sub Component");
                    db1 += CreateNode("DB1.3.3", "Sub Component");                    
                    // The disabled person identifier goes in the fourth sub component, with the
                    // first three empty.
                    db1 += CreateNode("DB1.3.4", "Sub Component", "string", dsTable.Tables[0].Rows[i]["Disabled person identifier"].ToString());
                    db1 += CloseParentNode("DB1.3");
                    db1 += CreateNode("DB1.4", "Element");
                    // DB1.5 to DB1.8 hold the start, end, return-to-work and unable-to-work dates,
                    // each the row value's ToString output passed as a datetime node.
                    db1 += CreateNode("DB1.5", "Element", "datetime", dsTable.Tables[0].Rows[i]["Disability start date"].ToString());
                    db1 += CreateNode("DB1.6", "Element", "datetime", dsTable.Tables[0].Rows[i]["Disability End date"].ToString());
                    db1 += CreateNode("DB1.7", "Element", "datetime", dsTable.Tables[0].Rows[i]["Disability return to work date"].ToString());
                    db1 += CreateNode("DB1.8", "Element", "datetime", dsTable.Tables[0].Rows[i]["Disability unable to work date"].ToString());

                    db1 += CloseParentNode("DB1");
                }
                return db1;
                }
            }
            catch (Exception ex)
            {
                // Rethrown without a numeric prefix; the finally block then disposes the dataset
                // and nulls the field.
                throw this.GenerateException(ex.Message, "SegmentGenerator.GenerateDB1()");
            }
            finally
            {
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }
        #endregion
    }


}
