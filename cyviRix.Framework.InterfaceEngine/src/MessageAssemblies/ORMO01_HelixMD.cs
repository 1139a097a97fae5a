/*
 * Reformats the ORM XML produced by the ORM base class into a flat req document. GenerateMessage
 * takes the base output and passes it to CreateCustomXml. That method reads the PID, ORC, OBR and
 * IN1 segments through four small structs and places their values into a fixed element layout,
 * leaving every other element empty. Each struct reads named child elements directly, so the base
 * XML must contain every segment and component they ask for. A missing one makes Element return
 * null, and the following Value access throws NullReferenceException. Inbound messages are passed
 * to the base class unchanged.
 */
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    using global::System;
    using Neo.Core;
    using System.Xml.Linq;
    using cyviRix.Prm.BusinessObject;
    using cyviRix.Framework.InterfaceEngine;

    /// <summary>
    /// These members declare neither override nor new, so they hide the base ones: a call through
    /// an ORM-typed reference runs the base method. Listing IInterfaceProcessor again makes calls
    /// through the interface reach the versions declared here.
    /// </summary>
    public class ORMO01_HelixMD : ORM, IInterfaceProcessor
    {
        public void ConsumeMessage(ObjectContext objectContext,
            MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            // Passes straight through to the base implementation with no change.
            base.ConsumeMessage(objectContext, messageXmlDefintion, message);
        }

        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion,
            Guid uid, string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {
            // If the base returns null, XDocument.Parse in CreateCustomXml throws
            // ArgumentNullException.
            string origXml = base.GenerateMessage(objectContext, messageXmlDefintion, uid, objectType, actionType, context, HL7ActionTypeObjectUid);
            string destXml = CreateCustomXml(origXml);
            return destXml;
        }

        string CreateCustomXml(string xmlString)
        {
            // Element returns only the first direct child with each name, so repeated segments
            // such as a second IN1 are ignored.
            XDocument Ocds = XDocument.Parse(xmlString);
            XElement root = Ocds.Root;
            PatientInfo pInfo = new PatientInfo(root.Element("PID"));
            DoctorInfo dInfo = new DoctorInfo(root.Element("ORC"));
            MiscInfo mInfo = new MiscInfo(root.Element("OBR"));
            InsuranceInfo iInfo = new InsuranceInfo(root.Element("IN1"));
            // Blank fields use an empty string, which serializes as an open and close tag pair
            // such as <clinic></clinic>, not as a self-closing tag.
            string strEmpty = string.Empty;


            // The element order here is the output order. The nested groups patient,
            // primary_insurance, second_insurance and worker_auto follow the flat fields, and the
            // birth date is written twice, as dob and pa_dob.
            XDocument Nds = 
                new XDocument(
                    new XElement("req", 
                        new XElement("assen", strEmpty), 
            new XElement("lab", mInfo.lab),
            new XElement("dob", pInfo.dob),
            new XElement("spec_received", strEmpty),
            new XElement("clinic", strEmpty),
            new XElement("doctor", dInfo.name),
            new XElement("doctor_phone", strEmpty),
            new XElement("collector", strEmpty),
            new XElement("col_phone", strEmpty),
            new XElement("primary_diagnostic_code", strEmpty),
            new XElement("second_diagnostic_code", strEmpty),
            new XElement("type_of_specimen", strEmpty),
            new XElement("date_of_collection", strEmpty),
            new XElement("temperature", strEmpty),
            new XElement("actual_temperature", strEmpty),
            new XElement("poc_perform", strEmpty),
            new XElement("medication_or_drug", strEmpty),
            new XElement("panel_tests_requested", strEmpty),
            new XElement("notes", strEmpty),
            new XElement("medications", strEmpty),
            new XElement("patient_signature", strEmpty),
            new XElement("provider_signature", strEmpty),
            new XElement("ins_card_front", strEmpty),
            new XElement("ins_card_back", strEmpty),
            new XElement("patient_id_front", strEmpty),
            new XElement("patient_id_back", strEmpty),
            new XElement("patient", 
                new XElement("pa_first", pInfo.first),
                new XElement("pa_last", pInfo.last),
                new XElement("pa_middle", pInfo.middle),
                new XElement("pa_dob", pInfo.dob),
                new XElement("pa_phone", pInfo.phone1 ?? pInfo.phone2),
                new XElement("pa_gender", pInfo.gender),
                new XElement("pa_address", pInfo.address1 ?? pInfo.address2),
                new XElement("pa_city", pInfo.city),
                new XElement("pa_state", pInfo.state),
                new XElement("pa_zip", pInfo.zip),
                new XElement("pa_ssn", pInfo.ssn),
                new XElement("pa_apt", strEmpty),
                new XElement("med_number", pInfo.mrn)
                ),
            new XElement("primary_insurance",
                new XElement("ins_first", iInfo.First),
                new XElement("ins_last", iInfo.Last),
                new XElement("ins_company", iInfo.CompanyName),
                new XElement("ins_relation", iInfo.Relation),
                new XElement("ins_email", iInfo.Email),
                new XElement("ins_address", iInfo.Address),
                new XElement("ins_city", iInfo.City),
                new XElement("ins_state", iInfo.State),
                new XElement("ins_zip", iInfo.Zip),
                new XElement("ins_phone", iInfo.Phone),
                new XElement("ins_member_id", iInfo.MemberID),
                new XElement("ins_group_id", iInfo.GroupID)
            ),
            new XElement("second_insurance",
                new XElement("ins_first", strEmpty),
                new XElement("ins_last", strEmpty),
                new XElement("ins_company", strEmpty),
                new XElement("ins_relation", strEmpty),
                new XElement("ins_email", strEmpty),
                new XElement("ins_address", strEmpty),
                new XElement("ins_city", strEmpty),
                new XElement("ins_state", strEmpty),
                new XElement("ins_zip", strEmpty),
                new XElement("ins_phone", strEmpty),
                new XElement("ins_member_id", strEmpty),
                new XElement("ins_group_id", strEmpty)
            ),
            new XElement("worker_auto",
                new XElement("name", strEmpty),
                new XElement("date_of_injury", strEmpty),
                new XElement("address_of_claim", strEmpty),
                new XElement("zip", strEmpty),
                new XElement("insurance_name", strEmpty),
                new XElement("subscriber_wc", strEmpty),
                new XElement("attorney_name", strEmpty),
                new XElement("attorney_phone", strEmpty),
                new XElement("adjuster_name", strEmpty),
                new XElement("adjuster_phone", strEmpty),
                new XElement("claim_number", strEmpty),
                new XElement("claim_under_litigation", strEmpty)
            )));
            // XDocument.ToString returns indented XML without an XML declaration.
            return Nds.ToString();
        }
        /// <summary>
        /// Fields hold the text of PID components: the name from PID.5.1 to PID.5.3, the address
        /// from PID.11.1 to PID.11.5.
        /// </summary>
        protected struct PatientInfo
        {
            public string last;
            public string first;
            public string middle;
            public string address1, address2;
            public string city;
            public string state;
            public string zip;
            public string ssn;
            public string dob;
            public string gender;
            public string phone1, phone2;
            public string mrn;

            /// <summary>
            /// Value returns the joined text of all descendants, so a multi-component field such as
            /// PID.3 comes out with no separator. For example,
            /// &lt;PID.3&gt;&lt;PID.3.1&gt;123&lt;/PID.3.1&gt;&lt;PID.3.4&gt;AB&lt;/PID.3.4&gt;&lt;/PID.3&gt;
            /// gives mrn 123AB; the same holds for dob, phones and ssn.
            /// </summary>
            public PatientInfo(XElement nameRoot)
            {
                var PIDroot = nameRoot;
                // nameRoot is reused to step into the PID.5 and PID.11 components, while PIDroot
                // keeps the segment so the code can step back out.
                nameRoot = nameRoot.Element("PID.5");
                last = nameRoot.Element("PID.5.1").Value;
                first = nameRoot.Element("PID.5.2").Value;
                middle = nameRoot.Element("PID.5.3").Value;
                nameRoot = PIDroot.Element("PID.11");
                address1 = nameRoot.Element("PID.11.1").Value;
                address2 = nameRoot.Element("PID.11.2").Value;
                city = nameRoot.Element("PID.11.3").Value;
                state = nameRoot.Element("PID.11.4").Value;
                zip = nameRoot.Element("PID.11.5").Value;
                nameRoot = PIDroot;
                mrn = nameRoot.Element("PID.3").Value;
                dob = nameRoot.Element("PID.7").Value;
                gender = nameRoot.Element("PID.8").Value;
                phone1 = nameRoot.Element("PID.13").Value;
                phone2 = nameRoot.Element("PID.14").Value;
                ssn = nameRoot.Element("PID.19").Value;
            }
        }
        protected struct DoctorInfo
        {
            public string name;
            public string phone;

            public DoctorInfo(XElement nameRoot)
            {
                var ORCroot = nameRoot;
                // Only ORC.12 is read; its second and third components give the doctor name.
                nameRoot = nameRoot.Element("ORC.12");
                var last = nameRoot.Element("ORC.12.2").Value;
                var first = nameRoot.Element("ORC.12.3").Value;
                // Formatted as last, first: Smith and Ann give "Smith, Ann". With both components
                // blank, the name is just a comma and a space.
                name = $"{last}, {first}";
                // Phone is always empty.
                phone = string.Empty;
            }
        }
        protected struct MiscInfo
        {
            public string lab;
            public MiscInfo(XElement nameRoot)
            {
                var OBRroot = nameRoot;
                // The lab value is the whole text of OBR.15, with any components joined as
                // described for PatientInfo.
                lab = nameRoot.Element("OBR.15").Value;
            }
        }
        protected struct InsuranceInfo
        {
            public string First;
            public string Last;
            public string CompanyName;
            public string Relation;
            public string Email;
            public string Address;
            public string City;
            public string State;
            public string Zip;
            public string Phone;
            public string GroupID;
            public string MemberID;

            public InsuranceInfo(XElement nameRoot)
            {
                var IN1root = nameRoot;
                // IN1.4 gives the company. Address parts come from IN1.5.1, IN1.5.3, IN1.5.4 and
                // IN1.5.5, so IN1.5.2 is not read.
                CompanyName = nameRoot.Element("IN1.4").Value;
                nameRoot = nameRoot.Element("IN1.5");
                Address = nameRoot.Element("IN1.5.1").Value;
                City = nameRoot.Element("IN1.5.3").Value;
                State = nameRoot.Element("IN1.5.4").Value;
                Zip = nameRoot.Element("IN1.5.5").Value;
                nameRoot = IN1root;
                // Relation comes from IN1.17 and phone from IN1.7, each as full text.
                Relation = nameRoot.Element("IN1.17").Value;
                Phone = nameRoot.Element("IN1.7").Value;
                // The remaining fields get empty strings rather than null, so their output
                // elements render as empty tag pairs like the other blanks.
                Email = string.Empty;
                First = string.Empty;
                Last = string.Empty;
                GroupID = string.Empty;
                MemberID = string.Empty;
            }
        }
    }
}
