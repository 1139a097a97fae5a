using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListRelationship (business object, written from its callers).
	/// </summary>
	public class ListRelationship : GeneralObject
	{
		/// <summary>
		/// This is a different type from ListHxRelationship; the two lists have separate keys and
		/// factories.
		/// </summary>
		public Guid RelationshipUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListRelationshipFactory : ObjectFactoryView<ListRelationship>
	{
		public ListRelationshipFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
