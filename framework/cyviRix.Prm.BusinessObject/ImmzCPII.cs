using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ImmzCPII (business object, written from its callers).
	/// </summary>
	public class ImmzCPII : GeneralObject
	{
		/// <summary>
		/// Both the related object and its raw key are exposed, and this class does no copying
		/// between them.
		/// </summary>
		public ListImmzEvidenceOfImmunity ImmzEvidenceOfImmunity { get { return GetRelated<ListImmzEvidenceOfImmunity>(); } set { SetRelated(value); } }
		public Guid ImmzEvidenceOfImmunityUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ImmzCPIIFactory : ObjectFactoryView<ImmzCPII>
	{
		public ImmzCPIIFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
