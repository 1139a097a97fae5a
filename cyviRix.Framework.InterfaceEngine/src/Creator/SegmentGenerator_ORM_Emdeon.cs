using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// The Emdeon partner's ORM O01 generator (ORMO01_Emdeon, whose flow copies ORMO01_Meditech): the order segments of SegmentGenerator_ORM_Meditech.
    /// </summary>
    public class SegmentGenerator_ORM_Emdeon : SegmentGenerator_ORM_Meditech
    {
        public SegmentGenerator_ORM_Emdeon(ObjectContext objContext) : base(objContext)
        {
        }
    }
}
