using System.Linq;
using System.Xml;
using Neo.Core;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Builds the modular (syndromic surveillance) ADT message of a visit from the partner's ModularADT mapping
    /// (AdtModular).
    /// </summary>
    public class AdtMessageGenerator : SegmentGeneratorBase
    {
        private readonly HL7PartnerMessage _partnerMessage;
        private readonly Visit _visit;

        public AdtMessageGenerator(ObjectContext objContext, HL7PartnerMessage partnerMessage, Visit visit)
        {
            objectContext = objContext;
            _partnerMessage = partnerMessage;
            _visit = visit;
        }

        /// <summary>
        /// The segments in the mapping's order, inside one element named after the message type and event
        /// (ADTA04): DG1 once per diagnosis of the visit by DisplayOrder, OBX once per chief complaint, every
        /// other segment but MSH from the mapping over the visit.
        /// </summary>
        public string GenerateXmlSegments()
        {
            _fieldMapping.LoadXml(_partnerMessage.FieldMappingTable);
            XmlDocument hl7Message = new XmlDocument();
            hl7Message.LoadXml("<" + _partnerMessage.MessageType + _partnerMessage.MessageEvent + "/>");
            AdtDiagnosisGenerator diagnosisGenerator = new AdtDiagnosisGenerator(objectContext) { CommonDiagnosis = new ADTDiagnosis() };
            AdtChiefComplaintGenerator ccGenerator = new AdtChiefComplaintGenerator(objectContext) { CommonCC = new AdtChiefComplaints() };

            foreach (XmlNode type in _fieldMapping.DocumentElement.SelectNodes("//HL7Segment/@type"))
            {
                switch (type.Value.ToUpper())
                {
                    case "MSH":
                        break;
                    case "DG1":
                        int dg1SetId = 1;
                        foreach (VisitDiagnosis visitDiagnosis in new VisitDiagnosisFactory(objectContext).Find("VisitUid = {0}", _visit.VisitUid).OrderBy(d => d.DisplayOrder))
                        {
                            diagnosisGenerator.GenerateDiagnosisSegments(ref hl7Message, visitDiagnosis, dg1SetId++);
                        }
                        break;
                    case "OBX":
                        int obxSetId = 1;
                        foreach (VisitCC visitCC in new VisitCCFactory(objectContext).Find("VisitUid = {0}", _visit.VisitUid))
                        {
                            ccGenerator.GenerateCCSegments(ref hl7Message, visitCC, obxSetId++);
                        }
                        break;
                    default:
                        AppendXml(hl7Message, GenerateSegmentFromMapping(type.Value, _visit));
                        break;
                }
            }
            return hl7Message.OuterXml;
        }
    }
}
