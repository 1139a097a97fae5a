using System.Xml;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Writes one OBX segment for a visit's chief complaint: set id, the LOINC chief complaint
    /// observation (8661-1) and the complaint as text.
    /// </summary>
    public class AdtChiefComplaints : SegmentGeneratorBase
    {
        public VisitCC VisitCC { get; set; }
        public int SegSetId { get; set; }

        /// <summary>
        /// VisitCC must be set, because its Description is read directly. SegSetId is written as
        /// given, so callers number repeated OBX segments.
        /// </summary>
        public void AppendSegment(ref XmlDocument hl7Message)
        {
            // Empty OBX.4 and OBX.6 to OBX.10 keep element positions in order, and OBX.11 "F"
            // marks the result as final.
            AppendXml(hl7Message, OpenParentNode("OBX", "Segment")
                + CreateNode("OBX.1", "Element", "numeric", SegSetId.ToString())
                + CreateNode("OBX.2", "Element", "string", "TX")
                + OpenParentNode("OBX.3", "Composite Element")
                + CreateNode("OBX.3.1", "Sub Component", "string", "8661-1")
                + CreateNode("OBX.3.2", "Sub Component", "string", "CHIEF COMPLAINT:FIND:PT:PATIENT:NOM:REPORTED")
                + CreateNode("OBX.3.3", "Sub Component", "string", "LN")
                + CloseParentNode("OBX.3")
                + CreateNode("OBX.4", "Element")
                + CreateNode("OBX.5", "Element", "string", VisitCC.Description)
                + CreateNode("OBX.6", "Element") + CreateNode("OBX.7", "Element") + CreateNode("OBX.8", "Element")
                + CreateNode("OBX.9", "Element") + CreateNode("OBX.10", "Element")
                + CreateNode("OBX.11", "Element", "string", "F")
                + CloseParentNode("OBX"));
        }
    }
}
