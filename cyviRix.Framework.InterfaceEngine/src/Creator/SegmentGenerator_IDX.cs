/*
 * Builds an XML rendering of an HL7 financial transaction message for one patient visit.
 * GenerateXMLSegments reads a partner's field-mapping XML, walks its HL7Segment type attributes in
 * document order, and appends a PID, PV1, FT1, ZFT or ZCS fragment for each one inside a DFTP03
 * root. PID data comes from the patient and person objects. The PV1, FT1 and ZFT rows come from
 * stored procedures and are held in the inherited dsTable while each generator runs. GeneratePV1
 * stores the control group number, authorization code and facility ID in fields that GetFT1Segment
 * and GenerateZCS read later, so the mapping should list PV1 before FT1 and ZCS for them to see
 * this visit's values.
 */
using System;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using log4net;
using Neo.Core;
using Neo.Core.Data.DataInterface;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Summary description for SegmentGenerator_IDX.
    /// </summary>
    public class SegmentGenerator_IDX : SegmentGeneratorBase
    {
        /// <summary>
        /// Factories bound to the same ObjectContext, created once in the constructor and reused
        /// for lookups.
        /// </summary>
        HL7PartnerMessageFactory hl7PMFact;
        PatientFactory patientFactory;
        ListGenderFactory LGFact;
        ListLanguageFactory ListLangFact;
        ListMaritalStatusFactory listMarFact;
        ListEthnicityFactory LEFact;
        VisitFactory visitFact;
        /// <summary>
        /// Set by GeneratePV1 from the visit row's Facility ID with leading zeros removed, and
        /// written into FT1.16 of each FT1 segment.
        /// </summary>
        string sFacilityID;
        /// <summary>
        /// Set by GeneratePV1. GetFT1Segment uses it for FT1.3 when it is not empty, and otherwise
        /// falls back to each FT1 row's own Control Group No.
        /// </summary>
        string controlGroupNo;
        /// <summary>
        /// Set by GeneratePV1. GenerateZCS emits its segment only when this is non-empty. These
        /// three fields keep their values between calls on the same instance.
        /// </summary>
        string authorizationCode;

        /// <summary>
        /// Stores the context in the inherited objectContext before building the factories, since
        /// every factory is created on that same context.
        /// </summary>
        public SegmentGenerator_IDX(ObjectContext objContext)
        {
            this.objectContext = objContext;
            hl7PMFact = new HL7PartnerMessageFactory(objectContext);
            patientFactory = new PatientFactory(objectContext);
            LGFact = new ListGenderFactory(objectContext);
            ListLangFact = new ListLanguageFactory(objectContext);
            listMarFact = new ListMaritalStatusFactory(objectContext);
            LEFact = new ListEthnicityFactory(objectContext);
            visitFact = new VisitFactory(objectContext);
        }

        /// <summary>
        /// Returns the whole message as one string. The person UID feeds only PID, and the visit
        /// UID feeds PV1, FT1, ZFT and ZCS.
        /// </summary>
        public string GenerateXMLSegments(string sPartnerMessageUid, string sPersonUid, string sVisitUid)
        {
            try
            {
                // Read field_mapping from hl7_partner_message_base
                HL7PartnerMessage hl7pm = hl7PMFact.FindUnique("HL7PartnerMessageUid = {0}", 
                    new object[] { new Guid(sPartnerMessageUid) } );

                if (hl7pm == null)
                {
                    string message = string.Format("Unable to locate HL7PartnerMessage row for HL7PartnerMessageUid = {0}", 
                        sPartnerMessageUid);
                    throw GenerateException(message, "SegmentGenerator.GenerateXMLSegments");
                }

                // The FieldMappingTable column holds the mapping as XML text. A malformed value
                // makes LoadXml throw, and the outer catch rewraps that exception.
                string sSegmentList = ((HL7PartnerMessageBase)hl7pm).FieldMappingTable;

                _fieldMapping = new XmlDocument();
                _fieldMapping.LoadXml(sSegmentList);
                _fieldMapping.PreserveWhitespace = false;
                
                XmlNode x_root = _fieldMapping.DocumentElement;
                // The leading // selects HL7Segment elements at any depth, and the nodes come back
                // in document order, which fixes the order of segments in the output.
                XmlNodeList x_segments = x_root.SelectNodes("//HL7Segment/@type");
                
                string hl7 = "<DFTP03>";

                for (int i=0; i<x_segments.Count; i++)
                {
                    // Matching ignores case through ToUpper. Types other than these five are
                    // skipped without output, and a type listed twice is generated twice.
                    switch (x_segments[i].Value.ToUpper())
                    {
                        case "PID":     hl7 += GeneratePID(sPersonUid);
                            break;
                        case "PV1":     hl7 += GeneratePV1(sVisitUid);
                            break;
                        case "FT1":     hl7 += GenerateFT1(sVisitUid);
                            break;
                        case "ZFT":     hl7 += GenerateZFT(sVisitUid);
                            break;
                        case "ZCS":     hl7 += GenerateZCS(sVisitUid);
                            break;
                    }                    
                }
                hl7 += "</DFTP03>";

                return hl7;
            }
            catch (Exception objException)
            {
                // Every failure is rewrapped here with its original message and source, including
                // the missing-row exception above and exceptions already wrapped by the segment
                // generators.
                throw GenerateException(objException.Message, objException.Source);
            }
        }

        private string GeneratePID(string PersonUid)
        {
            try 
            {
                Patient objPatient = patientFactory.FindObject(new Guid(PersonUid));
                // The person is reached through the patient. When it is null, generation stops
                // with a no data found error.
                Person objPerson = (Person)((PatientBase)objPatient).Person;
                string strPIDSegment = "";

                if (objPerson != null)
                {
                    // sFields names the values in sValues position by position, because the
                    // MissingField set by RequiredFieldValidation is used as an index into sFields
                    // for the error text.
                    string[] sFields = new string[] { "ExternalID",
													       "LastName"                
					                                     };

                    // Only the external ID and the last name are checked as required. The other
                    // PID values may be empty.
                    string[] sValues = new string[] { ((PatientBase)objPatient).ExternalID,
													       ((PersonBase)objPerson).LastName
					                                   };

                    if (RequiredFieldValidation(ref sValues))
                    {
                        strPIDSegment += OpenParentNode("PID", "Segment");
                        //Sequence ID - PID01
                        strPIDSegment += CreateNode("PID.1", "Element", "numeric", "1");
                        //External id - PID02    
                        strPIDSegment += CreateNode("PID.2", "Element", "string", ((PatientBase)objPatient).ExternalID.Replace("PT", "").TrimStart(new Char[] { '0' }));
                        //External id - PID03
                        strPIDSegment += OpenParentNode("PID.3", "Composite Element");
                        // Same transformation as PID.2: every "PT" is removed and then the leading
                        // zeros are trimmed, so "PT000123" becomes "123".
                        strPIDSegment += CreateNode("PID.3.1", "Sub Component", "string", ((PatientBase)objPatient).ExternalID.Replace("PT", "").TrimStart(new Char[] { '0' }));
                        strPIDSegment += CloseParentNode("PID.3");
                        //External id -PID04
                        strPIDSegment += OpenParentNode("PID.4", "Composite Element");
                        strPIDSegment += CreateNode("PID.4.1", "Sub Component", "string", ((PatientBase)objPatient).ExternalID.Replace("PT", "").TrimStart(new Char[] { '0' }));
                        strPIDSegment += CloseParentNode("PID.4");

                        //PID05 - Name
                        strPIDSegment += OpenParentNode("PID.5", "Composite Element");
                        strPIDSegment += CreateNode("PID.5.1", "Sub Component", "string", ((PersonBase)objPerson).LastName);
                        strPIDSegment += CreateNode("PID.5.2", "Sub Component", "string", ((PersonBase)objPerson).FirstName);
                        strPIDSegment += CreateNode("PID.5.3", "Sub Component", "string", ((PersonBase)objPerson).MiddleName);
                        strPIDSegment += CloseParentNode("PID.5");

                        //Alternate patient id - PID06
                        strPIDSegment += CreateNode("PID.6", "Element");
                        //Birth date - PID07
                        strPIDSegment += CreateNode("PID.7", "Element", "datetime", ((PersonBase)objPerson).Birthdate.ToString(), true);
                        //Sex - PID08
                        strPIDSegment += CreateNode("PID.8", "Element", "string", ((PersonBase)objPerson).Gender != null? ((ListGenderBase)((PersonBase)objPerson).Gender).ANSICode : "");
                        //Race - PID09
                        strPIDSegment += CreateNode("PID.9", "Element");
                        //Ethnicity - PID10
                        strPIDSegment += CreateNode("PID.10", "Element");
                        //Address - PID11
                        strPIDSegment += OpenParentNode("PID.11", "Composite Element");
                        // When the person has no primary address, the six sub components are still
                        // written empty, so PID.11 has the same shape either way.
                        if (((PersonBase)objPerson).Address1 != null)
                        {
                            strPIDSegment += CreateNode("PID.11.1", "Sub Component", "string", ((AddressBase)((PersonBase)objPerson).Address1).Address1);
                            strPIDSegment += CreateNode("PID.11.2", "Sub Component", "string", ((AddressBase)((PersonBase)objPerson).Address1).Address2);
                            strPIDSegment += CreateNode("PID.11.3", "Sub Component", "string", ((AddressBase)((PersonBase)objPerson).Address1).City);
                            strPIDSegment += CreateNode("PID.11.4", "Sub Component", "string", ((AddressBase)((PersonBase)objPerson).Address1).State);
                            strPIDSegment += CreateNode("PID.11.5", "Sub Component", "string", ((AddressBase)((PersonBase)objPerson).Address1).Zip);
                            strPIDSegment += CreateNode("PID.11.6", "Sub Component", "string", ((AddressBase)((PersonBase)objPerson).Address1).Country);
                        }
                        else
                        {
                            strPIDSegment += CreateNode("PID.11.1", "Sub Component", "string", "");
                            strPIDSegment += CreateNode("PID.11.2", "Sub Component", "string", "");
                            strPIDSegment += CreateNode("PID.11.3", "Sub Component", "string", "");
                            strPIDSegment += CreateNode("PID.11.4", "Sub Component", "string", "");
                            strPIDSegment += CreateNode("PID.11.5", "Sub Component", "string", "");
                            strPIDSegment += CreateNode("PID.11.6", "Sub Component", "string", "");
                        }
                        strPIDSegment += CloseParentNode("PID.11");
                        //Country Code - PID12
                        strPIDSegment += CreateNode("PID.12", "Element");
                        //Telephone - PID13
                        strPIDSegment += OpenParentNode("PID.13", "Composite Element");
                        // Only the number of the first phone is sent. A missing phone gives an
                        // empty sub component.
                        strPIDSegment += CreateNode("PID.13.1", "Sub Component", "string",
                            ((PersonBase)objPerson).Phone1 != null? ((PhoneBase)((PersonBase)objPerson).Phone1).PhoneNumber : "");
                        strPIDSegment += CloseParentNode("PID.13");
                        //Business Phone - PID14
                        strPIDSegment += CreateNode("PID.14", "Element");
                        //Language - PID15
                        strPIDSegment += CreateNode("PID.15", "Element");
                        //Marital Status - PID16
                        strPIDSegment += CreateNode("PID.16", "Element", "string", 
                            ((PersonBase)objPerson).MaritalStatus != null? ((ListMaritalStatusBase)((PersonBase)objPerson).MaritalStatus).ExternalID : "");
                        //Religion - PID17
                        strPIDSegment += CreateNode("PID.17", "Element");
                        //Account number - PID18
                        strPIDSegment += CreateNode("PID.18", "Element");
                        //SSN- PID19
                        strPIDSegment += CreateNode("PID.19", "Element", "string", ((PersonBase)objPerson).SocialSecurityNumber);

                        strPIDSegment += CloseParentNode("PID");
                    }
                    else
                    {
                        // The exception raised here passes through the catch below, so callers see
                        // its message prefixed with "1-".
                        throw GenerateException("Required field -" + sFields[this.MissingField] + " is missing in PID Segment", "SegmentGenerator.GeneratePID()");
                    }
                }
                else
                {
                    throw GenerateException("No data found", "SegmentGenerator.GeneratePID()");
                }
                return strPIDSegment;
            }
            catch (Exception exp)
            {
                // The "1-" prefix marks errors from PID, as "2-" does for PV1.
                throw GenerateException("1-"+exp.Message, "SegmentGenerator.GeneratePID()");
            }
        }

        /// <summary>
        /// Builds PV1 from the first row returned by CUS_HL7FetchVisit. As a side effect, it
        /// records the control group number, authorization code and facility ID for the FT1 and ZCS
        /// segments built afterwards.
        /// </summary>
        private string GeneratePV1(string VisitUid)
        {
            string strPV1Segment = "";
            string strpVVisitID = "";
            
            try 
            {
                // The stored procedure parameter is given as its name followed by its value.
                object [] sqlParams = new object[] {
						"@VisitUid", VisitUid };
                // The result is also assigned to the inherited dsTable, which the finally block
                // clears and releases.
                using (DataSet dsResult = dsTable = objectContext.DbDataStore.FetchDataSet("CUS_HL7FetchVisit", sqlParams))
                {
                    // The visit object is only checked for existence here.
                    Visit objVisit = new VisitFactory(objectContext).FindObject(new Guid(VisitUid));

                    string [] sFields = new string [] {};

                    // Either an empty result set or an unknown visit stops generation before any
                    // node is written.
                    if (dsTable.Tables.Count == 0 || objVisit == null)
                    {
                        throw GenerateException("No data found", "GeneratePV1");
                    }

                    if(dsTable.Tables[0].Rows.Count > 0)
                    {
                        // No field names are listed for this check, and row 0 is the row passed.
                        if(RequiredFieldValidation(ref sFields, 0))
                        {
                            // These values are stored before any node is built, so they stay set
                            // once validation passes, even if a later step throws.
                            controlGroupNo = dsTable.Tables[0].Rows[0]["Control Group No"].ToString();
                            authorizationCode = dsTable.Tables[0].Rows[0]["AuthorizationCode"].ToString();

                            strPV1Segment += OpenParentNode("PV1", "Segment");
                            // Set ID - PV101
                            strPV1Segment += CreateNode("PV1.1", "Element", "numeric","1");

                            // Patient class - PV102, assigned patient location - PV103, Admission type - PV104, 
                            // Preadmit number - PV105, Prior Patient Location - PV 106, Attending Doctor - PV107
                            int i;
                            // Six empty elements, PV1.2 through PV1.7, fill the positions before
                            // PV1.8.
                            for (i = 2; i <8; i++)
                            {
                                strPV1Segment += CreateNode("PV1." + i.ToString(), "Element");	
                            }
                            
                            // Referring Doctor - PV108
                            string sReferringDoc = dsTable.Tables[0].Rows[0]["Referring FirstName"].ToString()
                                + " " + dsTable.Tables[0].Rows[0]["Referring Middle"].ToString()
                                + " " + dsTable.Tables[0].Rows[0]["Referring LastName"].ToString()
                                + " " + dsTable.Tables[0].Rows[0]["Referring Suffix"].ToString();
                            
                            strPV1Segment += OpenParentNode("PV1.8", "Composite Element");
                            // Every "PR" is removed from the referring ID before it is sent.
                            strPV1Segment += CreateNode("PV1.8.1", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring ID"].ToString().Replace("PR",""));
                            // Trim only clears the ends. With first name "John", an empty middle
                            // name, last name "Smith" and an empty suffix, the joined "John  Smith
                            // " becomes "John  Smith", keeping the inner double space.
                            strPV1Segment += CreateNode("PV1.8.2", "Sub Component", "string", sReferringDoc.Trim());
                            strPV1Segment += CloseParentNode("PV1.8");

                            // PV109 - PV118 - 10 empty nodes                      
                            for (i = 9; i <19; i++)
                            {
                                strPV1Segment += CreateNode("PV1." + i.ToString(), "Element");	                            
                            }

                            // Visit ID - PV119
                            strpVVisitID = dsTable.Tables[0].Rows[0]["Visit ID"].ToString().TrimStart(new Char[] { '0' });
                            // PV1.19 is left out entirely when the Visit ID is empty or only
                            // zeros. For example, "000" trims to an empty string.
                            if (!string.IsNullOrEmpty(strpVVisitID))
                                strPV1Segment += CreateNode("PV1.19", "Element", "string", strpVVisitID);

                            strPV1Segment += CloseParentNode("PV1");

                            // The facility ID is kept for FT1.16 of every FT1 segment built
                            // afterwards.
                            if (dsTable.Tables[0].Rows[0]["Facility ID"] != null)
                            {
                                sFacilityID = dsTable.Tables[0].Rows[0]["Facility ID"].ToString().TrimStart(new Char[] { '0' });
                            }
                        }
                        else
                        {
                            // As in PID, this exception passes through the catch below, so its
                            // message reaches callers prefixed with "2-".
                            throw GenerateException("Required field -" + sFields[this.MissingField] + " is missing in PV1 Segment", "SegmentGenerator.GeneratePV1()");
                        }
                    }
                    else
                    {
                        throw GenerateException("No data found", "SegmentGenerator.GeneratePV1()");
                    }             
                    
                    dsTable.Clear();
                    return strPV1Segment;   
                }
            }
            catch (Exception exp)
            {
                dsTable.Clear();
                throw GenerateException("2-" + exp.Message, "SegmentGenerator.GeneratePV1()");
            }
            finally
            {
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }

        /// <summary>
        /// Builds one FT1 per row of CUS_HL7FetchFT1. All rows whose procedure code starts with
        /// "99" are emitted first, then all the others, each group in row order, with set IDs
        /// numbered across both groups.
        /// </summary>
        private string GenerateFT1(string VisitUid)
        {
            string sFT1 = string.Empty;
            string sProTran = string.Empty;
            string sDiagTran = string.Empty;
            
            try 
            {
                object[] sqlParams = new object[] { "@VisitUid", VisitUid };
                using (DataSet dsResult = dsTable = objectContext.DbDataStore.FetchDataSet("CUS_HL7FetchFT1", sqlParams))
                {
                    // The visit supplies the transaction date written to FT1.4.
                    Visit objVisit = new VisitFactory(objectContext).FindObject(new Guid(VisitUid));

                    // An empty first table stops generation with a no data found error.
                    if (dsTable.Tables[0].Rows.Count == 0)
                    { 
                        throw GenerateException("No data found", "GenerateFT1()");
                    }

                    string [] sFields = new string[] {};

                    int sProIndex = 0;
                    int sDiagIndex = 0;

                    // This loop counts the rows whose procedure code does not start with "99".
                    for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                    {
                        if (!dsTable.Tables[0].Rows[i]["Procedure Code"].ToString().StartsWith("99"))
                            sDiagIndex++;
                    }

                    // The subtraction leaves the number of "99" rows, so the other rows are
                    // numbered after them. With 5 rows of which 3 start with "99", the count above
                    // is 2 and sDiagIndex becomes 3. The procedure rows then get set IDs 1 to 3
                    // and the rest get 4 and 5.
                    sDiagIndex = dsTable.Tables[0].Rows.Count - sDiagIndex;

                    for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                    {
                        if (RequiredFieldValidation(ref sFields, i))                    
                        {
                            // Rows are split on the same "99" prefix test used in the counting
                            // loop, so the numbering and the grouping agree.
                            if (dsTable.Tables[0].Rows[i]["Procedure Code"].ToString().StartsWith("99"))
                            {
                                sProIndex++;
                                // GetFT1Segment appends to the accumulator passed in and returns
                                // it, so sProTran grows by one segment per call.
                                sProTran = GetFT1Segment(sProTran, objVisit, sProIndex, i);
                            }
                            else
                            {
                                sDiagIndex++;
                                sDiagTran = GetFT1Segment(sDiagTran, objVisit, sDiagIndex, i);
                            }
                        }
                        else
                        {
                            throw GenerateException("Required field -" + sFields[this.MissingField] + " is missing in FT1 Segment", "SegmentGenerator.GenerateFT1()");
                        }
                    }
                    // Joining the procedure segments before the others gives the final order
                    // whatever the row order was.
                    sFT1 = sProTran + sDiagTran;
                    return sFT1;              
                }
            }
            catch (Exception exp)
            {
                throw GenerateException(exp.Message, "SegmentGenerator.GenerateFT1()");
            }
            finally
            {
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }
        
        /// <summary>
        /// Fetches the same CUS_HL7FetchFT1 rows again and builds one ZFT per row. The rows are
        /// grouped like GenerateFT1, so the nth ZFT follows the nth FT1 in order.
        /// </summary>
        private string GenerateZFT(string VisitUid)
        {
            string sZFT = string.Empty;
            string sProZft = string.Empty;
            string sDiagZft = string.Empty;
            try
            {
                object[] sqlParams = new object[] { "@VisitUid", VisitUid };
                using (DataSet dsResult = dsTable = objectContext.DbDataStore.FetchDataSet("CUS_HL7FetchFT1", sqlParams))
                {
                    if (dsTable.Tables[0].Rows.Count == 0)
                    {
                        throw GenerateException("No data found", "GenerateZFT()");
                    }

                    // Unlike the PV1 and FT1 checks, this check names DateOfService, and the row
                    // index is passed with it.
                    string[] sFields = new string[] { "DateOfService" };

                    for (int i = 0; i < dsTable.Tables[0].Rows.Count; i++)
                    {
                        if (RequiredFieldValidation(ref sFields, i))
                        {                       
                            if (dsTable.Tables[0].Rows[i]["Procedure Code"].ToString().StartsWith("99"))
                            {
                                sProZft = getZFTSegment(sProZft, i);
                            }
                            else
                            {
                                sDiagZft = getZFTSegment(sDiagZft, i);
                            }
                        }
                        else
                        {
                            throw GenerateException("Required field -" + sFields[this.MissingField] + " is missing in ZFT Segment", "SegmentGenerator.GenerateZFT()");
                        }
                    }
                    sZFT = sProZft + sDiagZft;
                    return sZFT;
                }
            }
            catch (Exception exp)
            {
                throw GenerateException(exp.Message, "SegmentGenerator.GenerateFT1()");
            }
            finally
            {
                dsTable.Clear();
                dsTable.Dispose();
                dsTable = null;
            }
        }

        /// <summary>
        /// Appends one FT1 for row indx of the inherited dsTable to FT1Segment and returns the
        /// result, so it must run while GenerateFT1 holds that table. setID becomes FT1.1.
        /// </summary>
        private string GetFT1Segment(string FT1Segment, Visit visit, int setID,int indx)
        {
            FT1Segment += OpenParentNode("FT1", "Segment");
            // Set ID - FT101
            int sProFT_ID = setID;
            FT1Segment += CreateNode("FT1.1", "Element", "numeric", sProFT_ID.ToString());
            // Transaction Id - FT102
            FT1Segment += CreateNode("FT1.2", "Element");
            // Transaction Batch Id - FT103
            if (!string.IsNullOrEmpty(controlGroupNo))
            {
                // The value saved by PV1 wins when it is set. Otherwise the row's own Control
                // Group No is used.
                FT1Segment += CreateNode("FT1.3", "Element", "numeric", controlGroupNo);
            }
            else
            {
                FT1Segment += CreateNode("FT1.3", "Element", "numeric", dsTable.Tables[0].Rows[indx]["Control Group No"].ToString());
            }

            // Transaction Date - FT104
            FT1Segment += CreateNode("FT1.4", "Element", "datetime", visit.VisitDate.ToString(), true);
            // Entered Date - FT105
            FT1Segment += CreateNode("FT1.5", "Element", "datetime", DateTime.Now.ToString());
            // Transaction Type - FT106
            FT1Segment += CreateNode("FT1.6", "Element");
            // Transaction Code - FT107
            FT1Segment += OpenParentNode("FT1.7", "Composite Element");
            // The procedure code is written here and again in FT1.25.
            FT1Segment += CreateNode("FT1.7.1", "Element", "string", dsTable.Tables[0].Rows[indx]["Procedure Code"].ToString());
            FT1Segment += CreateNode("FT1.7.2", "Element");
            FT1Segment += CloseParentNode("FT1.7");
            // Transaction Description - FT108
            FT1Segment += CreateNode("FT1.8", "Element");
            // Transaction Description (ALT) - FT109
            FT1Segment += CreateNode("FT1.9", "Element");
            // Transaction Quantity - FT110
            FT1Segment += CreateNode("FT1.10", "Element", "numeric", dsTable.Tables[0].Rows[indx]["Transaction Quantity"].ToString());

            // FT1.11 to FT1.15 are written as five empty elements.
            int i;
            // Transaction Amount - Extended - FT111, Transaction Amount - Unit - FT112, Department Code - FT113
            // Insurance Plan ID - FT114, Insurance Amount - FT115

            for (i = 11; i < 16; i++)
            {
                FT1Segment += CreateNode("FT1." + i.ToString(), "Element");
            }

            // Assigned Patient Location - FT116           
            FT1Segment += CreateNode("FT1.16", "Element", "string", sFacilityID);
            // Fee Schedule - FT117, Patient Type - FT118

            FT1Segment += CreateNode("FT1.17", "Element");
            FT1Segment += CreateNode("FT1.18", "Element");
            
            //Diagnosis code 1 - FT119
            string[] dia = dsTable.Tables[0].Rows[indx]["Diagnosis"].ToString().Split(new Char[] { ',' });
            
            // Each comma-separated diagnosis becomes FT1.19.n in order, without trimming, so "A,B"
            // gives FT1.19.1 "A" and FT1.19.2 "B". An empty column still yields one empty
            // FT1.19.1, since splitting an empty string returns one empty element.
            FT1Segment += OpenParentNode("FT1.19", "Repeater Element");
            for (int j = 1; j < dia.Length+1; j++)
            {
                FT1Segment += CreateNode("FT1.19." + j.ToString(), "Sub Component", "string", dia[j-1]);
            }
            FT1Segment += CloseParentNode("FT1.19");

            //Enterd By - FT120
            string sPerformedBy = dsTable.Tables[0].Rows[indx]["PerformedBy First name"].ToString()
                                + " " + dsTable.Tables[0].Rows[indx]["PerformedBy Middle Name"].ToString()
                                + " " + dsTable.Tables[0].Rows[indx]["PerformedBy Last Name"].ToString()
                                + " " + dsTable.Tables[0].Rows[indx]["PerformedBy Suffix"].ToString();
            FT1Segment += OpenParentNode("FT1.20", "Composite Element");
            // Every "DR" is removed from the performing provider's external ID. The name below is
            // joined and trimmed the same way as in PV1.8.
            FT1Segment += CreateNode("FT1.20.1", "Sub Component", "string", dsTable.Tables[0].Rows[indx]["PerformedBy External ID"].ToString().Replace("DR", ""));
            FT1Segment += CreateNode("FT1.20.2", "Sub Component", "string", sPerformedBy.Trim());
            FT1Segment += CloseParentNode("FT1.20");

            //Verified By - FT121
            string sConsultingDoc = dsTable.Tables[0].Rows[indx]["Billing First name"].ToString()
                                  + " " + dsTable.Tables[0].Rows[indx]["Billing Middle Name"].ToString()
                                  + " " + dsTable.Tables[0].Rows[indx]["Billing Last Name"].ToString()
                                  + " " + dsTable.Tables[0].Rows[indx]["Billing Suffix"].ToString();

            FT1Segment += OpenParentNode("FT1.21", "Composite Element");
            // The billing provider's ID gets the same "DR" removal, and its name the same joining
            // and trimming.
            FT1Segment += CreateNode("FT1.21.1", "Sub Component", "string", dsTable.Tables[0].Rows[indx]["Billing External ID"].ToString().Replace("DR", ""));
            FT1Segment += CreateNode("FT1.21.2", "Sub Component", "string", sConsultingDoc.Trim());
            FT1Segment += CloseParentNode("FT1.21");                        
            // Order Number - FT122, Move to COmment - FT123, Ordering Provider - FT124
            FT1Segment += CreateNode("FT1.22", "Element");
            FT1Segment += CreateNode("FT1.23", "Element");
            FT1Segment += CreateNode("FT1.24", "Element");
            // Procedure Code - FT125
            FT1Segment += CreateNode("FT1.25", "Element", "string", dsTable.Tables[0].Rows[indx]["Procedure Code"].ToString());

            FT1Segment += CloseParentNode("FT1");
            return FT1Segment;
        }

        /// <summary>
        /// Appends one ZFT for row indx of dsTable that holds only the modifiers. Like
        /// GetFT1Segment, it must run while GenerateZFT holds the table.
        /// </summary>
        private string getZFTSegment(string ZFTSegment, int indx)
        {
            ZFTSegment += OpenParentNode("ZFT", "Segment");
            // Modifiers - ZFT01
            string[] mod = dsTable.Tables[0].Rows[indx]["Modifiers"].ToString().Split(new Char[] { ',' });
            // ZFT.1 is written only when the first modifier is not blank, so an empty column, or
            // one like ",59", gives a ZFT with no children.
            if (mod.Length != 0 && mod[0].Trim() != "")
            {
                ZFTSegment += OpenParentNode("ZFT.1", "Repeater Element");
                // Both branches number the modifiers from 1 in column order, so "25,59" gives
                // ZFT.1.1 "25" and ZFT.1.2 "59".
                if (mod.Length >= 2)
                {
                    for (int j = 1; j < mod.Length + 1; j++)
                    {
                        ZFTSegment += CreateNode("ZFT.1." + j.ToString(), "Sub Component", "string", mod[j - 1]);
                    }
                }
                else if (mod.Length == 1)
                {
                    ZFTSegment += CreateNode("ZFT.1.1", "Sub Component", "string", mod[0]);
                }
                ZFTSegment += CloseParentNode("ZFT.1");
            }

            ZFTSegment += CloseParentNode("ZFT");
            return ZFTSegment;
        }

        /// <summary>
        /// Builds ZCS only from the authorization code saved by GeneratePV1, and the VisitUid
        /// argument is not read. With no code, it returns an empty string, so the segment is
        /// omitted.
        /// </summary>
        private string GenerateZCS(string VisitUid)
        {
            string out_str = string.Empty;

            if (!string.IsNullOrEmpty(authorizationCode))
            {
                out_str += OpenParentNode("ZCS", "Segment");
                out_str += CreateNode("ZCS.1", "Element", "numeric", "0");
                // ZCS.2 to ZCS.21 are twenty empty elements that place the authorization code at
                // ZCS.22.
                for (int i = 2; i < 22; i++)
                {
                    out_str += CreateNode("ZCS." + i.ToString(), "Element");
                }
                out_str += CreateNode("ZCS.22", "Element", "string", authorizationCode);
                out_str += CloseParentNode("ZCS");
            }
            return out_str;
        }
    }
}
