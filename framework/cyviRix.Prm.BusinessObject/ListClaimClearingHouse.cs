using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListClaimClearingHouse (business object, written from its callers).
	/// </summary>
	public class ListClaimClearingHouse : GeneralObject
	{
		/// <summary>
		/// An int, not an enum; this class does not restrict which values are valid.
		/// </summary>
		public int ERAStatus { get { return Get<int>(); } set { Set(value); } }
	}

	public class ListClaimClearingHouseFactory : ObjectFactoryView<ListClaimClearingHouse>
	{
		public ListClaimClearingHouseFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
