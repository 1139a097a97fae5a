using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// The WeldelioPatient partner's DFT P03 generator (DFTP03): the charge segments as SegmentGenerator_DFT_DST builds them.
    /// </summary>
    public class SegmentGenerator_WeldeLio : SegmentGenerator_DFT_DST
    {
        public SegmentGenerator_WeldeLio(ObjectContext objContext) : base(objContext)
        {
        }
    }
}
