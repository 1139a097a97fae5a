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
            AppendXml(hl7Message, Segment(SegSetId, VisitDiagnosis.Code, VisitDiagnosis.Name));
        }

        /// <summary>The DG1 segment XML of one diagnosis (also ADTSegmentGenerator's).</summary>
        internal string Segment(int setId, string code, string name)
        {
            return OpenParentNode("DG1", "Segment")
                + CreateNode("DG1.1", "Element", "numeric", setId.ToString())
                + CreateNode("DG1.2", "Element")
                + OpenParentNode("DG1.3", "Composite Element")
                + CreateNode("DG1.3.1", "Sub Component", "string", code)
                + CreateNode("DG1.3.2", "Sub Component", "string", name)
                + CloseParentNode("DG1.3")
                + CloseParentNode("DG1");
        }
    }
}
