using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// AR_ViewSuperbillAggregate (business object, written from its callers).
	/// </summary>
	[EntityKey("SuperbillUid")]
	public class AR_ViewSuperbillAggregate : GeneralObject
	{
		/// <summary>
		/// Null, unlike 0, means the view gave no value.
		/// </summary>
		public decimal? UnAssignedLiabilityBalanceNull { get { return Get<decimal?>(); } set { Set(value); } }
		/// <summary>
		/// Objects are keyed by this uid, so there is one per superbill.
		/// </summary>
		public Guid SuperbillUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class AR_ViewSuperbillAggregateFactory : ObjectFactoryView<AR_ViewSuperbillAggregate>
	{
		public AR_ViewSuperbillAggregateFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
