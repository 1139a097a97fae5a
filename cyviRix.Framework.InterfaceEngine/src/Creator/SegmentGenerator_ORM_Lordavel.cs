/*
 * Builds an HL7 ORM order message as one XML string for a given person and visit, reading records
 * through ORM factories that all share one ObjectContext. GenerateXMLSegments parses the partner's
 * field-mapping XML and walks its HL7Segment type attributes in document order, appending the XML
 * that a Generate method returns for each type it knows. Every segment method writes tags through
 * OpenParentNode, CreateNode and CloseParentNode, so each tag carries a Type attribute and each
 * string value sits in CDATA. Instance fields carry state from one call to the next: GeneratePID
 * stores the patient and person, GenerateOBR stores the test order code that GenerateOBX reads,
 * and the IN1 and GT1 flags pick the OBR billing type. Segment methods rethrow failures through
 * GenerateException, with a short prefix such as "1-" or "2-" added to the message and Source set
 * to a method name.
 */
using System;
using System.Xml;
using System.Data;
using Neo.Core;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Holds per-call state in fields, so one instance builds one message at a time. Calls made
    /// later on the same instance see patient, person, sTestOrderCode and the two flags left over
    /// from earlier calls.
    /// </summary>
    public class SegmentGenerator_ORM_Lordavel
    {
        /// <summary>
        /// GenerateIN1 sets blnIN1 once it writes any IN1 segment. GenerateGT1 sets blnGT1 when an
        /// account's responsible-party relationship name, lowercased, is not "self". Nothing in the
        /// class resets either flag, so both stay true for the life of the instance and decide
        /// sBilltype in GenerateOBR.
        /// </summary>
        private bool blnIN1 = false, blnGT1 = false;
        /// <summary>
        /// GeneratePID sets patient and person from the person GUID. GenerateIN1 reads person for
        /// IN1.43, so it depends on PID having been generated on this instance first.
        /// </summary>
        private Patient patient;
        private Person person;
        /// <summary>
        /// GenerateORC sets this to the TrackingNum of the first order of the visit, the same value
        /// it writes into ORC.2.1.
        /// </summary>
        private string strTrackingNumber;
        /// <summary>
        /// Shared DataSet for stored-procedure results. GenerateORC and GeneratePV1 fill it, and
        /// the row-based RequiredFieldValidation overload reads row data from it. Both methods
        /// dispose it and set it back to null in their outer finally blocks, so the row overload
        /// only has data while one of those methods is running.
        /// </summary>
        private DataSet dsTable;
        public string missingFields = "";
        /// <summary>
        /// Index into the list that a RequiredFieldValidation overload last checked, pointing at
        /// the first failing entry (or, in the four-argument overload, the last one). Callers use
        /// it to pick the field name for their "Required field -... is missing" message.
        /// </summary>
        private int MissingField;
        /// <summary>
        /// GenerateOBR sets this to the Procedure.ExternalID of an order whose procedure is not
        /// performed, and GenerateOBX writes it into OBX.3.1. It starts null and keeps its last
        /// value from one order to the next.
        /// </summary>
        private string sTestOrderCode;
        /// <summary>
        /// One of "T", "P" or "C", chosen at the start of GenerateOBR from blnIN1 and blnGT1 and
        /// written into OBR.19 of every OBR.
        /// </summary>
        private string sBilltype;
        public int setID = 1;
        /// <summary>
        /// Only GetMergType reads this instance document. GenerateXMLSegments parses the mapping
        /// into its own local XmlDocument, so loading a mapping does not change what GetMergType
        /// sees.
        /// </summary>
        XmlDocument xmlDoc = new XmlDocument();
        /// <summary>
        /// All factories below, and the ones created inside methods, are built over this one
        /// context, so every lookup in a message goes through the same context.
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
        /// <summary>
        /// Creates each long-lived factory once over the given context. Several methods create more
        /// factories on the same context per call: VisitProcedureDiagnosis, the ListUserDefined
        /// ones, and a second PersonEmployer factory.
        /// </summary>
        public SegmentGenerator_ORM_Lordavel(ObjectContext objContext1)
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
        }

        //Main method to generate XML string for the message
        public string GenerateXMLSegments(string sPartnerMessageUid, string sPersonUid, string sVisitUid, string sMessageType)
        {
            try
            {
                
                // new Guid throws a FormatException for text that is not a GUID, and the catch
                // below rewraps that exception. FieldMappingTable holds the partner's mapping XML,
                // which LoadXml parses next.
                HL7PartnerMessage hl7PM = hl7PMFact.FindUnique("HL7PartnerMessageUid = {0}", new Guid(sPartnerMessageUid));
                string xml1 = hl7PM.FieldMappingTable;

                XmlDocument xmlDoc1 = new XmlDocument();
                xmlDoc1.LoadXml(xml1);
                xmlDoc1.PreserveWhitespace = false;

                XmlNode root = xmlDoc1.DocumentElement;

                // The XPath "//HL7Segment/@type" returns the type attribute of every HL7Segment
                // element at any depth, in document order. The output segment order therefore
                // follows the mapping, and a type listed twice produces that segment twice.
                XmlNodeList segmentNodeList = root.SelectNodes("//HL7Segment/@type"); //This is done only to check the segment needs to be generated or not

                // The segment strings are appended in turn between the <ORM> and </ORM> tags. For
                // a mapping listing PID then ORC, the result is "<ORM><PID
                // Type=\"Segment\">...</PID><ORC Type=\"Segment\">...</ORC></ORM>".
                string strXMLSegment = "<ORM>";//String to contain the complete xml string of the message

                for (int i = 0; i < segmentNodeList.Count; i++)
                {
                    // ToUpper lets "pid" or "Pid" match as well. A type other than the five cases
                    // below, such as IN1, GT1 or NTE, matches nothing and adds nothing to the
                    // message.
                    switch (segmentNodeList[i].Value.ToUpper())
                    {
                        // DG1 has its own case only so that it adds nothing here. GenerateOBR
                        // appends DG1 segments, followed by OBX, directly after each qualifying
                        // OBR.
                        case "DG1":
                            {
                                //Do nothing. The segment is generated as part of OBR.
                                break;
                            }
                        case "PID":
                            {
                                // PID needs both GUIDs. It also stores patient and person on the
                                // instance, and later segment code reads them.
                                strXMLSegment = strXMLSegment + GeneratePID(sPersonUid, sVisitUid);
                                Console.WriteLine("$$$$$$$$$$$$ PID Generated $$$$$$$$$");
                                break;
                            }

                        case "ORC":
                            {
                                strXMLSegment = strXMLSegment + GenerateORC(sVisitUid);
                                Console.WriteLine("$$$$$$$$$$$$ ORC Generated $$$$$$$$$");
                                break;
                            }    //generate the ORC segment 

                        case "OBR":
                            {
                                // OBR reads blnIN1 and blnGT1 to choose OBR.19. It also nests DG1
                                // and OBX segments inside the text it returns.
                                strXMLSegment = strXMLSegment + GenerateOBR(sVisitUid);
                                Console.WriteLine("$$$$$$$$$$$$ OBR Generated $$$$$$$$$");
                                break;
                            }
                        case "PV1":
                            {
                                // PV1 reads visit data through the HL7FetchVisit stored procedure
                                // rather than the factories.
                                strXMLSegment = strXMLSegment + GeneratePV1(sVisitUid);
                                Console.WriteLine("$$$$$$$$$$$$ PV1 Generated $$$$$$$$$");

                                break;
                            }

                    }

                }
                strXMLSegment = strXMLSegment + "</ORM>";

                return strXMLSegment;

            }
            catch (Exception excep)
            {

                // Keeps the inner message and Source as they are, so a PID failure still reads
                // "1-Required field -LastName is missing in PID Segment" with Source
                // "SegmentGenerator_ORM.GeneratePID()". The new exception has no InnerException,
                // so the original stack trace ends here.
                throw GenerateException(excep.Message, excep.Source);
            }
        }

        //Method to generate PID segment
        private string GeneratePID(string PersonUid, string sVisitUid)
        {
            // Any failure in this block becomes a "1-" exception in the catch below. That covers a
            // malformed GUID, a patient that is not found, and the missing-field throw.
            try
            {
                // The person GUID is used as the Patient key. The patient and its Person are kept
                // in fields because GenerateIN1 reads person later.
                patient = patientFactory.FindObject(new Guid(PersonUid));
                person = patient.Person;

                Visit visit = visitfactory.FindObject(new Guid(sVisitUid));

                string strPIDSegment = "";
                // field_Names lines up with required_Fields by index, so MissingField maps
                // straight to a name. For example, an empty FirstName fails at index 1 and
                // produces "Required field -FirstName is missing in PID Segment".
                string[] field_Names = { "LastName", "FirstName", "ExternalID", "Gender" };
                string[] required_Fields;

                // A null Gender puts an empty string in slot 3. Validation then rejects it, so a
                // person without a gender is reported as missing "Gender" and no PID is built.
                if (person.Gender != null)
                {
                    string[] all_Fields = { person.LastName, person.FirstName, patient.ExternalID, person.Gender.ANSICode };
                    required_Fields = all_Fields;
                }
                else
                {
                    string[] all_Fields = { person.LastName, person.FirstName, patient.ExternalID, "" };
                    required_Fields = all_Fields;
                }

                // The array overload trims each value, so a last name of only spaces counts as
                // missing.
                if (RequiredFieldValidation(ref required_Fields))
                {
                    strPIDSegment = strPIDSegment + OpenParentNode("PID", "Segment");
                    // PID.1 is always "1", because each message carries exactly one PID.
                    strPIDSegment = strPIDSegment + CreateNode("PID.1", "Element", "string", "1");
                    // The patient's ExternalID goes into both PID.2 and PID.3.1.
                    strPIDSegment = strPIDSegment + CreateNode("PID.2", "Element", "string", patient.ExternalID);

                    strPIDSegment = strPIDSegment + OpenParentNode("PID.3", "Composite Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.3.1", "Sub Component", "string", patient.ExternalID);
                    strPIDSegment = strPIDSegment + CloseParentNode("PID.3");

                    // The two-argument CreateNode writes an empty self-closing tag such as <PID.4
                    // Type="Element"/>. The four-argument form with "" writes an element holding
                    // an empty CDATA section instead.
                    strPIDSegment = strPIDSegment + CreateNode("PID.4", "Element");

                    strPIDSegment = strPIDSegment + OpenParentNode("PID.5", "Composite Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.5.1", "Sub Component", "string", person.LastName);
                    strPIDSegment = strPIDSegment + CreateNode("PID.5.2", "Sub Component", "string", person.FirstName);
                    strPIDSegment = strPIDSegment + CloseParentNode("PID.5");

                    strPIDSegment = strPIDSegment + CreateNode("PID.6", "Element", "string", "");

                    // The value is yyyyMMdd of the unshifted birth date.
                    string ds = SplitJoinDateorm(person.Birthdate.ToString());


                    // Because "datetime" is not "string", CreateNode writes the date digits raw,
                    // not in CDATA. A DateTime.MinValue birthdate prints with "1/1/0001" under an
                    // M/d/yyyy culture, so SplitJoinDateorm returns "" and PID.7 is empty.
                    strPIDSegment = strPIDSegment + CreateNode("PID.7", "Element", "datetime", ds);
                    strPIDSegment = strPIDSegment + CreateNode("PID.8", "Element", "string", person.Gender != null ? person.Gender.ANSICode : "");



                    strPIDSegment = strPIDSegment + CreateNode("PID.9", "Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.10", "Element");
                    strPIDSegment = strPIDSegment + OpenParentNode("PID.11", "Composite Element");
                    // Without Address1, the branch below writes five empty sub components, so
                    // PID.11 always has children 11.1 through 11.5.
                    if (person.Address1 != null)
                    {
                        strPIDSegment = strPIDSegment + CreateNode("PID.11.1", "Sub Component", "string", person.Address1 != null ? person.Address1.Address1 : "");
                        strPIDSegment = strPIDSegment + CreateNode("PID.11.2", "Sub Component", "string", person.Address1 != null ? person.Address1.Address2 : "");
                        strPIDSegment = strPIDSegment + CreateNode("PID.11.3", "Sub Component", "string", person.Address1 != null ? person.Address1.City : "");
                        strPIDSegment = strPIDSegment + CreateNode("PID.11.4", "Sub Component", "string", person.Address1 != null ? person.Address1.State : "");
                        strPIDSegment = strPIDSegment + CreateNode("PID.11.5", "Sub Component", "string", person.Address1 != null ? person.Address1.Zip : "");
                    }
                    else
                    {
                        strPIDSegment = strPIDSegment + CreateNode("PID.11.1", "Sub Component", "string", "");
                        strPIDSegment = strPIDSegment + CreateNode("PID.11.2", "Sub Component", "string", "");
                        strPIDSegment = strPIDSegment + CreateNode("PID.11.3", "Sub Component", "string", "");
                        strPIDSegment = strPIDSegment + CreateNode("PID.11.4", "Sub Component", "string", "");
                        strPIDSegment = strPIDSegment + CreateNode("PID.11.5", "Sub Component", "string", "");
                    }
                    strPIDSegment = strPIDSegment + CloseParentNode("PID.11");
                    strPIDSegment = strPIDSegment + CreateNode("PID.12", "Element");
                    strPIDSegment = strPIDSegment + OpenParentNode("PID.13", "Composite Element");

                    // Phone1 is split into an area code and a local number. "(555)123-4567" gives
                    // "555" for PID.13.6 and "1234567" for PID.13.7. Without Phone1, both are
                    // empty.
                    strPIDSegment = strPIDSegment + CreateNode("PID.13.6", "Sub Component", "string", person.Phone1 != null ? FormatPhoneAreaCode(person.Phone1.PhoneNumber) : "");//Homephone
                    strPIDSegment = strPIDSegment + CreateNode("PID.13.7", "Sub Component", "string", person.Phone1 != null ? FormatPhone(person.Phone1.PhoneNumber) : "");//HomePhone
                    strPIDSegment = strPIDSegment + CloseParentNode("PID.13");


                    // Phone2 goes into PID.14 as stored, without any of the phone formatting used
                    // for PID.13.
                    strPIDSegment = strPIDSegment + CreateNode("PID.14", "Element", "string", person.Phone2 != null ? person.Phone2.PhoneNumber : "");
                    strPIDSegment = strPIDSegment + CreateNode("PID.15", "Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.16", "Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.17", "Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.18", "Element", "string", patient.MedicalRecordNumber != null ? patient.MedicalRecordNumber : "");
                    // Dashes are removed from the social security number, so the common 3-2-4 form
                    // becomes nine digits. A null or empty number gives an empty PID.19.
                    strPIDSegment = strPIDSegment + CreateNode("PID.19", "Element", "string", person.SocialSecurityNumber != null && person.SocialSecurityNumber != "" ? person.SocialSecurityNumber.Replace("-", "") : "");//Social Security Number
                    strPIDSegment = strPIDSegment + CreateNode("PID.20", "Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.21", "Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.22", "Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.23", "Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.24", "Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.25", "Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.26", "Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.27", "Element");

                    strPIDSegment = strPIDSegment + CreateNode("PID.28", "Element");
                    strPIDSegment = strPIDSegment + CreateNode("PID.29", "Element");// PatientDeathTimeStamp
                    strPIDSegment = strPIDSegment + CreateNode("PID.30", "Element");

                    strPIDSegment = strPIDSegment + CloseParentNode("PID");
                }
                else
                {
                    // This throw happens inside the try, so the catch below rewraps it and the
                    // final message starts with "1-".
                    throw GenerateException("Required field -" + field_Names[MissingField] + " is missing in PID Segment", "SegmentGenerator_ORM.GeneratePID()");
                }

                return strPIDSegment;
            }
            catch (Exception Excep)
            {
                throw GenerateException("1-" + Excep.Message, "SegmentGenerator_ORM.GeneratePID()");
            }
        }

        /// <summary>
        /// Writes one NTE per observation order of the patient and visit whose Notes is not null
        /// (an empty string also qualifies). NTE.1 counts only the notes actually written, so notes
        /// on the first and third orders are numbered 1 and 2.
        /// </summary>
        private string GenerateNTE(string PersonUid, string VisitUid)
        {
            try
            {
                // Starts as null, and C# string concatenation treats null as empty. With no
                // qualifying orders, the method returns null rather than "".
                string strNTESegment = null;

                // The order lookup filters on both PatientUid and VisitUid. A malformed GUID in
                // either string throws, and the catch turns it into a "2-" error.
                IEntityObjectList<ObservationOrder> obsorderlist = obsorderfactory.Find("PatientUid={0} and VisitUid={1}", new object[] { new Guid(PersonUid), new Guid(VisitUid) });
                int i = 1;
                foreach (ObservationOrder obsorder in obsorderlist)
                {
                    string[] required_Fields = { };
                    string[] required_Fields1 = { };

                    // With an empty list, the array overload returns true at once, so each order
                    // goes straight to the Notes check.
                    if (RequiredFieldValidation(ref required_Fields1))
                    {
                        if (obsorder.Notes != null || obsorder.Notes == "")
                        {
                            strNTESegment = strNTESegment + OpenParentNode("NTE", "Segment");
                            strNTESegment = strNTESegment + CreateNode("NTE.1", "Element", "string", i.ToString());
                            // NTE.2 is the fixed value "P" and NTE.3 holds the note text in CDATA.
                            strNTESegment = strNTESegment + CreateNode("NTE.2", "Element", "string", "P");
                            strNTESegment = strNTESegment + CreateNode("NTE.3", "Element", "string", obsorder.Notes);
                            strNTESegment = strNTESegment + CloseParentNode("NTE");
                            i++;
                        }
                    }
                    else
                    {
                        throw GenerateException("Required field -" + required_Fields[MissingField] + " is missing in NTE Segment", "SegmentGenerator_ORM.GenerateNTE()");
                    }
                }

                return strNTESegment;
            }
            catch (Exception Excep)
            {
                throw GenerateException("2-" + Excep.Message, "SegmentGenerator_ORM.GenerateNTE()");
            }
        }

        /// <summary>
        /// Writes one IN1 per pair of insurance plan and linked account insurance, numbered from 1
        /// across all plans of the person. A plan with no AccountInsurance rows adds nothing. With
        /// no plans at all, the method returns null.
        /// </summary>
        private string GenerateIN1(string PersonUid)
        {
            try
            {
                string[] required_Fields = { };
                string strIN1Segment = null;

                IEntityObjectList<PersonInsurancePlan> personinsuranceplanlist = personinsuranceplanfactory.Find("PersonUid={0}", new object[] { new Guid(PersonUid) });
                int i = 1;

                foreach (PersonInsurancePlan personinsuranceplan in personinsuranceplanlist)
                {
                    // Each plan looks up the employer record of its own PersonUid with FindUnique.
                    // A null result leaves IN1.11 and IN1.42 empty below.
                    PersonEmployer personEmployee = personemployerfactory.FindUnique("PersonUid = {0}", personinsuranceplan.PersonUid);
                    IEntityObjectList<AccountInsurance> accountinsurancelist = Accountinsurancefactory.Find("PersonInsurancePlanUid = {0}", personinsuranceplan.PersonInsurancePlanUid);
                    foreach (AccountInsurance accountinsurance in accountinsurancelist)
                    {
                        string[] required_Fields1 = { };

                        if (RequiredFieldValidation(ref required_Fields1))
                        {
                            Console.WriteLine("$$$$$$$$$$$$ IN1 Start  $$$$$$$$$");
                            // Setting blnIN1 here makes every later GenerateOBR on this instance
                            // use billing type "T".
                            blnIN1 = true;
                            strIN1Segment = strIN1Segment + OpenParentNode("IN1", "Segment");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.1", "Element", "string", i.ToString());
                            strIN1Segment = strIN1Segment + CreateNode("IN1.2", "Element");

                            strIN1Segment = strIN1Segment + OpenParentNode("IN1.3", "Composite Element");
                            // The carrier is reached through InsurancePlan, then InsuranceCarrier,
                            // then Corporation. Its ExternalID, Name, Address and Phone1 fill
                            // IN1.3 through IN1.7.
                            Corporation carrier = personinsuranceplan.InsurancePlan.InsuranceCarrier.Corporation;
                            // A carrier without an ExternalID is sent with the literal "Other" in
                            // IN1.3.1.
                            if (carrier.ExternalID != null)
                                strIN1Segment = strIN1Segment + CreateNode("IN1.3.1", "Sub Component", "string", carrier != null ? carrier.ExternalID : "");
                            else
                                strIN1Segment = strIN1Segment + CreateNode("IN1.3.1", "Sub Component", "string", "Other");
                            strIN1Segment = strIN1Segment + CloseParentNode("IN1.3");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.4", "Element", "string", carrier.Name);

                            strIN1Segment = strIN1Segment + OpenParentNode("IN1.5", "Composite Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.5.1", "Sub Component", "string", carrier.Address != null ? carrier.Address.Address1 : "");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.5.2", "Sub Component", "string", carrier.Address != null ? carrier.Address.Address2 : "");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.5.3", "Sub Component", "string", carrier.Address != null ? carrier.Address.City : "");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.5.4", "Sub Component", "string", carrier.Address != null ? carrier.Address.State : "");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.5.5", "Sub Component", "string", carrier.Address != null ? carrier.Address.Zip : "");
                            strIN1Segment = strIN1Segment + CloseParentNode("IN1.5");

                            strIN1Segment = strIN1Segment + CreateNode("IN1.6", "Element");

                            strIN1Segment = strIN1Segment + OpenParentNode("IN1.7", "Composite Element");
                            // The carrier's Phone1 is split the same way as the patient phone in
                            // PID.13, into area code (IN1.7.6) and local number (IN1.7.7).
                            strIN1Segment = strIN1Segment + CreateNode("IN1.7.6", "Sub Component", "string", carrier.Phone1 != null ? FormatPhoneAreaCode(carrier.Phone1.PhoneNumber) : "");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.7.7", "Sub Component", "string", carrier.Phone1 != null ? FormatPhone(carrier.Phone1.PhoneNumber) : "");
                            strIN1Segment = strIN1Segment + CloseParentNode("IN1.7");

                            // A null PlanGroupID is sent as an empty IN1.8.
                            strIN1Segment = strIN1Segment + CreateNode("IN1.8", "Element", "string", personinsuranceplan.PlanGroupID != null ? personinsuranceplan.PlanGroupID : "");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.9", "Element", "string", "");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.10", "Element");

                            // This inner catch rethrows with only the message. The outer catch
                            // then adds "2-", so an employer lookup failure reads "2-" followed by
                            // the original message.
                            try
                            {
                                if (personEmployee != null)
                                {
                                    if (personEmployee.Employer != null)
                                        strIN1Segment = strIN1Segment + CreateNode("IN1.11", "Element", "string", personEmployee.Employer.Corporation != null ? personEmployee.Employer.Corporation.Name : "");
                                    else
                                        strIN1Segment = strIN1Segment + CreateNode("IN1.11", "Element", "string", "");
                                }
                                else
                                    strIN1Segment = strIN1Segment + CreateNode("IN1.11", "Element", "string", "");
                            }
                            catch (Exception exc)
                            {
                                throw new Exception(exc.Message);
                            }

                            strIN1Segment = strIN1Segment + CreateNode("IN1.12", "Element");

                            // Without an AccountPeriod, dt1 stays null. CreateNode concatenates
                            // null as empty text, so IN1.13 becomes an empty CDATA element.
                            string dt = null, dt1 = null;

                            if (accountinsurance != null)
                            {
                                if (accountinsurance.AccountPeriod != null)
                                {
                                    // SplitJoinDate gives twelve digits, yyyyMMddHHmm, after the
                                    // GetDayLightTime shift. IN1.13 receives the expiration date
                                    // from dt1.
                                    dt = SplitJoinDate(accountinsurance.AccountPeriod.EffectiveDate.ToString());
                                    dt1 = SplitJoinDate(accountinsurance.AccountPeriod.ExpirationDate.ToString());
                                }
                                strIN1Segment = strIN1Segment + CreateNode("IN1.13", "Element", "string", dt1);
                                strIN1Segment = strIN1Segment + CreateNode("IN1.14", "Element", "string", "");
                            }
                            else
                            {
                                strIN1Segment = strIN1Segment + CreateNode("IN1.13", "Element", "string", "");
                                strIN1Segment = strIN1Segment + CreateNode("IN1.14", "Element", "string", "");
                            }

                            Console.WriteLine("$$$$$$$$$$$$ IN1 15 Start  $$$$$$$$$");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.15", "Element");
                            // The insured is the plan's own Person. Their name, birthdate and
                            // address fill IN1.16, IN1.18 and IN1.19.
                            Person insured = personinsuranceplan.Person;
                            strIN1Segment = strIN1Segment + OpenParentNode("IN1.16", "Composite Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.16.1", "Sub Component", "string", insured.LastName);
                            strIN1Segment = strIN1Segment + CreateNode("IN1.16.2", "Sub Component", "string", insured.FirstName);
                            strIN1Segment = strIN1Segment + CloseParentNode("IN1.16");

                            // A null Relationship gives an empty IN1.17. Otherwise IN1.17 holds
                            // the relationship's ExternalID.
                            strIN1Segment = strIN1Segment + CreateNode("IN1.17", "Element", "string", accountinsurance.Relationship != null ? accountinsurance.Relationship.ExternalID : "");

                            string birthdate = SplitJoinDateorm(insured.Birthdate.ToString());

                            // Both "19000101" and the empty string from a DateTime.MinValue
                            // birthdate give a self-closing IN1.18. Any other date, such as
                            // "19800305", is written in CDATA.
                            if (birthdate == "19000101" || birthdate == null || birthdate == "")
                                strIN1Segment = strIN1Segment + CreateNode("IN1.18", "Element");
                            else
                                strIN1Segment = strIN1Segment + CreateNode("IN1.18", "Element", "string", birthdate);

                            strIN1Segment = strIN1Segment + OpenParentNode("IN1.19", "Composite Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.19.1", "Sub Component", "string", insured.Address1 != null ? insured.Address1.Address1 : "");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.19.2", "Sub Component", "string", insured.Address1 != null ? insured.Address1.Address2 : "");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.19.3", "Sub Component", "string", insured.Address1 != null ? insured.Address1.City : "");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.19.4", "Sub Component", "string", insured.Address1 != null ? insured.Address1.State : "");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.19.5", "Sub Component", "string", insured.Address1 != null ? insured.Address1.Zip : "");
                            strIN1Segment = strIN1Segment + CloseParentNode("IN1.19");

                            strIN1Segment = strIN1Segment + CreateNode("IN1.20", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.21", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.22", "Element", "string", "");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.23", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.24", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.25", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.26", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.27", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.28", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.29", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.30", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.31", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.32", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.33", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.34", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.35", "Element");
                            // IN1.36 carries the plan member ID as stored, so a null value becomes
                            // empty CDATA.
                            strIN1Segment = strIN1Segment + CreateNode("IN1.36", "Element", "string", personinsuranceplan.PlanMemberID);
                            strIN1Segment = strIN1Segment + CreateNode("IN1.37", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.38", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.39", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.40", "Element");
                            strIN1Segment = strIN1Segment + CreateNode("IN1.41", "Element");
                            Console.WriteLine("$$$$$$$$$$$$ IN1 42 Start $$$$$$$$$");
                            // IN1.42 takes the ExternalID of the employer record's
                            // EmploymentStatus. If either the record or its status is missing,
                            // IN1.42 is empty.
                            if (personEmployee != null)
                            {
                                if (personEmployee.EmploymentStatus != null)
                                    strIN1Segment = strIN1Segment + CreateNode("IN1.42", "Element", "string", personEmployee.EmploymentStatus.ExternalID);
                                else
                                    strIN1Segment = strIN1Segment + CreateNode("IN1.42", "Element", "string", "");
                            }
                            else
                                strIN1Segment = strIN1Segment + CreateNode("IN1.42", "Element", "string", "");

                            // This reads person as stored by GeneratePID, so PID must have been
                            // generated on this instance first. With no relationship set, or for
                            // any relationship other than "self" (case and surrounding spaces
                            // ignored), IN1.43 is omitted and the segment ends at IN1.42.
                            if (accountinsurance.Relationship != null && accountinsurance.Relationship.Name.ToLower().Trim().ToString() == "self")
                            {
                                strIN1Segment = strIN1Segment + CreateNode("IN1.43", "Element", "string", person.Gender != null ? person.Gender.ANSICode : "");
                            }

                            strIN1Segment = strIN1Segment + CloseParentNode("IN1");
                            i++;
                            Console.WriteLine("$$$$$$$$$$$$ IN1 OK $$$$$$$$$");
                        }
                        else
                        {
                            throw GenerateException("Required field -" + required_Fields[MissingField] + " is missing in IN1 Segment", "SegmentGenerator_ORM.GenerateIN1()");
                        }
                    }
                }
                return strIN1Segment;
            }
            catch (Exception Excep)
            {
                Console.WriteLine(Excep.Message);
                // The message is written to the console before being rewrapped with the "2-"
                // prefix.
                throw GenerateException("2-" + Excep.Message, "SegmentGenerator_ORM.GenerateIN1()");
            }
        }

        /// <summary>
        /// Writes one GT1 per account of the person. When the account's responsible party is a
        /// Person, it fills the guarantor name, address, phones, employer data and GT1.1. Otherwise
        /// it takes the responsible party's Corporation for address and phones, with GT1.10 set to
        /// "I". Both branches end with empty GT1.22 to GT1.55.
        /// </summary>
        private string GenerateGT1(string PersonUid)
        {
            try
            {
                string[] required_Fields = { };
                string strGT1Segment = null;
                // Accounts are found by PersonUid. No accounts means the method returns null.
                IEntityObjectList<Account> accountlist = accountfactory.Find("PersonUid = {0}", new Guid(PersonUid));
                for (int i = 0; i < accountlist.Count; i++)
                {
                    string[] required_Fields1 = { };

                    if (RequiredFieldValidation(ref required_Fields1))
                    {
                        strGT1Segment = strGT1Segment + OpenParentNode("GT1", "Segment");
                        // Which branch runs depends on whether AccountResponsibleParty.Person is
                        // set. The else branch reads responsibleParty.Corporation.
                        AccountResponsibleParty responsibleParty = accountlist[i].AccountResponsibleParty;

                        if (responsibleParty.Person != null)
                        {
                            Person guarantor = responsibleParty.Person;

                            // This comparison only lowercases the name and does not trim it,
                            // unlike the IN1.43 check. "Self " with a trailing space therefore
                            // counts as not self and sets blnGT1.
                            if (accountlist[i].ResponsiblePartyRelationship.Name.ToLower() != "self")
                            {
                                blnGT1 = true;
                            }

                            // GT1.1 is the account's 1-based position in the list, so the third
                            // account gets "3".
                            strGT1Segment = strGT1Segment + CreateNode("GT1.1", "Element", "string", Convert.ToString(i + 1));
                            strGT1Segment = strGT1Segment + CreateNode("GT1.2", "Element");
                            strGT1Segment = strGT1Segment + OpenParentNode("GT1.3", "Composite Element");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.3.1", "Sub Component", "string", guarantor.LastName);
                            strGT1Segment = strGT1Segment + CreateNode("GT1.3.2", "Sub Component", "string", guarantor.FirstName);
                            strGT1Segment = strGT1Segment + CloseParentNode("GT1.3");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.4", "Element", "string", "");
                            strGT1Segment = strGT1Segment + OpenParentNode("GT1.5", "Composite Element"); //Person Guarantor Address

                            if (guarantor.Address1 != null)
                            {
                                strGT1Segment = strGT1Segment + CreateNode("GT1.5.1", "Sub Component", "string", guarantor.Address1 != null ? guarantor.Address1.Address1 : "");
                                strGT1Segment = strGT1Segment + CreateNode("GT1.5.2", "Sub Component", "string", guarantor.Address1 != null ? guarantor.Address1.Address2 : "");
                                strGT1Segment = strGT1Segment + CreateNode("GT1.5.3", "Sub Component", "string", guarantor.Address1 != null ? guarantor.Address1.City : "");
                                strGT1Segment = strGT1Segment + CreateNode("GT1.5.4", "Sub Component", "string", guarantor.Address1 != null ? guarantor.Address1.State : "");
                                strGT1Segment = strGT1Segment + CreateNode("GT1.5.5", "Sub Component", "string", guarantor.Address1 != null ? guarantor.Address1.Zip : "");
                            }
                            else
                            {
                                strGT1Segment = strGT1Segment + CreateNode("GT1.5.1", "Sub Component", "string", "");
                                strGT1Segment = strGT1Segment + CreateNode("GT1.5.2", "Sub Component", "string", "");
                                strGT1Segment = strGT1Segment + CreateNode("GT1.5.3", "Sub Component", "string", "");
                                strGT1Segment = strGT1Segment + CreateNode("GT1.5.4", "Sub Component", "string", "");
                                strGT1Segment = strGT1Segment + CreateNode("GT1.5.5", "Sub Component", "string", "");
                            }
                            strGT1Segment = strGT1Segment + CloseParentNode("GT1.5");

                            strGT1Segment = strGT1Segment + OpenParentNode("GT1.6", "Composite Element"); //Person Guarantor Phone Number
                            // The guarantor's Phone1 is split into area code and local number,
                            // using the same rules as PID.13.
                            strGT1Segment = strGT1Segment + CreateNode("GT1.6.6", "Sub Component", "string", guarantor.Phone1 != null ? FormatPhoneAreaCode(guarantor.Phone1.PhoneNumber) : "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.6.7", "Sub Component", "string", guarantor.Phone1 != null ? FormatPhone(guarantor.Phone1.PhoneNumber) : "");
                            strGT1Segment = strGT1Segment + CloseParentNode("GT1.6");
                            strGT1Segment = strGT1Segment + OpenParentNode("GT1.7", "Composite Element");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.7.1", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CloseParentNode("GT1.7");

                            string birthdate = SplitJoinDateorm(guarantor.Birthdate.ToString());
                            strGT1Segment = strGT1Segment + CreateNode("GT1.8", "Element", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.9", "Element", "string", guarantor.Gender != null ? guarantor.Gender.ANSICode : "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.10", "Element", "string", "");
                            // The account's ResponsiblePartyRelationship supplies GT1.11 through
                            // its ExternalID, or an empty value when that is null.
                            strGT1Segment = strGT1Segment + CreateNode("GT1.11", "Element", "string", accountlist[i].ResponsiblePartyRelationship.ExternalID != null ? accountlist[i].ResponsiblePartyRelationship.ExternalID : "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.12", "Element", "string", guarantor.SocialSecurityNumber != "" && guarantor.SocialSecurityNumber != null ? guarantor.SocialSecurityNumber.Replace("-", "") : "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.13", "Element");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.14", "Element");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.15", "Element");
                            PersonEmployerFactory personempfact = new PersonEmployerFactory(objectContext);
                            // Unlike GenerateIN1, this uses Find and not FindUnique, so every
                            // employer record of the guarantor is returned and the loop below
                            // emits a group for each one.
                            IEntityObjectList<PersonEmployer> ph = personempfact.Find("PersonUid={0}", new object[] { guarantor.PersonUid });
                            if (ph.Count != 0)
                            {
                                // With several employer records, GT1.16, GT1.19 and GT1.20 repeat
                                // once per record in that order, so two records give 16, 19, 20,
                                // 16, 19, 20. A missing Employer.Corporation or EmploymentStatus
                                // gives an empty value.
                                foreach (PersonEmployer PE in ph)
                                {
                                    strGT1Segment = strGT1Segment + CreateNode("GT1.16", "Element", "string", (PE.Employer != null && PE.Employer.Corporation != null) ? PE.Employer.Corporation.Name : "");
                                    // GT1.19 repeats the responsible party's ExternalID in every
                                    // employer group.
                                    strGT1Segment = strGT1Segment + CreateNode("GT1.19", "Element", "string", responsibleParty.ExternalID);
                                    strGT1Segment = strGT1Segment + CreateNode("GT1.20", "Element", "string", PE.EmploymentStatus != null ? PE.EmploymentStatus.ExternalID : "");
                                }
                            }
                            else
                            {
                                // With no employer record, GT1.16, GT1.19 and GT1.20 are written
                                // once each, all empty.
                                strGT1Segment = strGT1Segment + CreateNode("GT1.16", "Element", "string", "");
                                strGT1Segment = strGT1Segment + CreateNode("GT1.19", "Element", "string", "");
                                strGT1Segment = strGT1Segment + CreateNode("GT1.20", "Element", "string", "");
                            }
                            strGT1Segment = strGT1Segment + CreateNode("GT1.21", "Element", "string", "");
                        }
                        else
                        {
                            // Corporate guarantor branch: it leaves GT1.1 and the name empty, and
                            // writes the corporation's address in GT1.5 and its phones in GT1.6
                            // and GT1.7.
                            Corporation responsibleCorporation = responsibleParty.Corporation;

                            strGT1Segment = strGT1Segment + CreateNode("GT1.1", "Element");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.2", "Element");
                            strGT1Segment = strGT1Segment + OpenParentNode("GT1.3", "Composite Element");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.3.1", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.3.2", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.3.3", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CloseParentNode("GT1.3");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.4", "Element", "string", "");
                            strGT1Segment = strGT1Segment + OpenParentNode("GT1.5", "Composite Element"); //Corporation Guarantor Address

                            strGT1Segment = strGT1Segment + CreateNode("GT1.5.1", "Sub Component", "string", responsibleCorporation.Address != null ? responsibleCorporation.Address.Address1 : "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.5.2", "Sub Component", "string", responsibleCorporation.Address != null ? responsibleCorporation.Address.Address2 : "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.5.3", "Sub Component", "string", responsibleCorporation.Address != null ? responsibleCorporation.Address.City : "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.5.4", "Sub Component", "string", responsibleCorporation.Address != null ? responsibleCorporation.Address.State : "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.5.5", "Sub Component", "string", responsibleCorporation.Address != null ? responsibleCorporation.Address.Zip : "");
                            strGT1Segment = strGT1Segment + CloseParentNode("GT1.5");

                            strGT1Segment = strGT1Segment + OpenParentNode("GT1.6", "Composite Element");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.6.1", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.6.2", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.6.3", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.6.4", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.6.5", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.6.6", "Sub Component", "string", responsibleCorporation.Phone1 != null ? FormatPhoneAreaCode(responsibleCorporation.Phone1.PhoneNumber) : "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.6.7", "Sub Component", "string", responsibleCorporation.Phone1 != null ? FormatPhone(responsibleCorporation.Phone1.PhoneNumber) : "");
                            // The extension is the text after the first lowercase "x".
                            // "555-123-4567x12" gives "12" for GT1.6.8.
                            strGT1Segment = strGT1Segment + CreateNode("GT1.6.8", "Sub Component", "string", responsibleCorporation.Phone1 != null ? FormatPhoneExtension(responsibleCorporation.Phone1.PhoneNumber) : "");
                            strGT1Segment = strGT1Segment + CloseParentNode("GT1.6");

                            strGT1Segment = strGT1Segment + OpenParentNode("GT1.7", "Composite Element");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.7.1", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.7.2", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.7.3", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.7.4", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.7.5", "Sub Component", "string", "");
                            // Phone2 fills GT1.7 in the same layout as Phone1 fills GT1.6: area
                            // code, local number, then extension in sub components 6 to 8.
                            strGT1Segment = strGT1Segment + CreateNode("GT1.7.6", "Sub Component", "string", responsibleCorporation.Phone2 != null ? FormatPhoneAreaCode(responsibleCorporation.Phone2.PhoneNumber) : "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.7.7", "Sub Component", "string", responsibleCorporation.Phone2 != null ? FormatPhone(responsibleCorporation.Phone2.PhoneNumber) : "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.7.8", "Sub Component", "string", responsibleCorporation.Phone2 != null ? FormatPhoneExtension(responsibleCorporation.Phone2.PhoneNumber) : "");
                            strGT1Segment = strGT1Segment + CloseParentNode("GT1.7");

                            strGT1Segment = strGT1Segment + CreateNode("GT1.8", "Element", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.9", "Element", "string", "");
                            // GT1.10 is the fixed value "I" for every corporate guarantor. The
                            // person branch leaves it empty.
                            strGT1Segment = strGT1Segment + CreateNode("GT1.10", "Element", "string", "I");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.11", "Element", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.12", "Element", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.13", "Element");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.14", "Element");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.15", "Element");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.16", "Element", "string", "");
                            strGT1Segment = strGT1Segment + OpenParentNode("GT1.17", "Composite Element");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.17.1", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.17.2", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.17.3", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.17.4", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.17.5", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CloseParentNode("GT1.17");

                            strGT1Segment = strGT1Segment + OpenParentNode("GT1.18", "Composite Element");
                            // Sub components 1 to 5 of GT1.18 are self-closing tags, while 6 to 8
                            // are empty CDATA elements.
                            strGT1Segment = strGT1Segment + CreateNode("GT1.18.1", "Sub Component");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.18.2", "Sub Component");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.18.3", "Sub Component");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.18.4", "Sub Component");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.18.5", "Sub Component");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.18.6", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.18.7", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.18.8", "Sub Component", "string", "");
                            strGT1Segment = strGT1Segment + CloseParentNode("GT1.18");

                            strGT1Segment = strGT1Segment + CreateNode("GT1.19", "Element", "string", "");
                            strGT1Segment = strGT1Segment + CreateNode("GT1.20", "Element", "string", "");
                            if (responsibleParty != null)
                            {
                                // GT1.21 carries the responsible corporation's name in this
                                // branch. The person branch writes it empty.
                                strGT1Segment = strGT1Segment + CreateNode("GT1.21", "Element", "string", (responsibleParty.Corporation != null) ? responsibleParty.Corporation.Name : "");
                            }
                            else
                            {
                                strGT1Segment = strGT1Segment + CreateNode("GT1.21", "Element", "string", "");
                            }
                        }

                        // Pads both branches with 34 empty self-closing elements, GT1.22 through
                        // GT1.55.
                        for (int j = 22; j <= 55; j++)  //rest are null valued
                        {
                            strGT1Segment = strGT1Segment + CreateNode("GT1." + j, "Element");
                        }

                        strGT1Segment = strGT1Segment + CloseParentNode("GT1");
                    }
                    else
                    {
                        // The array overload returns true for an empty list, so each account gets
                        // its GT1. Any exception becomes a "2-" error in the catch below.
                        throw GenerateException("Required field -" + required_Fields[MissingField] + " is missing in GT1 Segment", "SegmentGenerator_VXU.GeneratePD1()");
                    }
                }
                return strGT1Segment;
            }
            catch (Exception Excep)
            {
                throw GenerateException("2-" + Excep.Message, "SegmentGenerator_VXU.GeneratePD1()");
            }
        }

        /// <summary>
        /// Uses only the first observation order of the visit. The visit must have one, otherwise
        /// the call ends with a "2-" error. Without an OrderProvider, ORC.12 is written empty.
        /// </summary>
        private string GenerateORC(string sVisitUid)
        {

            try
            {
                // The stored procedure receives its parameters as alternating name and value
                // entries, here "@VisitUid" followed by the visit GUID string.
                object[] parameters = new object[] { "@VisitUid", sVisitUid };
                // The result of "HL7FetchMessageUids" is stored in the shared dsTable. The finally
                // blocks below release it.
                dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchMessageUids", parameters);
                string[] required_Fields = { };
                string[] required_Fields1 = { };
                string strORCSegment = null;
                // FindFirst returns only the first matching order of the visit. When none exists,
                // reading obsorder.TrackingNum throws, and the catch turns that into a "2-" error.
                ObservationOrder obsorder = obsorderfactory.FindFirst("VisitUid={0}", new object[] { new System.Guid(sVisitUid) });

                try
                {
                    if (RequiredFieldValidation(ref required_Fields1))
                    {
                        strORCSegment = strORCSegment + OpenParentNode("ORC", "Segment");
                        // ORC.1 is always "NW", because every ORC is sent as a new order.
                        strORCSegment = strORCSegment + CreateNode("ORC.1", "Element", "string", "NW");  // NW - New Order 

                        strORCSegment = strORCSegment + OpenParentNode("ORC.2", "Composite Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.2.1", "Sub Component", "string", obsorder.TrackingNum);
                        strTrackingNumber = obsorder.TrackingNum;
                        strORCSegment = strORCSegment + CloseParentNode("ORC.2");

                        strORCSegment = strORCSegment + CreateNode("ORC.3", "Element");

                        strORCSegment = strORCSegment + CreateNode("ORC.4", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.5", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.6", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.7", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.8", "Element");
                        // ORC.9 is the order date and time as yyyyMMddHHmm after the UTC-offset
                        // shift. For example, 3/5/2021 14:07 with an offset of -5h becomes
                        // "202103050907".
                        string dt = SplitJoinDate(obsorder.OrderDateTime.ToString());

                        strORCSegment = strORCSegment + CreateNode("ORC.9", "Element", "string", dt);

                        // ORC.10 holds the Technician text as stored.
                        strORCSegment = strORCSegment + CreateNode("ORC.10", "Element", "string", obsorder.Technician);
                        strORCSegment = strORCSegment + CreateNode("ORC.11", "Element", "string", "");
                        strORCSegment = strORCSegment + OpenParentNode("ORC.12", "Composite Element");
                        // When an OrderProvider exists, its Person must also exist, because
                        // ORC.12.2 and ORC.12.3 read its LastName and FirstName.
                        strORCSegment = strORCSegment + CreateNode("ORC.12.1", "Sub Component", "string", obsorder.OrderProvider != null ? obsorder.OrderProvider.ExternalID : "");
                        strORCSegment = strORCSegment + CreateNode("ORC.12.2", "Sub Component", "string", obsorder.OrderProvider != null ? obsorder.OrderProvider.Person.LastName : "");
                        strORCSegment = strORCSegment + CreateNode("ORC.12.3", "Sub Component", "string", obsorder.OrderProvider != null ? obsorder.OrderProvider.Person.FirstName : "");

                        strORCSegment = strORCSegment + CloseParentNode("ORC.12");

                        strORCSegment = strORCSegment + CreateNode("ORC.13", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.15", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.16", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.17", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.18", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.19", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.20", "Element", "string", "");
                        strORCSegment = strORCSegment + CreateNode("ORC.21", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.22", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.23", "Element");
                        strORCSegment = strORCSegment + CreateNode("ORC.24", "Element");
                        strORCSegment = strORCSegment + CloseParentNode("ORC");
                    }
                    else
                    {
                        throw GenerateException("Required field -" + required_Fields[MissingField] + " is missing in ORC Segment", "SegmentGenerator_ORM.GenerateORC()");
                    }

                    return strORCSegment;
                }
                finally
                {
                    // This inner finally runs before the outer catch and finally. The outer
                    // finally then disposes the DataSet again and clears the field, so the next
                    // user of dsTable starts from null.
                    if (dsTable != null)
                    {
                        dsTable.Dispose();
                    }
                }
            }
            catch (Exception Excep)
            {
                throw GenerateException("2-" + Excep.Message, "SegmentGenerator_ORM.GenerateORC()");
            }
            finally
            {
                dsTable.Dispose();
                dsTable = null;
            }
        }

        private string GenerateOBR(string sVisitUid)
        {
            int obsorderlist_COUNT;
            try
            {
                // Selects the visit's orders whose VisitProcedure is not marked performed, with
                // null bound as the second parameter. OBR.1 numbering and the DG1 and OBX output
                // follow the order of this list.
                IEntityObjectList<ObservationOrder> obsorderlist = obsorderfactory.Find("VisitProcedure.IsPerformed = 0 and VisitUid={0} and VisitProcedureUid ={1} ", new object[] { new System.Guid(sVisitUid), null });
                obsorderlist_COUNT = obsorderlist.Count;
                string[] required_Fields = { };
                string[] required_Fields1 = { };
                string strOBRSegment = null;
                int i = 1;


                //Setting default value for Billing Type
                if (blnIN1)
                {
                    // "T" whenever any IN1 has been written on this instance, whatever blnGT1 is.
                    sBilltype = @"T";
                }
                else if (blnGT1 && !blnIN1)
                {
                    // "P" when only a non-self guarantor has been seen.
                    sBilltype = @"P";
                }
                else if (!blnGT1 && !blnIN1)
                {
                    // "C" when neither flag is set. These three branches cover every combination
                    // of the flags, so sBilltype always has a value before the loop starts.
                    sBilltype = @"C";
                }

                foreach (ObservationOrder obsorder1 in obsorderlist)
                {
                    if (RequiredFieldValidation(ref required_Fields1))
                    {
                        strOBRSegment = strOBRSegment + OpenParentNode("OBR", "Segment");
                        // OBR.1 is the 1-based position of the order in the list. i also advances
                        // when an order's optional parts are empty.
                        strOBRSegment = strOBRSegment + CreateNode("OBR.1", "Element", "string", Convert.ToString(i));
                        strOBRSegment = strOBRSegment + OpenParentNode("OBR.2", "Composite Element");
                        // Each OBR carries its own order's TrackingNum, while ORC.2.1 shows only
                        // the first order's.
                        strOBRSegment = strOBRSegment + CreateNode("OBR.2.1", "Sub Component", "string", obsorder1.TrackingNum);
                        strOBRSegment = strOBRSegment + CloseParentNode("OBR.2");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.3", "Element");

                        strOBRSegment = strOBRSegment + OpenParentNode("OBR.4", "Composite Element");
                        // OBR.4 is filled only for a procedure that is not performed and has a
                        // Procedure, and sTestOrderCode changes only on this path.
                        if (obsorder1.VisitProcedure != null && !obsorder1.VisitProcedure.IsPerformed)
                        {
                            if (obsorder1.VisitProcedure.Procedure != null)
                            {
                                sTestOrderCode = obsorder1.VisitProcedure.Procedure.ExternalID;
                                strOBRSegment = strOBRSegment + CreateNode("OBR.4.1", "Sub Component", "string", obsorder1.VisitProcedure.Procedure.ExternalID);
                                strOBRSegment = strOBRSegment + CreateNode("OBR.4.2", "Sub Component", "string", obsorder1.VisitProcedure.Procedure.ShortDescription);
                            }
                            else
                            {
                                strOBRSegment = strOBRSegment + CreateNode("OBR.4.1", "Sub Component", "string", "");
                                strOBRSegment = strOBRSegment + CreateNode("OBR.4.2", "Sub Component", "string", "");
                            }
                        }
                        else
                        {
                            strOBRSegment = strOBRSegment + CreateNode("OBR.4.1", "Sub Component", "string", "");
                            strOBRSegment = strOBRSegment + CreateNode("OBR.4.2", "Sub Component", "string", "");
                        }
                        strOBRSegment = strOBRSegment + CloseParentNode("OBR.4");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.5", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.6", "Element");
                        // OBR.7 uses the same yyyyMMddHHmm format and time shift as ORC.9.
                        string dt = SplitJoinDate(obsorder1.OrderDateTime.ToString());
                        strOBRSegment = strOBRSegment + CreateNode("OBR.7", "Element", "string", dt);
                        strOBRSegment = strOBRSegment + CreateNode("OBR.8", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.9", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.10", "Element");//Collector Identifier
                        strOBRSegment = strOBRSegment + CreateNode("OBR.11", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.12", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.13", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.14", "Element");
                        strOBRSegment = strOBRSegment + OpenParentNode("OBR.15", "Composite Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.15.1", "Sub Component");
                        strOBRSegment = strOBRSegment + CloseParentNode("OBR.15");//Specimen Source Code

                        strOBRSegment = strOBRSegment + OpenParentNode("OBR.16", "Composite Element");
                        if (obsorder1.OrderProvider != null)
                        {
                            // When the provider has no UPIN, OBR.16.1 falls back to the fixed
                            // value "9688", the same literal that PV1.3 writes.
                            strOBRSegment = strOBRSegment + CreateNode("OBR.16.1", "Sub Component", "string", obsorder1.OrderProvider.UPIN != null ? obsorder1.OrderProvider.UPIN : "9688");
                            strOBRSegment = strOBRSegment + CreateNode("OBR.16.2", "Sub Component", "string", obsorder1.OrderProvider.Person.LastName);
                            strOBRSegment = strOBRSegment + CreateNode("OBR.16.3", "Sub Component", "string", obsorder1.OrderProvider.Person.FirstName);
                            strOBRSegment = strOBRSegment + CloseParentNode("OBR.16");
                        }
                        else
                        {
                            strOBRSegment = strOBRSegment + CreateNode("OBR.16.1", "Sub Component", "string", "");
                            strOBRSegment = strOBRSegment + CreateNode("OBR.16.2", "Sub Component", "string", "");
                            strOBRSegment = strOBRSegment + CreateNode("OBR.16.3", "Sub Component", "string", "");
                            strOBRSegment = strOBRSegment + CloseParentNode("OBR.16");
                        }
                        strOBRSegment = strOBRSegment + CreateNode("OBR.17", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.18", "Element");
                        // All OBR segments in one call share the billing type chosen before the
                        // loop.
                        strOBRSegment = strOBRSegment + CreateNode("OBR.19", "Element", "string", sBilltype);
                        strOBRSegment = strOBRSegment + CreateNode("OBR.20", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.21", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.22", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.23", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.24", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.25", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.26", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.28", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.29", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.30", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.31", "Element", "string", "");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.32", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.33", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.34", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.35", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.36", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.37", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.38", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.39", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.40", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.41", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.42", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.43", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.44", "Element");
                        strOBRSegment = strOBRSegment + CreateNode("OBR.45", "Element");
                        strOBRSegment = strOBRSegment + CloseParentNode("OBR");

                        // DG1 and OBX follow their OBR only when the order has a linked procedure
                        // that is not performed. GenerateOBX then uses the sTestOrderCode last
                        // stored on this instance, which OBR.4 above sets when a Procedure exists.
                        if ((obsorder1.VisitProcedure == null || !obsorder1.VisitProcedure.IsPerformed) && (obsorder1.VisitProcedureUid != Guid.Empty && !obsorder1.VisitProcedure.IsPerformed))
                        {

                            // DG1 and OBX text is added to strOBRSegment after this OBR closes.
                            // The output therefore runs OBR, its DG1 segments, its OBX segments,
                            // then the next OBR.
                            strOBRSegment = strOBRSegment + GenerateDG1(obsorder1.VisitProcedureUid.ToString());
                            Console.WriteLine("$$$$$$$$$$$$ DG1 Generated $$$$$$$$$");
                            strOBRSegment = strOBRSegment + GenerateOBX(obsorder1.VisitProcedureUid.ToString());
                            Console.WriteLine("$$$$$$$$$$$$ OBX Generated $$$$$$$$$");
                        }
                    }
                    else
                    {
                        throw GenerateException("Required field -" + required_Fields[MissingField] + " is missing in OBR Segment", "SegmentGenerator_ORM.GenerateOBR()");
                    }
                    i++;
                }
                // Returns null when the visit has no matching orders, and then nothing is added to
                // the message.
                return strOBRSegment;

            }
            catch (Exception Excep)
            {
                throw GenerateException("2-" + Excep.Message, "SegmentGenerator_ORM.GenerateOBR()");
            }
        }

        private string GenerateDG1(string VisitProcedureUid)
        {
            try
            {

                string strDG1Segment = null;
                string[] required_Fields = { };
                IEntityObjectList<VisitProcedureDiagnosis> visitproceduredia = null;
                string[] required_Fields1 = { };

                // Only diagnoses with DisplayOrder above zero are selected, so a row with
                // DisplayOrder 0 produces no DG1.
                visitproceduredia = new VisitProcedureDiagnosisFactory(objectContext).Find
                    ("VisitProcedureUid = {0} AND DisplayOrder > 0", new Guid(VisitProcedureUid));

                for (int i = 0; i < visitproceduredia.Count; i++)
                {
                    if (RequiredFieldValidation(ref required_Fields1))
                    {
                        strDG1Segment = strDG1Segment + OpenParentNode("DG1", "Segment");
                        // DG1.1 numbers the diagnoses from 1 in list order, and the count restarts
                        // for each procedure.
                        strDG1Segment = strDG1Segment + CreateNode("DG1.1", "Element", "string", Convert.ToString(i + 1));

                        strDG1Segment = strDG1Segment + CreateNode("DG1.2", "Element");
                        strDG1Segment = strDG1Segment + OpenParentNode("DG1.3", "Composite Element");
                        // The code and its description come from VisitDiagnosis.Diagnosis. Either
                        // link being null throws, which ends as a "2-" error.
                        strDG1Segment = strDG1Segment + CreateNode("DG1.3.1", "Sub Component", "string", visitproceduredia[i].VisitDiagnosis.Diagnosis.Code);
                        strDG1Segment = strDG1Segment + CreateNode("DG1.3.2", "Sub Component", "string", visitproceduredia[i].VisitDiagnosis.Diagnosis.CodeDescription);
                        strDG1Segment = strDG1Segment + CloseParentNode("DG1.3");

                        strDG1Segment = strDG1Segment + CreateNode("DG1.4", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.5", "Element");

                        strDG1Segment = strDG1Segment + CreateNode("DG1.6", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.7", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.8", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.9", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.10", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.11", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.12", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.13", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.14", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.15", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.16", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.17", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.18", "Element");
                        strDG1Segment = strDG1Segment + CreateNode("DG1.19", "Element");
                        strDG1Segment = strDG1Segment + CloseParentNode("DG1");
                    }
                    else
                    {
                        throw GenerateException("Required field -" + required_Fields[MissingField] + " is missing in DG1 Segment", "SegmentGenerator_ORM.GenerateDG1()");
                    }
                }

                return strDG1Segment;

            }
            catch (Exception Excep)
            {
                throw GenerateException("2-" + Excep.Message, "SegmentGenerator_ORM.GenerateDG1()");
            }
        }

        private string GenerateOBX(string VisitProcedureUid)
        {
            try
            {
                string strOBXSegment = null;
                string[] required_Fields = { };
                string[] required_Fields1 = { };

                VisitProcedure visitprocedure = null;
                // The visit procedure supplies both keys for the template link and the note XML
                // that is read for OBX.5.
                visitprocedure = visitprocedurefactory.FindUnique("VisitProcedureUid = {0}", new Guid(VisitProcedureUid));
                // Finds the link between the procedure and its user-defined template. With no
                // link, the method skips everything and returns null, so no OBX follows the OBR.
                RelProcedureDpn relproceduretemplate = relproceduredpnfact.FindUnique("ProcedureUid = {0} and UserDefinedTemplateUid = {1}", visitprocedure.ProcedureUid, visitprocedure.UserDefinedTemplateUid);

                if (relproceduretemplate != null)
                {

                    ListUserDefinedTemplateFactory listUserDefinedTemplateFactory = new ListUserDefinedTemplateFactory(this.objectContext);
                    ListUserDefinedTemplate UserTemplate = listUserDefinedTemplateFactory.FindUnique("UserDefinedTemplateUid = {0}", relproceduretemplate.UserDefinedTemplateUid);
                    ListUserDefinedControlGroupFactory listUserDefinedControlGroupFactory = new ListUserDefinedControlGroupFactory(this.objectContext);
                    // The chain runs template, then control group, then every control in that
                    // group. One OBX is written per control.
                    ListUserDefinedControlGroup UserDefinedControlGroup = listUserDefinedControlGroupFactory.FindUnique("UserDefinedControlGroupUid = {0}", UserTemplate.UserDefinedControlGroupUid);
                    ListUserDefinedControlFactory listUserDefinedControlFactory = new ListUserDefinedControlFactory(this.objectContext);
                    IEntityObjectList<ListUserDefinedControl> listUserDefinedControlList = listUserDefinedControlFactory.Find("UserDefinedControlGroupUid = {0}", UserDefinedControlGroup.UserDefinedControlGroupUid);
                    int ssi = 1;
                    foreach (ListUserDefinedControl lq2 in listUserDefinedControlList)
                    {
                        if (RequiredFieldValidation(ref required_Fields1))
                        {
                            strOBXSegment = strOBXSegment + OpenParentNode("OBX", "Segment");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.1", "Element", "string", ssi.ToString());
                            // OBX.2 is always "ST", and OBX.1 counts controls from 1.
                            strOBXSegment = strOBXSegment + CreateNode("OBX.2", "Element", "string", "ST");
                            strOBXSegment = strOBXSegment + OpenParentNode("OBX.3", "Composite Element");

                            strOBXSegment = strOBXSegment + CreateNode("OBX.3.1", "Sub Component", "string", sTestOrderCode); //Procedure Code            

                            strOBXSegment = strOBXSegment + OpenParentNode("OBX.3.2", "Composite Element");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.3.2.1", "Sub Component", "string", lq2.Name);
                            strOBXSegment = strOBXSegment + CreateNode("OBX.3.2.2", "Sub Component", "string", lq2.Label);
                            strOBXSegment = strOBXSegment + CloseParentNode("OBX.3.2");

                            strOBXSegment = strOBXSegment + CreateNode("OBX.3.3", "Sub Component", "string", "");
                            strOBXSegment = strOBXSegment + CloseParentNode("OBX.3");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.4", "Element");
                            // The procedure note XML is parsed again for each control. A null or
                            // malformed note throws, and the catch turns that into a "6-" error.
                            XmlDocument xmlxultra = new XmlDocument();
                            xmlxultra.LoadXml(visitprocedure.UserDefinedProcedureNoteXml);

                            // ".//Control" matches every Control element at any depth below the
                            // document node.
                            XmlNodeList xmlxultranodelist = xmlxultra.SelectNodes(".//Control");
                            if (xmlxultranodelist.Count > 0)
                            {
                                foreach (XmlNode xmlxultranode in xmlxultranodelist)
                                {
                                    // Compares a Control's second child node, trimmed, with the
                                    // control's Name, and takes OBX.5 from the third child. For
                                    // example, a Control whose children are (id, "Color", "Red")
                                    // and a control named "Color" give OBX.5 "Red". Two matches
                                    // give two OBX.5 elements, and no match gives none.
                                    if (xmlxultranode.ChildNodes.Item(1).InnerText.ToString().Trim() == lq2.Name)
                                    {
                                        strOBXSegment = strOBXSegment + CreateNode("OBX.5", "Element", "string", xmlxultranode.ChildNodes.Item(2).InnerText.ToString());
                                    }
                                }
                            }

                            strOBXSegment = strOBXSegment + CreateNode("OBX.6", "Element");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.7", "Element");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.8", "Element");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.9", "Element");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.10", "Element");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.11", "Element");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.12", "Element");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.13", "Element");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.14", "Element");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.15", "Element");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.16", "Element");
                            strOBXSegment = strOBXSegment + CreateNode("OBX.17", "Element");
                            strOBXSegment = strOBXSegment + CloseParentNode("OBX");
                            ssi = ssi + 1;
                        }
                        else
                        {
                            throw GenerateException("Required field -" + required_Fields[MissingField] + " is missing in OBX Segment", "SegmentGenerator_ORM.GenerateOBX()");
                        }
                    }
                }

                return strOBXSegment;

            }
            catch (Exception Excep)
            {
                // OBX failures carry the "6-" prefix, and GenerateOBR then adds "2-" in front of
                // it.
                throw GenerateException("6-" + Excep.Message, "SegmentGenerator_ORM.GenerateOBX()");
            }
        }

        /// <summary>
        /// Splits a comma-separated list of order GUIDs, skipping empty entries, so "a,,b," looks
        /// up two orders. It sets ResultStatusID to 2 on each order object in the given context and
        /// commits nothing itself.
        /// </summary>
        private void updateResultStatus(ObjectContext objectContext, string combinedObservationOrderUid)
        {
            string[] orderuid = combinedObservationOrderUid.Split(',');
            ObservationOrder obsorder;
            for (int i = 0; i < orderuid.Length; i++)
            {
                if (orderuid[i] != "")
                {
                    obsorder = new ObservationOrderFactory(objectContext).FindUnique("ObservationOrderUid = {0}", new Guid(orderuid[i]));
                    obsorder.ResultStatusID = 2;
                }
            }
        }

        //Method to generate PV1 segment
        private string GeneratePV1(string VisitUid)
        {
            string strPV1Segment = "";
            try
            {
                // "HL7FetchVisit" takes the visit GUID string under "@VisitUid". Only row 0 of the
                // first table is read.
                object[] parameters = new object[] { "@VisitUid", VisitUid };
                dsTable = objectContext.DbDataStore.FetchDataSet("HL7FetchVisit", parameters);
                try
                {
                    string[] required_Fields = { };
                    // Both an empty DataSet and a table with no rows throw "No data found". The
                    // catch prefixes it, giving "2-No data found".
                    if (dsTable.Tables.Count == 0)
                    {
                        throw GenerateException("No data found", "GeneratePV1");
                    }
                    if (dsTable.Tables[0].Rows.Count > 0)
                    {
                        // With an empty list, the row overload returns true without reading
                        // dsTable.
                        if (RequiredFieldValidation(ref required_Fields, 0))
                        {
                            strPV1Segment = strPV1Segment + OpenParentNode("PV1", "Segment");
                            // The "numeric" value type writes "1" raw, not in CDATA.
                            strPV1Segment = strPV1Segment + CreateNode("PV1.1", "Element", "numeric", "1");
                            strPV1Segment = strPV1Segment + CreateNode("PV1.2", "Element", "string", "");
                            strPV1Segment = strPV1Segment + CreateNode("PV1.3", "Element", "string", "9688");
                            strPV1Segment = strPV1Segment + CreateNode("PV1.4", "Element");
                            strPV1Segment = strPV1Segment + CreateNode("PV1.5", "Element");
                            strPV1Segment = strPV1Segment + CreateNode("PV1.6", "Element");

                            strPV1Segment = strPV1Segment + OpenParentNode("PV1.7", "Composite Element");
                            // Every "PR" in the "Renderer ID" column is removed wherever it
                            // appears, so "PR123" becomes "123".
                            strPV1Segment = strPV1Segment + CreateNode("PV1.7.1", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer ID"].ToString().Replace("PR", ""));
                            strPV1Segment = strPV1Segment + CreateNode("PV1.7.2", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer LastName"].ToString());
                            strPV1Segment = strPV1Segment + CreateNode("PV1.7.3", "Sub Component", "string", dsTable.Tables[0].Rows[0]["Renderer FirstName"].ToString());
                            strPV1Segment = strPV1Segment + CloseParentNode("PV1.7");

                            strPV1Segment = strPV1Segment + CloseParentNode("PV1");
                        }
                        else
                        {
                            throw GenerateException("Required field -" + required_Fields[MissingField] + " is missing in PV1 Segment", "SegmentGenerator.GeneratePV1()");
                        }
                    }
                    else
                    {
                        throw GenerateException("No data found", "SegmentGenerator.GeneratePV1()");
                    }
                    dsTable.Clear();
                    return strPV1Segment;
                }
                finally
                {
                    if (dsTable != null)
                    {
                        dsTable.Dispose();
                    }
                }
            }
            catch (Exception Excep)
            {
                // Clearing runs before the outer finally disposes dsTable and sets it to null.
                dsTable.Clear();
                throw GenerateException("2-" + Excep.Message, "SegmentGenerator.GeneratePV1()");
            }
            finally
            {
                dsTable.Dispose();
                dsTable = null;
            }

        }

        /// <summary>
        /// Reads the MergType attribute from a root ORM element of the instance xmlDoc. It returns
        /// "" when there is no such element. GetAttribute also returns "" when the attribute is
        /// missing.
        /// </summary>
        public string GetMergType()
        {
            XmlElement messageNode = (XmlElement)xmlDoc.SelectSingleNode("ORM");
            if (messageNode != null)
            {
                string strMergType = messageNode.GetAttribute("MergType");
                return strMergType;
            }
            return "";
        }

        #region :Private functions:

        /// <summary>
        /// Left-pads a one- or two-character value with zeros to three characters, so "7" becomes
        /// "007" and "12" becomes "012". Empty strings and values of three or more characters come
        /// back unchanged.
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

        //Method to validate a particular segment for required fields
        private bool RequiredFieldValidation(ref string[] Fields, int iRowIndex)
        {
            //If there is no fields are in the list of required fields
            if (Fields.Length != 0)
            {
                //Validate each field for null or empty string
                for (int iCount = 0; iCount < Fields.Length; iCount++)
                {
                    // Field entries are column names, looked up in dsTable row iRowIndex. A DBNull
                    // value prints as "", so database nulls and blank text both fail, and the
                    // first failing column index goes into MissingField.
                    if (dsTable.Tables[0].Rows[iRowIndex][Fields[iCount]].ToString().Trim() == null || dsTable.Tables[0].Rows[iRowIndex][Fields[iCount]].ToString().Trim() == "")
                    {
                        MissingField = iCount;
                        return false;//return false if any of the fields is null or empty string
                    }
                }
            }
            return true;//return true if there is no required fields or all the required fields have valid values
        }

        //Method to validate a particular segment for required fields
        private bool RequiredFieldValidation(ref string[] Fields, int iRowIndex, DataSet dsTable, ref string missingFields)
        {
            //If there is no fields are in the list of required fields
            if (Fields.Length != 0)
            {
                //Validate each field for null or empty string
                for (int iCount = 0; iCount < Fields.Length; iCount++)
                {
                    // Unlike the other overloads, this one does not stop at the first gap. For
                    // columns A, B, C with A and C empty, it appends "A,C," to missingFields,
                    // leaves MissingField at 2, and still returns true. Only the name is trimmed,
                    // so a value of only spaces counts as present.
                    if (dsTable.Tables[0].Rows[iRowIndex][Fields[iCount].Trim()].ToString() == null || dsTable.Tables[0].Rows[iRowIndex][Fields[iCount].Trim()].ToString() == "")
                    {
                        missingFields = missingFields + Fields[iCount] + ",";
                        MissingField = iCount;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the values themselves. A null or whitespace-only entry fails, and its index is
        /// stored. For {"Doe", " ", "X"}, the method returns false with MissingField 1. An empty
        /// array always passes.
        /// </summary>
        private bool RequiredFieldValidation(ref string[] Fields)
        {
            //If there is no fields are in the list of required fields
            if (Fields.Length != 0)
            {
                //Validate each field for null or empty string
                for (int iCount = 0; iCount < Fields.Length; iCount++)
                {
                    string strRawValue;
                    if (Fields[iCount] != null)
                        strRawValue = Fields[iCount].Trim();
                    else
                        strRawValue = Fields[iCount];

                    if (strRawValue == null || strRawValue == "")
                    {
                        MissingField = iCount;
                        return false;//return false if any of the fields is null or empty string
                    }
                }
            }
            return true;//return true if there is no required fields or all the required fields have valid values
        }

        //Method to create an XML segment
        private string OpenParentNode(string NodeName, string NodeType)
        {
            // Names and types are inserted without escaping. ("PID.5", "Composite Element") gives
            // <PID.5 Type="Composite Element">.
            return "<" + NodeName + " Type=\"" + NodeType + "\">";
        }


        private string CloseParentNode(string NodeName)
        {
            return "</" + NodeName + ">";
        }

        //Method to cretae an XML element
        private string CreateNode(string NodeName, string NodeType, string ValueType, string Value)
        {
            string strXMLElement = "<" + NodeName + " Type=\"" + NodeType + "\">";

            // The value type is compared case-insensitively. "string" wraps the value in CDATA,
            // giving <PID.1 Type="Element"><![CDATA[1]]></PID.1>. Any other type, such as
            // "datetime" or "numeric", inserts the value raw.
            switch (ValueType.ToLower())
            {
                case "string":
                    strXMLElement = strXMLElement + "<![CDATA[" + Value + "]]>";
                    break;
                default:
                    strXMLElement = strXMLElement + Value;
                    break;
            }
            strXMLElement = strXMLElement + "</" + NodeName + ">";
            return strXMLElement;
        }

        /// <summary>
        /// Produces an empty self-closing tag, which marks a field that has no value in the
        /// message.
        /// </summary>
        private string CreateNode(string NodeName, string NodeType)
        {
            return "<" + NodeName + " Type=\"" + NodeType + "\"/>";
        }

        //Method to convert DateTime element to string form
        private string SplitJoinDate(string sDate)
        {
            try
            {
                // Null, empty and "1/1/0001" text, which is how DateTime.MinValue prints under an
                // M/d/yyyy culture, all give "".
                if (sDate != "" && sDate != null && sDate.IndexOf("1/1/0001") == -1)
                {
                    // DateTime.Parse uses the current culture, and the parsed value is then
                    // shifted by the system UTC offset before formatting.
                    DateTime dt = GetDayLightTime(DateTime.Parse(sDate));
                    // Produces twelve digits with zero padding. 2021-03-05 09:07 after the shift
                    // becomes "202103050907". Seconds are dropped.
                    string date = dt.Year.ToString().PadLeft(4, '0') + dt.Month.ToString().PadLeft(2, '0') + dt.Day.ToString().PadLeft(2, '0') + dt.Hour.ToString().PadLeft(2, '0') + dt.Minute.ToString().PadLeft(2, '0');
                    return date;
                }
                return "";
            }
            catch (Exception Excep)
            {
                throw new Exception(Excep.Message);
            }
        }

        /// <summary>
        /// "(555)123-4567" gives "555". A twelve-character number without parentheses, such as
        /// "555-123-4567", gives its first three characters. Anything else gives "".
        /// </summary>
        private string FormatPhoneAreaCode(string sPhone)
        {
            if (sPhone != "" && sPhone != null)
            {
                if (sPhone.IndexOf("(") > -1)
                {
                    // The length argument is IndexOf(")") - 1, which spans exactly the digits
                    // between the parentheses when "(" is at index 0.
                    string AreaCode = sPhone.Substring(sPhone.IndexOf("(") + 1, sPhone.IndexOf(")") - 1);
                    return AreaCode;

                }
                else if (sPhone.Length == 12)
                {
                    string AreaCode = sPhone.Substring(0, 3);
                    return AreaCode;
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

        /// <summary>
        /// Returns the text after the first lowercase "x" that is not at index 0. "555-123-4567x12"
        /// gives "12". Without such an "x", or for null or empty input, it returns "".
        /// </summary>
        private string FormatPhoneExtension(string sPhone)
        {
            try
            {
                if (sPhone != "" && sPhone != null)
                {
                    if (sPhone.IndexOf('x') > 0)
                    {
                        string CodeEtn = sPhone.Substring(sPhone.IndexOf("x") + 1, sPhone.Length - sPhone.IndexOf("x") - 1);
                        return CodeEtn;
                    }
                    return "";
                }
                else
                {
                    return "";
                }
            }
            catch (Exception Excep)
            {
                throw new Exception(Excep.Message);
            }
        }

        /// <summary>
        /// Returns the local part without dashes. "(555)123-4567" gives "1234567", and the
        /// twelve-character "555-123-4567" goes through Substring(4, 8) to "123-4567" and then
        /// "1234567". Any other text only loses its dashes, so "5551234567" is unchanged.
        /// </summary>
        private string FormatPhone(string sPhone)
        {
            if (sPhone != "" && sPhone != null)
            {
                string strPhoneNumber = null;
                string PhoneNumStr = sPhone;
                try
                {
                    // Only a number that starts with "(" takes the parentheses path. For one with
                    // "(" later on, strPhoneNumber stays null and the length checks below decide.
                    if (sPhone.IndexOf("(") == 0)
                    {
                        if (PhoneNumStr.IndexOf("x") > 0)
                        {
                            // Trailing spaces before "x" are trimmed. Example: "(555) 123-4567 x89"
                            // takes Substring(5, 10) = " 123-4567 ", trimmed to " 123-4567", which
                            // becomes " 1234567" once the dashes go. The leading space stays.
                            strPhoneNumber = PhoneNumStr.Substring(PhoneNumStr.IndexOf(")") + 1, sPhone.IndexOf("x") - PhoneNumStr.IndexOf(")") - 1).TrimEnd();
                        }
                        else
                        {
                            strPhoneNumber = PhoneNumStr.Substring(PhoneNumStr.IndexOf(")") + 1, PhoneNumStr.Length - PhoneNumStr.IndexOf(")") - 1);
                        }
                    }
                    if (strPhoneNumber != null)
                    {
                        strPhoneNumber = strPhoneNumber.Replace("-", "");
                    }
                    else if (sPhone.Length == 12)
                    {
                        sPhone = sPhone.Substring(4, 8);
                        strPhoneNumber = sPhone.Replace("-", "");

                    }
                    else
                    {
                        strPhoneNumber = sPhone.Replace("-", "");
                    }
                }
                catch (Exception Excep)
                {
                    throw new Exception(Excep.Message);
                }

                return strPhoneNumber;
            }
            else
            {
                return "";
            }
        }

        //Method to convert DateTime element to string form
        private string SplitJoinDateorm(string sDate)
        {
            // Shares SplitJoinDate's "" result for null, empty and "1/1/0001" text, but returns
            // only eight digits, yyyyMMdd.
            try
            {
                if (sDate != "" && sDate != null && sDate.IndexOf("1/1/0001") == -1)
                {
                    // Unlike SplitJoinDate there is no time shift, so a birth date stored at
                    // midnight keeps its day: 3/5/1980 formats as "19800305".
                    DateTime dt = DateTime.Parse(sDate);

                    string sYear, sMonth, sDay;
                    // Month and day get a leading zero, but the year is not padded, so only years
                    // of four digits give an eight-character result.
                    sYear = dt.Year.ToString();
                    sMonth = dt.Month.ToString();
                    if (sMonth.Length == 1)
                        sMonth = "0" + sMonth;
                    sDay = dt.Day.ToString();
                    if (sDay.Length == 1)
                        sDay = "0" + sDay;
                    string date = sYear + sMonth + sDay;
                    return date;
                }
                return "";
            }
            catch (Exception Excep)
            {
                throw new Exception(Excep.Message);
            }


        }

        /// <summary>
        /// Shifts RawDate by the system UTC offset for RawDate, which already includes daylight
        /// saving time for that date, so the result does not depend on the day the code runs.
        /// </summary>
        private System.DateTime GetDayLightTime(System.DateTime RawDate)
            {
                DateTime DateTimeVal;
                // Builds DaylightTime windows with a one-hour delta from GetDayLightDateRange, one
                // for the current year and one for RawDate's year. The windows only choose among
                // the branches below, and every branch adds GetUtcOffset(RawDate).
                DateTime[] dtAry = GetDayLightDateRange(System.DateTime.Now.Year);
                System.Globalization.DaylightTime DayLightSaving = new System.Globalization.DaylightTime(dtAry[0], dtAry[1], new System.TimeSpan(1, 0, 0));
                dtAry = GetDayLightDateRange(RawDate.Year);
                System.Globalization.DaylightTime DayLightSavingRaw = new System.Globalization.DaylightTime(dtAry[0], dtAry[1], new System.TimeSpan(1, 0, 0));
                // DateTime.Now is read here, but GetUtcOffset(RawDate) depends only on RawDate and
                // the system time zone.
                if (System.TimeZone.IsDaylightSavingTime(System.DateTime.Now, DayLightSaving))
                {
                    if (System.TimeZone.IsDaylightSavingTime(RawDate, DayLightSavingRaw))
                    {
                        DateTimeVal = RawDate.Add(System.TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));

                    }
                    else
                    {
                        // Today is inside the window and RawDate is outside; only the offset is
                        // added. With -5h, 14:07 becomes 09:07.
                        DateTimeVal = RawDate.Add((System.TimeZone.CurrentTimeZone.GetUtcOffset(RawDate)));
                    }
                }
                else
                {
                    if (System.TimeZone.IsDaylightSavingTime(RawDate, DayLightSavingRaw))
                    {
                        // Today is outside the window and RawDate is inside; only the offset is
                        // added. With -4h, 14:07 becomes 10:07.
                        DateTimeVal = RawDate.Add(System.TimeZone.CurrentTimeZone.GetUtcOffset(RawDate));
                    }
                    else
                    {
                        DateTimeVal = RawDate.Add((System.TimeZone.CurrentTimeZone.GetUtcOffset(RawDate)));
                    }
                }


                return DateTimeVal;
            }

            /// <summary>
            /// This function returns the date ranges of daylight saving.
            /// </summary>
            /// <param name="iYear">Year in which the calculation is to be made.</param>
            /// <returns>This function returns the first Sunday on or after April 1 and the last Sunday on or before October 31 of a given year.
            /// The 0 position element of the returned array holds the April Sunday and the 1 position element holds the October Sunday. </returns>
            public DateTime[] GetDayLightDateRange(int iYear)
            {
                // Steps forward from April 1 and back from October 31 to a Sunday. In 2021, April
                // 1 is a Thursday, giving April 4, and October 31 is itself a Sunday. In 2022 the
                // range is April 3 to October 30. Both dates are at midnight, and a year outside 1
                // to 9999 makes the DateTime constructor throw.
                DateTime DST = new System.DateTime(iYear, 4, 1);
                while (DST.DayOfWeek != DayOfWeek.Sunday)
                    DST = DST.Add(new TimeSpan(1, 0, 0, 0));
                DateTime DSO = new DateTime(iYear, 10, 31);
                while (DSO.DayOfWeek != DayOfWeek.Sunday)
                    DSO = DSO.Subtract(new TimeSpan(1, 0, 0, 0));
                return new DateTime[] { DST, DSO };
            }

        #endregion
        #region "Exception Generator"

        /// <summary>
        /// Builds a new Exception with the given message and Source set to sSource. No inner
        /// exception is attached, so callers see only the message text and this Source.
        /// </summary>
        private Exception GenerateException(string sMessage, string sSource)
        {
            Exception exception = new Exception(sMessage);
            exception.Source = sSource;

            return exception;
        }

        #endregion
    }
}
