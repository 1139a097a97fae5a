using System.Xml;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Writes one DG1 segment for a visit diagnosis: set id, and the diagnosis code and name.
    /// </summary>
    public class ADTDiagnosis : SegmentGeneratorBase
    {
        public VisitDiagnosis VisitDiagnosis { get; set; }
        public int SegSetId { get; set; }

        public void AppendSegment(ref XmlDocument hl7Message)
        {
            AppendXml(hl7Message, OpenParentNode("DG1", "Segment")
                + CreateNode("DG1.1", "Element", "numeric", SegSetId.ToString())
                + CreateNode("DG1.2", "Element")
                + OpenParentNode("DG1.3", "Composite Element")
                + CreateNode("DG1.3.1", "Sub Component", "string", VisitDiagnosis.Code)
                + CreateNode("DG1.3.2", "Sub Component", "string", VisitDiagnosis.Name)
                + CloseParentNode("DG1.3")
                + CloseParentNode("DG1"));
        }
    }
}
