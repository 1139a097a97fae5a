using System;
using System.Collections;
using System.Xml;
using Neo.Core;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Builds the ADT message carrying a patient's assigned diagnoses (ADTPatientDxExport).
    /// </summary>
    public class ADTSegmentGenerator : SegmentGeneratorBase
    {
        /// <summary>Diagnoses not found, as "DG1-->DiagnosisUid uid, " entries.</summary>
        public string missingFields = "";
        /// <summary>Set id of the first DG1 segment.</summary>
        public int setID = 1;

        public ADTSegmentGenerator(ObjectContext objContext)
        {
            objectContext = objContext;
        }

        /// <summary>
        /// The segments in the order of the partner message's mapping, inside one element named after its type and
        /// event (ADTA08): DG1 once per diagnosis uid (ListDiagnosis), numbered from setID; every other segment but
        /// MSH from the mapping over the patient.
        /// </summary>
        public string GenerateXMLSegments(string sPersonUid, ArrayList diagnosisUids, string sPartnerMessageUid)
        {
            HL7PartnerMessage hl7PM = new HL7PartnerMessageFactory(objectContext).FindUnique("HL7PartnerMessageUid = {0}", new Guid(sPartnerMessageUid));
            Patient patient = new PatientFactory(objectContext).FindObject(new Guid(sPersonUid));
            _fieldMapping.LoadXml(hl7PM.FieldMappingTable);

            string root = hl7PM.MessageType + hl7PM.MessageEvent;
            string result = "<" + root + ">";
            foreach (XmlNode type in _fieldMapping.DocumentElement.SelectNodes("//HL7Segment/@type"))
            {
                switch (type.Value.ToUpper())
                {
                    case "MSH":
                        break;
                    case "DG1":
                        int setId = setID;
                        foreach (string diagnosisUid in diagnosisUids)
                        {
                            ListDiagnosis diagnosis = new ListDiagnosisFactory(objectContext).FindObject(new Guid(diagnosisUid));
                            if (diagnosis == null)
                            {
                                missingFields += "DG1-->DiagnosisUid " + diagnosisUid + ", ";
                                continue;
                            }
                            result += new ADTDiagnosis().Segment(setId++, diagnosis.DiagnosisCode9, diagnosis.Name);
                        }
                        break;
                    default:
                        result += GenerateSegmentFromMapping(type.Value, patient);
                        break;
                }
            }
            return result + "</" + root + ">";
        }
    }
}
