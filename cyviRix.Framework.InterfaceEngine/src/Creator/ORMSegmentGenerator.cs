using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// The ORM O01 lab order generator of the ORM processor: the order segments as SegmentGenerator_ORM_Orchard
    /// builds them (same call).
    /// </summary>
    public class ORMSegmentGenerator : SegmentGenerator_ORM_Orchard
    {
        public ORMSegmentGenerator(ObjectContext objContext) : base(objContext)
        {
        }
    }
}
