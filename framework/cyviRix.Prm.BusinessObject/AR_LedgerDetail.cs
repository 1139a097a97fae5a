using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// AR_LedgerDetail (business object, written from its callers).
	/// </summary>
	public class AR_LedgerDetail : GeneralObject
	{
		public Guid AR_LedgerDetailUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid AR_LedgerUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid DepositUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid SuperbillProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
		public SuperbillProcedure SuperbillProcedure { get { return GetRelated<SuperbillProcedure>(); } set { SetRelated(value); } }
		/// <summary>
		/// SyncPayment finds a deposit's detail by this flag, and Apply sets it on every detail it
		/// books.
		/// </summary>
		public bool IsCredit { get { return Get<bool>(); } set { Set(value); } }
		public decimal Amount { get { return Get<decimal>(); } set { Set(value); } }
		public NeoDate PostingDate { get { return Get<NeoDate>(); } set { Set(value); } }
		/// <summary>
		/// Holds the credit or adjustment type given to AR_Ledger.Apply.
		/// </summary>
		public Guid TypeUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Names the charge detail that a distribution or adjustment was applied to.
		/// </summary>
		public Guid RelatedLedgerDetailUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Names the payment detail a distribution draws on. Only distributions set it.
		/// </summary>
		public Guid PaymentLedgerDetailUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class AR_LedgerDetailFactory : ObjectFactoryView<AR_LedgerDetail>
	{
		public AR_LedgerDetailFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
