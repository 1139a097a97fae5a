using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// The Tiger-AIX partner's DFT P03 generator (DFTP03), which like ADS takes the action uid: the segments of SegmentGenerator_DFT_ADS.
    /// </summary>
    public class SegmentGenerator_Tiger_AIX : SegmentGenerator_DFT_ADS
    {
        public SegmentGenerator_Tiger_AIX(ObjectContext objContext) : base(objContext)
        {
        }
    }
}
