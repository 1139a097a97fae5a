using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListHxRelationship (business object, written from its callers).
	/// </summary>
	public class ListHxRelationship : GeneralObject
	{
		/// <summary>
		/// Only the key is exposed; no name or code for the relationship is reachable through this
		/// type.
		/// </summary>
		public Guid HxRelationshipUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	/// <summary>
	/// Typed factory view for these rows, built over the ObjectContext handed to the constructor.
	/// </summary>
	public class ListHxRelationshipFactory : ObjectFactoryView<ListHxRelationship>
	{
		public ListHxRelationshipFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
