/*
 * Builds an XML rendering of an HL7 order (ORM) message for one patient visit, wrapped in an ORM
 * element. GenerateXMLSegments loads the partner's field-mapping XML, walks its HL7Segment type
 * attributes in document order, and appends the string returned by the matching private generator
 * for each one. Most generators read patient, order, account and insurance records through
 * factories that share one ObjectContext; PV1 reads its data from a stored procedure instead. Each
 * generator builds its XML as a string with the inherited OpenParentNode, CreateNode and
 * CloseParentNode helpers. On failure, each passes a message starting with its segment name to
 * GenerateException. DG1 segments are produced inside GenerateOBR after qualifying OBR segments,
 * and three helpers split phone strings into area code, number and extension.
 */
#region--Using----------
using System;
using System.Data;
using System.Web;
using System.Xml;
using Neo.Core;
using Neo.Framework;
using System.Linq;

using cyviRix.Prm.BusinessObject;

#endregion

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// objectContext, _fieldMapping, dsTable, MissingField, RequiredFieldValidation,
    /// GenerateException and the node helpers are not declared in this class, so they come from
    /// SegmentGeneratorBase. Every generator below depends on them.
    /// </summary>
    public class SegmentGenerator_ORM_Orchard : SegmentGeneratorBase
    {
        #region Variables

        /// <summary>
        /// Looks up the HL7PartnerMessage whose FieldMappingTable decides which segments
        /// GenerateXMLSegments emits and in what order.
        /// </summary>
        private HL7PartnerMessageFactory hl7PMFact;
        /// <summary>
        /// Used by GeneratePID and GeneratePD1, which each fetch the Patient separately by the
        /// person uid passed in.
        /// </summary>
        private PatientFactory patientFactory;
        private ListQuestionFactory listQfactory;
        private ObservationValueFactory obsValuefactory;
        /// <summary>
        /// Shared by GenerateNTE, GenerateORC and GenerateOBR. NTE filters orders by patient and
        /// visit, ORC takes only the first order of the visit, and OBR takes every order of the
        /// visit.
        /// </summary>
        private ObservationOrderFactory obsorderfactory;
        private VisitFactory visitfactory;
        private VisitProcedureFactory visitprocedurefactory;
        /// <summary>
        /// GenerateGT1 lists every account of the person through this factory. Each account whose
        /// responsible party has a Person yields one GT1 segment.
        /// </summary>
        private AccountFactory accountfactory;
        private SuperbillFactory superbillfactory;
        private ListObservationFactory listobservationfactory;
        /// <summary>
        /// GenerateIN1 writes one IN1 segment per PersonInsurancePlan row this factory returns for
        /// the person.
        /// </summary>
        private PersonInsurancePlanFactory personinsuranceplanfactory;
        /// <summary>
        /// Used by GenerateIN1 with FindUnique per plan. GenerateGT1 builds its own
        /// PersonEmployerFactory on the same context instead of using this field.
        /// </summary>
        private PersonEmployerFactory personemployerfactory;
        /// <summary>
        /// Links each insurance plan to its AccountInsurance row, which supplies the relationship
        /// code and the coverage period dates in IN1.
        /// </summary>
        private AccountInsuranceFactory Accountinsurancefactory;
        private RelProcedureDpnFactory relproceduredpnfact;
        public String missingFields;
        XmlDocument xmlDoc = new XmlDocument();
        /// <summary>
        /// GenerateOBR writes the procedure ExternalID of each performed order here, overwriting it
        /// each time, so after a message is built it holds the value from the last such order.
        /// </summary>
        private String sTestOrderCode;
        public int setID;

        #endregion

        #region --Constructor --
        /// <summary>
        /// SegmentGenerator_ORM
        /// </summary>
        /// <param name="objContext1"></param>
        public SegmentGenerator_ORM_Orchard(ObjectContext objContext1)
        {
            missingFields = "";
            setID = 1;
            // objectContext must be set before the factories below are constructed, because each
            // one is built from that inherited field. Moving this line after them would hand them
            // the field's earlier value instead of objContext1.
            objectContext = objContext1;
            // Every factory receives the same context, so all lookups made while building one
            // message run against a single ObjectContext.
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
        }
        #endregion

        #region GenerateXMLSegments

        /// <summary>
        /// Returns the complete ORM XML string for a visit. Segment order follows the mapping: a
        /// mapping listing PID, ORC then OBR gives &lt;ORM&gt;, the PID XML, the ORC XML, each OBR
        /// with its DG1 segments, then &lt;/ORM&gt;.
        /// </summary>
        public string GenerateXMLSegments(string sPersonUid, string ObservationOrderUid, string sVisitProcedureUid, string sPartnerMessageUid, string sVisitUid, string sMessageType)
        {
            try
            {

                Console.WriteLine("$$$$$$$$$$$$ GenerateXMLSegments Started $$$$$$$$$");

                // A malformed sPartnerMessageUid makes the Guid constructor throw FormatException.
                // The catch at the end of this method passes that on through GenerateException.
                HL7PartnerMessage hl7PartnerMessage = hl7PMFact.FindUnique("HL7PartnerMessageUid = {0}", new Guid(sPartnerMessageUid));

                String sFieldMapping = hl7PartnerMessage.FieldMappingTable;

                _fieldMapping = new XmlDocument();

                // LoadXml throws XmlException if the stored mapping is not well-formed, which
                // stops the whole message. The parsed document is kept in the inherited
                // _fieldMapping field rather than a local, so it stays on the instance after this
                // call.
                _fieldMapping.LoadXml(sFieldMapping);

                _fieldMapping.PreserveWhitespace = false;

                XmlNode root = _fieldMapping.DocumentElement;

                // The XPath selects the type attribute of every HL7Segment element at any depth,
                // in document order. The mapping's element order therefore fixes segment order,
                // and a type listed twice is generated twice.
                XmlNodeList nodes = root.SelectNodes("//HL7Segment/@type");

                // The wrapper is opened before the loop and closed after it. Generators that
                // return null add nothing, because concatenating null to a string in C# appends an
                // empty string. With no matching types the result is just <ORM></ORM>.
                string result = "<ORM>";

                for (int i = 0; i < nodes.Count; i++)
                {
                    // ToUpper makes the match case-insensitive, so a mapping type of pid selects
                    // the PID branch. The value is not trimmed, so " PID" with a leading space
                    // falls to the default branch.
                    switch (nodes[i].Value.ToUpper())
                    {
                        // OBX and DG1 entries in the mapping produce nothing here. DG1 segments
                        // are emitted by GenerateOBR directly after each OBR whose procedure is
                        // performed, so they sit next to their order in the output.
                        case "OBX": break;
                        case "DG1": break;
                        case "PID":

                            Console.WriteLine("PID Started");

                            // PID needs both the person uid, for the patient, and the visit uid,
                            // which is also parsed and looked up inside GeneratePID.
                            result += GeneratePID(sPersonUid, sVisitUid);

                            Console.WriteLine("PID Ended");

                            break;
                        case "NTE":

                            Console.WriteLine("NTE Started");

                            // NTE segments are built from the notes of orders that match both this
                            // person and this visit.
                            result += GenerateNTE(sPersonUid, sVisitUid);

                            Console.WriteLine("NTE Ended");

                            break;
                        case "PD1":

                            Console.WriteLine("PD1 Started");

                            result += GeneratePD1(sPersonUid);

                            Console.WriteLine("PD1 Ended");

                            break;

                        case "IN1":

                            Console.WriteLine("IN1 Started");

                            // IN1 needs only the person uid. Its plans, employers and account
                            // links are all found from that uid.
                            result += GenerateIN1(sPersonUid);

                            Console.WriteLine("IN1 Ended");

                            break;

                        case "GT1":

                            Console.WriteLine("GT1 Started");

                            result += GenerateGT1(sPersonUid);

                            Console.WriteLine("GT1 Ended");

                            break;

                        case "ORC":

                            Console.WriteLine("ORC Started");

                            // ORC and OBR are keyed by visit only. Every order on the visit is
                            // considered, whatever patient the caller passed.
                            result += GenerateORC(sVisitUid);

                            Console.WriteLine("ORC Ended");

                            break;



                        case "OBR":

                            Console.WriteLine("OBR Started");

                            // GenerateOBR also appends the DG1 segments, so one mapping entry for
                            // OBR can add many segments.
                            result += GenerateOBR(sVisitUid);

                            Console.WriteLine("OBR Ended");

                            break;

                        // Any other type, such as PV1 or a misspelled name, adds nothing to the
                        // result and raises no error.
                        default: break;
                    }
                }

                Console.WriteLine("$$$$$$$$$$$$ GenerateXMLSegments Finished $$$$$$$$$");

                result += "</ORM>";

                return result;

            }
            catch (Exception ex)
            {
                // Failures from a generator already carry their segment prefix in the message.
                // Here the message and Exception.Source are handed to GenerateException, and the
                // exception it returns is thrown to the caller.
                throw GenerateException(ex.Message, ex.Source);
            }
        }
        #endregion

        /// <summary>
        /// PID Segment
        /// </summary>
        /// <param name="PersonUid"></param>
        /// <returns></returns>
        private string GeneratePID(string PersonUid, string sVisitUid)
        {
            try
            {
                // LastVisitDate,LastProcedureDiagnosisDate,Register Date are not available

                Patient patient = patientFactory.FindObject(new Guid(PersonUid));

                // The patient is fetched by the person uid, and its Person supplies the name,
                // birth date, gender, race, address, phones, SSN, ethnicity and death date written
                // below.
                Person person = patient.Person;

                // A malformed sVisitUid throws FormatException here, so PID generation fails on a
                // bad visit uid as well as a bad person uid.
                Visit Visit = visitfactory.FindObject(new Guid(sVisitUid));

                string result = "";
                // reqFields and reqFieldsVal are parallel arrays. When RequiredFieldValidation
                // rejects the values, MissingField indexes reqFields to name the field in the
                // message; for example, index 1 reports LastName.
                string[] reqFields = new[] { "ExternalID", "LastName", "FirstName", "DOB", "Gender" };
                string[] reqFieldsVal;

                // Variable initialization based on the uniqu name    

                if (person.Gender != null)
                {
                    // Birthdate is converted to a string before validation, and Gender.ANSICode is
                    // read only inside this branch, where Gender is known to be non-null.
                    reqFieldsVal = new[] { patient.ExternalID, person.LastName, person.FirstName, person.Birthdate.ToString(), person.Gender.ANSICode };
                }
                else
                {
                    // With no Gender, the method throws before any XML is built. The catch below
                    // re-wraps that exception with a PID- prefix.
                    reqFieldsVal = new string[] { };
                    if (person.Gender == null)
                    {
                        throw GenerateException("Required field - Gender is missing in PID Segment", "SegmentGenerator_ORM.GeneratePID()");
                    }
                    if (person.Address1 == null)
                    {
                        throw GenerateException("Required field - Address is missing in PID Segment", "SegmentGenerator_ORM.GeneratePID()");
                    }
                }
                // The segment is built only when validation passes. Fields are written in order
                // from PID.1 to PID.30, and bare CreateNode calls hold the place of fields that
                // have no source.
                if (RequiredFieldValidation(ref  reqFieldsVal))
                {
                    result += OpenParentNode("PID", "Segment");
                    // PID.1 is the constant 1. The patient's ExternalID fills both PID.2 and
                    // PID.3, and PID.4 is left empty.
                    result += CreateNode("PID.1", "Element", "string", "1");
                    //2/3/4 set-id Coditional
                    //PID.2(Pattient Id) for backward compatibility (2.3)
                    result += CreateNode("PID.2", "Element", "string", patient.ExternalID);
                    //PID.3(Mrn) for the Fax with 2.4
                    result += CreateNode("PID.3", "Element", "string", patient.ExternalID);
                    //PID.4(Account_no) For backward compatiblity(2.3) Conditional
                    result += CreateNode("PID.4", "Element");

                    //PID.5 Patient name
                    result += OpenParentNode("PID.5", "Composite Element");
                    // The name composite holds last, first and middle name, in that order.
                    result += CreateNode("PID.5.1", "Sub Component", "string", person.LastName);
                    result += CreateNode("PID.5.2", "Sub Component", "string", person.FirstName);
                    result += CreateNode("PID.5.3", "Sub Component", "string", person.MiddleName);
                    result += CloseParentNode("PID.5");
                    //PID.6 Mother Maiden Name Conditional
                    result += CreateNode("PID.6", "Element", "string", "");
                    //PID.7 Date of Birth
                    result += CreateNode("PID.7", "Element", "datetime", person.Birthdate.ToString(), true);
                    //PID.8 Gender
                    result += CreateNode("PID.8", "Element", "string", person.Gender != null ? person.Gender.ANSICode : "");
                    //PID.9 Alias
                    result += CreateNode("PID.9", "Element");
                    //PID.10
                    result += CreateNode("PID.10", "Element", "string", person.PrimaryRace != null ? person.PrimaryRace.ExternalID : "");

                    //PID.11 - Address
                    result += OpenParentNode("PID.11", "Composite Element");
                    // Address parts come from Address1 when it exists. Otherwise six empty
                    // sub-components are written, so PID.11 has the same shape either way and a
                    // consumer looking for PID.11.6 finds a node.
                    if (person.Address1 != null)
                    {
                        result += CreateNode("PID.11.1", "Sub Component", "string", person.Address1.Address1);
                        result += CreateNode("PID.11.2", "Sub Component", "string", person.Address1.Address2);
                        result += CreateNode("PID.11.3", "Sub Component", "string", person.Address1.City);
                        result += CreateNode("PID.11.4", "Sub Component", "string", person.Address1.State);
                        result += CreateNode("PID.11.5", "Sub Component", "string", person.Address1.Zip);
                        result += CreateNode("PID.11.6", "Sub Component", "string", person.Address1.Country);
                    }
                    else
                    {
                        result += CreateNode("PID.11.1", "Sub Component", "string", "");
                        result += CreateNode("PID.11.2", "Sub Component", "string", "");
                        result += CreateNode("PID.11.3", "Sub Component", "string", "");
                        result += CreateNode("PID.11.4", "Sub Component", "string", "");
                        result += CreateNode("PID.11.5", "Sub Component", "string", "");
                        result += CreateNode("PID.11.6", "Sub Component", "string", "");
                    }
                    result += CloseParentNode("PID.11");
                    //PID.12(Country code) 
                    result += CreateNode("PID.12", "Element");
                    //PID.13(Phone number) Home
                    result += CreateNode("PID.13", "Element", "string", person.Phone1 != null ? person.Phone1.PhoneNumber : "");
                    //PID.14(Phone number) Office
                    result += CreateNode("PID.14", "Element", "string", person.Phone2 != null ? person.Phone2.PhoneNumber : "");

                    //PID.15
                    result += CreateNode("PID.15", "Element");
                    //PID.16
                    result += CreateNode("PID.16", "Element");
                    //PID.17
                    result += CreateNode("PID.17", "Element");
                    //PID.18
                    result += CreateNode("PID.18", "Element");
                    //PID.19(SSN)
                    result += CreateNode("PID.19", "Element", "string", person.SocialSecurityNumber != null ? person.SocialSecurityNumber : ""); //SSN id
                    //PID.20
                    result += CreateNode("PID.20", "Element");
                    //PID.21
                    result += CreateNode("PID.21", "Element");
                    //PID.22
                    result += CreateNode("PID.22", "Element", "string", person.PrimaryEthnicity != null ? person.PrimaryEthnicity.ExternalID : "");
                    //PID.23
                    result += CreateNode("PID.23", "Element");
                    //PID.24(*)
                    result += CreateNode("PID.24", "Element");
                    //PID.25
                    result += CreateNode("PID.25", "Element");
                    //PID.26
                    result += CreateNode("PID.26", "Element");
                    //PID.27
                    result += CreateNode("PID.27", "Element");
                    //PID.28
                    result += CreateNode("PID.28", "Element");
                    //PID.29
                    result += CreateNode("PID.29", "Element");
                    //PID.30(Deathdate)
                    result += CreateNode("PID.30", "Element", "string", person.Deathdate != (NeoDate)(DateTime?)null ? "Y" : "N");

                    // PID.30, written just above, compares Deathdate with a NeoDate converted from
                    // a null DateTime?. A different value gives Y and an equal one gives N. The
                    // remaining fields 15 to 29 are placeholders apart from SSN in PID.19 and
                    // ethnicity in PID.22.
                    result += CloseParentNode("PID");
                }
                else
                {
                    // Reached only when RequiredFieldValidation returns false. MissingField picks
                    // the field name from reqFields for the message.
                    throw GenerateException("Required field -" + reqFields[MissingField] + " is missing in PID Segment", "SegmentGenerator_ORM.GeneratePID()");
                }

                return result;
            }
            catch (Exception ex)
            {
                // Every failure in this method, including the explicit throws above, is passed on
                // with PID- prepended to its message and this method's name as the source.
                throw GenerateException("PID-" + ex.Message, "SegmentGenerator_ORM.GeneratePID()");
            }
        }


        /// <summary>
        /// NTE Segment
        /// </summary>
        /// <returns></returns>
        private string GenerateNTE(string PersonUid, string VisitUid)
        {
            try
            {
                // result starts as null, not an empty string. When no order has notes the method
                // returns null, and the caller's concatenation adds nothing.
                string result = null;
                // Orders are filtered on both PatientUid and VisitUid. The person uid from the
                // caller is the value matched against PatientUid.
                IEntityObjectList<ObservationOrder> obsorderList = obsorderfactory.Find("PatientUid={0} and VisitUid={1}", new Guid(PersonUid), new Guid(VisitUid));
                // i numbers only the NTE segments actually written. For three orders with notes
                // "", "A" and "B", the two segments get NTE.1 values 1 and 2.
                int i = 1;
                foreach (ObservationOrder observationorder in obsorderList)
                {
                    // An empty reqFields array goes to RequiredFieldValidation on every pass.
                    // Whether a note is written therefore depends on that base method's result for
                    // an empty list and on the Notes check below.
                    string[] reqFields = new string[] { };
                    // Variable initialization based on the uniqu name                   
                    if (RequiredFieldValidation(ref  reqFields))
                    {
                        // Null and empty notes are skipped without advancing i. Notes made only of
                        // whitespace are still written.
                        if (observationorder.Notes != null && observationorder.Notes != "")
                        {
                            result += OpenParentNode("NTE", "Segment");
                            result += CreateNode("NTE.1", "Element", "string", i.ToString());
                            // NTE.2 is written as an empty string, and NTE.3 carries the full note
                            // text.
                            result += CreateNode("NTE.2", "Element", "string", "");
                            result += CreateNode("NTE.3", "Element", "string", observationorder.Notes);
                            result += CloseParentNode("NTE");
                            i++;
                        }
                    }
                    else
                    {
                        throw GenerateException("Required field -" + reqFields[MissingField] + " is missing in NTE Segment", "SegmentGenerator_ORM.GenerateNTE()");
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // Failures are passed on with an NTE- prefix and this method's name as the source.
                throw GenerateException("NTE-" + ex.Message, "SegmentGenerator_ORM.GenerateNTE()");
            }
        }



        /// <summary>
        /// PD1 Segment
        /// </summary>
        /// <param name="PersonUid"></param>
        /// <returns></returns>
        private string GeneratePD1(string PersonUid)
        {
            // PD1 Segment
            try
            {

                // The patient is fetched again here, independently of GeneratePID, using the same
                // person uid.
                Patient patient = patientFactory.FindObject(new Guid(PersonUid));

                // result stays null unless a provider exists, and that null adds nothing to the
                // caller's string.
                string result = null;
                
                // PD1 is produced only for a patient with a Provider. Without one, the method
                // returns null and the message has no PD1 segment.
                if(patient.Provider!=null)
                {
                    string[] reqFields = new string[] { };

                    if (RequiredFieldValidation(ref  reqFields))
                    {
                        // Variable initialization based on the uniqu name
                        result += OpenParentNode("PD1", "Segment");
                        //PD1.1 LivingArrangment Object
                        result += CreateNode("PD1.1", "Element");
                        //PD1.2 (Primaryfacility)
                        result += CreateNode("PD1.2", "Element");
                        //PD1.3 (Publicity code)
                        result += CreateNode("PD1.3", "Element");
                        //PD1.4 (Primary Care Doctor) Doctor who is their primary care physician 
                        //, can be used to send lab results or other documents to a doctor's EMR
                        if(patient.Provider!=null)
                        {
                            // PD1.4 lists the provider's ExternalID, then last, first, middle,
                            // suffix and prefix from the provider's Person. PD1.1 to PD1.3 are
                            // empty placeholders written before it.
                            result += OpenParentNode("PD1.4", "Composite Element");
                            result += CreateNode("PD1.4.1", "Sub Component", "string", patient.Provider.ExternalID);
                            result += CreateNode("PD1.4.2", "Sub Component", "string", patient.Provider.Person.LastName);
                            result += CreateNode("PD1.4.3", "Sub Component", "string", patient.Provider.Person.FirstName);
                            result += CreateNode("PD1.4.4", "Sub Component", "string", patient.Provider.Person.MiddleName);
                            result += CreateNode("PD1.4.5", "Sub Component", "string", patient.Provider.Person.Suffix);
                            result += CreateNode("PD1.4.6", "Sub Component", "string", patient.Provider.Person.Prefix);
                            result += CloseParentNode("PD1.4");
                        }
                        else
                        {
                            result += OpenParentNode("PD1.4", "Composite Element");
                            result += CreateNode("PD1.4.1", "Sub Component", "string", "");
                            result += CreateNode("PD1.4.2", "Sub Component", "string", "");
                            result += CreateNode("PD1.4.3", "Sub Component", "string", "");
                            result += CreateNode("PD1.4.4", "Sub Component", "string", "");
                            result += CreateNode("PD1.4.5", "Sub Component", "string", "");
                            result += CreateNode("PD1.4.6", "Sub Component", "string", "");
                            result += CloseParentNode("PD1.4");
                        }
                        result += CloseParentNode("PD1");
                    }
                    else
                    {
                        // Reached only if RequiredFieldValidation rejects the empty field list.
                        // The message is built from reqFields indexed by MissingField.
                        throw GenerateException("Required field -" + reqFields[MissingField] + " is missing in PD1 Segment", "SegmentGenerator_ORM.GeneratePD1()");
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // Failures are passed on with a PD1- prefix and this method's name as the source.
                throw GenerateException("PD1-" + ex.Message, "SegmentGenerator_ORM.GeneratePD1()");
            }
        }

        /// <summary>
        /// PV1 Segment 
        /// </summary>
        /// <returns></returns>
        private string GeneratePV1(string VisitUid)
        {
            // Unlike most generators, result starts as an empty string. A visit whose first table
            // has no rows yields "" rather than null.
            string result = "";

            try
            {
                // FetchDataSet receives its arguments as a flat name, value list: the parameter
                // name @VisitUid followed by the uid string.
                object[] args = { "@VisitUid", VisitUid };
                // The DataSet is held both in the local ds and in the inherited dsTable field. The
                // finally block disposes it through dsTable and sets the field to null, so no
                // reference outlives the call.
                DataSet ds = dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchVisit", args);

                using (ds)
                {

                    // Fetch the person details
                    Visit Visit = new VisitFactory(objectContext).FindObject(new Guid(VisitUid));

                    string[] reqFields = new string[] { };
                    // Variable initialization based on the uniqu name
                    if (ds.Tables.Count == 0 || Visit == null)
                    {
                        // A result with no tables, or a visit the factory could not find, stops
                        // PV1 with No data found. An empty first table is not an error; it simply
                        // produces no segment.
                        throw GenerateException("No data found", "GeneratePV1");
                    }

                    // Only the first row of the first table is read. Any further rows returned by
                    // HL7FetchVisit are ignored.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        if (RequiredFieldValidation(ref  reqFields, 0))
                        {

                            result += OpenParentNode("PV1", "Segment");

                            result += CreateNode("PV1.1", "Element", "numeric", "1");
                            // Column names such as Patient Class and Facility ID must match the
                            // stored procedure's result exactly. A missing column makes the
                            // DataRow indexer throw ArgumentException, which is reported with the
                            // PV1- prefix.
                            result += CreateNode("PV1.2", "Element", "string", ds.Tables[0].Rows[0]["Patient Class"].ToString());
                            result += OpenParentNode("PV1.3", "Composite Element");
                            result += CreateNode("PV1.3.1", "Sub Component");
                            result += CreateNode("PV1.3.2", "Sub Component");
                            result += CreateNode("PV1.3.3", "Sub Component");
                            result += OpenParentNode("PV1.3.4", "Composite Element");
                            string sFacilityId = ds.Tables[0].Rows[0]["Facility ID"].ToString();

                            result += CreateNode("PV1.3.4.1", "Sub Component", "string", "");
                            result += CreateNode("PV1.3.4.2", "Sub Component", "string", sFacilityId); result += CloseParentNode("PV1.3.4");
                            result += CloseParentNode("PV1.3");
                            result += CreateNode("PV1.4", "Element");
                            result += CreateNode("PV1.5", "Element");
                            result += CreateNode("PV1.6", "Element");

                            result += OpenParentNode("PV1.7", "Composite Element");
                            // Replace removes every occurrence of PR, not only a leading one:
                            // PR1234 becomes 1234, and PR12PR becomes 12. PV1.7 then lists the
                            // rendering provider's last, first, middle, suffix and prefix.
                            result += CreateNode("PV1.7.1", "Sub Component", "string", ds.Tables[0].Rows[0]["Renderer ID"].ToString().Replace("PR", ""));
                            result += CreateNode("PV1.7.2", "Sub Component", "string", ds.Tables[0].Rows[0]["Renderer LastName"].ToString());
                            result += CreateNode("PV1.7.3", "Sub Component", "string", ds.Tables[0].Rows[0]["Renderer FirstName"].ToString());
                            result += CreateNode("PV1.7.4", "Sub Component", "string", ds.Tables[0].Rows[0]["Renderer Middle"].ToString());
                            result += CreateNode("PV1.7.5", "Sub Component", "string", ds.Tables[0].Rows[0]["Renderer Suffix"].ToString());
                            result += CreateNode("PV1.7.6", "Sub Component", "string", ds.Tables[0].Rows[0]["Renderer Prefix"].ToString());

                            result += CreateNode("PV1.7.7", "Sub Component");
                            result += CreateNode("PV1.7.8", "Sub Component");

                            result += OpenParentNode("PV1.7.9", "Composite Element");
                            // A DBNull column's ToString gives "", so null and blank UPINs are
                            // treated alike. The three-part UPIN composite (empty, the UPIN, the
                            // literal UPIN) is written only for a non-blank value; otherwise
                            // PV1.7.9 is opened and closed empty.
                            if (ds.Tables[0].Rows[0]["Renderer UPIN"].ToString().Trim() != "")
                            {
                                result += CreateNode("PV1.7.9.1", "Element");
                                result += CreateNode("PV1.7.9.2", "Sub Component", "string", ds.Tables[0].Rows[0]["Renderer UPIN"].ToString());
                                result += CreateNode("PV1.7.9.3", "Element", "string", "UPIN");
                            }
                            result += CloseParentNode("PV1.7.9");

                            result += CloseParentNode("PV1.7");

                            result += OpenParentNode("PV1.8", "Composite Element");
                            // The referring provider follows the same layout and PR stripping as
                            // the rendering provider in PV1.7.
                            result += CreateNode("PV1.8.1", "Sub Component", "string", ds.Tables[0].Rows[0]["Referring ID"].ToString().Replace("PR", ""));
                            result += CreateNode("PV1.8.2", "Sub Component", "string", ds.Tables[0].Rows[0]["Referring LastName"].ToString());
                            result += CreateNode("PV1.8.3", "Sub Component", "string", ds.Tables[0].Rows[0]["Referring FirstName"].ToString());
                            result += CreateNode("PV1.8.4", "Sub Component", "string", ds.Tables[0].Rows[0]["Referring Middle"].ToString());
                            result += CreateNode("PV1.8.5", "Sub Component", "string", ds.Tables[0].Rows[0]["Referring Suffix"].ToString());
                            result += CreateNode("PV1.8.6", "Sub Component", "string", ds.Tables[0].Rows[0]["Referring Prefix"].ToString());

                            result += CreateNode("PV1.8.7", "Sub Component");
                            result += CreateNode("PV1.8.8", "Sub Component");

                            result += OpenParentNode("PV1.8.9", "Composite Element");
                            // Same UPIN rule as PV1.7.9: the composite is filled only when the
                            // trimmed referring UPIN is non-empty.
                            if (ds.Tables[0].Rows[0]["Referring UPIN"].ToString().Trim() != "")
                            {
                                result += CreateNode("PV1.8.9.1", "Element");
                                result += CreateNode("PV1.8.9.2", "Sub Component", "string", ds.Tables[0].Rows[0]["Referring UPIN"].ToString());
                                result += CreateNode("PV1.8.9.3", "Element", "string", "UPIN");
                            }
                            result += CloseParentNode("PV1.8.9");
                            result += CloseParentNode("PV1.8");

                            // These loops write positional placeholders. Fields 9 to 18 are empty,
                            // 19 is the visit id, 20 to 43 are empty, 44 is the visit date, 45 to
                            // 49 are empty and 50 repeats the visit id, so a written PV1 runs from
                            // PV1.1 to PV1.50.
                            for (int n = 9; n <= 18; n++)
                            {
                                result += CreateNode("PV1." + n.ToString(), "Element");
                            }
                            string sVisitId = ds.Tables[0].Rows[0]["Visit ID"].ToString();
                            result += CreateNode("PV1.19", "Element", "string", sVisitId);

                            for (int n = 20; n < 44; n++)
                            {
                                result += CreateNode("PV1." + n.ToString(), "Element");
                            }
                            // VisitDate comes from the Visit entity rather than the dataset, which
                            // is why the Visit lookup above must succeed.
                            result += CreateNode("PV1.44", "Element", "datetime", Visit.VisitDate.ToString());

                            for (int n = 45; n < 50; n++)
                            {
                                result += CreateNode("PV1." + n.ToString(), "Element");
                            }
                            result += CreateNode("PV1.50", "Element", "string", sVisitId); result += CloseParentNode("PV1");
                        }
                        else
                        {
                            // Reached only when the validation overload with the extra 0 argument
                            // returns false. The message uses reqFields indexed by MissingField.
                            throw GenerateException("Required field -" + reqFields[MissingField] + " is missing in PV1 Segment", "SegmentGenerator_ORM.GeneratePV1()");
                        }

                    }
                    // The DataSet is cleared on the normal path before returning. The catch below
                    // clears it too before the exception is passed on.
                    dsTable.Clear();

                    return result;
                }

            }
            catch (Exception ex)
            {
                dsTable.Clear();
                // Failures are passed on with a PV1- prefix after the dataset has been cleared.
                throw GenerateException("PV1-" + ex.Message, "SegmentGenerator_ORM.GeneratePV1()");
            }
            finally
            {
                // The finally block runs on both paths. It disposes the shared DataSet and nulls
                // the inherited field so later calls start without it.
                dsTable.Dispose();
                dsTable = null;
            }
        }

        /// <summary>
        /// GT1 - Guarantor Segment
        /// </summary>
        /// <returns></returns>
        private string GenerateGT1(string PersonUid)
        {
            try
            {

                // Stays null when no account has a responsible person, so the message then has no
                // GT1 segment.
                string result = null;
                // Every account of the person is considered. Each one whose
                // AccountResponsibleParty has a Person yields one GT1 segment.
                IEntityObjectList<Account> account = accountfactory.Find("PersonUid = {0}", new Guid(PersonUid));
                // GT1.1 is i + 1, the account's position in the list, so skipped accounts leave
                // gaps. If only accounts 0 and 2 have a responsible person, their segments are
                // numbered 1 and 3.
                for (int i = 0; i < account.Count; i++)
                {
                    // The test is on the responsible party's Person. Accounts without one are
                    // skipped without any error.
                    if (account[i].AccountResponsibleParty.Person != null)
                    {
                        // These are parallel arrays, as in PID. A rejected first name is reported
                        // through MissingField as FirstName.
                        string[] reqFields = new[] { "LastNAme", "FirstName" };
                        string[] reqFieldsVal = new[] { account[i].AccountResponsibleParty.Person.LastName, account[i].AccountResponsibleParty.Person.FirstName };
                        if (RequiredFieldValidation(ref  reqFieldsVal))
                        {
                            result += OpenParentNode("GT1", "Segment");

                            // Variable initialization based on the uniqu name        

                            //GT1.1 (Set_Id)
                            result += CreateNode("GT1.1", "Element", "string", Convert.ToString(i + 1));

                            //GT1.2 (Guarantor_No)
                            result += CreateNode("GT1.2", "Element");

                            //GT1.3 (Guarantor_Name)
                            result += OpenParentNode("GT1.3", "Composite Element");
                            // The guarantor's name composite holds last, first and middle name
                            // from the responsible party's Person.
                            result += CreateNode("GT1.3.1", "Sub Component", "string", account[i].AccountResponsibleParty.Person.LastName);
                            result += CreateNode("GT1.3.2", "Sub Component", "string", account[i].AccountResponsibleParty.Person.FirstName);
                            result += CreateNode("GT1.3.3", "Sub Component", "string", account[i].AccountResponsibleParty.Person.MiddleName);
                            result += CloseParentNode("GT1.3");

                            //GT1.4 (Guarantor Spouse Name)
                            result += CreateNode("GT1.4", "Element", "string", "");

                            //GT1.5 (Guarantor Address)
                            result += OpenParentNode("GT1.5", "Composite Element");
                            if (account[i].AccountResponsibleParty.Person.Address1 != null)
                            {
                                result += CreateNode("GT1.5.1", "Sub Component", "string", account[i].AccountResponsibleParty.Person.Address1 != null ? account[i].AccountResponsibleParty.Person.Address1.Address1 : "");
                                result += CreateNode("GT1.5.2", "Sub Component", "string", account[i].AccountResponsibleParty.Person.Address1 != null ? account[i].AccountResponsibleParty.Person.Address1.Address2 : "");
                                result += CreateNode("GT1.5.3", "Sub Component", "string", account[i].AccountResponsibleParty.Person.Address1 != null ? account[i].AccountResponsibleParty.Person.Address1.City : "");
                                result += CreateNode("GT1.5.4", "Sub Component", "string", account[i].AccountResponsibleParty.Person.Address1 != null ? account[i].AccountResponsibleParty.Person.Address1.State : "");
                                result += CreateNode("GT1.5.5", "Sub Component", "string", account[i].AccountResponsibleParty.Person.Address1 != null ? account[i].AccountResponsibleParty.Person.Address1.Zip : "");
                            }
                            else
                            {
                                result += CreateNode("GT1.5.1", "Sub Component", "string", "");
                                result += CreateNode("GT1.5.2", "Sub Component", "string", "");
                                result += CreateNode("GT1.5.3", "Sub Component", "string", "");
                                result += CreateNode("GT1.5.4", "Sub Component", "string", "");
                                result += CreateNode("GT1.5.5", "Sub Component", "string", "");
                            }
                            result += CloseParentNode("GT1.5");

                            //GT1.6 (Guarantor Phone Home)
                            result += CreateNode("GT1.6", "Element", "string", account[i].AccountResponsibleParty.Person.Phone1 != null ? account[i].AccountResponsibleParty.Person.Phone1.PhoneNumber : "");

                            //GT1.7 (Guarantor Phone Office)
                            result += CreateNode("GT1.7", "Element", "string", account[i].AccountResponsibleParty.Person.Phone2 != null ? account[i].AccountResponsibleParty.Person.Phone2.PhoneNumber : "");

                            //GT1.8 (Guarantor DOB)
                            result += CreateNode("GT1.8", "Element", "datetime", account[i].AccountResponsibleParty.Person.Birthdate.ToString(), true);

                            //GT1.9 (Guarantor Sex)
                            result += CreateNode("GT1.9", "Element", "string", account[i].AccountResponsibleParty.Person.Gender != null ? account[i].AccountResponsibleParty.Person.Gender.ANSICode : "");

                            //GT1.10 (Guarantor TYpe)
                            result += CreateNode("GT1.10", "Element", "string", "");

                            //GTT1.11 (Guarantor Relation)
                            result += CreateNode("GT1.11", "Element", "string", account[i].ResponsiblePartyRelationship != null && account[i].ResponsiblePartyRelationship.ExternalID != null ? account[i].ResponsiblePartyRelationship.ExternalID : "");

                            //GT1.12(Guarantor SocialSecurityNumber)
                            result += CreateNode("GT1.12", "Element", "string", account[i].AccountResponsibleParty.Person.SocialSecurityNumber);

                            //GT1.13 (Guarantor start Date)
                            result += CreateNode("GT1.13", "Element");

                            //GT1.14 (Guarantor end Date)
                            result += CreateNode("GT1.14", "Element");

                            //GT1.15
                            result += CreateNode("GT1.15", "Element");

                            //GT1.16 (Guarantor Employer Name)
                            PersonEmployerFactory PersonEmployerfact = new PersonEmployerFactory(objectContext);
                            // Employers are looked up by the responsible party's PersonUid, not
                            // the patient's, using a factory built once per account. GT1.16 to
                            // GT1.20 therefore describe the guarantor's employment.
                            IEntityObjectList<PersonEmployer> PersonEmployerList = PersonEmployerfact.Find("PersonUid={0}", account[i].AccountResponsibleParty.Person.PersonUid);
                            // With at least one employer record, GT1.16 to GT1.20 are written once
                            // per record. A guarantor with two employers gets two consecutive runs
                            // of these fields inside one GT1.
                            if (PersonEmployerList.Count != 0)
                            {
                                foreach (PersonEmployer PersonEmployer in PersonEmployerList)
                                {
                                    // A record whose Employer is null still writes the same five
                                    // fields, all empty, so each run keeps its layout.
                                    if (PersonEmployer.Employer != null)
                                    {
                                        //GT1.16 (Guarantor Employer Name)
                                        result += CreateNode("GT1.16", "Element", "string", PersonEmployer.Employer.Corporation.Name);

                                        //GT1.17 (Guarantor Employer address)
                                        result += OpenParentNode("GT1.17", "Composite Element");
                                        // GT1.16 takes the employer's Corporation name. The
                                        // address parts fall back to empty strings when the
                                        // corporation has no Address. GT1.19 below carries the
                                        // responsible party's ExternalID and GT1.20 the employment
                                        // status code.
                                        result += CreateNode("GT1.17.1", "Sub Component", "string", PersonEmployer.Employer.Corporation.Address != null ? PersonEmployer.Employer.Corporation.Address.Address1 : "");
                                        result += CreateNode("GT1.17.2", "Sub Component", "string", PersonEmployer.Employer.Corporation.Address != null ? PersonEmployer.Employer.Corporation.Address.Address2 : "");
                                        result += CreateNode("GT1.17.3", "Sub Component", "string", PersonEmployer.Employer.Corporation.Address != null ? PersonEmployer.Employer.Corporation.Address.City : "");
                                        result += CreateNode("GT1.17.4", "Sub Component", "string", PersonEmployer.Employer.Corporation.Address != null ? PersonEmployer.Employer.Corporation.Address.State : "");
                                        result += CreateNode("GT1.17.5", "Sub Component", "string", PersonEmployer.Employer.Corporation.Address != null ? PersonEmployer.Employer.Corporation.Address.Zip : "");
                                        result += CloseParentNode("GT1.17");

                                        //GT1.18 (Guarantor Employer Phone number)
                                        result += OpenParentNode("GT1.18", "Composite Element");
                                        result += CreateNode("GT1.18.1", "Sub Component", "string", PersonEmployer.Employer.Corporation.Phone1 != null ? PersonEmployer.Employer.Corporation.Phone1.PhoneNumber : "");
                                        result += CloseParentNode("GT1.18");

                                        //GT1.19 (Guarantor Employee Number)
                                        result += CreateNode("GT1.19", "Element", "string", account[i].AccountResponsibleParty.ExternalID);

                                        //GT1.20 (Guarantor Employer Status
                                        result += CreateNode("GT1.20", "Element", "string", PersonEmployer.EmploymentStatus != null ? PersonEmployer.EmploymentStatus.ExternalID : "");
                                    }
                                    else
                                    {
                                        // This is the empty form of the five-field run, used for a
                                        // record with no Employer.
                                        result += CreateNode("GT1.16", "Element", "string", "");

                                        //GT1.17 (Guarantor Employer address)
                                        result += OpenParentNode("GT1.17", "Composite Element");
                                        result += CreateNode("GT1.17.1", "Sub Component", "string", "");
                                        result += CreateNode("GT1.17.2", "Sub Component", "string", "");
                                        result += CreateNode("GT1.17.3", "Sub Component", "string", "");
                                        result += CreateNode("GT1.17.4", "Sub Component", "string", "");
                                        result += CreateNode("GT1.17.5", "Sub Component", "string", "");
                                        result += CloseParentNode("GT1.17");
                                        //GT1.18 (Guarantor Employer Phone number)
                                        result += OpenParentNode("GT1.18", "Composite Element");
                                        result += CreateNode("GT1.18.1", "Sub Component", "string", "");
                                        result += CloseParentNode("GT1.18");
                                        //GT1.19 (Guarantor Employee Number)
                                        result += CreateNode("GT1.19", "Element", "string", "");
                                        //GT1.20 (Guarantor Employer Status
                                        result += CreateNode("GT1.20", "Element", "string", "");
                                    }
                                }
                            }
                            else
                            {
                                // With no employer records, the placeholders differ slightly:
                                // GT1.18 gets eight empty sub-components here instead of the
                                // single one written in the loop above.
                                result += CreateNode("GT1.16", "Element", "string", "");

                                //GT1.17 (Guarantor Employer address)
                                result += OpenParentNode("GT1.17", "Composite Element");
                                result += CreateNode("GT1.17.1", "Sub Component", "string", "");
                                result += CreateNode("GT1.17.2", "Sub Component", "string", "");
                                result += CreateNode("GT1.17.3", "Sub Component", "string", "");
                                result += CreateNode("GT1.17.4", "Sub Component", "string", "");
                                result += CreateNode("GT1.17.5", "Sub Component", "string", "");
                                result += CloseParentNode("GT1.17");
                                //GT1.18 (Guarantor Employer Phone number)
                                result += OpenParentNode("GT1.18", "Composite Element");
                                result += CreateNode("GT1.18.1", "Sub Component");
                                result += CreateNode("GT1.18.2", "Sub Component");
                                result += CreateNode("GT1.18.3", "Sub Component");
                                result += CreateNode("GT1.18.4", "Sub Component");
                                result += CreateNode("GT1.18.5", "Sub Component");
                                result += CreateNode("GT1.18.6", "Sub Component", "string", "");
                                result += CreateNode("GT1.18.7", "Sub Component", "string", "");
                                result += CreateNode("GT1.18.8", "Sub Component", "string", "");
                                result += CloseParentNode("GT1.18");
                                //GT1.19 (Guarantor Employee Number)
                                result += CreateNode("GT1.19", "Element", "string", "");
                                //GT1.20 (Guarantor Employer Status
                                result += CreateNode("GT1.20", "Element", "string", "");
                            }

                            //GT1.21 (Guarantor Employer coverage code)
                            result += CreateNode("GT1.21", "Element", "string", "");

                            // Fields 22 to 55 are empty placeholders, so every written GT1 ends at
                            // GT1.55. GT1.21 just before them is also written empty.
                            for (int n = 22; n <= 55; n++)
                            {
                                result += CreateNode("GT1." + n.ToString(), "Element");
                            }
                            result += CloseParentNode("GT1");
                        }
                        else
                        {
                            // Reached when the guarantor's last or first name fails validation.
                            // MissingField selects the label from reqFields.
                            throw GenerateException("Required field -" + reqFields[MissingField] + " is missing in GT1 Segment", "SegmentGenerator_ORM.GeneratePD1()");
                        }
                    }
                }
                // The concatenation of all GT1 segments, or null if none were written.
                return result;
            }
            catch (Exception ex)
            {
                // Failures are passed on with a GT1- prefix.
                throw GenerateException("GT1-" + ex.Message, "SegmentGenerator_ORM.GeneratePD1()");
            }
        }


        /// <summary>
        /// IN1 - Insurance Segment 
        /// </summary>
        /// <returns></returns>
        private string GenerateIN1(string PersonUid)
        {
            try
            {
                string[] reqFields = new string[] { };
                string result = null;
                // n is the IN1 set id. It advances only after a segment is written, so the first
                // plan gets 1 and the second gets 2.
                int n = 1;
                // One IN1 per PersonInsurancePlan of the person, in the order the factory returns
                // them. With no plans, the method returns null.
                IEntityObjectList<PersonInsurancePlan> PersonInsurancePlanlist = personinsuranceplanfactory.Find("PersonUid={0}", new Guid(PersonUid));

                foreach (PersonInsurancePlan PersonInsurancePlan in PersonInsurancePlanlist)
                {
                    // For each plan, the employer is looked up by the plan's own PersonUid and the
                    // account link by the plan's uid. Either may be null, and the uses of
                    // PersonEmployer and AccountInsurance below check for that.
                    PersonEmployer PersonEmployer = personemployerfactory.FindUnique("PersonUid = {0}", PersonInsurancePlan.PersonUid);
                    AccountInsurance AccountInsurance = Accountinsurancefactory.FindUnique("PersonInsurancePlanUid = {0}", PersonInsurancePlan.PersonInsurancePlanUid);

                    // Variable initialization based on the uniqu name                   
                    if (RequiredFieldValidation(ref  reqFields))
                    {
                        result += OpenParentNode("IN1", "Segment");

                        //IN1.1 (Set Id)
                        result += CreateNode("IN1.1", "Element", "string", (n).ToString());

                        //IN1.2 (Insurance Plan Id)
                        result += CreateNode("IN1.2", "Element");

                        //IN1.3 (Insurance Company Id)
                        result += OpenParentNode("IN1.3", "Composite Element");
                        // IN1.3.1 carries the plan's ExternalID, or an empty string when the plan
                        // has no InsurancePlan.
                        result += CreateNode("IN1.3.1", "Sub Component", "string", PersonInsurancePlan.InsurancePlan != null ? PersonInsurancePlan.InsurancePlan.ExternalID : "");
                        result += CloseParentNode("IN1.3");

                        //IN1.4 (Insurance Company Name)
                        //IN1.5 (Insurance Company Address)
                        if (PersonInsurancePlan.InsurancePlan != null)
                        {
                            // IN1.4 to IN1.7 need the whole chain of plan, carrier and
                            // corporation. If any link is null, the same four fields are written
                            // empty so the segment keeps one shape.
                            if (PersonInsurancePlan.InsurancePlan.InsuranceCarrier != null)
                            {
                                if (PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation != null)
                                {
                                    // The carrier corporation supplies the company name, five
                                    // address parts (empty when it has no Address) and, in
                                    // IN1.7.1, its first phone number.
                                    result += CreateNode("IN1.4", "Element", "string", PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Name);

                                    result += OpenParentNode("IN1.5", "Composite Element");
                                    result += CreateNode("IN1.5.1", "Sub Component", "string", PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address.Address1 : "");
                                    result += CreateNode("IN1.5.2", "Sub Component", "string", PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address.Address2 : "");
                                    result += CreateNode("IN1.5.3", "Sub Component", "string", PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address.City : "");
                                    result += CreateNode("IN1.5.4", "Sub Component", "string", PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address.State : "");
                                    result += CreateNode("IN1.5.5", "Sub Component", "string", PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address != null ? PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Address.Zip : "");
                                    result += CloseParentNode("IN1.5");

                                    //IN1.6 (Insurance Co Contact Person)
                                    result += CreateNode("IN1.6", "Element");

                                    //IN1.7 (Insurance Co Phone Number)
                                    result += OpenParentNode("IN1.7", "Composite Element");
                                    result += CreateNode("IN1.7.1", "Sub Component", "string", PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Phone1 != null ? PersonInsurancePlan.InsurancePlan.InsuranceCarrier.Corporation.Phone1.PhoneNumber : "");
                                    result += CloseParentNode("IN1.7");
                                }
                                else
                                {
                                    result += CreateNode("IN1.4", "Element", "string", "");

                                    result += OpenParentNode("IN1.5", "Composite Element");
                                    result += CreateNode("IN1.5.1", "Sub Component", "string", "");
                                    result += CreateNode("IN1.5.2", "Sub Component", "string", "");
                                    result += CreateNode("IN1.5.3", "Sub Component", "string", "");
                                    result += CreateNode("IN1.5.4", "Sub Component", "string", "");
                                    result += CreateNode("IN1.5.5", "Sub Component", "string", "");
                                    result += CloseParentNode("IN1.5");

                                    //IN1.6 (Insurance Co Contact Person)
                                    result += CreateNode("IN1.6", "Element");

                                    //IN1.7 (Insurance Co Phone Number)
                                    result += OpenParentNode("IN1.7", "Composite Element");
                                    result += CreateNode("IN1.7.1", "Sub Component", "string", "");
                                    result += CloseParentNode("IN1.7");
                                }
                            }
                            else
                            {
                                result += CreateNode("IN1.4", "Element", "string", "");

                                result += OpenParentNode("IN1.5", "Composite Element");
                                result += CreateNode("IN1.5.1", "Sub Component", "string", "");
                                result += CreateNode("IN1.5.2", "Sub Component", "string", "");
                                result += CreateNode("IN1.5.3", "Sub Component", "string", "");
                                result += CreateNode("IN1.5.4", "Sub Component", "string", "");
                                result += CreateNode("IN1.5.5", "Sub Component", "string", "");
                                result += CloseParentNode("IN1.5");

                                //IN1.6 (Insurance Co Contact Person)
                                result += CreateNode("IN1.6", "Element");

                                //IN1.7 (Insurance Co Phone Number)
                                result += OpenParentNode("IN1.7", "Composite Element");
                                result += CreateNode("IN1.7.1", "Sub Component", "string", "");
                                result += CloseParentNode("IN1.7");
                            }
                        }
                        else
                        {
                            result += CreateNode("IN1.4", "Element", "string", "");

                            result += OpenParentNode("IN1.5", "Composite Element");
                            result += CreateNode("IN1.5.1", "Sub Component", "string", "");
                            result += CreateNode("IN1.5.2", "Sub Component", "string", "");
                            result += CreateNode("IN1.5.3", "Sub Component", "string", "");
                            result += CreateNode("IN1.5.4", "Sub Component", "string", "");
                            result += CreateNode("IN1.5.5", "Sub Component", "string", "");
                            result += CloseParentNode("IN1.5");

                            //IN1.6 (Insurance Co Contact Person)
                            result += CreateNode("IN1.6", "Element");

                            //IN1.7 (Insurance Co Phone Number)
                            result += OpenParentNode("IN1.7", "Composite Element");
                            result += CreateNode("IN1.7.1", "Sub Component", "string", "");
                            result += CloseParentNode("IN1.7");
                        }

                        //IN1.8 (Group Number)
                        result += CreateNode("IN1.8", "Element", "string", PersonInsurancePlan.PlanGroupID != null ? PersonInsurancePlan.PlanGroupID : "");

                        //IN1.9 (Group Name)
                        result += CreateNode("IN1.9", "Element", "string", PersonInsurancePlan.Name);

                        //IN1.10 (Insured's Group Emp Id)
                        result += CreateNode("IN1.10", "Element");

                        //IN1.11 (Insured's Group Emp Name)
                        try
                        {
                            // IN1.11 is the employer corporation's name. It is empty when there is
                            // no employer record, no Employer entity or no Corporation.
                            if (PersonEmployer != null)
                            {
                                if (PersonEmployer.Employer != null)
                                    result += CreateNode("IN1.11", "Element", "string", PersonEmployer.Employer.Corporation != null ? PersonEmployer.Employer.Corporation.Name : "");
                                else
                                    result += CreateNode("IN1.11", "Element", "string", "");
                            }
                            else
                                result += CreateNode("IN1.11", "Element", "string", "");
                        }
                        catch (Exception e)
                        {
                            // Any failure in the IN1.11 block is re-thrown as a plain Exception
                            // carrying only the message. The outer catch then adds the IN1-
                            // prefix.
                            throw new Exception(e.Message);
                        }

                        // The dates stay null unless both AccountInsurance and its AccountPeriod
                        // exist. With AccountInsurance but no period, IN1.12 and IN1.13 are
                        // written as datetime fields whose value is null.
                        string sEffectiveDate = null; string sExpirationDate = null;
                        // Without AccountInsurance, IN1.12 to IN1.14 are written as empty strings
                        // typed string rather than datetime.
                        if (AccountInsurance != null)
                        {
                            if (AccountInsurance.AccountPeriod != null)
                            {
                                sEffectiveDate = AccountInsurance.AccountPeriod.EffectiveDate.ToString();
                                sExpirationDate = AccountInsurance.AccountPeriod.ExpirationDate.ToString();
                            }
                            //IN1.12 (Plan Effective Date)
                            result += CreateNode("IN1.12", "Element", "datetime", sEffectiveDate);

                            //IN1.13 (Plan Expiration Date)
                            result += CreateNode("IN1.13", "Element", "datetime", sExpirationDate);

                            //IN1.14
                            result += CreateNode("IN1.14", "Element", "string", "");
                        }
                        else
                        {
                            //IN1.12 (Plan Effective Date)
                            result += CreateNode("IN1.12", "Element", "string", "");

                            //IN1.13 (Plan Expiration Date)
                            result += CreateNode("IN1.13", "Element", "string", "");

                            //IN1.14
                            result += CreateNode("IN1.14", "Element", "string", "");
                        }


                        //IN1.15 (Insurance type of Agreement)
                        result += CreateNode("IN1.15", "Element");

                        //IN1.16 (Insured's Name)
                        result += OpenParentNode("IN1.16", "Composite Element");
                        // IN1.16 to IN1.19 describe the person on the plan: name, then in IN1.17
                        // the relationship ExternalID from AccountInsurance, birth date in IN1.18,
                        // and address. Name and address parts fall back to empty strings when the
                        // plan has no Person.
                        result += CreateNode("IN1.16.1", "Sub Component", "string", PersonInsurancePlan.Person != null ? PersonInsurancePlan.Person.LastName : "");
                        result += CreateNode("IN1.16.2", "Sub Component", "string", PersonInsurancePlan.Person != null ? PersonInsurancePlan.Person.FirstName : "");
                        result += CreateNode("IN1.16.3", "Sub Component", "string", PersonInsurancePlan.Person != null ? PersonInsurancePlan.Person.MiddleName : "");
                        result += CloseParentNode("IN1.16");

                        //IN1.17 (Insurance Relation)
                        result += CreateNode("IN1.17", "Element", "string", AccountInsurance != null && AccountInsurance.Relationship != null ? AccountInsurance.Relationship.ExternalID : "");

                        //IN1.18 (Insurance DOB)
                        result += CreateNode("IN1.18", "Element", "datetime", PersonInsurancePlan.Person.Birthdate.ToString(), true);

                        //IN1.19 (Insurance Address)
                        if (PersonInsurancePlan.Person != null)
                        {
                            // The insured's address uses the same five-part layout as GT1.5, and
                            // each part is empty when Address1 is null.
                            result += OpenParentNode("IN1.19", "Composite Element");
                            result += CreateNode("IN1.19.1", "Sub Component", "string", PersonInsurancePlan.Person.Address1 != null ? PersonInsurancePlan.Person.Address1.Address1 : "");
                            result += CreateNode("IN1.19.2", "Sub Component", "string", PersonInsurancePlan.Person.Address1 != null ? PersonInsurancePlan.Person.Address1.Address2 : "");
                            result += CreateNode("IN1.19.3", "Sub Component", "string", PersonInsurancePlan.Person.Address1 != null ? PersonInsurancePlan.Person.Address1.City : "");
                            result += CreateNode("IN1.19.4", "Sub Component", "string", PersonInsurancePlan.Person.Address1 != null ? PersonInsurancePlan.Person.Address1.State : "");
                            result += CreateNode("IN1.19.5", "Sub Component", "string", PersonInsurancePlan.Person.Address1 != null ? PersonInsurancePlan.Person.Address1.Zip : "");
                            result += CloseParentNode("IN1.19");
                        }
                        else
                        {
                            result += OpenParentNode("IN1.19", "Composite Element");
                            result += CreateNode("IN1.19.1", "Sub Component", "string", "");
                            result += CreateNode("IN1.19.2", "Sub Component", "string", "");
                            result += CreateNode("IN1.19.3", "Sub Component", "string", "");
                            result += CreateNode("IN1.19.4", "Sub Component", "string", "");
                            result += CreateNode("IN1.19.5", "Sub Component", "string", "");
                            result += CloseParentNode("IN1.19");
                        }

                        //IN1.20 - IN1.35
                        result += CreateNode("IN1.20", "Element");
                        // IN1.20 to IN1.35 are placeholders. Only IN1.22 is written with an
                        // explicit empty string value. IN1.36 after them carries the plan's
                        // PlanMemberID.
                        result += CreateNode("IN1.21", "Element");
                        result += CreateNode("IN1.22", "Element", "string", "");
                        result += CreateNode("IN1.23", "Element");
                        result += CreateNode("IN1.24", "Element");
                        result += CreateNode("IN1.25", "Element");
                        result += CreateNode("IN1.26", "Element");
                        result += CreateNode("IN1.27", "Element");
                        result += CreateNode("IN1.28", "Element");
                        result += CreateNode("IN1.29", "Element");
                        result += CreateNode("IN1.30", "Element");
                        result += CreateNode("IN1.31", "Element");
                        result += CreateNode("IN1.32", "Element");
                        result += CreateNode("IN1.33", "Element");
                        result += CreateNode("IN1.34", "Element");
                        result += CreateNode("IN1.35", "Element");

                        //IN1.36 (Policy Number)
                        result += CreateNode("IN1.36", "Element", "string", PersonInsurancePlan.PlanMemberID);

                        //IN1.37
                        result += CreateNode("IN1.37", "Element");

                        //IN1.38
                        result += CreateNode("IN1.38", "Element");

                        //IN1.39
                        result += CreateNode("IN1.39", "Element");

                        //IN1.40
                        result += CreateNode("IN1.40", "Element");

                        //IN1.41
                        result += CreateNode("IN1.41", "Element");

                        //IN1.42
                        result += CreateNode("IN1.42", "Element");

                        //IN1.43 (Insured's Sex)
                        if (PersonInsurancePlan.Person != null)
                        {
                            // The insured's gender ANSICode, or an empty string when the Person or
                            // its Gender is missing.
                            result += CreateNode("IN1.43", "Element", "string", PersonInsurancePlan.Person.Gender != null ? PersonInsurancePlan.Person.Gender.ANSICode : "");
                        }
                        else
                        {
                            result += CreateNode("IN1.43", "Element", "string", "");
                        }

                        //IN1.44 (Insured's Employer Address)
                        result += OpenParentNode("IN1.44", "Composite Element");
                        // IN1.44 takes the address of the same employer used for IN1.11. All five
                        // parts are empty when the employer, its Employer entity or its
                        // Corporation is missing.
                        if (PersonEmployer != null)
                        {
                            if (PersonEmployer.Employer != null && PersonEmployer.Employer.Corporation != null)
                            {
                                result += CreateNode("IN1.44.1", "Sub Component", "string", PersonEmployer.Employer.Corporation.Address != null ? PersonEmployer.Employer.Corporation.Address.Address1 : "");
                                result += CreateNode("IN1.44.2", "Sub Component", "string", PersonEmployer.Employer.Corporation.Address != null ? PersonEmployer.Employer.Corporation.Address.Address2 : "");
                                result += CreateNode("IN1.44.3", "Sub Component", "string", PersonEmployer.Employer.Corporation.Address != null ? PersonEmployer.Employer.Corporation.Address.City : "");
                                result += CreateNode("IN1.44.4", "Sub Component", "string", PersonEmployer.Employer.Corporation.Address != null ? PersonEmployer.Employer.Corporation.Address.State : "");
                                result += CreateNode("IN1.44.5", "Sub Component", "string", PersonEmployer.Employer.Corporation.Address != null ? PersonEmployer.Employer.Corporation.Address.Zip : "");
                            }
                            else
                            {
                                result += CreateNode("IN1.44.1", "Sub Component", "string", "");
                                result += CreateNode("IN1.44.2", "Sub Component", "string", "");
                                result += CreateNode("IN1.44.3", "Sub Component", "string", "");
                                result += CreateNode("IN1.44.4", "Sub Component", "string", "");
                                result += CreateNode("IN1.44.5", "Sub Component", "string", "");
                            }
                        }
                        else
                        {
                            result += CreateNode("IN1.44.1", "Sub Component", "string", "");
                            result += CreateNode("IN1.44.2", "Sub Component", "string", "");
                            result += CreateNode("IN1.44.3", "Sub Component", "string", "");
                            result += CreateNode("IN1.44.4", "Sub Component", "string", "");
                            result += CreateNode("IN1.44.5", "Sub Component", "string", "");
                        }
                        result += CloseParentNode("IN1.44");

                        //IN1.45
                        result += CreateNode("IN1.45", "Element");

                        //IN1.46
                        result += CreateNode("IN1.46", "Element");

                        //IN1.47
                        result += CreateNode("IN1.47", "Element");

                        //IN1.48
                        result += CreateNode("IN1.48", "Element");

                        //IN1.49
                        result += CreateNode("IN1.49", "Element");

                        // IN1.45 to IN1.49, written just above, are placeholders, so every written
                        // IN1 ends at IN1.49.
                        result += CloseParentNode("IN1");

                        // The set id advances only here, after a complete segment has been
                        // appended.
                        n++;
                    }
                    else
                    {
                        // Reached only if RequiredFieldValidation rejects the empty field list.
                        throw GenerateException("Required field -" + reqFields[MissingField] + " is missing in IN1 Segment", "SegmentGenerator_ORM.GenerateIN1()");
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // Failures are passed on with an IN1- prefix.
                throw GenerateException("IN1-" + ex.Message, "SegmentGenerator_ORM.GenerateIN1()");
            }
        }

        /// <summary>
        /// GenerateORC
        /// </summary>
        /// <returns></returns>
        private string GenerateORC(String sVisitUid)
        {
            try
            {
                string[] reqFields = new string[] { };
                string result = null;
                //ORC segment of the first OBR
                ObservationOrder observationorder = obsorderfactory.FindFirst("VisitUid={0}", new Guid(sVisitUid));
                // Only one ORC is written per message. FindFirst picks a single order for the
                // visit, and that order supplies the placer number, dates and provider. If the
                // visit has no order at all, ORC fails below and the whole message stops.
                if (observationorder != null)
                {
                    // Variable initialization based on the uniqu name                   
                    if (RequiredFieldValidation(ref  reqFields))
                    {
                        // ORC.1 is the fixed order control value NW.
                        result += OpenParentNode("ORC", "Segment");

                        //ORC.1 (Order Control)
                        result += CreateNode("ORC.1", "Element", "string", "NW");

                        //ORC.2 (Placer Order Number)
                        result += OpenParentNode("ORC.2", "Composite Element");
                        // The Console lines only trace progress to standard output and do not
                        // affect the XML.
                        Console.WriteLine("TrackingNum Started");
                        // ORC.2.1 holds the chosen order's TrackingNum. GenerateOBR writes the
                        // same field to OBR.2.1 for each order.
                        result += CreateNode("ORC.2.1", "Sub Component", "string", observationorder.TrackingNum);
                        Console.WriteLine("TrackingNum end");
                        result += CloseParentNode("ORC.2");

                        //ORC.3 (Filler Order Number)
                        result += CreateNode("ORC.3", "Element");

                        //ORC.4 (Placer Group Number)
                        result += CreateNode("ORC.4", "Element");

                        //ORC.5 (Order Status)
                        result += CreateNode("ORC.5", "Element");

                        //ORC.6 (Response Flag) 
                        result += CreateNode("ORC.6", "Element");

                        //ORC.7 (Quantity/Timing)
                        result += CreateNode("ORC.7", "Element");

                        //ORC.8 (Parent)
                        result += CreateNode("ORC.8", "Element");

                        //ORC.9 (DateTime of transaction) 
                        result += CreateNode("ORC.9", "Element", "datetime", observationorder.OrderDateTime.ToString());

                        //ORC.10 (Entered By) 
                        Console.WriteLine("Technician Start");
                        // ORC.10 carries the order's Technician value as given. ORC.9 above is the
                        // order's OrderDateTime.
                        result += CreateNode("ORC.10", "Element", "string", observationorder.Technician);

                        //ORC.11 (Verified By)
                        result += CreateNode("ORC.11", "Element", "string", "");

                        //ORC.12 (Ordering Provider)
                        Console.WriteLine("Order Provider Start");
                        // Each ordering-provider part is guarded separately, falling back to an
                        // empty string when OrderProvider is null. The parts are ExternalID, then
                        // last, first, middle and suffix.
                        result += OpenParentNode("ORC.12", "Composite Element");
                        result += CreateNode("ORC.12.1", "Sub Component", "string", observationorder.OrderProvider != null ? observationorder.OrderProvider.ExternalID : "");
                        result += CreateNode("ORC.12.2", "Sub Component", "string", observationorder.OrderProvider != null ? observationorder.OrderProvider.Person.LastName : "");
                        result += CreateNode("ORC.12.3", "Sub Component", "string", observationorder.OrderProvider != null ? observationorder.OrderProvider.Person.FirstName : "");
                        result += CreateNode("ORC.12.4", "Sub Component", "string", observationorder.OrderProvider != null ? observationorder.OrderProvider.Person.MiddleName : "");
                        result += CreateNode("ORC.12.5", "Sub Component", "string", observationorder.OrderProvider != null ? observationorder.OrderProvider.Person.Suffix : "");

                        result += CreateNode("ORC.12.6", "Sub Component");
                        result += CreateNode("ORC.12.7", "Sub Component");
                        result += CreateNode("ORC.12.8", "Sub Component");
                        result += OpenParentNode("ORC.12.9", "Composite Element");
                        result += CreateNode("ORC.12.9.1", "Sub Component", "string", "");
                        // ORC.12.9 ends with the literal UPIN even when there is no provider and
                        // the id part is empty.
                        result += CreateNode("ORC.12.9.2", "Sub Component", "string", observationorder.OrderProvider != null ? observationorder.OrderProvider.UPIN : "");
                        result += CreateNode("ORC.12.9.3", "Sub Component", "string", "UPIN");
                        result += CloseParentNode("ORC.12.9");
                        result += CloseParentNode("ORC.12");

                        //ORC.13
                        result += OpenParentNode("ORC.13", "Composite Element");
                        result += CreateNode("ORC.13.1", "Sub Component", "string", "");
                        result += CreateNode("ORC.13.2", "Sub Component", "string", "");
                        result += CreateNode("ORC.13.3", "Sub Component", "string", "");
                        result += OpenParentNode("ORC.13.4", "Composite Element");
                        result += CreateNode("ORC.13.4.1", "Sub Component", "string", "");
                        // Service Site
                        Console.WriteLine("Service site Start");
                        // The service site is read through the order's Visit. ORC.13.4.2 takes its
                        // ExternalID, or an empty string when the visit has no ServiceSite.
                        result += CreateNode("ORC.13.4.2", "Sub Component", "string", observationorder.Visit.ServiceSite != null ? observationorder.Visit.ServiceSite.ExternalID : "");

                        result += CloseParentNode("ORC.13.4");
                        result += CloseParentNode("ORC.13");

                        //ORC.14 (CallBack)
                        result += CreateNode("ORC.14", "Element");

                        //ORC.15 (Date/Time of Order) 
                        result += CreateNode("ORC.15", "Element");

                        //ORC.16 (Order Control Code Reason)
                        result += CreateNode("ORC.16", "Element");

                        //ORC.17 (Enterer's Location)
                        result += CreateNode("ORC.17", "Element");

                        //ORC.18 (Call Back Phone Number)
                        result += CreateNode("ORC.18", "Element");

                        //ORC.19 (Order Effective Date/Time) 
                        result += CreateNode("ORC.19", "Element");

                        //ORC.20
                        result += CreateNode("ORC.20", "Element", "string", "");

                        //ORC.21 (Entering Organization)
                        result += CreateNode("ORC.21", "Element");

                        //ORC.22 (Entering Device) 
                        result += CreateNode("ORC.22", "Element");

                        //ORC.23 (Action By)
                        result += CreateNode("ORC.23", "Element");

                        //ORC.24 (Advanced Beneficiary Notice Code)
                        result += CreateNode("ORC.24", "Element");
                        // Fields ORC.14 to ORC.24 before this close are placeholders, with ORC.20
                        // written as an explicit empty string.
                        result += CloseParentNode("ORC");
                    }

                    else
                    {
                        throw GenerateException("Required field -" + reqFields[MissingField] + " is missing in ORC Segment", "SegmentGenerator_ORM.GenerateORC()");
                    }
                }
                else
                {
                    // A visit with no observation order is treated as an error for ORC.
                    throw GenerateException("ORC-No data found", "SegmentGenerator_ORM.GenerateORC()");
                }

                return result;
            }
            catch (Exception ex)
            {
                // Failures, including the no-data case, are passed on with an ORC- prefix.
                throw GenerateException("ORC-" + ex.Message, "SegmentGenerator_ORM.GenerateORC()");
            }
        }



        /// <summary>
        /// GenerateOBR
        /// </summary>
        /// <returns></returns>
        private string GenerateOBR(string sVisitUid)
        {
            try
            {
                // All orders on the visit are used, and each one that passes validation yields one
                // OBR.
                IEntityObjectList<ObservationOrder> obsorderList = obsorderfactory.Find("VisitUid={0}", new Guid(sVisitUid));
                int count;
                count = obsorderList.Count;
                string[] reqFields = new string[] { };
                string[] reqFieldsVal = new string[] { };
                string result = null;
                // seqIdPerRequest numbers OBR.1 from 1 and is incremented at the bottom of each
                // pass, so three orders get set ids 1, 2 and 3.
                int seqIdPerRequest = 1;
                foreach (ObservationOrder observationorder in obsorderList)
                {
                    // Variable initialization based on the uniqu name                                    
                    if (RequiredFieldValidation(ref  reqFieldsVal))
                    {
                        // reqFieldsVal is empty, so whether each order is written depends on
                        // RequiredFieldValidation's result for an empty list.
                        result += OpenParentNode("OBR", "Segment");

                        //OBR.1 (Set ID)
                        result += CreateNode("OBR.1", "Element", "string", Convert.ToString(seqIdPerRequest));

                        //OBR.2 (Placer Order Number)
                        result += OpenParentNode("OBR.2", "Composite Element");
                        // OBR.2.1 is the order's TrackingNum, the same field ORC.2.1 uses for the
                        // first order.
                        result += CreateNode("OBR.2.1", "Sub Component", "string", observationorder.TrackingNum);
                        result += CloseParentNode("OBR.2");

                        //OBR.3 (FillerOrder Number) 
                        result += CreateNode("OBR.3", "Element");

                        //OBR.4 (Universal Service ID)
                        result += OpenParentNode("OBR.4", "Composite Element");
                        Console.WriteLine("OBR 4 started");
                        // OBR.4 is filled only for an order whose VisitProcedure exists and is
                        // marked IsPerformed. Otherwise OBR.4 is opened and closed with no
                        // sub-components.
                        if (observationorder.VisitProcedure != null && observationorder.VisitProcedure.IsPerformed)
                        {
                            if (observationorder.VisitProcedure != null)
                            {
                                if (observationorder.VisitProcedure.Procedure != null)
                                {
                                    // The procedure's ExternalID is stored in the sTestOrderCode
                                    // field, overwriting any earlier value on this instance.
                                    sTestOrderCode = observationorder.VisitProcedure.Procedure.ExternalID;

                                    // The service code comes from the order's LaboratoryOrder,
                                    // while the description in OBR.4.2 comes from the procedure's
                                    // ShortDescription.
                                    result += CreateNode("OBR.4.1", "Sub Component", "string", observationorder.LaboratoryOrder.LabOrderCode);

                                    result += CreateNode("OBR.4.2", "Sub Component", "string", observationorder.VisitProcedure.Procedure.ShortDescription);
                                }
                                else
                                {
                                    result += CreateNode("OBR.4.1", "Sub Component", "string", "");
                                    result += CreateNode("OBR.4.2", "Sub Component", "string", "");
                                }
                            }
                            else
                            {
                                result += CreateNode("OBR.4.1", "Sub Component", "string", "");
                                result += CreateNode("OBR.4.2", "Sub Component", "string", "");
                            }
                        }
                        // OBR.7 below repeats the OrderDateTime used in ORC.9.
                        result += CloseParentNode("OBR.4");
                        Console.WriteLine("OBR 4 Ended");
                        //OBR.5 (Priority)
                        result += CreateNode("OBR.5", "Element");

                        //OBR.6 (Requester Time)
                        result += CreateNode("OBR.6", "Element");

                        //OBR.7 (BillingDate/Time=Open Date)
                        result += CreateNode("OBR.7", "Element", "datetime", observationorder.OrderDateTime.ToString());

                        //OBR.8 (End Date/Time)
                        result += CreateNode("OBR.8", "Element");

                        //OBR.9 (Collection Volume)
                        result += CreateNode("OBR.9", "Element");

                        //OBR.10 (Collector Identifier)
                        result += CreateNode("OBR.10", "Element");
                        //OBR.11
                        result += CreateNode("OBR.11", "Element");

                        //OBR.12
                        result += CreateNode("OBR.12", "Element");

                        //OBR.13
                        result += CreateNode("OBR.13", "Element");

                        //OBR.14
                        result += CreateNode("OBR.14", "Element");

                        //OBR.15
                        result += CreateNode("OBR.15", "Element");

                        //OBR.16 (Ordering Provider)
                        Console.WriteLine("OBR 16 started");
                        // OBR.16 repeats the ordering provider as in ORC.12. With a provider it
                        // has nine parts, ending with the UPIN composite; without one it is padded
                        // out to fourteen parts, all empty.
                        result += OpenParentNode("OBR.16", "Composite Element");
                        if (observationorder.OrderProvider != null)
                        {
                            result += CreateNode("OBR.16.1", "Sub Component", "string", observationorder.OrderProvider.ExternalID);
                            result += CreateNode("OBR.16.2", "Sub Component", "string", observationorder.OrderProvider.Person.LastName);
                            result += CreateNode("OBR.16.3", "Sub Component", "string", observationorder.OrderProvider.Person.FirstName);
                            result += CreateNode("OBR.16.4", "Sub Component", "string", observationorder.OrderProvider.Person.MiddleName);
                            result += CreateNode("OBR.16.5", "Sub Component", "string", observationorder.OrderProvider.Person.Suffix);
                            result += CreateNode("OBR.16.6", "Sub Component");
                            result += CreateNode("OBR.16.7", "Sub Component");
                            result += CreateNode("OBR.16.8", "Sub Component");
                            result += OpenParentNode("OBR.16.9", "Composite Element");
                            result += CreateNode("OBR.16.9.1", "Sub Component", "string", "");
                            result += CreateNode("OBR.16.9.2", "Sub Component", "string", observationorder.OrderProvider.UPIN);
                            result += CreateNode("OBR.16.9.3", "Sub Component", "string", "UPIN");
                            result += CloseParentNode("OBR.16.9");
                            result += CloseParentNode("OBR.16");

                        }
                        else
                        {
                            result += CreateNode("OBR.16.1", "Sub Component", "string", "");
                            result += CreateNode("OBR.16.2", "Sub Component", "string", "");
                            result += CreateNode("OBR.16.3", "Sub Component", "string", "");
                            result += CreateNode("OBR.16.4", "Sub Component", "string", "");
                            result += CreateNode("OBR.16.5", "Sub Component", "string", "");
                            result += CreateNode("OBR.16.6", "Sub Component");
                            result += CreateNode("OBR.16.7", "Sub Component");
                            result += CreateNode("OBR.16.8", "Sub Component");
                            result += OpenParentNode("OBR.16.9", "Composite Element");
                            result += CreateNode("OBR.16.9.1", "Sub Component", "string", "");
                            result += CreateNode("OBR.16.9.2", "Sub Component", "string", "");
                            result += CreateNode("OBR.16.9.3", "Sub Component", "string", "");
                            result += CloseParentNode("OBR.16.9");
                            result += CreateNode("OBR.16.10", "Sub Component");
                            result += CreateNode("OBR.16.11", "Sub Component");
                            result += CreateNode("OBR.16.12", "Sub Component");
                            result += CreateNode("OBR.16.13", "Sub Component");
                            result += CreateNode("OBR.16.14", "Sub Component", "string", "");
                            result += CloseParentNode("OBR.16");
                        }
                        Console.WriteLine("OBR 16 Ended");
                        //OBR.17
                        result += CreateNode("OBR.17", "Element");

                        //OBR.18 (Placer Field 1)
                        result += CreateNode("OBR.18", "Element");

                        //OBR.19 (Placer Field 2)
                        result += CreateNode("OBR.19", "Element", "string", "");

                        //OBR.20
                        result += CreateNode("OBR.20", "Element");

                        //OBR.21
                        result += CreateNode("OBR.21", "Element");

                        //OBR.22
                        result += CreateNode("OBR.22", "Element");

                        //OBR.23 (Universal ID)
                        result += CreateNode("OBR.23", "Element");

                        //OBR.24 (Universal ID Type)
                        result += CreateNode("OBR.24", "Element");

                        //OBR.25 (Observationresultstatus)
                        result += CreateNode("OBR.25", "Element");

                        //OBR.26 (Parent Result)
                        result += CreateNode("OBR.26", "Element");

                        //OBR.27 (Quantity)
                        Console.WriteLine("OBR 27 started");
                        // OBR.27 has five leading parts, with the order date in the fourth,
                        // followed by a one-letter code in the sixth.
                        result += OpenParentNode("OBR.27", "Composite Element");
                        result += CreateNode("OBR.27.1", "Sub Component");
                        result += CreateNode("OBR.27.2", "Sub Component");
                        result += CreateNode("OBR.27.3", "Sub Component");
                        result += CreateNode("OBR.27.4", "Sub Component", "datetime", observationorder.OrderDateTime.ToString());
                        result += CreateNode("OBR.27.5", "Sub Component");
                        // UrgentTypeID is read only when its column is not DBNull. A value whose
                        // string form is 1 gives S, any other value gives R (2 gives R, for
                        // example), and DBNull leaves OBR.27.6 empty.
                        if (!observationorder.IsDBNullValue("UrgentTypeID"))
                        {
                            if (observationorder.UrgentTypeID.ToString() == "1")
                            {
                                result += CreateNode("OBR.27.6", "Sub Component", "string", "S");
                            }
                            else
                            {
                                result += CreateNode("OBR.27.6", "Sub Component", "string", "R");
                            }
                        }
                        else
                        {
                            result += CreateNode("OBR.27.6", "Sub Component", "string", "");
                        }
                        result += CloseParentNode("OBR.27");
                        Console.WriteLine("OBR 27 Ended");
                        //OBR.28
                        result += CreateNode("OBR.28", "Element");

                        //OBR.29
                        result += CreateNode("OBR.29", "Element");

                        //OBR.30 (Transport Arranged)
                        result += CreateNode("OBR.30", "Element");

                        //OBR.31 (Reason for Study)
                        result += CreateNode("OBR.31", "Element", "string", "");

                        //OBR.32 (Principal Result Interpreter)
                        result += CreateNode("OBR.32", "Element");

                        //OBR.33
                        result += CreateNode("OBR.33", "Element");

                        //OBR.34
                        result += CreateNode("OBR.34", "Element");

                        //OBR.35
                        result += CreateNode("OBR.35", "Element");

                        //OBR.36
                        result += CreateNode("OBR.36", "Element");

                        //OBR.37
                        result += CreateNode("OBR.37", "Element");

                        //OBR.38
                        result += CreateNode("OBR.38", "Element");

                        //OBR.39
                        result += CreateNode("OBR.39", "Element");

                        //OBR.40
                        result += CreateNode("OBR.40", "Element");

                        //OBR.41
                        result += CreateNode("OBR.41", "Element");

                        //OBR.42
                        result += CreateNode("OBR.42", "Element");

                        //OBR.43
                        result += CreateNode("OBR.43", "Element");

                        //OBR.44
                        result += CreateNode("OBR.44", "Element");

                        //OBR.45
                        result += CreateNode("OBR.45", "Element");

                        // OBR.28 to OBR.45, written just above, are placeholders apart from an
                        // explicit empty OBR.31, so every written OBR ends at OBR.45.
                        result += CloseParentNode("OBR");

                        //DG1
                        if (observationorder.VisitProcedure != null && observationorder.VisitProcedure.IsPerformed)
                        {
                            // The procedure's DG1 segments are appended directly after this OBR. A
                            // visit with two performed orders therefore produces an OBR with its
                            // DG1 segments, then the second OBR with its own.
                            result += GenerateDG1(observationorder.VisitProcedureUid.ToString());
                        }
                    }
                    else
                    {
                        // Reached only if RequiredFieldValidation rejects the empty value list.
                        throw GenerateException("Required field -" + reqFields[MissingField] + " is missing in OBR Segment", "SegmentGenerator_ORM.GenerateOBR()");
                    }

                    // The counter advances after every order, including orders whose procedure is
                    // not performed.
                    seqIdPerRequest = seqIdPerRequest + 1;
                }
                return result;
            }
            catch (Exception ex)
            {
                // The error is written to the console and then passed on with an OBR- prefix.
                Console.WriteLine("$$$$$$$$$$$$ GenerateOBR Error $$$$$$$$$" + ex.Message);
                throw GenerateException("OBR-" + ex.Message, "SegmentGenerator_ORM.GenerateOBR()");
            }
        }

        /// <summary>
        /// GenerateDG1
        /// </summary>
        /// <param name="VisitProcedureUid"></param>
        /// <returns></returns>
        private string GenerateDG1(string VisitProcedureUid)
        {
            try
            {
                Console.WriteLine("DG1 Started");
                // Stays null when the procedure has no qualifying diagnosis, so GenerateOBR then
                // appends nothing.
                string result = null;
                string[] reqFields = new string[] { };

                //Reason for wanting test
                IEntityObjectList<VisitProcedureDiagnosis> visitproceduredianosislist = null;
                //Reason for wanting test
                string[] reqFieldsVal = new string[] { };

                // The uid string is parsed back into a Guid. The filter keeps diagnoses of a
                // performed procedure whose DisplayOrder is above zero, so rows with DisplayOrder
                // 0 or below never reach DG1.
                visitproceduredianosislist = new VisitProcedureDiagnosisFactory(objectContext).Find("VisitProcedure.IsPerformed = 1 AND VisitProcedureUid = {0} AND DisplayOrder > 0", new Guid(VisitProcedureUid));

                // DG1.1 is i + 1 over the returned rows, restarting at 1 for each procedure.
                for (int i = 0; i < visitproceduredianosislist.Count; i++)
                {
                    if (RequiredFieldValidation(ref  reqFieldsVal))
                    {
                        result += OpenParentNode("DG1", "Segment");

                        //DG1.1
                        result += CreateNode("DG1.1", "Element", "string", Convert.ToString(i + 1));
                        //DG1.2
                        result += CreateNode("DG1.2", "Element");

                        // With a VisitDiagnosis, the tag I9C is written in DG1.3.3 even when
                        // Diagnosis itself is missing. With no VisitDiagnosis, all three parts are
                        // empty.
                        if (visitproceduredianosislist[i].VisitDiagnosis != null)
                        {
                            if (visitproceduredianosislist[i].VisitDiagnosis.Diagnosis != null)
                            {
                                result += OpenParentNode("DG1.3", "Composite Element");
                                // The diagnosis Code and CodeDescription fill the first two parts
                                // of DG1.3.
                                result += CreateNode("DG1.3.1", "Sub Component", "string", visitproceduredianosislist[i].VisitDiagnosis.Diagnosis.Code);
                                result += CreateNode("DG1.3.2", "Sub Component", "string", visitproceduredianosislist[i].VisitDiagnosis.Diagnosis.CodeDescription);
                                result += CreateNode("DG1.3.3", "Sub Component", "string", "I9C");
                                result += CloseParentNode("DG1.3");
                            }
                            else
                            {
                                result += OpenParentNode("DG1.3", "Composite Element");
                                result += CreateNode("DG1.3.1", "Sub Component", "string", "");
                                result += CreateNode("DG1.3.2", "Sub Component", "string", "");
                                result += CreateNode("DG1.3.3", "Sub Component", "string", "I9C");
                                result += CloseParentNode("DG1.3");
                            }
                        }
                        else
                        {
                            result += OpenParentNode("DG1.3", "Composite Element");
                            result += CreateNode("DG1.3.1", "Sub Component", "string", "");
                            result += CreateNode("DG1.3.2", "Sub Component", "string", "");
                            result += CreateNode("DG1.3.3", "Sub Component", "string", "");
                            result += CloseParentNode("DG1.3");
                        }
                        //DG1.4
                        result += CreateNode("DG1.4", "Element");

                        //DG1.5
                        result += CreateNode("DG1.5", "Element");

                        //DG1.6
                        result += CreateNode("DG1.6", "Element");

                        //DG1.7
                        result += CreateNode("DG1.7", "Element");

                        //DG1.8
                        result += CreateNode("DG1.8", "Element");

                        //DG1.9
                        result += CreateNode("DG1.9", "Element");

                        //DG1.10
                        result += CreateNode("DG1.10", "Element");

                        //DG1.11
                        result += CreateNode("DG1.11", "Element");

                        //DG1.12
                        result += CreateNode("DG1.12", "Element");

                        //DG1.13
                        result += CreateNode("DG1.13", "Element");

                        //DG1.14
                        result += CreateNode("DG1.14", "Element");

                        //DG1.15
                        result += CreateNode("DG1.15", "Element");

                        //DG1.16
                        result += CreateNode("DG1.16", "Element");

                        //DG1.17
                        result += CreateNode("DG1.17", "Element");

                        //DG1.18
                        result += CreateNode("DG1.18", "Element");

                        //DG1.19
                        result += CreateNode("DG1.19", "Element");

                        // DG1.4 to DG1.19, written above, are placeholders, so every DG1 ends at
                        // DG1.19.
                        result += CloseParentNode("DG1");

                    }
                    else
                    {
                        throw GenerateException("Required field -" + reqFields[MissingField] + " is missing in DG1 Segment", "SegmentGenerator_ORM.GenerateDG1()");
                    }
                }
                Console.WriteLine("DG1 Ended");
                return result;
            }
            catch (Exception ex)
            {
                // The error is written to the console and then passed on with a DG1- prefix. The
                // OBR catch adds its own prefix when it catches it.
                Console.WriteLine("$$$$$$$$$$$$ GenerateDG1 Error $$$$$$$$$" + ex.Message);
                throw GenerateException("DG1-" + ex.Message, "SegmentGenerator_ORM.GenerateDG1()");
            }
        }

        /// <summary>
        /// Returns the area code, or an empty string for null, empty or unrecognised input. For
        /// (555)123-4567, ( is at 0 and ) at 4, so Substring(1, 3) gives 555. Without a (, a
        /// 12-character string such as 555-123-4567 gives its first three characters; any other
        /// length gives an empty string.
        /// </summary>
        private string FormatPhoneAreaCode(string sPhone)
        {
            if (sPhone != "" && sPhone != null)
            {
                if (sPhone.IndexOf("(") > -1)
                {
                    string sAreaCode = sPhone.Substring(sPhone.IndexOf("(") + 1, sPhone.IndexOf(")") - 1);
                    return sAreaCode;
                }
                else
                {
                    if (sPhone.Length == 12)
                    {
                        string sAreaCode = sPhone.Substring(0, 3);
                        return sAreaCode;
                    }
                    return "";
                }
            }
            return "";
        }

        /// <summary>
        /// Returns everything after the first x. For example, (555)123-4567 x89 gives 89. An x at
        /// position 0, no x, or null or empty input gives an empty string.
        /// </summary>
        private string FormatPhoneExtension(string sPhone)
        {
            try
            {
                if (sPhone != "" && sPhone != null)
                {
                    if (sPhone.IndexOf('x') > 0)
                    {
                        // The length counts from just past the x to the end, so trailing
                        // characters after the extension digits are kept.
                        string sCodeEtn = sPhone.Substring(sPhone.IndexOf("x") + 1, sPhone.Length - sPhone.IndexOf("x") - 1);
                        return sCodeEtn;
                    }
                    return "";
                }
                return "";
            }
            catch (Exception e)
            {
                // Any failure is re-thrown as a plain Exception carrying only the original
                // message.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns the local number without dashes, or an empty string for null or empty input. A
        /// string starting with ( is cut after the closing parenthesis, as traced below. Otherwise
        /// a 12-character string like 555-123-4567 gives Substring(4, 8) = 123-4567 and then
        /// 1234567, and any other string just loses its dashes.
        /// </summary>
        private string FormatPhone(string sPhone)
        {
            if (sPhone != "" && sPhone != null)
            {
                string sPhoneNumber = null;

                string sPhoneRefinedNumber = sPhone;
                try
                {

                    // Only a parenthesis at position 0 takes this path. A ( elsewhere leaves
                    // sPhoneNumber null, and the length checks below decide the result.
                    if (sPhone.IndexOf("(") == 0)
                    {
                        if (sPhoneRefinedNumber.IndexOf("x") > 0)
                        {
                            // With an extension, the number runs up to the 'x', less any trailing
                            // spaces. For "(555)123-4567 x89", ")" is at 4 and "x" is at 14, so
                            // Substring(5, 9) trimmed is "123-4567", which becomes "1234567" below.
                            sPhoneNumber = sPhoneRefinedNumber.Substring(sPhoneRefinedNumber.IndexOf(")") + 1, sPhone.IndexOf("x") - sPhoneRefinedNumber.IndexOf(")") - 1).TrimEnd();
                        }
                        else
                        {
                            // Without an extension, everything after ) is kept, so (555)123-4567
                            // gives 123-4567 here.
                            sPhoneNumber = sPhoneRefinedNumber.Substring(sPhoneRefinedNumber.IndexOf(")") + 1, sPhoneRefinedNumber.Length - sPhoneRefinedNumber.IndexOf(")") - 1);
                        }
                    }

                    // Dashes are removed at this point whichever branch produced the number.
                    // Spaces and other characters are kept.
                    if (sPhoneNumber != null)
                    {
                        sPhoneNumber = sPhoneNumber.Replace("-", "");
                    }
                    else if (sPhone.Length == 12)
                    {
                        // This reassigns the local parameter only; the caller's string is
                        // untouched.
                        sPhone = sPhone.Substring(4, 8);
                        sPhoneNumber = sPhone.Replace("-", "");
                    }
                    else
                    {
                        sPhoneNumber = sPhone.Replace("-", "");
                    }
                }
                catch (Exception e)
                {
                    // Failures from the substring arithmetic are re-thrown as a plain Exception
                    // carrying only the message.
                    throw new Exception(e.Message);
                }
                return sPhoneNumber;
            }
            return "";
        }
    }
}
