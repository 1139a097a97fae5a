using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListDpnNode (business object, written from its callers).
	/// </summary>
	public class ListDpnNode : GeneralObject
	{
		public bool AllowsBilaterality { get { return Get<bool>(); } set { Set(value); } }
		/// <summary>
		/// Ordering value; uniqueness is not enforced by this class.
		/// </summary>
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public Guid DpnNodeUid { get { return Get<Guid>(); } set { Set(value); } }
		public bool IsPlan { get { return Get<bool>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public bool ExcludeFromReport { get { return Get<bool>(); } set { Set(value); } }
		/// <summary>
		/// FindUid and FindTableUid are independent Guids, and this class does not check one
		/// against the other.
		/// </summary>
		public Guid FindUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid FindTableUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListDpnNodeFactory : ObjectFactoryView<ListDpnNode>
	{
		public ListDpnNodeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
