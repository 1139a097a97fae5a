using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListDpnGroup (business object, written from its callers).
	/// </summary>
	public class ListDpnGroup : GeneralObject
	{
		/// <summary>
		/// Ordering value only; this class does not keep it unique across groups.
		/// </summary>
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public Guid DpnGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public int MaxNodeLevel { get { return Get<int>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Five fixed slots, Node0 to Node4; nothing in this class limits MaxNodeLevel to that
		/// range.
		/// </summary>
		public string Node0Description { get { return Get<string>(); } set { Set(value); } }
		public string Node1Description { get { return Get<string>(); } set { Set(value); } }
		public string Node2Description { get { return Get<string>(); } set { Set(value); } }
		public string Node3Description { get { return Get<string>(); } set { Set(value); } }
		public string Node4Description { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListDpnGroupFactory : ObjectFactoryView<ListDpnGroup>
	{
		public ListDpnGroupFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
