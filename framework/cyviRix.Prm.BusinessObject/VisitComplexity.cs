using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// VisitComplexity (business object, written from its callers).
	/// </summary>
	[EntityKey("VisitUid")]
	public class VisitComplexity : GeneralObject
	{
		/// <summary>
		/// VisitUid is the entity key, matching Visit.VisitComplexityVisit, which reads only the
		/// first related row.
		/// </summary>
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class VisitComplexityFactory : ObjectFactoryView<VisitComplexity>
	{
		public VisitComplexityFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
