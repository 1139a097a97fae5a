/*
 * Builds an order message as nested XML text, one element per segment, element, component and
 * subcomponent, from patient, visit and observation-order records read through factories that
 * share one ObjectContext. GenerateXMLSegments reads the segment types listed in the partner
 * message's field-mapping XML, in document order, and appends the PID, ORC or OBR text for each;
 * OBR in turn appends NTE, DG1 and OBX segments for every pending order. Values go into string
 * tags built by OpenParentNode, CreateNode and CloseParentNode, with string values wrapped in
 * CDATA. Several fields carry state between calls: LabGuid must be set before OBR runs,
 * sTestOrderCode passes from OBR to OBX, dsTable holds the current stored-procedure result, and
 * MissingField tells the error messages which entry failed validation. Failures are rethrown as
 * plain exceptions whose message gains a numeric prefix at each level and whose Source names the
 * method.
 */
using System;
using System.Xml;
using System.Data;
using System.Globalization;
using Neo.Core;
using System.Windows.Forms;
using Neo.ApplicationFramework.Interfaces;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    public class SegmentGenerator_ORM_Meditech
    {

        /// <summary>
        /// Holds the DataSet from the stored-procedure fetch in GeneratePV1 or GenerateORC while
        /// that method runs. The row-indexed RequiredFieldValidation overload reads Tables[0] from
        /// this field, not from a parameter, so it can only be used while one of those fetches is
        /// live. Both methods set the field to null in their finally blocks.
        /// </summary>
        DataSet dsTable;
        /// <summary>
        /// GetMergType looks for a root element named ORM in this document and reads its MergType
        /// attribute from it.
        /// </summary>
        XmlDocument xmlDoc = new XmlDocument();
        /// <summary>
        /// Collects column names, each followed by a comma, that the four-argument
        /// RequiredFieldValidation overload found empty. The list grows across calls and is only
        /// cleared when the caller resets it.
        /// </summary>
        public string missingFields = "";
        /// <summary>
        /// Index, within the array last passed to a RequiredFieldValidation overload, of the entry
        /// found empty. Each segment builder uses it to index its own Fields array when it builds
        /// the "Required field -" message, so the index is only meaningful against the array that
        /// was actually validated.
        /// </summary>
        int MissingField;
        /// <summary>
        /// Set in GenerateOBR from the procedure's ExternalID and read by GenerateOBX for OBX.3.1.
        /// The OBX code therefore relies on being called after the OBR that set it. When an order
        /// has no usable procedure, the value from the previous order stays in place.
        /// </summary>
        string sTestOrderCode;

        /// <summary>
        /// Public counter that starts at 1. GenerateIN1 numbers its segments with its own local
        /// setId and does not use this field.
        /// </summary>
        public int setID = 1;

        /// <summary>
        /// Single context passed to every factory created in the constructor, and also to the
        /// factories created inside GeneratePV1, GenerateGT1, GenerateDG1, GenerateOBX and
        /// updateResultStatus, so all lookups go through the same context.
        /// </summary>
        private ObjectContext objectContext;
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
        ListLaboratoryFactory listlaboratoryfactory;
        /// <summary>
        /// Laboratory that the partner's ExternalId resolves to. GenerateXMLSegments sets it before
        /// any segment is built. GenerateOBR puts it in its query, so only orders for this lab
        /// produce OBR segments.
        /// </summary>
        Guid LabGuid;

        /// <summary>
        /// Creates every factory on the context passed in. No lookups happen here; the first data
        /// access happens when GenerateXMLSegments is called.
        /// </summary>
        public SegmentGenerator_ORM_Meditech(ObjectContext objContext1)
        {
            objectContext = objContext1;
            hl7PMFact = new HL7PartnerMessageFactory(objectContext);
            patientFactory = new PatientFactory(objectContext);
            listQfactory = new ListQuestionFactory(objectContext);
            obsValuefactory = new ObservationValueFactory(objectContext);
            obsorderfactory = new ObservationOrderFactory(objectContext);
            visitfactory = new VisitFactory(objectContext);
            visitprocedurefactory = new VisitProcedureFactory(objectContext);
            accountfactory = new AccountFactory(objectContext);
            superbillfactory = new SuperbillFactory(objectContext);
            listobservationfactory = new ListObservationFactory(objectContext);
            personinsuranceplanfactory = new PersonInsurancePlanFactory(objectContext);
            personemployerfactory = new PersonEmployerFactory(objectContext);
            Accountinsurancefactory = new AccountInsuranceFactory(objectContext);
            relproceduredpnfact = new RelProcedureDpnFactory(objectContext);
            listlaboratoryfactory = new ListLaboratoryFactory(objectContext);

        }
        /// <summary>
        /// Entry point. It returns "&lt;ORM&gt;" followed by the segments named in the partner
        /// message's mapping XML and then "&lt;/ORM&gt;". The three Uid arguments must be GUID
        /// text, because each is parsed with new Guid and malformed text throws a FormatException,
        /// which the catch rewraps. Segment types other than PID, ORC and OBR are ignored, so a
        /// mapping that lists PID, PV1, ORC, OBR produces only PID, ORC and OBR. A type listed
        /// twice is generated twice.
        /// </summary>
        public string GenerateXMLSegments(string sPartnerMessageUid, string sPersonUid,string sVisitUid, string sMessageType)
        {

            try
            {
                Console.WriteLine("$$$$$$$$$$$$ GenerateXMLSegments Started $$$$$$$$$");
                // The partner message supplies both the mapping XML and, through its HL7Partner,
                // the ExternalId used to pick the laboratory.
                HL7PartnerMessage objHl7Pm = this.hl7PMFact.FindUnique("HL7PartnerMessageUid = {0}", new Guid(sPartnerMessageUid));
                string FieldMappingTable = objHl7Pm.FieldMappingTable;

                ListLaboratory listLab = listlaboratoryfactory.FindUnique("ExternalID={0}", objHl7Pm.HL7Partner.ExternalId);
                // With no laboratory for the partner, no OBR query could be filtered, so the
                // method stops here. LabGuid is cleared first and the exception is thrown; the
                // catch below rewraps it, keeping the message and this Source.
                if (listLab == null)
                {
                    this.LabGuid = Guid.Empty;
                    Console.WriteLine("$$$$$$$$$$$$ Lakeside Lab Not found $$$$$$$$$");
                    throw GenerateException("2 - Procedure or Testcode need to map with lab.", "SegmentGenerator_ORM.GenerateOBR()");
                }
                
                // LabGuid must be set before GenerateOBR runs, because GenerateOBR reads it in its
                // query. That is why the lab lookup comes before the segment loop.
                this.LabGuid = listLab.LaboratoryUid;
                XmlDocument fieldMappingDoc = new XmlDocument();
                fieldMappingDoc.LoadXml(FieldMappingTable);
                fieldMappingDoc.PreserveWhitespace = false;
                XmlNode segmentTree = fieldMappingDoc.DocumentElement;
                XmlNodeList xmlSegments;
                // The XPath selects the type attribute of every HL7Segment element anywhere in the
                // mapping, in document order. That order decides the order of segments in the
                // output.
                xmlSegments = segmentTree.SelectNodes("//HL7Segment/@type");

                string XMLMessage;

                XMLMessage = "<ORM>";
                for (int i = 0; i < xmlSegments.Count; i++)
                {
                    // The type is compared in upper case, so "pid", "Pid" and "PID" all select the
                    // PID builder.
                    switch (xmlSegments[i].Value.ToUpper())
                    {


                        case "PID":
                            // PID needs both the person and the visit Uid. GeneratePID loads the
                            // Patient by the person Uid, so the value passed must also be a valid
                            // patient key.
                            XMLMessage +=  GeneratePID(sPersonUid, sVisitUid);
                            break;
                                             
                        case "ORC":
                            // ORC is built from the first observation order of the visit,
                            // whichever lab that order belongs to.
                            XMLMessage += GenerateORC(sVisitUid);
                            break;
                            
                        case "OBR":
                            // OBR emits one OBR per unperformed order for the visit and LabGuid,
                            // each followed by that order's NTE, DG1 and OBX segments. It returns
                            // null when no orders match, and concatenating null adds nothing.
                            XMLMessage += GenerateOBR(sVisitUid);
                            break;
                            
                        default:
                            break;
                    }
                }
                Console.WriteLine("$$$$$$$$$$$$ GenerateXMLSegments Finished $$$$$$$$$");
                // The segment builders add no root element, so the ORM wrapper opened before the
                // loop is closed here.
                XMLMessage += "</ORM>";
                return XMLMessage;
            }
            catch (Exception er)
            {
                // Each failure becomes a new Exception carrying only the message and Source. A
                // message that was already prefixed by a builder, such as "4-5-..." from a DG1
                // failure under OBR, passes through unchanged. The original exception type and
                // stack trace are not kept.
                throw GenerateException(er.Message, er.Source);
            }
        }

       

       

        /// <summary>
        /// Builds one PID segment from the Patient found by PersonUid and its Person. Most elements
        /// up to PID.30 are written in order, with blank elements as self-closing tags. A null
        /// LastName, or a validation failure of last name, first name or patient ExternalID, raises
        /// an exception that the catch prefixes with "1-".
        /// </summary>
        private string GeneratePID(string PersonUid,string sVisitUid)
        {
            try
            {
                Console.WriteLine("$$$$$$$$$$$$ GeneratePID Started $$$$$$$$$");
                // FindObject receives the Guid parsed from PersonUid, so the person Uid passed to
                // GenerateXMLSegments must also identify a Patient.
                Patient patient = patientFactory.FindObject(new Guid(PersonUid));
                Person person = patient.Person;
                Visit visit = visitfactory.FindObject(new Guid(sVisitUid));

                string sMessage;

                string[] Fields = { "ExternalID", "LastName", "FirstName" };
                string[] Values;
                if (person.LastName != null)
                { 
                   
                        // The three values checked here are last name, first name and patient
                        // ExternalID. Any value that is null or only whitespace makes
                        // RequiredFieldValidation return false and leads to the throw further
                        // down.
                        string[] temp = {person.LastName , person.FirstName , patient.ExternalID};
                        Values = temp;
                }
                else
                {
                    Values = new string[] { };
                    if (person.LastName == null)
                        throw GenerateException("Required field - LastName is missing in PID Segment", "SegmentGenerator_ORM.GeneratePID()");
                    else if (person.FirstName == null)
                        throw GenerateException("Required field - FirstName is missing in PID Segment", "SegmentGenerator_ORM.GeneratePID()");
                    else if (patient.ExternalID == null)
                        throw GenerateException("Required field - Patient ExternalID is missing in PID Segment", "SegmentGenerator_ORM.GeneratePID()");
                        
                }
                // The array overload trims each entry and stops at the first null or empty one,
                // recording its index in MissingField.
                if (RequiredFieldValidation(ref Values))
                {
                    // Every composite element is opened with OpenParentNode and must be closed
                    // with CloseParentNode under the same name, or the resulting XML text is not
                    // well formed.
                    sMessage = OpenParentNode("PID", "Segment");
                    //PID.1
                    sMessage += CreateNode("PID.1", "Element", "string", "1");
                    //PID.2
                    sMessage += CreateNode("PID.2", "Element", "string", patient.ExternalID);
                    //PID.3
                    sMessage += CreateNode("PID.3", "Element", "string", patient.MedicalRecordNumber);
                    //PID.4
                    sMessage += CreateNode("PID.4", "Element"); //Blank
                    //PID.5
                    sMessage += OpenParentNode("PID.5", "Composite Element");
                    // Person names go in as subcomponents of PID.5. Null parts become empty CDATA
                    // sections, because concatenating a null string adds nothing.
                    sMessage += CreateNode("PID.5.1", "Sub Component", "string", person.LastName);
                    sMessage += CreateNode("PID.5.2", "Sub Component", "string", person.FirstName);
                    sMessage += CreateNode("PID.5.3", "Sub Component", "string", person.MiddleName);
                    sMessage += CloseParentNode("PID.5");
                    //PID.6
                    sMessage += CreateNode("PID.6", "Element", "string", "");   // no field on form but could be mother maiden 
                    //PID.7                
                    string dob = SplitJoinDateorm(person.Birthdate.ToString());
                    // The date-of-birth text is in yyyyMMdd form, or "" for an unset date. Its
                    // value type is datetime, so CreateNode writes it without CDATA.
                    sMessage += CreateNode("PID.7", "Element", "datetime", dob);
                    //PID.8
                    sMessage += CreateNode("PID.8", "Element", "string", person.Gender != null ? person.Gender.ANSICode : "");
                    //PID.9
                    sMessage += CreateNode("PID.9", "Element"); //Blank
                    //PID.10
                    sMessage += CreateNode("PID.10", "Element", "string", person.PrimaryRace != null ? person.PrimaryRace.ExternalID : "");
                    //PID.11
                    sMessage += OpenParentNode("PID.11", "Composite Element");
                    // Without an address, six empty subcomponents are still written. PID.11 then
                    // keeps the same shape whether or not an address exists.
                    if (person.Address1 != null)
                    {
                        sMessage += CreateNode("PID.11.1", "Sub Component", "string", person.Address1.Address1);
                        sMessage += CreateNode("PID.11.2", "Sub Component", "string", person.Address1.Address2);
                        sMessage += CreateNode("PID.11.3", "Sub Component", "string", person.Address1.City);
                        sMessage += CreateNode("PID.11.4", "Sub Component", "string", person.Address1.State);
                        sMessage += CreateNode("PID.11.5", "Sub Component", "string", person.Address1.Zip);
                        sMessage += CreateNode("PID.11.6", "Sub Component", "string", person.Address1.Country);
                    }
                    else
                    {
                        sMessage += CreateNode("PID.11.1", "Sub Component", "string", "");
                        sMessage += CreateNode("PID.11.2", "Sub Component", "string", "");
                        sMessage += CreateNode("PID.11.3", "Sub Component", "string", "");
                        sMessage += CreateNode("PID.11.4", "Sub Component", "string", "");
                        sMessage += CreateNode("PID.11.5", "Sub Component", "string", "");
                        sMessage += CreateNode("PID.11.6", "Sub Component", "string", "");
                    }
                    // PID.11 closes here after exactly six subcomponents in either branch.
                    sMessage += CloseParentNode("PID.11");
                    //PID.12
                    sMessage += CreateNode("PID.12", "Element"); //Blank
                    //PID.13
                    sMessage += CreateNode("PID.13", "Element", "string", person.Phone1 != null ? person.Phone1.PhoneNumber : "");
                    // PID.13 and PID.14 take the numbers of Phone1 and Phone2 unchanged; none of
                    // the phone formatting helpers below is applied.
                    sMessage += CreateNode("PID.14", "Element", "string", person.Phone2 != null ? person.Phone2.PhoneNumber : "");
                    sMessage += CreateNode("PID.15", "Element"); //Blank
                    //PID.16
                    sMessage += CreateNode("PID.16", "Element");
                    //PID.17
                    sMessage += CreateNode("PID.17", "Element");
                    //PID.18
                    sMessage += CreateNode("PID.18", "Element");
                    //PID.19
                    sMessage += CreateNode("PID.19", "Element", "string", person.SocialSecurityNumber != null ? person.SocialSecurityNumber : "");
                    //PID.20
                    sMessage += CreateNode("PID.20", "Element");
                    //PID.21
                    sMessage += CreateNode("PID.21", "Element"); //Blank
                    // Ethnicity and race both send the ExternalID of the linked lookup, or "" when
                    // the person has none.
                    sMessage += CreateNode("PID.22", "Element", "string", person.PrimaryEthnicity != null ? person.PrimaryEthnicity.ExternalID : "");
                    //PID.23
                    sMessage += CreateNode("PID.23", "Element"); //Blank
                    //PID.24
                    sMessage += CreateNode("PID.24", "Element"); //Blank
                    //PID.25
                    sMessage += CreateNode("PID.25", "Element"); //Blank
                    //PID.26
                    sMessage += CreateNode("PID.26", "Element"); //Blank
                    //PID.27
                    sMessage += CreateNode("PID.27", "Element"); //Blank
                    //PID.28
                    sMessage += CreateNode("PID.28", "Element"); //Blank
                    //PID.29
                    sMessage += CreateNode("PID.29", "Element"); //Blank
                    //PID.30
                    sMessage += CreateNode("PID.30", "Element", "string", (person.Deathdate != null) ? "Y" : "N");
                    // PID.31-53 Not Required
                    sMessage += CloseParentNode("PID");
                }
                else
                {
                    // Reached when validation fails. The element name comes from Fields indexed by
                    // MissingField.
                    throw GenerateException("Required field -" + Fields[MissingField] + " is missing in PID Segment", "SegmentGenerator_ORM.GeneratePID()");
                }

                return sMessage;
            }
            catch (Exception er)
            {
                // The rethrow wraps exceptions raised above as well, so a missing last name
                // reaches the caller as "1-Required field - LastName is missing in PID Segment".
                throw GenerateException("1-"+er.Message, "SegmentGenerator_ORM.GeneratePID()");
            }
        }

        /// <summary>
        /// Returns "" for a null or empty note, so callers can append the result without checking.
        /// NTE.1 is always "1", because each call writes at most one NTE.
        /// </summary>
        private string GenerateNTE(string sNotes)
        {
            string sMessage = "";       

            // Only null and "" are skipped; a note of spaces alone still produces an NTE segment.
            if (sNotes != null && sNotes != "")
            {
                    sMessage += OpenParentNode("NTE", "Segment");                                            
              
                    sMessage += CreateNode("NTE.1", "Element","string","1");
                    sMessage += CreateNode("NTE.2", "Element", "string", "");
                    sMessage += CreateNode("NTE.3", "Element", "string", sNotes);
                    sMessage += CloseParentNode("NTE");
            }
            return sMessage;
        }

        /// <summary>
        /// Builds a PD1 segment whose PD1.4 holds the patient's provider ExternalID and name parts.
        /// It returns null when the patient has no Provider. Failures are rethrown with a "3-"
        /// prefix.
        /// </summary>
        private string GeneratePD1(string PersonUid)
        {
            try
            {
                Patient patient = patientFactory.FindObject(new Guid(PersonUid));
                // The message starts as null. The first += concatenation treats null as empty, so
                // the result is the appended text alone.
                string sMessage = null;

                if (patient.Provider != null)
                {
                    string[] Fields = { };
                    string[] Values = { };
                    // Values is empty, so RequiredFieldValidation returns true and the segment is
                    // built whenever a provider exists.
                    if (RequiredFieldValidation(ref Values))
                    {
                        sMessage += OpenParentNode("PD1", "Segment");
                        //PD1.1
                        sMessage += CreateNode("PD1.1", "Element");  //Blank
                        //PD1.2
                        sMessage += CreateNode("PD1.2", "Element");  //Blank
                        //PD1.3
                        sMessage += CreateNode("PD1.3", "Element");  //Blank
                        //PD1.4
                        sMessage += OpenParentNode("PD1.4", "Composite Element");

                        // PD1.4 subcomponents go in this order: ID, last, first, middle, suffix,
                        // prefix. The provider's Person is dereferenced directly, so a provider
                        // without a Person ends in the catch.
                        sMessage += CreateNode("PD1.4.1", "Sub Component", "string", patient.Provider.ExternalID);
                        sMessage += CreateNode("PD1.4.2", "Sub Component", "string", patient.Provider.Person.LastName);
                        sMessage += CreateNode("PD1.4.3", "Sub Component", "string", patient.Provider.Person.FirstName);
                        sMessage += CreateNode("PD1.4.4", "Sub Component", "string", patient.Provider.Person.MiddleName);
                        sMessage += CreateNode("PD1.4.5", "Sub Component", "string", patient.Provider.Person.Suffix);
                        sMessage += CreateNode("PD1.4.6", "Sub Component", "string", patient.Provider.Person.Prefix);
                        sMessage += CloseParentNode("PD1.4");
                        sMessage += CloseParentNode("PD1");
                    }
                    else
                    {
                        throw GenerateException("Required field -" + Fields[MissingField] + " is missing in PD1 Segment", "SegmentGenerator_ORM.GeneratePD1()");
                    }
                }
                return sMessage;
            }
            catch (Exception er)
            {
                throw GenerateException("3-"+er.Message, "SegmentGenerator_ORM.GeneratePD1()");
            }
        }

        /// <summary>
        /// Builds one PV1 segment from the first row of the HL7FetchVisit_SO stored procedure for
        /// the visit. It returns "" when that row set is empty and throws "No data found" when no
        /// table comes back. Failures are rethrown with a "2-" prefix.
        /// </summary>
        private string GeneratePV1(string VisitUid)
        {
            string sMessage = "";
            try
            {
                // Parameters are passed as alternating name and value entries; here that is one
                // pair, @VisitUid and the visit Uid text.
                object[] parameters = { "@VisitUid", VisitUid };

                // The DataSet is assigned both to a local name and to the dsTable field. The
                // row-indexed RequiredFieldValidation overload reads the field, so it has to point
                // at this result. The using block disposes the DataSet when it ends.
                using (DataSet dsTable = this.dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchVisit_SO", parameters))
                {
                    string[] Fields = { };
                    if (dsTable.Tables.Count == 0)
                    {
                        throw GenerateException("No data found", "GeneratePV1");
                    }
                    // Only the first row is read. Extra rows returned by the procedure are
                    // ignored, and zero rows skip the segment, leaving the method's result "".
                    if (dsTable.Tables[0].Rows.Count > 0)
                    {
                            // Fields is empty, so this check passes without reading any column.
                            if (RequiredFieldValidation(ref Fields, 0))
                            {
                                sMessage += OpenParentNode("PV1", "Segment");
                                //PV1.1
                                sMessage += CreateNode("PV1.1", "Element", "numeric", "1"); // 1 based.. ie: count of the record being sent
                                //PV1.2
                                sMessage += CreateNode("PV1.2", "Element", "string", dsTable.Tables[0].Rows[0]["Patient Class"].ToString()); //get PV1.2 
                                //PV1.3
                                sMessage += OpenParentNode("PV1.3", "Composite Element");

                                sMessage += CreateNode("PV1.3.1", "Sub Component"); //Blank
                                sMessage += CreateNode("PV1.3.2", "Sub Component"); //Blank
                                sMessage += CreateNode("PV1.3.3", "Sub Component"); //Blank
                                sMessage += OpenParentNode("PV1.3.4", "Composite Element");
                                string patientLocationDepartment = dsTable.Tables[0].Rows[0]["Facility ID"].ToString();
                                sMessage += CreateNode("PV1.3.4.1", "Sub Component", "string", "");
                                sMessage += CreateNode("PV1.3.4.2", "Sub Component", "string", patientLocationDepartment); // 1.3.4.2=Department
                                sMessage += CloseParentNode("PV1.3.4");
                                sMessage += CloseParentNode("PV1.3");
                                //PV1.4 - Not Required
                                sMessage += CreateNode("PV1.4", "Element"); //Blank
                                //PV1.5 - Not Required
                                sMessage += CreateNode("PV1.5", "Element"); //Blank
                                //PV1.6 - Not Required
                                sMessage += CreateNode("PV1.6", "Element"); //Blank
                                //PV1.7 
                                sMessage += OpenParentNode("PV1.7", "Composite Element");
                                // Replace removes every occurrence of "PR" in the ID, not only a
                                // leading one. For example, "PR1042" becomes "1042".
                                sMessage += CreateNode("PV1.7.1", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer ID"].ToString().Replace("PR", "")); // Attending MD * ID
                                sMessage += CreateNode("PV1.7.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer LastName"].ToString()); // Attending MD * Last
                                sMessage += CreateNode("PV1.7.3", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer FirstName"].ToString()); // Attending MD * First
                                sMessage += CreateNode("PV1.7.4", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer Middle"].ToString()); // Attending MD * Middle
                                sMessage += CreateNode("PV1.7.5", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer Suffix"].ToString()); // Attending MD * Suffix
                                sMessage += CreateNode("PV1.7.6", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer Prefix"].ToString()); // Attending MD * Prefix
                                sMessage += CreateNode("PV1.7.7", "Sub Component"); //Blank
                                sMessage += CreateNode("PV1.7.8", "Sub Component"); //Blank
                                //PV1.7.9 UPIN
                                sMessage += OpenParentNode("PV1.7.9", "Composite Element");
                                // The UPIN composite is always opened and closed, but it stays
                                // empty unless the UPIN column has non-blank text. When it has
                                // text, the value goes in the second position and the literal
                                // "UPIN" in the third.
                                if (dsTable.Tables[0].Rows[0]["Renderer UPIN"].ToString().Trim() != "")
                                {
                                    sMessage += CreateNode("PV1.7.9.1", "Element");  //Blank
                                    sMessage += CreateNode("PV1.7.9.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer UPIN"].ToString()); // Attending MD * UPIN
                                    sMessage += CreateNode("PV1.7.9.3", "Element", "string", "UPIN");
                                }
                                sMessage += CloseParentNode("PV1.7.9");
                                sMessage += CloseParentNode("PV1.7");
                                //PV1.8   Referring MD
                                sMessage += OpenParentNode("PV1.8", "Composite Element");
                                // The referring provider fields follow the same layout as the
                                // attending ones in PV1.7, with the same removal of every "PR"
                                // from the ID.
                                sMessage += CreateNode("PV1.8.1", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring ID"].ToString().Replace("PR", ""));
                                sMessage += CreateNode("PV1.8.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring LastName"].ToString());
                                sMessage += CreateNode("PV1.8.3", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring FirstName"].ToString());
                                sMessage += CreateNode("PV1.8.4", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring Middle"].ToString());
                                sMessage += CreateNode("PV1.8.5", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring Suffix"].ToString());
                                sMessage += CreateNode("PV1.8.6", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring Prefix"].ToString());
                                sMessage += CreateNode("PV1.8.7", "Sub Component"); //Blank 
                                sMessage += CreateNode("PV1.8.8", "Sub Component"); //Blank

                                //get all fields from referring
                                sMessage += OpenParentNode("PV1.8.9", "Composite Element");
                                if (dsTable.Tables[0].Rows[0]["Referring UPIN"].ToString().Trim() != "")
                                {
                                    sMessage += CreateNode("PV1.8.9.1", "Element");  //Blank
                                    sMessage += CreateNode("PV1.8.9.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Referring UPIN"].ToString()); // Referring MD * UPIN
                                    sMessage += CreateNode("PV1.8.9.3", "Element", "string", "UPIN");
                                }

                                sMessage += CloseParentNode("PV1.8.9");
                                sMessage += CloseParentNode("PV1.8");
                                //PV1.9..PV1.18  - These Notes Not required for the current mapping
                                for (int i = 9; i <= 18; i++)
                                {
                                    // The loop runs i from 9 to 18 inclusive and writes ten blank
                                    // elements, which keeps PV1.19 in its position.
                                    sMessage += CreateNode("PV1." + i.ToString(), "Element");   //Blank
                                }


                                // The Visit ID column is read once and written to both PV1.19 and
                                // PV1.50.
                                string Visitid = dsTable.Tables[0].Rows[0]["Visit ID"].ToString();
                                sMessage += CreateNode("PV1.19", "Element", "string", Visitid);  // GET Visit
                                //PV1.20 - PV1.43
                                for (int i = 20; i < 44; i++)
                                {
                                    // The loop runs i from 20 to 43 and writes 24 blank elements.
                                    sMessage += CreateNode("PV1." + i.ToString(), "Element");   //Blank
                                }
                                // The admit date passes through SplitJoinDate, which adds the
                                // server's UTC offset and writes yyyyMMddHHmmss. The PID birth
                                // date, by contrast, is written as yyyyMMdd without any shift.
                                string admitDate = SplitJoinDate(dsTable.Tables[0].Rows[0]["Admit Date/Time"].ToString());
                                sMessage += CreateNode("PV1.44", "Element", "datetime", admitDate);

                                //PV1.45 - PV1.49
                                for (int i = 45; i < 50; i++)
                                {
                                    // The loop runs i from 45 to 49 and writes five blank elements
                                    // before PV1.50.
                                    sMessage += CreateNode("PV1." + i.ToString(), "Element");   //Blank
                                }
                                sMessage += CreateNode("PV1.50", "Element", "string", Visitid);

                            sMessage += CloseParentNode("PV1");
                            }
                            else
                            {
                                throw GenerateException("Required field -" + Fields[MissingField] + " is missing in PV1 Segment", "SegmentGenerator_ORM.GeneratePV1()");
                            }
                        
                    }
                    // The rows are cleared before the result is returned. The using block then
                    // disposes the DataSet, and the finally block clears the field.
                    dsTable.Clear();
                    return sMessage;
                }
            }
            catch (Exception er)
            {
                // Outside the using block, the name dsTable refers to the field, which the using
                // statement set to the same DataSet.
                dsTable.Clear();
                throw GenerateException("2-"+er.Message, "SegmentGenerator_ORM.GeneratePV1()");
            }
            finally
            {               
                // The field is disposed and set to null whether the method succeeded or not. Any
                // later row-indexed validation then needs a fresh fetch to set it again.
                dsTable.Dispose();
                dsTable = null;
            }

        }


        /// <summary>
        /// Emits one GT1 segment for each account of the person whose AccountResponsibleParty has a
        /// Person. GT1.1 is the account's position plus one, so skipped accounts leave gaps: if
        /// only the second account qualifies, its GT1.1 is "2". Failures are rethrown with a "2-"
        /// prefix.
        /// </summary>
        private string GenerateGT1(string PersonUid)
        {
            try
            {
                string sMessage = null;
                // The Guid in PersonUid selects every account of that person. The number of
                // accounts found is the number of GT1 segments that can appear.
                IEntityObjectList<Account> accounts = accountfactory.Find("PersonUid = {0}", new Guid(PersonUid));

                for (int i = 0; i < accounts.Count; i++)
                {
                    // Accounts whose responsible party has no Person produce no segment at all,
                    // not even an empty one.
                    if (accounts[i].AccountResponsibleParty.Person != null)
                    {
                        string[] temp1 = { "LastNAme", "FirstName" };
                        // The guarantor's last and first names are the required values. Either
                        // being null or whitespace throws, using the name from temp1 at the same
                        // index.
                        string[] temp2 = { accounts[i].AccountResponsibleParty.Person.LastName, accounts[i].AccountResponsibleParty.Person.FirstName };

                        if (RequiredFieldValidation(ref temp2))
                        {
                            sMessage += OpenParentNode("GT1", "Segment");
                            // Convert.ToString(i + 1) numbers the segment from 1 by the account's
                            // position in the list.
                            sMessage += CreateNode("GT1.1", "Element", "string", Convert.ToString(i + 1));
                            sMessage += CreateNode("GT1.2", "Element"); //Blank - Guarantor number not in message specs 
                            //GT1.3 
                            sMessage += OpenParentNode("GT1.3", "Composite Element");
                            sMessage += CreateNode("GT1.3.1", "Sub Component", "string", accounts[i].AccountResponsibleParty.Person.LastName);
                            sMessage += CreateNode("GT1.3.2", "Sub Component", "string", accounts[i].AccountResponsibleParty.Person.FirstName);
                            sMessage += CreateNode("GT1.3.3", "Sub Component", "string", accounts[i].AccountResponsibleParty.Person.MiddleName);
                            sMessage += CloseParentNode("GT1.3"); //GT1.3
                            //GT1.4 Not Required
                            sMessage += CreateNode("GT1.4", "Element", "string", "");

                            //GT1.5
                            sMessage += OpenParentNode("GT1.5", "Composite Element");
                            // With no address, five empty subcomponents keep GT1.5 the same shape.
                            // GT1.5 carries no country, unlike PID.11.
                            if (accounts[i].AccountResponsibleParty.Person.Address1 != null)
                            {
                                sMessage += CreateNode("GT1.5.1", "Sub Component", "string", accounts[i].AccountResponsibleParty.Person.Address1 != null ? accounts[i].AccountResponsibleParty.Person.Address1.Address1 : "");
                                sMessage += CreateNode("GT1.5.2", "Sub Component", "string", accounts[i].AccountResponsibleParty.Person.Address1 != null ? accounts[i].AccountResponsibleParty.Person.Address1.Address2 : "");
                                sMessage += CreateNode("GT1.5.3", "Sub Component", "string", accounts[i].AccountResponsibleParty.Person.Address1 != null ? accounts[i].AccountResponsibleParty.Person.Address1.City : "");
                                sMessage += CreateNode("GT1.5.4", "Sub Component", "string", accounts[i].AccountResponsibleParty.Person.Address1 != null ? accounts[i].AccountResponsibleParty.Person.Address1.State : "");
                                sMessage += CreateNode("GT1.5.5", "Sub Component", "string", accounts[i].AccountResponsibleParty.Person.Address1 != null ? accounts[i].AccountResponsibleParty.Person.Address1.Zip : "");
                            }
                            else
                            {
                                sMessage += CreateNode("GT1.5.1", "Sub Component", "string", "");
                                sMessage += CreateNode("GT1.5.2", "Sub Component", "string", "");
                                sMessage += CreateNode("GT1.5.3", "Sub Component", "string", "");
                                sMessage += CreateNode("GT1.5.4", "Sub Component", "string", "");
                                sMessage += CreateNode("GT1.5.5", "Sub Component", "string", "");
                            }

                            sMessage += CloseParentNode("GT1.5"); //GT1.5
                            //GT1.6
                            sMessage += CreateNode("GT1.6", "Element", "string", accounts[i].AccountResponsibleParty.Person.Phone1 != null ? accounts[i].AccountResponsibleParty.Person.Phone1.PhoneNumber : "");
                            //GT1.7
                            sMessage += CreateNode("GT1.7", "Element", "string", accounts[i].AccountResponsibleParty.Person.Phone2 != null ? accounts[i].AccountResponsibleParty.Person.Phone2.PhoneNumber : "");
                            //GT1.8
                            string dob = SplitJoinDateorm(accounts[i].AccountResponsibleParty.Person.Birthdate.ToString());
                            // The guarantor's birth date is yyyyMMdd text but, unlike PID.7, is
                            // typed string, so it is wrapped in CDATA.
                            sMessage += CreateNode("GT1.8", "Element", "string", dob);
                            //GT1.9
                            sMessage += CreateNode("GT1.9", "Element", "string", accounts[i].AccountResponsibleParty.Person.Gender != null ? accounts[i].AccountResponsibleParty.Person.Gender.ANSICode : "");
                            //GT1.10 - Not Required
                            sMessage += CreateNode("GT1.10", "Element", "string", ""); //Blank
                            //GT1.11 RELATIONSHIP
                            sMessage += CreateNode("GT1.11", "Element", "string", accounts[i].ResponsiblePartyRelationship != null && accounts[i].ResponsiblePartyRelationship.ExternalID != null ? accounts[i].ResponsiblePartyRelationship.ExternalID : "");
                            //GT1.12
                            sMessage += CreateNode("GT1.12", "Element", "string", accounts[i].AccountResponsibleParty.Person.SocialSecurityNumber);
                            //GT1.13 - GT1.15 Not required
                            sMessage += CreateNode("GT1.13", "Element"); //Blank
                            sMessage += CreateNode("GT1.14", "Element"); //Blank
                            sMessage += CreateNode("GT1.15", "Element"); //Blank
                            PersonEmployerFactory personEmployerFactory = new PersonEmployerFactory(objectContext);
                            IEntityObjectList<PersonEmployer> personEmployer =
                             personEmployerFactory.Find("PersonUid={0}", accounts[i].AccountResponsibleParty.Person.PersonUid);
                            // Each employer record repeats GT1.16 to GT1.20 inside the same GT1.
                            // Two employers therefore give two GT1.16 elements before GT1.21. With
                            // no employer, a single set of blank placeholders is written instead.
                            if (personEmployer.Count != 0)
                            {
                                // The employer's Corporation is dereferenced without a check, so
                                // an employer with no corporation ends in the catch. A missing
                                // address or phone only blanks those parts.
                                foreach (PersonEmployer personEmp in personEmployer)
                                {
                                    //GT1.16
                                    sMessage += CreateNode("GT1.16", "Element", "string", personEmp.Employer.Corporation.Name);
                                    //GT1.17
                                    sMessage += OpenParentNode("GT1.17", "Composite Element");

                                    // Each address part checks Address for null on its own, so a
                                    // missing address gives five empty subcomponents.
                                    sMessage += CreateNode("GT1.17.1", "Sub Component", "string", personEmp.Employer.Corporation.Address != null ? personEmp.Employer.Corporation.Address.Address1 : "");
                                    sMessage += CreateNode("GT1.17.2", "Sub Component", "string", personEmp.Employer.Corporation.Address != null ? personEmp.Employer.Corporation.Address.Address2 : "");
                                    sMessage += CreateNode("GT1.17.3", "Sub Component", "string", personEmp.Employer.Corporation.Address != null ? personEmp.Employer.Corporation.Address.City : "");
                                    sMessage += CreateNode("GT1.17.4", "Sub Component", "string", personEmp.Employer.Corporation.Address != null ? personEmp.Employer.Corporation.Address.State : "");
                                    sMessage += CreateNode("GT1.17.5", "Sub Component", "string", personEmp.Employer.Corporation.Address != null ? personEmp.Employer.Corporation.Address.Zip : "");
                                    sMessage += CloseParentNode("GT1.17");


                                    // With an employer, GT1.18 carries only the corporation's
                                    // first phone number as GT1.18.1; the branch without an
                                    // employer writes eight subcomponents.
                                    sMessage += OpenParentNode("GT1.18", "Composite Element");
                                    //GT1.18 Should be Work phonenumber
                                    sMessage += CreateNode("GT1.18.1", "Sub Component", "string", personEmp.Employer.Corporation.Phone1 != null ? personEmp.Employer.Corporation.Phone1.PhoneNumber : "");
                                    sMessage += CloseParentNode("GT1.18");
                                    //GT1.19
                                    sMessage += CreateNode("GT1.19", "Element", "string", accounts[i].AccountResponsibleParty.ExternalID);
                                    //GT1.20 Employment Status
                                    sMessage += CreateNode("GT1.20", "Element", "string", personEmp.EmploymentStatus != null ? personEmp.EmploymentStatus.ExternalID : "");
                                }
                            }
                            else
                            {
                                //GT1.16
                                sMessage += CreateNode("GT1.16", "Element", "string", "");
                                //GT1.17
                                sMessage += OpenParentNode("GT1.17", "Composite Element");

                                // Placeholder values keep GT1.16 to GT1.20 present when the
                                // guarantor has no employer record.
                                sMessage += CreateNode("GT1.17.1", "Sub Component", "string", "");
                                sMessage += CreateNode("GT1.17.2", "Sub Component", "string", "");
                                sMessage += CreateNode("GT1.17.3", "Sub Component", "string", "");
                                sMessage += CreateNode("GT1.17.4", "Sub Component", "string", "");
                                sMessage += CreateNode("GT1.17.5", "Sub Component", "string", "");
                                sMessage += CloseParentNode("GT1.17");


                                sMessage += OpenParentNode("GT1.18", "Composite Element");
                                //GT1.18 Should be Work phonenumber
                                sMessage += CreateNode("GT1.18.1", "Sub Component");
                                sMessage += CreateNode("GT1.18.2", "Sub Component");
                                sMessage += CreateNode("GT1.18.3", "Sub Component");
                                sMessage += CreateNode("GT1.18.4", "Sub Component");
                                sMessage += CreateNode("GT1.18.5", "Sub Component");
                                sMessage += CreateNode("GT1.18.6", "Sub Component", "string", "");
                                sMessage += CreateNode("GT1.18.7", "Sub Component", "string", "");
                                sMessage += CreateNode("GT1.18.8", "Sub Component", "string", "");

                                sMessage += CloseParentNode("GT1.18");
                                sMessage += CreateNode("GT1.19", "Element", "string", "");
                                //GT1.20
                                sMessage += CreateNode("GT1.20", "Element", "string", "");
                            }
                            //GT1.21
                            sMessage += CreateNode("GT1.21", "Element", "string", "");

                            //GT1.22 - GT1.55
                            for (int j = 22; j <= 55; j++)
                            {
                                // The loop runs j from 22 to 55 inclusive and writes 34 blank
                                // elements after GT1.21.
                                sMessage += CreateNode("GT1." + j.ToString(), "Element");   //Blank
                            }
                        }
                        else
                        {
                            // The message uses the element name from temp1 at MissingField, for
                            // example "Required field -FirstName is missing in GT1 Segment".
                            throw GenerateException("Required field -" + temp1[MissingField] + " is missing in GT1 Segment", "SegmentGenerator_ORM.GeneratePD1()");
                        }
                        // The close tag is written only after the validated branch finishes,
                        // because the else branch throws before reaching it.
                        sMessage += CloseParentNode("GT1");
                    }
                }//for loop
                Console.WriteLine("$$$$$$$$$$$$ GenerateGT1 Finished $$$$$$$$$");
                return sMessage;
            }
            catch (Exception er)
            {
                throw GenerateException("2-"+er.Message, "SegmentGenerator_ORM.GeneratePD1()");
            }
        }

        
        /// <summary>
        /// Emits one IN1 segment for each insurance plan held by the person, numbered from 1 by the
        /// local setId. Employer data comes from a single PersonEmployer lookup, and coverage dates
        /// and relationship from the AccountInsurance linked to the plan. It returns null when the
        /// person has no plans. Failures are rethrown with a "2-" prefix.
        /// </summary>
        private string GenerateIN1(string PersonUid)
        {

            try
            {
                Console.WriteLine("$$$$$$$$$$$$ GenerateIN1 Started $$$$$$$$$");
                string[] Fields = { };
                string sMessage = null;

                // Every PersonInsurancePlan of the person is visited, in the order the factory
                // returns them.
                IEntityObjectList<PersonInsurancePlan> personInsurancePlans = personinsuranceplanfactory.Find("PersonUid={0}", new Guid(PersonUid));
                int setId = 1;
                foreach (PersonInsurancePlan personInsurancePlan in personInsurancePlans)
                {
                    // Employer and account-insurance lookups are repeated for every plan. Either
                    // may be null, and each use below checks for that.
                    PersonEmployer personEmployer = personemployerfactory.FindUnique("PersonUid = {0}", personInsurancePlan.PersonUid);
                    AccountInsurance Accountinsurance = Accountinsurancefactory.FindUnique("PersonInsurancePlanUid = {0}", personInsurancePlan.PersonInsurancePlanUid);
                    string[] temp = {  };
                   
                    // temp is empty, so validation passes and every plan produces a segment.
                    if (RequiredFieldValidation(ref temp))
                    {
                        sMessage += OpenParentNode("IN1", "Segment");
                        //IN1.1 Set ID - IN1
                        sMessage += CreateNode("IN1.1", "Element", "string", setId.ToString());
                        //IN1.2 - Insurance Plan ID - No Index
                        sMessage += CreateNode("IN1.2", "Element"); //Blank
                        //IN1.3 - Insurance Company ID  
                        sMessage += OpenParentNode("IN1.3", "Composite Element");
                        // The insurance plan, its carrier and the carrier's Corporation are
                        // dereferenced without a check. Only the address and phone use null
                        // checks.
                        sMessage += CreateNode("IN1.3.1", "Sub Component", "string", personInsurancePlan.InsurancePlan.ExternalID != null ? personInsurancePlan.InsurancePlan.ExternalID : "");

                        sMessage += CloseParentNode("IN1.3");
                        //IN1.4 - Insurance Company Name 
                        sMessage += CreateNode("IN1.4", "Element", "string", personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Name);
                        //IN1.5
                        sMessage += OpenParentNode("IN1.5", "Composite Element");
                        sMessage += CreateNode("IN1.5.1", "Sub Component", "string", personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address.Address1 : "");
                        sMessage += CreateNode("IN1.5.2", "Sub Component", "string", personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address.Address2 : "");
                        sMessage += CreateNode("IN1.5.3", "Sub Component", "string", personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address.City : "");
                        sMessage += CreateNode("IN1.5.4", "Sub Component", "string", personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address.State : "");
                        sMessage += CreateNode("IN1.5.5", "Sub Component", "string", personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address.Zip : "");
                        sMessage += CloseParentNode("IN1.5");
                        //IN1.6
                        sMessage += CreateNode("IN1.6", "Element");
                        //IN1.7 - Insurance Company Phone
                        sMessage += OpenParentNode("IN1.7", "Composite Element");
                        sMessage += CreateNode("IN1.7.1", "Sub Component", "string", personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Phone1 != null ? personInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Phone1.PhoneNumber : "");
                        sMessage += CloseParentNode("IN1.7");
                        //IN1.8 - Group Number

                        sMessage += CreateNode("IN1.8", "Element", "string", personInsurancePlan.PlanGroupID != null ? personInsurancePlan.PlanGroupID : "");
                        //IN1.9 - Group Name
                        sMessage += CreateNode("IN1.9", "Element", "string", personInsurancePlan.Name);
                        //IN1.10 - Not required to map
                        sMessage += CreateNode("IN1.10", "Element"); //Blank

                        //IN1.11 
                        try
                        {
                            // IN1.11 is always written, with the employer corporation's name or
                            // "". That keeps the position of the date elements that follow.
                            if (personEmployer != null)
                            {
                                if (personEmployer.Employer != null)
                                {
                                    Console.WriteLine("$$$$$$$$$$$$ Person Insurance corporation Employer Entered $$$$$$$$$");
                                    sMessage += CreateNode("IN1.11", "Element", "string", personEmployer.Employer.Corporation != null ? personEmployer.Employer.Corporation.Name : "");
                                }
                                else
                                {
                                    sMessage += CreateNode("IN1.11", "Element", "string", "");
                                }
                            }
                            else
                            {
                                sMessage += CreateNode("IN1.11", "Element", "string", "");
                            }
                        }
                        catch (Exception er)
                        {
                            // Only the message is carried into the new exception. The outer catch
                            // then adds the "2-" prefix.
                            throw new Exception(er.Message);
                        }

                        Console.WriteLine("$$$$$$$$$$$$ Person Insurance corporation Employer Finished $$$$$$$$$");
                        // The dates stay null when there is no AccountPeriod. A null value written
                        // through CreateNode becomes an empty CDATA section.
                        string sDate = null;
                        string eDate = null;
                        if (Accountinsurance != null)
                        {
                            if (Accountinsurance.AccountPeriod != null)
                            {
                                // Effective and expiration dates pass through SplitJoinDate,
                                // giving 14-digit timestamps shifted by the server's UTC offset,
                                // or "" for unset dates.
                                sDate = SplitJoinDate(Accountinsurance.AccountPeriod.EffectiveDate.ToString());
                                eDate = SplitJoinDate(Accountinsurance.AccountPeriod.ExpirationDate.ToString());
                            }
                            sMessage += CreateNode("IN1.12", "Element", "string", sDate);
                            sMessage += CreateNode("IN1.13", "Element", "string", eDate);
                            //IN1.14
                            sMessage += CreateNode("IN1.14", "Element", "string", "");
                        }
                        else
                        {
                            sMessage += CreateNode("IN1.12", "Element", "string", "");
                            sMessage += CreateNode("IN1.13", "Element", "string", "");
                            //IN1.14
                            sMessage += CreateNode("IN1.14", "Element", "string", "");
                        }
                        //IN1.15 - Not required to map
                        sMessage += CreateNode("IN1.15", "Element"); //Blank
                        //IN1.16
                        sMessage += OpenParentNode("IN1.16", "Composite Element");
                        // The name written here is that of the plan's own Person, which is not
                        // necessarily the patient.
                        sMessage += CreateNode("IN1.16.1", "Sub Component", "string", personInsurancePlan.Person.LastName);
                        sMessage += CreateNode("IN1.16.2", "Sub Component", "string", personInsurancePlan.Person.FirstName);
                        sMessage += CreateNode("IN1.16.3", "Sub Component", "string", personInsurancePlan.Person.MiddleName);
                        sMessage += CloseParentNode("IN1.16");
                        //IN1.17
                        sMessage += CreateNode("IN1.17", "Element", "string", Accountinsurance != null && Accountinsurance.Relationship != null ? Accountinsurance.Relationship.ExternalID : "");
                        //IN1.18
                        string dob = SplitJoinDateorm(personInsurancePlan.Person.Birthdate.ToString());
                        // The insured person's birth date is written as yyyyMMdd inside CDATA.
                        sMessage += CreateNode("IN1.18", "Element", "string", dob);
                        Console.WriteLine("$$$$$$$$$$$$ Person Insurance Date of Birth Finished $$$$$$$$$");
                        //IN1.19
                        sMessage += OpenParentNode("IN1.19", "Composite Element");

                        // Each IN1.19 part is checked separately, so a missing address gives five
                        // empty subcomponents.
                        sMessage += CreateNode("IN1.19.1", "Sub Component", "string", personInsurancePlan.Person.Address1 != null ? personInsurancePlan.Person.Address1.Address1 : "");
                        sMessage += CreateNode("IN1.19.2", "Sub Component", "string", personInsurancePlan.Person.Address1 != null ? personInsurancePlan.Person.Address1.Address2 : "");
                        sMessage += CreateNode("IN1.19.3", "Sub Component", "string", personInsurancePlan.Person.Address1 != null ? personInsurancePlan.Person.Address1.City : "");
                        sMessage += CreateNode("IN1.19.4", "Sub Component", "string", personInsurancePlan.Person.Address1 != null ? personInsurancePlan.Person.Address1.State : "");
                        sMessage += CreateNode("IN1.19.5", "Sub Component", "string", personInsurancePlan.Person.Address1 != null ? personInsurancePlan.Person.Address1.Zip : "");
                        sMessage += CloseParentNode("IN1.19");
                        //IN1.20 - Not required to map
                        sMessage += CreateNode("IN1.20", "Element"); //Blank
                        //IN1.21 - Not required to map
                        sMessage += CreateNode("IN1.21", "Element"); //Blank
                        //IN1.22
                        sMessage += CreateNode("IN1.22", "Element", "string", "");
                        //IN1.23
                        sMessage += CreateNode("IN1.23", "Element"); //Not required to map
                        //IN1.24
                        sMessage += CreateNode("IN1.24", "Element"); //Blank
                        //IN1.25
                        sMessage += CreateNode("IN1.25", "Element"); //Blank
                        //IN1.26
                        sMessage += CreateNode("IN1.26", "Element"); //Blank
                        //IN1.27
                        sMessage += CreateNode("IN1.27", "Element"); //Blank
                        //IN1.28
                        sMessage += CreateNode("IN1.28", "Element"); //Blank
                        //IN1.29
                        sMessage += CreateNode("IN1.29", "Element"); //Blank
                        //IN1.30
                        sMessage += CreateNode("IN1.30", "Element"); //Blank
                        //IN1.31
                        sMessage += CreateNode("IN1.31", "Element"); //Blank
                        //IN1.32
                        sMessage += CreateNode("IN1.32", "Element"); //Blank
                        //IN1.33
                        sMessage += CreateNode("IN1.33", "Element"); //Blank
                        //IN1.34
                        sMessage += CreateNode("IN1.34", "Element"); //Blank
                        //IN1.35
                        sMessage += CreateNode("IN1.35", "Element"); //Blank
                        //IN1.36
                        sMessage += CreateNode("IN1.36", "Element", "string", personInsurancePlan.PlanMemberID);
                        //IN1.37
                        sMessage += CreateNode("IN1.37", "Element"); //Blank
                        //IN1.38
                        sMessage += CreateNode("IN1.38", "Element"); //Blank
                        //IN1.39
                        sMessage += CreateNode("IN1.39", "Element"); //Blank
                        //IN1.40
                        sMessage += CreateNode("IN1.40", "Element"); //Blank
                        //IN1.41
                        sMessage += CreateNode("IN1.41", "Element"); //Blank
                        //IN1.42
                        sMessage += CreateNode("IN1.42", "Element"); //Blank
                        //IN1.43
                        sMessage += CreateNode("IN1.43", "Element", "string", personInsurancePlan.Person.Gender != null ? personInsurancePlan.Person.Gender.ANSICode : "");
                        //IN1.44
                        sMessage += OpenParentNode("IN1.44", "Composite Element");
                        // Five address subcomponents are written in every branch, filled only when
                        // the person has an employer with a Corporation.
                        if (personEmployer != null)
                        {
                            if (personEmployer.Employer != null && personEmployer.Employer.Corporation != null)
                            {
                                sMessage += CreateNode("IN1.44.1", "Sub Component", "string", personEmployer.Employer.Corporation.Address != null ? personEmployer.Employer.Corporation.Address.Address1 : "");
                                sMessage += CreateNode("IN1.44.2", "Sub Component", "string", personEmployer.Employer.Corporation.Address != null ? personEmployer.Employer.Corporation.Address.Address2 : "");
                                sMessage += CreateNode("IN1.44.3", "Sub Component", "string", personEmployer.Employer.Corporation.Address != null ? personEmployer.Employer.Corporation.Address.City : "");
                                sMessage += CreateNode("IN1.44.4", "Sub Component", "string", personEmployer.Employer.Corporation.Address != null ? personEmployer.Employer.Corporation.Address.State : "");
                                sMessage += CreateNode("IN1.44.5", "Sub Component", "string", personEmployer.Employer.Corporation.Address != null ? personEmployer.Employer.Corporation.Address.Zip : "");
                            }
                            else
                            {
                                sMessage += CreateNode("IN1.44.1", "Sub Component", "string", "");
                                sMessage += CreateNode("IN1.44.2", "Sub Component", "string", "");
                                sMessage += CreateNode("IN1.44.3", "Sub Component", "string", "");
                                sMessage += CreateNode("IN1.44.4", "Sub Component", "string", "");
                                sMessage += CreateNode("IN1.44.5", "Sub Component", "string", "");
                            }
                        }
                        else
                        {
                            sMessage += CreateNode("IN1.44.1", "Sub Component", "string", "");
                            sMessage += CreateNode("IN1.44.2", "Sub Component", "string", "");
                            sMessage += CreateNode("IN1.44.3", "Sub Component", "string", "");
                            sMessage += CreateNode("IN1.44.4", "Sub Component", "string", "");
                            sMessage += CreateNode("IN1.44.5", "Sub Component", "string", "");
                        }
                        sMessage += CloseParentNode("IN1.44");
                        //IN1.45
                        sMessage += CreateNode("IN1.45", "Element"); //Blank
                        //IN1.46
                        sMessage += CreateNode("IN1.46", "Element"); //Blank
                        //IN1.47
                        sMessage += CreateNode("IN1.47", "Element"); //Blank
                        //IN1.48
                        sMessage += CreateNode("IN1.48", "Element"); //Blank
                        //IN1.49
                        sMessage += CreateNode("IN1.49", "Element"); //Blank
                        //IN1.50 - IN1.53 - Not required to map
                        sMessage += CloseParentNode("IN1");
                        // setId increases only after a segment is complete. If the plan list is
                        // empty, no IN1 is written and the method returns null.
                        setId++;
                    }
                    else
                    {
                        throw GenerateException("Required field -" + Fields[MissingField] + " is missing in IN1 Segment", "SegmentGenerator_ORM.GenerateIN1()");
                    }
                }
                Console.WriteLine("$$$$$$$$$$$$ GenerateIN1 Finished $$$$$$$$$");
                return sMessage;
            }
            catch (Exception er)
            {
                throw GenerateException("2-"+er.Message, "SegmentGenerator_ORM.GenerateIN1()");
            }
        }

        //ORDER
        private string GenerateORC(string sVisitUid)
        {
            // Builds a single ORC segment from the first ObservationOrder of the visit. It holds
            // the HL7FetchMessageUids result in the dsTable field while doing so. Failures are
            // rethrown with a "3-" prefix, and the finally block disposes the field and sets it to
            // null.
            try
            {
                object[] parameters = { "@VisitUid", sVisitUid };
                // The fetched DataSet fills the dsTable field, but no value in the segment is read
                // from it; all values come from the observation order.
                using (DataSet dsTable = this.dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchMessageUids", parameters))
                {
                    string[] Fields = { };
                    string[] Values;
                    string sMessage = null; //Formatting pre-cautionary measure in case nothing returns

                    // FindFirst takes one order for the visit and applies no lab or performed
                    // filter. The order must exist, because its TrackingNum is read without a
                    // check.
                    ObservationOrder obserOrders = obsorderfactory.FindFirst("VisitUid={0}", new Guid(sVisitUid));
                    if (RequiredFieldValidation(ref Fields))
                    {
                        sMessage += OpenParentNode("ORC", "Segment");
                        //ORC.1
                        sMessage += CreateNode("ORC.1", "Element", "string", "NW");
                        //ORC.2.1
                        sMessage += OpenParentNode("ORC.2", "Composite Element");

                        // The order's tracking number appears both here in ORC.2.1 and in each
                        // OBR.2.
                        sMessage += CreateNode("ORC.2.1", "Sub Component", "string", obserOrders.TrackingNum); //ORC.2
                        sMessage += CloseParentNode("ORC.2");
                        //ORC.3
                        sMessage += CreateNode("ORC.3", "Element"); //Blank
                        //ORC.4
                        sMessage += CreateNode("ORC.4", "Element"); //Blank
                        //ORC.5
                        sMessage += CreateNode("ORC.5", "Element"); //Blank
                        //ORC.6
                        sMessage += CreateNode("ORC.6", "Element"); //Blank
                        //ORC.7
                        sMessage += CreateNode("ORC.7", "Element"); //Blank
                        //ORC.8
                        sMessage += CreateNode("ORC.8", "Element"); //Blank
                        //ORC.9
                        string orcDateTime = SplitJoinDate(obserOrders.OrderDateTime.ToString());

                        // The order date is written as a 14-digit timestamp shifted by the
                        // server's UTC offset, inside CDATA.
                        sMessage += CreateNode("ORC.9", "Element", "string", orcDateTime);
                        //ORC.10
                        sMessage += CreateNode("ORC.10", "Element", "string", obserOrders.Technician);
                        //ORC.11
                        sMessage += CreateNode("ORC.11", "Element", "string", "");

                        //ORC.12.1 (obs.provider -> provider !externalId)
                        sMessage += OpenParentNode("ORC.12", "Composite Element");
                        // Each ordering-provider part checks OrderProvider for null separately and
                        // falls back to "".
                        sMessage += CreateNode("ORC.12.1", "Sub Component", "string", obserOrders.OrderProvider != null ? obserOrders.OrderProvider.ExternalID : "");
                        //ORC.12.2 (obs.provider -> person.last name)
                        sMessage += CreateNode("ORC.12.2", "Sub Component", "string", obserOrders.OrderProvider != null ? obserOrders.OrderProvider.Person.LastName : "");
                        //ORC.12.3 (obs.provider -> person.firstname)
                        sMessage += CreateNode("ORC.12.3", "Sub Component", "string", obserOrders.OrderProvider != null ? obserOrders.OrderProvider.Person.FirstName : "");
                        //ORC.12.4
                        sMessage += CreateNode("ORC.12.4", "Sub Component", "string", obserOrders.OrderProvider != null ? obserOrders.OrderProvider.Person.MiddleName : "");
                        //ORC.12.5
                        sMessage += CreateNode("ORC.12.5", "Sub Component", "string", obserOrders.OrderProvider != null ? obserOrders.OrderProvider.Person.Suffix : "");
                        sMessage += CloseParentNode("ORC.12");
                        //ORC.13 
                        sMessage += OpenParentNode("ORC.13", "Composite Element");
                        sMessage += CreateNode("ORC.13.1", "Sub Component", "string", ""); //Blank
                        sMessage += CreateNode("ORC.13.2", "Sub Component", "string", ""); //Blank
                        //ORC.13.3
                        sMessage += CreateNode("ORC.13.3", "Sub Component", "string", ""); //Blank
                        //ORC.13.4 - 13.4.2 ServiceSite
                        sMessage += OpenParentNode("ORC.13.4", "Composite Element");
                        sMessage += CreateNode("ORC.13.4.1", "Sub Component", "string", ""); //Blank
                        // The visit's ServiceSite ExternalID goes in the nested ORC.13.4.2. The
                        // visit itself is read without a null check.
                        sMessage += CreateNode("ORC.13.4.2", "Sub Component", "string", (obserOrders.Visit.ServiceSite != null) ? obserOrders.Visit.ServiceSite.ExternalID : "");
                        sMessage += CloseParentNode("ORC.13.4");
                        sMessage += CloseParentNode("ORC.13");
                        //ORC.14
                        sMessage += CreateNode("ORC.14", "Element"); //Blank
                        //ORC.15
                        sMessage += CreateNode("ORC.15", "Element"); //Blank
                        //ORC.16
                        sMessage += CreateNode("ORC.16", "Element"); //Blank 
                        //ORC.17
                        sMessage += CreateNode("ORC.17", "Element"); //Blank
                        //ORC.18
                        sMessage += CreateNode("ORC.18", "Element"); //Blank
                        //ORC.19
                        sMessage += CreateNode("ORC.19", "Element"); //Blank
                        //ORC.20
                        sMessage += CreateNode("ORC.20", "Element", "string", ""); //Blank
                        //ORC.21 
                        sMessage += CreateNode("ORC.21", "Element"); //Blank
                        //ORC.22
                        sMessage += CreateNode("ORC.22", "Element"); //Blank
                        //ORC.23
                        sMessage += CreateNode("ORC.23", "Element"); //Blank
                        //ORC.24
                        sMessage += CreateNode("ORC.24", "Element"); //Blank
                        // The segment closes after ORC.24; no later ORC elements are written.
                        sMessage += CloseParentNode("ORC");
                    }
                    else
                    {
                        throw GenerateException("Required field -" + Fields[MissingField] + " is missing in ORC Segment", "SegmentGenerator_ORM.GenerateORC()");
                    }
                    Console.WriteLine("$$$$$$$$$$$$ GenerateORC Finished $$$$$$$$$");
                    return sMessage;
                }
            }
            catch (Exception er)
            {
                throw GenerateException("3-"+er.Message, "SegmentGenerator_ORM.GenerateORC()");
            }
            finally
            {
                // The field, not a local, is disposed and set to null here, after the using block
                // has already disposed the same DataSet.
                dsTable.Dispose();
                dsTable = null;
            }

        }



        /// <summary>
        /// Builds one OBR per order for the visit that is linked to LabGuid and whose visit
        /// procedure is not performed, numbered from 1. After each OBR come that order's NTE, DG1
        /// and OBX segments. It returns null when nothing matches. Failures, including those from
        /// the follow-on builders, are rethrown with a "4-" prefix.
        /// </summary>
        private string GenerateOBR(string sVisitUid)
        {
            try
            {
                // observation orders of the visit that are not yet performed and belong to the lab
                string query = "VisitProcedure.IsPerformed = 0 and VisitUid={0} and LaboratoryUid={1}";
                // The two arguments fill the {0} and {1} placeholders, so LabGuid has to be set by
                // GenerateXMLSegments before this call.
                IEntityObjectList<ObservationOrder> obs = obsorderfactory.Find(query, new Guid(sVisitUid), LabGuid);
                int obsCount = obs.Count;

                string[] Fields = { };
                string[] Values;

                string sMessage=null;
                // k runs from 1 and goes up once per order. It is written as OBR.1, so three
                // matching orders are numbered 1, 2 and 3.
                int k = 1;


                foreach (ObservationOrder obsOrder in obs)
                {
                    
                    //OBR.
                    if (RequiredFieldValidation(ref Fields))
                    {

                        sMessage += OpenParentNode("OBR", "Segment");

                        //OBR.1
                        sMessage += CreateNode("OBR.1", "Element", "string", Convert.ToString(k));
                        //OBR.2
                        //tracking number
                        sMessage += CreateNode("OBR.2", "Element", "string", obsOrder.TrackingNum);
                        //OBR.3  - NO INDEX
                        sMessage += CreateNode("OBR.3", "Element");
                      
                        //OBR.4
                        sMessage += OpenParentNode("OBR.4", "Composite Element");

                        if (obsOrder.VisitProcedure != null)
                        {
                            
                                // The procedure's ExternalID is kept in sTestOrderCode for the OBX
                                // segments appended after this OBR. When the procedure is missing
                                // or performed, OBR.4 is empty and the field keeps its previous
                                // value.
                                if (obsOrder.VisitProcedure.Procedure != null && !obsOrder.VisitProcedure.IsPerformed)
                            {
                                    this.sTestOrderCode = obsOrder.VisitProcedure.Procedure.ExternalID;
                                    sMessage += CreateNode("OBR.4.1", "Sub Component", "string", obsOrder.VisitProcedure.Procedure.ExternalID);
                                    sMessage += CreateNode("OBR.4.2", "Sub Component", "string", obsOrder.VisitProcedure.Procedure.ShortDescription);
                                
                            }
                            else
                            {
                                sMessage += CreateNode("OBR.4.1", "Sub Component", "string", "");
                                sMessage += CreateNode("OBR.4.2", "Sub Component", "string", "");
                            }
                        }                       
                        else
                        {
                            sMessage += CreateNode("OBR.4.1", "Sub Component", "string", "");
                            sMessage += CreateNode("OBR.4.2", "Sub Component", "string", "");
                        }
                        
                        sMessage += CloseParentNode("OBR.4");


                        //OBR.5
                        sMessage += CreateNode("OBR.5", "Element");     //Blank
                        //OBR.6
                        string sOrderDateTime = SplitJoinDate(obsOrder.OrderDateTime.ToString());
                        // The same order timestamp fills both OBR.6 and OBR.7.
                        sMessage += CreateNode("OBR.6", "Element", "string", sOrderDateTime);
                        //OBR.7
                        sMessage += CreateNode("OBR.7", "Element", "string", sOrderDateTime);
                        //OBR.8
                        sMessage += CreateNode("OBR.8", "Element");   //Blank
                        //OBR.9
                        sMessage += CreateNode("OBR.9", "Element");  //Blank
                        //OBR.10
                        sMessage += CreateNode("OBR.10", "Element"); //Blank
                        //OBR.11
                        sMessage += CreateNode("OBR.11", "Element");  //Blank
                        //OBR.12
                        sMessage += CreateNode("OBR.12", "Element");  //Blank
                        //OBR.13
                        sMessage += CreateNode("OBR.13", "Element");   //Blank
                        //OBR.14
                        //ReceiveDateTime
                        string sReceiveDateTime = SplitJoinDate(obsOrder.ReceiveDateTime.ToString());
                        // The receive time goes through the same SplitJoinDate conversion, so an
                        // unset value gives "".
                        sMessage += CreateNode("OBR.14", "Element", "string", sReceiveDateTime);

                        //OBR.15
                        sMessage += OpenParentNode("OBR.15", "Composite Element");
                        sMessage += CreateNode("OBR.15.1", "Sub Component"); //Not required to map
                        sMessage += CreateNode("OBR.15.2", "Sub Component"); //Not required to map
                        sMessage += CreateNode("OBR.15.3", "Sub Component", "string", ""); //Blank
                        sMessage += CloseParentNode("OBR.15");

                        //OBR.16
                        sMessage += OpenParentNode("OBR.16", "Composite Element");
                        // Both branches write seven OBR.16 subcomponents, so the element keeps the
                        // same shape with or without an ordering provider.
                        if (obsOrder.OrderProvider != null)
                        {
                            sMessage += CreateNode("OBR.16.1", "Sub Component", "string", obsOrder.OrderProvider.ExternalID);
                            sMessage += CreateNode("OBR.16.2", "Sub Component", "string", obsOrder.OrderProvider.Person.LastName);
                            sMessage += CreateNode("OBR.16.3", "Sub Component", "string", obsOrder.OrderProvider.Person.FirstName);
                            sMessage += CreateNode("OBR.16.4", "Sub Component", "string", obsOrder.OrderProvider.Person.MiddleName);
                            sMessage += CreateNode("OBR.16.5", "Sub Component", "string", obsOrder.OrderProvider.Person.Suffix);
                            sMessage += CreateNode("OBR.16.6", "Sub Component"); //Not required to map
                            sMessage += CreateNode("OBR.16.7", "Sub Component"); //Not required to map
                            sMessage += CloseParentNode("OBR.16");
                        }
                        else {
                            sMessage += CreateNode("OBR.16.1", "Sub Component", "string", "");
                            sMessage += CreateNode("OBR.16.2", "Sub Component", "string", "");
                            sMessage += CreateNode("OBR.16.3", "Sub Component", "string", "");
                            sMessage += CreateNode("OBR.16.4", "Sub Component", "string", "");
                            sMessage += CreateNode("OBR.16.5", "Sub Component", "string", "");
                            sMessage += CreateNode("OBR.16.6", "Sub Component"); //Not required to map
                            sMessage += CreateNode("OBR.16.7", "Sub Component"); //Not required to map
                            sMessage += CloseParentNode("OBR.16");
                        }
                        //OBR.17
                        sMessage += CreateNode("OBR.17", "Element"); //Blank
                        //OBR.18
                        sMessage += CreateNode("OBR.18", "Element"); //Blank
                        //OBR.19
                        sMessage += CreateNode("OBR.19", "Element"); //Blank
                        //OBR.20
                        sMessage += CreateNode("OBR.20", "Element"); //Blank
                        //OBR.21
                        sMessage += CreateNode("OBR.21", "Element"); //Blank
                        //OBR.22
                        sMessage += CreateNode("OBR.22", "Element"); //Blank
                        //OBR.23
                        sMessage += CreateNode("OBR.23", "Element"); //Blank
                        //OBR.24
                        sMessage += CreateNode("OBR.24", "Element"); //Blank
                        //OBR.25
                        sMessage += CreateNode("OBR.25", "Element"); //Blank
                        //OBR.26
                        sMessage += CreateNode("OBR.26", "Element"); //Blank
                        //OBR.27
                        sMessage += OpenParentNode("OBR.27", "Composite Element");
                        sMessage += CreateNode("OBR.27.1", "Sub Component"); //Blank
                        sMessage += CreateNode("OBR.27.2", "Sub Component"); //Blank
                        sMessage += CreateNode("OBR.27.3", "Sub Component"); //Blank
                        sMessage += CreateNode("OBR.27.4", "Sub Component"); //Blank
                        sMessage += CreateNode("OBR.27.5", "Sub Component"); //Blank
                        //Urgent Type - S is sent for urgent type 1, nothing otherwise
                        
                        if (!obsOrder.IsDBNullValue("UrgentTypeID") )
                        {
                            if (obsOrder.UrgentTypeID.ToString() == "1")
                                sMessage += CreateNode("OBR.27.6", "Sub Component", "string", "S");
                            else
                                sMessage += CreateNode("OBR.27.6", "Sub Component", "string", "");
                        }
                        else
                            sMessage += CreateNode("OBR.27.6", "Sub Component", "string", "");
                        
                        sMessage += CloseParentNode("OBR.27");

                         //OBR.28
                        sMessage += CreateNode("OBR.28", "Element"); //Blank
                        //OBR.29
                        sMessage += CreateNode("OBR.29", "Element"); //Blank
                        //OBR.30
                        sMessage += CreateNode("OBR.30", "Element"); //Blank
                        //OBR.31
                        sMessage += CreateNode("OBR.31", "Element", "string", ""); //Blank
                        //OBR.32
                        sMessage += CreateNode("OBR.32", "Element"); //Blank
                        //OBR.33
                        sMessage += CreateNode("OBR.33", "Element"); //Blank
                        //OBR.34
                        sMessage += CreateNode("OBR.34", "Element"); //Blank
                        //OBR.35
                        sMessage += CreateNode("OBR.35", "Element"); //Blank
                        //OBR.36
                        sMessage += CreateNode("OBR.36", "Element"); //Blank
                        //OBR.37
                        sMessage += CreateNode("OBR.37", "Element"); //Blank
                        //OBR.38
                        sMessage += CreateNode("OBR.38", "Element"); //Blank
                        //OBR.39
                        sMessage += CreateNode("OBR.39", "Element"); //Blank
                        //OBR.40
                        sMessage += CreateNode("OBR.40", "Element"); //Blank
                        //OBR.41
                        sMessage += CreateNode("OBR.41", "Element"); //Blank
                        //OBR.42
                        sMessage += CreateNode("OBR.42", "Element"); //Blank
                        //OBR.43
                        sMessage += CreateNode("OBR.43", "Element"); //Blank
                        //OBR.44
                        sMessage += CreateNode("OBR.44", "Element"); //Blank
                        //OBR.45
                        sMessage += CreateNode("OBR.45", "Element"); //Blank
                        
                        sMessage += CloseParentNode("OBR");

                        // Follow-on segments are written only when the order has a
                        // VisitProcedureUid and that procedure is not performed, which the query
                        // already requires. The result is an OBR followed by an optional NTE, one
                        // DG1 per listed diagnosis and one OBX per template control.
                        if (((obsOrder.VisitProcedure == null) || (!obsOrder.VisitProcedure.IsPerformed)) && ((obsOrder.VisitProcedureUid != Guid.Empty) && (!obsOrder.VisitProcedure.IsPerformed)))
                        {
                            //the visit procedure holds the notes
                            sMessage = sMessage + this.GenerateNTE(obsOrder.VisitProcedure.Notes);
                            // DG1 and OBX look up the visit procedure again by its Uid, passed as
                            // text and parsed back to a Guid inside each method.
                            sMessage = sMessage+GenerateDG1(obsOrder.VisitProcedureUid.ToString());
                              Console.WriteLine("$$$$$$$$$$$$ DG1 Generated $$$$$$$$$");


                            // GenerateOBX reads sTestOrderCode, so it must run after this order's
                            // OBR has set it.
                            sMessage = sMessage+GenerateOBX(obsOrder.VisitProcedureUid.ToString());
                             Console.WriteLine("$$$$$$$$$$$$ OBX Generated $$$$$$$$$");
                        }

                    }
                    else
                    {
                        throw GenerateException("Required field -" + Fields[MissingField] + " is missing in OBR Segment", "SegmentGenerator_ORM.GenerateOBR()");
                    }

                    k++;
                }
                // sMessage is still null when no orders matched, and the caller's concatenation
                // then adds nothing.
                return sMessage;
            }
            catch (Exception er)
            {
                // Prefixes nest. A DG1 failure arrives here as "5-..." and leaves as "4-5-...".
                // GenerateXMLSegments then keeps that text unchanged.
                throw GenerateException("4-"+er.Message, "SegmentGenerator_ORM.GenerateOBR()");
            }
        }

        /// <summary>
        /// Writes one DG1 segment for each diagnosis of the visit procedure whose DisplayOrder is
        /// above zero, numbered from 1 in the order the factory returns them. It returns null when
        /// there are none. Failures are logged and rethrown with a "5-" prefix.
        /// </summary>
        private string GenerateDG1(string VisitProcedureUid)
        {
            try
            {
                Console.WriteLine("$$$$$$$$$$$$ GenerateDG1 starter $$$$$$$$$" );
                string sMessage = null;
                string[] Fields=new string[] { };
               IEntityObjectList<VisitProcedureDiagnosis> dgns = null;
               string[] temp = new string[0];
               VisitProcedureDiagnosisFactory visitProcedureDiagnosisFactory = new VisitProcedureDiagnosisFactory(objectContext);
               // Diagnoses with DisplayOrder of zero or less are left out of the message.
               dgns = visitProcedureDiagnosisFactory.Find("VisitProcedureUid = {0} AND DisplayOrder > 0", new Guid(VisitProcedureUid));

               for (int j = 0; j < dgns.Count; j++)
               {
                       // temp is empty, so every diagnosis passes validation.
                       if (RequiredFieldValidation(ref temp))
                       {
                          
                           sMessage += OpenParentNode("DG1", "Segment");

                           // DG1.1 is the loop position plus one, so the first diagnosis is "1".
                           sMessage += CreateNode("DG1.1", "Element", "string", Convert.ToString(j + 1));
                           sMessage += CreateNode("DG1.2", "Element");
                           sMessage += OpenParentNode("DG1.3", "Composite Element");
                          
                           // The code and description come from the linked VisitDiagnosis and
                           // Diagnosis, which are read without null checks.
                           sMessage += CreateNode("DG1.3.1", "Sub Component", "string", dgns[j].VisitDiagnosis.Diagnosis.Code);
                           sMessage += CreateNode("DG1.3.2", "Sub Component", "string", dgns[j].VisitDiagnosis.Diagnosis.CodeDescription);
                           // A fixed literal fills the coding-system subcomponent for every
                           // diagnosis, whatever the code.
                           sMessage += CreateNode("DG1.3.3", "Sub Component", "string", "I9C");
                           sMessage += CloseParentNode("DG1.3");
                           sMessage += CreateNode("DG1.4", "Element");
                           sMessage += CreateNode("DG1.5", "Element");
                           sMessage += CreateNode("DG1.6", "Element");
                           sMessage += CreateNode("DG1.7", "Element");
                           sMessage += CreateNode("DG1.8", "Element");
                           sMessage += CreateNode("DG1.9", "Element");
                            sMessage += CreateNode("DG1.10", "Element");
                            sMessage += CreateNode("DG1.11", "Element");
                            sMessage += CreateNode("DG1.12", "Element");
                            sMessage += CreateNode("DG1.13", "Element");
                            sMessage += CreateNode("DG1.14", "Element");
                            sMessage += CreateNode("DG1.15", "Element");
                            sMessage += CreateNode("DG1.16", "Element");
                            sMessage += CreateNode("DG1.17", "Element");
                            sMessage += CreateNode("DG1.18", "Element");
                            sMessage += CreateNode("DG1.19", "Element");
                            sMessage += CloseParentNode("DG1");
                        }
                       else
                       {
                           throw GenerateException("Required field -" + Fields[MissingField] + " is missing in DG1 Segment", "SegmentGenerator_ORM.GenerateDG1()");
                       }
                  
               }
               Console.WriteLine("$$$$$$$$$$$$ GenerateDG1 Finished $$$$$$$$$" );
                return sMessage;
            }
            catch (Exception er)
            {
                Console.WriteLine("$$$$$$$$$$$$ GenerateDG1 Error $$$$$$$$$" +er.Message );
                throw GenerateException("5-" + er.Message, "SegmentGenerator_ORM.GenerateDG1()");
            }

        }


        /// <summary>
        /// Writes one OBX segment for each control defined on the procedure's note template. The
        /// template is found through RelProcedureDpn, then ListUserDefinedTemplate, its control
        /// group and that group's controls. Each OBX.5 value is taken from the procedure's saved
        /// note XML. It returns null when no RelProcedureDpn matches. Failures are logged and
        /// rethrown with a "6-" prefix.
        /// </summary>
        private string GenerateOBX(string VisitProcedureUid)
        {
            try
            {
                Console.WriteLine("$$$$$$$$$$$$ GenerateOBX Started $$$$$$$$$");
                string sMessage = null;
                string[] Fields=new string[] {};
                string[] temp = new string[0];
            VisitProcedure visitProcedure=null;
            visitProcedure = visitprocedurefactory.FindUnique("VisitProcedureUid = {0}", new Guid(VisitProcedureUid));
            // The link must match both the procedure and the template recorded on the visit
            // procedure. Without a match, no OBX is written.
            RelProcedureDpn relprocdpn = relproceduredpnfact.FindFirst("ProcedureUid = {0} and UserDefinedTemplateUid = {1}", visitProcedure.ProcedureUid, visitProcedure.UserDefinedTemplateUid);
            
            if (relprocdpn != null)
            {
            ListUserDefinedTemplateFactory listUserDefinedTemplateFact = new ListUserDefinedTemplateFactory(objectContext);
            ListUserDefinedTemplate listUserDefinedTemplate = listUserDefinedTemplateFact.FindUnique("UserDefinedTemplateUid = {0}", relprocdpn.UserDefinedTemplateUid);
              
            ListUserDefinedControlGroupFactory listUserDefinedControlGroupFact = new ListUserDefinedControlGroupFactory(objectContext);
            // The template and control group are dereferenced in turn. If either is missing, the
            // method ends in the catch.
            ListUserDefinedControlGroup listUserDefinedControlGroup = listUserDefinedControlGroupFact.FindUnique("UserDefinedControlGroupUid = {0}", listUserDefinedTemplate.UserDefinedControlGroupUid);
            ListUserDefinedControlFactory userDefinedControlFactory = new ListUserDefinedControlFactory(objectContext);
            
            IEntityObjectList<ListUserDefinedControl> listUserDefinedControl = userDefinedControlFactory.Find("UserDefinedControlGroupUid = {0}", listUserDefinedControlGroup.UserDefinedControlGroupUid);
            // count numbers the OBX segments from 1, one per control.
            int count = 1;
                    foreach (ListUserDefinedControl userdefctrols in listUserDefinedControl)
                    {
                        if (RequiredFieldValidation(ref temp))
                        {
                            
                            sMessage += OpenParentNode("OBX", "Segment");
                            //OBX.1
                            sMessage += CreateNode("OBX.1", "Element", "string", count.ToString());
                            //OBX.2
                            sMessage += CreateNode("OBX.2", "Element", "string", visitProcedure.IsPerformed ? "TX" : "ST");
                            //OBX.3
                            sMessage += OpenParentNode("OBX.3", "Composite Element");
                            // OBX.3.1 repeats the test code of the OBR just written. OBX.3.2 nests
                            // the control's Name and Label.
                            sMessage += CreateNode("OBX.3.1", "Sub Component", "string", sTestOrderCode);
                            //OBX.3.2
                            sMessage += OpenParentNode("OBX.3.2", "Composite Element");
                            sMessage += CreateNode("OBX.3.2.1", "Sub Component", "string", userdefctrols.Name);
                            sMessage += CreateNode("OBX.3.2.2", "Sub Component", "string", userdefctrols.Label);

                            sMessage += CloseParentNode("OBX.3.2");  //OBX.3.2
                            //OBX.3.3
                            sMessage += CreateNode("OBX.3.3", "Sub Component", "string", "");  
                            sMessage += CloseParentNode("OBX.3");    //OBX.3

                            //OBX.4
                            sMessage += CreateNode("OBX.4", "Element");   //Blank
                            
                            XmlDocument temp1 = new XmlDocument();
                            // The note XML is parsed again for every control, so it must be
                            // well-formed XML each time; a parse error ends in the catch.
                            temp1.LoadXml(visitProcedure.UserDefinedProcedureNoteXml);
                            // ".//Control" finds Control elements at any depth below the document
                            // node, not only direct children of the root.
                            XmlNodeList controls = temp1.SelectNodes(".//Control");
                            //OBX.5
                            if (controls.Count > 0)
                            {
                                foreach (XmlNode temp2 in controls)
                                {
                                    // Item(1) and Item(2) are the second and third child nodes of
                                    // a Control. The second is compared, trimmed, with the
                                    // control's Name; the value is taken from the third. A Control
                                    // with fewer children ends in the catch.
                                    if (temp2.ChildNodes.Item(1).InnerText.ToString().Trim() == userdefctrols.Name)
                                    {
                                        // One OBX.5 is written per matching Control. A name that
                                        // matches twice gives two OBX.5 elements, and no match
                                        // gives none, so OBX.6 follows OBX.4 directly.
                                        sMessage += CreateNode("OBX.5", "Element", "string", temp2.ChildNodes.Item(2).InnerText.ToString());
                                    }

                                }
                            }
                            sMessage += CreateNode("OBX.6", "Element"); 
                            sMessage += CreateNode("OBX.7", "Element");
                            sMessage += CreateNode("OBX.8", "Element");
                            sMessage += CreateNode("OBX.9", "Element"); 
                            sMessage += CreateNode("OBX.10", "Element"); 
                            sMessage += CreateNode("OBX.11", "Element"); 
                            sMessage += CreateNode("OBX.12", "Element");
                            sMessage += CreateNode("OBX.13", "Element");
                            sMessage += CreateNode("OBX.14", "Element");
                            sMessage += CreateNode("OBX.15", "Element");
                            sMessage += CreateNode("OBX.16", "Element");
                            sMessage += CreateNode("OBX.17", "Element");
                            sMessage += CloseParentNode("OBX");
                          // The count goes up only after a full segment, so the numbers have no
                          // gaps.
                          count++;

                        }
                        else
                        {
                            throw GenerateException("Required field -" + Fields[MissingField] + " is missing in OBX Segment", "SegmentGenerator_ORM.GenerateOBX()");
                        }
                   }
               
            }
            
             Console.WriteLine("$$$$$$$$$$$$ GenerateOBX Finished $$$$$$$$$");
                return sMessage;
            }
            catch (Exception er)
            {
                Console.WriteLine("$$$$$$$$$$$$ GenerateOBX Error $$$$$$$$$" +er.Message);
                throw GenerateException("6-" + er.Message, "SegmentGenerator_ORM.GenerateOBX()");
            }

        }

        /// <summary>
        /// Splits a comma-separated list of order Uids and sets ResultStatusID to 2 on each order
        /// found. Empty entries are skipped, so "a,,b," updates two orders. Each entry must be GUID
        /// text. No save is called in this method.
        /// </summary>
        private void updateResultStatus(ObjectContext objectContext, string combinedObservationOrderUid)
        {

            string[] Guids = combinedObservationOrderUid.Split(',');
            int i = 0;
            for (i = 0; i < Guids.Length; i++)
            {
                if (Guids[i] != "")
                {
                        // A new factory is created for each id. FindUnique returns the one order
                        // with that ObservationOrderUid, and its status is changed on the object
                        // only.
                        ObservationOrder obsOrder = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", new Guid(Guids[i]));
                        obsOrder.ResultStatusID = 2;
                    }
            }

        }

        /// <summary>
        /// this is to find XML header info if there from DB
        /// </summary>
        /// <returns></returns>
        public string GetMergType()
        {
            // "ORM" is evaluated from the document node, so it matches only a root element named
            // ORM.
            XmlElement node = (XmlElement)this.xmlDoc.SelectSingleNode("ORM");
            if (node != null)
            {
                // GetAttribute gives "" when the attribute is absent, so callers get "" both when
                // the root is missing and when the attribute is.
                string attrValue = node.GetAttribute("MergType");
                return attrValue;
            }
            return "";

        }





        /// <summary>
        /// Pads a short value with leading zeros to three characters
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        private string CheckDate(string date)
        {
            // Pads a one- or two-character value with zeros up to three characters: "7" becomes
            // "007" and "42" becomes "042". "" and values of three or more characters come back
            // unchanged.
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

        /// <summary>
        /// Checks named columns of row iRowIndex in Tables[0] of the dsTable field. Each entry of
        /// Fields is a column name, not a value. Values are trimmed, so DBNull, empty and
        /// whitespace-only all count as missing. The first such column sets MissingField and
        /// returns false. An empty array returns true without touching the field.
        /// </summary>
        private bool RequiredFieldValidation(ref string[] Fields, int iRowIndex)
        {
            if (Fields.Length != 0)
            {
                for (int i = 0; i < Fields.Length; i++)
                {
                    // The column must exist in the table, or the indexer throws. The row index
                    // must be less than the table's row count.
                    string Value = dsTable.Tables[0].Rows[iRowIndex][Fields[i]].ToString().Trim();
                    if (Value == null || Value == "")
                    {
                        MissingField = i;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike the overload above, this reads the DataSet passed in and does not stop at the
        /// first blank. Every blank column's name is appended to missingFields, and MissingField
        /// ends on the last one. It returns true in every case, so callers learn about blanks only
        /// through missingFields.
        /// </summary>
        private bool RequiredFieldValidation(ref string[] Fields, int iRowIndex, DataSet dsTable, ref string missingFields)
        {

            if (Fields.Length != 0)
            {
                for (int i = 0; i < Fields.Length; i++)
                {
                    // Column names are trimmed for the lookup, but the value is not. A column
                    // holding only spaces therefore counts as present, while DBNull and "" count
                    // as missing.
                    string Value = dsTable.Tables[0].Rows[iRowIndex][Fields[i].Trim()].ToString();
                    if (Value == null || Value == "")
                    {
                        // The name is appended untrimmed. Blank columns "A" and " B" add "A, B,"
                        // to missingFields.
                        missingFields = missingFields + Fields[i] + ",";
                        MissingField = i;

                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Here each entry is itself a value. An entry that is null, or empty after trimming, sets
        /// MissingField to its index and returns false. For example, {"Smith", " ", null} stops at
        /// index 1. An empty array always returns true.
        /// </summary>
        private bool RequiredFieldValidation(ref string[] Fields)
        {
            if (Fields.Length != 0)
            {
                for (int i = 0; i < Fields.Length; i++)
                {
                    string Value;
                    if (Fields[i] != null)
                    {
                        // Trimming is applied only to non-null entries, so null reaches the check
                        // below unchanged.
                        Value = Fields[i].Trim();
                    }
                    else
                    {
                        Value = Fields[i];
                    }

                    if (Value == null || Value == "")
                    {
                        MissingField = i;
                        return false;
                    }
                }
            }
            return true;
        }



        private string OpenParentNode(string NodeName, string NodeType)
        {
            // Produces an opening tag with a Type attribute, such as <PID.5 Type="Composite
            // Element">. Names and types are inserted as given, so they must already be valid in
            // XML.
            return "<" + NodeName + " Type=\"" + NodeType + "\">";
        }

        private string CloseParentNode(string NodeName)
        {         
            return "</" + NodeName + ">";
        }

        /// <summary>
        /// Writes a complete element holding Value. The "string" type, matched case-insensitively,
        /// wraps the value in CDATA. "datetime", "numeric" and any other type insert the value as
        /// raw text. For example, ("PID.1", "Element", "string", "1") gives &lt;PID.1
        /// Type="Element"&gt;&lt;![CDATA[1]]&gt;&lt;/PID.1&gt;. A null Value gives an empty element
        /// or an empty CDATA section.
        /// </summary>
        private string CreateNode(string NodeName, string NodeType, string ValueType, string Value)
        {
            string message = "<" + NodeName + " Type=\"" + NodeType + "\">";
            string valuetype = ValueType.ToLower();

            switch (valuetype)
            {
                case "string":
                    message += "<![CDATA["+Value+"]]>";
                    break;
                case "datetime":
                    message += Value;
                    break;
                case "numeric":
                    message += Value;
                    break;
                default :
                    message += Value;
                    break;
            }
            // The closing tag reuses NodeName, so the open and close always match.
            message = message + "</" + NodeName + ">";
            return message;
        }
        
        private string CreateNode(string NodeName, string NodeType)
        {
            // Writes a self-closing element, such as <PID.4 Type="Element"/>, which marks a blank
            // position while keeping its place in the sequence.
            return "<" + NodeName + " Type=\"" + NodeType + "\"/>";
        }

        /// <summary>
        /// Turns date text into a 14-digit yyyyMMddHHmmss string, after GetDayLightTime has added
        /// the server's UTC offset. For example, 14:05:09 on a server whose offset is -5 hours
        /// becomes 09:05:09, written as year, month and day followed by 090509. Null, "" or text
        /// containing "1/1/0001" give "". Parse failures are rethrown with the message only.
        /// </summary>
        private string SplitJoinDate(string sDate)
        {
            try
            {
                Console.WriteLine("$$$$$$$$$$$$ SplitJoinDate Started $$$$$$$$$" );
                // The "1/1/0001" check catches default DateTime values as printed by ToString in
                // month/day/year cultures, so unset dates become "" instead of a year-one
                // timestamp.
                if (sDate != "" && sDate != null && sDate.IndexOf("1/1/0001") == -1)
                {
                    // DateTime.Parse uses the current culture, so the text must be in the format
                    // that the same culture's ToString produced.
                    DateTime dt = GetDayLightTime(DateTime.Parse(sDate));
                    // Each part is padded with zeros, so month 3 becomes "03" and hour 9 becomes
                    // "09", and the result always has 14 digits for four-digit years.
                    string strDate = dt.Year.ToString().PadLeft(4, '0') + dt.Month.ToString().PadLeft(2, '0') + dt.Day.ToString().PadLeft(2, '0') +
                        dt.Hour.ToString().PadLeft(2, '0') + dt.Minute.ToString().PadLeft(2, '0') + dt.Second.ToString().PadLeft(2, '0');
                    Console.WriteLine("$$$$$$$$$$$$ SplitJoinDate Started $$$$$$$$$" );
                    return strDate;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("$$$$$$$$$$$$ SplitJoinDate Error $$$$$$$$$" + e.Message);
                throw new Exception(e.Message);
            }
            
        }

        /// <summary>
        /// Returns the area code from phone text. When "(" is present, the substring starts after
        /// it, and its length is the index of ")" minus one; "(555) 123-4567" gives "555". Any
        /// 12-character text without a parenthesis gives its first three characters, as in
        /// "555-123-4567". Anything else gives "".
        /// </summary>
        private string FormatPhoneAreaCode(string sPhone)
        {
            Console.WriteLine("$$$$$$$$$$$$ FormatPhoneAreaCode Started $$$$$$$$$" );
            if (sPhone != "" && sPhone != null)
            {
                if (sPhone.IndexOf(("(")) > -1)
                {
                    Console.WriteLine("$$$$$$$$$$$$ FormatPhoneAreaCode Entered $$$$$$$$$" );   
                    // The length is the position of ")" minus one, which equals the area code's
                    // length only when "(" is the first character.
                    string strPhone = sPhone.Substring(sPhone.IndexOf("(") + 1,sPhone.IndexOf(")") - 1);
                    Console.WriteLine("$$$$$$$$$$$$ FormatPhoneAreaCode Finished $$$$$$$$$" );
                    return strPhone;
                }                   
                // Twelve characters matches a dashed number with a three-digit area code, such as
                // "555-123-4567". The length alone decides, so any 12-character text returns its
                // first three characters.
                if (sPhone.Length == 12)
                {
                    string strPhone = sPhone.Substring(0, 3);
                    Console.WriteLine("$$$$$$$$$$$$ FormatPhoneAreaCode Finished $$$$$$$$$" );
                    return strPhone;
                }
                else
                {
                    Console.WriteLine("$$$$$$$$$$$$ FormatPhoneAreaCode Finished $$$$$$$$$" );
                    return "";
                }
            }
            else
            {
                Console.WriteLine("$$$$$$$$$$$$ FormatPhoneAreaCode Finished $$$$$$$$$" );
                return "";
            }
            
        }

        /// <summary>
        /// Returns everything after the first lowercase "x", provided the x is not the first
        /// character; "555-1234x89" gives "89". Text without an x, or with x at position 0, gives
        /// "". An uppercase "X" is not recognised.
        /// </summary>
        private string FormatPhoneExtension(string sPhone)
        {
            try
            {
                Console.WriteLine("$$$$$$$$$$$$ FormatPhoneExtension Started $$$$$$$$$" );
                if (sPhone != "" && sPhone != null)
                {
                    if (sPhone.IndexOf('x') > 0)
                    {
                        Console.WriteLine("$$$$$$$$$$$$ FormatPhoneExtension Finished $$$$$$$$$" );
                        // The length is the total length minus the position of x minus one, which
                        // takes every remaining character after the x.
                        return sPhone.Substring(sPhone.IndexOf("x") + 1, sPhone.Length - sPhone.IndexOf("x") - 1);
                    }
                    else
                    {
                        Console.WriteLine("$$$$$$$$$$$$ FormatPhoneExtension Finished $$$$$$$$$" );
                        return "";
                    }
                }
                else
                {
                    Console.WriteLine("$$$$$$$$$$$$ FormatPhoneExtension Finished $$$$$$$$$" );
                    return "";
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the local number with dashes removed. For text starting with "(", it takes the
        /// part after ")" up to any "x" extension: "(555) 123-4567 x89" gives " 1234567", keeping
        /// the leading space. Any 12-character text takes eight characters from position 4, so
        /// "555-123-4567" gives "1234567". Other text only loses its dashes. Null or "" gives "".
        /// </summary>
        private  string FormatPhone(string sPhone)
        {
            Console.WriteLine("$$$$$$$$$$$$ FormatPhone Started $$$$$$$$$");
            if (sPhone != "" && sPhone != null)
            {
                Console.WriteLine("$$$$$$$$$$$$ FormatPhone checking condition Entered -1 $$$$$$$$$" );
                string strPhone = null;
                string sPhn = sPhone;
                Console.WriteLine("$$$$$$$$$$$$ sPhone  $$$$$$$$$" + sPhone);
                Console.WriteLine("$$$$$$$$$$$$ sPhn  $$$$$$$$$" + sPhn);
                try
                {
                    // The parenthesis branch runs only when "(" is the first character. Otherwise
                    // strPhone stays null and the length-based branches decide.
                    if (sPhone.IndexOf("(") == 0)
                    {
                        Console.WriteLine("$$$$$$$$$$$$ FormatPhone checking condition Entered -2 $$$$$$$$$" );
                        if (sPhn.IndexOf("x") > 0)
                        {
                            // The substring ends just before the x, and TrimEnd drops the space
                            // before the extension but not the one after ")".
                            strPhone = sPhn.Substring(sPhn.IndexOf(")") + 1, sPhone.IndexOf("x") - sPhn.IndexOf(")") - 1).TrimEnd();
                        }
                        else
                        {
                            strPhone = sPhn.Substring(sPhn.IndexOf(")") + 1, sPhn.Length - sPhn.IndexOf(")") - 1);
                        }
                        Console.WriteLine("$$$$$$$$$$$$ FormatPhone checking condition Finished $$$$$$$$$" );
                    }
                    if (strPhone != null)
                    {
                        // Only dashes are removed; spaces, dots and other separators stay in the
                        // result.
                        strPhone = strPhone.Replace("-", "");
                    }
                    else if (sPhone.Length == 12)
                    {

                        // Substring(4, 8) skips a three-digit area code and its separator and
                        // keeps the eight characters after it, including the inner dash.
                        sPhone = sPhone.Substring(4, 8);
                        Console.WriteLine("$$$$$$$$$$$$ Final sPhone  $$$$$$$$$" + sPhone);
                        strPhone = sPhone.Replace("-", "");
                        
                    }
                    else
                    {
                        strPhone = sPhone.Replace("-", "");
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("$$$$$$$$$$$$ Error  $$$$$$$$$" +ex.Message);
                    throw new Exception(ex.Message);
                }
                Console.WriteLine("$$$$$$$$$$$$ FormatPhone Finished $$$$$$$$$" );
                return strPhone;
            }
            Console.WriteLine("$$$$$$$$$$$$ FormatPhone Finished $$$$$$$$$" );
            return "";
        }

        /// <summary>
        /// Like SplitJoinDate but keeps only the date part, yyyyMMdd, as used for PID.7, and
        /// applies no time shift. Null, empty and "1/1/0001" texts give "".
        /// </summary>
        private string SplitJoinDateorm(string sDate)
        {
            try
            {
                if (sDate != "" && sDate != null && sDate.IndexOf("1/1/0001") == -1)
                {
                    // Parsing uses the current culture, and no offset is applied, so the birth
                    // date keeps the calendar day that was stored.
                    DateTime dt = DateTime.Parse(sDate);

                         string strDate;
                        // The year is not padded, so years below 1000 give fewer than four digits.
                        string year = dt.Year.ToString();
                        string month = dt.Month.ToString();
                        // Month and day are padded to two digits, so month 3 and day 7 add "03"
                        // and "07" after the year.
                        if(month.Length == 1)
                        {
                            month = "0" + month;
                        }
                        string day = dt.Day.ToString();
                        if(day.Length == 1)
                        {
                            day = "0" + day;
                        }
                       strDate = year + month + day;
                    return strDate;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Converts a stored time by adding the server's UTC offset for that time, which already
        /// includes daylight saving time, so the result does not depend on the clock at run time.
        /// </summary>
        private DateTime GetDayLightTime(DateTime RawDate)
        {

            DateTime rtnDate;
            DateTime[] dlRange;
            DaylightTime dayLightCheck;

            //Get Server datetime for comparing which if in  daylight savings time or not, then convert to local time.
            dlRange = GetDayLightDateRange(DateTime.Now.Year);
            // The window covers the current year's Sunday-to-Sunday range from
            // GetDayLightDateRange, with a one-hour delta.
            dayLightCheck = new DaylightTime(dlRange[0], dlRange[1], new TimeSpan(1, 0, 0));
            dlRange = GetDayLightDateRange(RawDate.Year);
            // A second window is built for the year of the value being converted, so both the
            // value and the present are checked against their own year's dates.
            DaylightTime otherDayLightCheck = new DaylightTime(dlRange[0], dlRange[1], new TimeSpan(1, 0, 0));

            // Whatever the two checks give, the offset for the value is added unchanged.
            if (TimeZone.IsDaylightSavingTime(DateTime.Now, dayLightCheck))
            {
                if (TimeZone.IsDaylightSavingTime(RawDate, otherDayLightCheck))
                {
                    // GetUtcOffset is evaluated at RawDate, so the offset follows that moment's
                    // daylight state. On a server at -5 hours in winter and -4 in summer, 10:00 in
                    // July becomes 06:00 and 10:00 in January becomes 05:00.
                    rtnDate = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                }
                else
                {
                    rtnDate = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                }
            }
            else
            {
                if (TimeZone.IsDaylightSavingTime(RawDate, otherDayLightCheck))
                {
                    rtnDate = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                }
                else
                {
                    rtnDate = RawDate.Add(TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                }
            }
            return rtnDate;
        }

        /// <summary>
        /// Returns a two-entry array holding the start and end Sundays of a daylight period for the
        /// given year: the first Sunday on or after April 1 and the last Sunday on or before
        /// October 31. Both are at midnight. GetDayLightTime builds its DaylightTime windows from
        /// this array.
        /// </summary>
        public DateTime[] GetDayLightDateRange(int iYear)
        {
            DateTime startDate;
            DateTime endDate;

            startDate = new DateTime(iYear, 4, 1);
            // Steps forward one day at a time from April 1, at most six steps, so the start always
            // falls between April 1 and April 7.
            while (startDate.DayOfWeek != DayOfWeek.Sunday)
            {
                startDate = startDate.Add(new TimeSpan(1, 0, 0, 0));
            }

            endDate = new DateTime(iYear, 10, 31);
            // Steps back one day at a time from October 31, at most six steps, so the end always
            // falls between October 25 and October 31.
            while (endDate.DayOfWeek != DayOfWeek.Sunday)
            {
                endDate = endDate.Subtract(new TimeSpan(1, 0, 0, 0));
            }
            // Index 0 holds the start and index 1 the end, matching how GetDayLightTime passes
            // them to DaylightTime.
            DateTime[] dlRange = { startDate, endDate };
            return dlRange;
        }


        /// <summary>
        /// Creates a plain Exception with the given message and sets its Source to the given text.
        /// No inner exception is attached, so each rethrow keeps only the message and this Source.
        /// </summary>
        private Exception GenerateException(string sMessage, string sSource)
        {
            Exception exp = new Exception(sMessage);
            exp.Source = sSource;
            return exp;
        }

    }

}
