using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Deposit (business object, written from its callers).
	/// </summary>
	public class Deposit : GeneralObject
	{
		/// <summary>
		/// ARBatch and ARBatchUid are the relation and its key.
		/// </summary>
		public ARBatch ARBatch { get { return GetRelated<ARBatch>(); } set { SetRelated(value); } }
		public Guid ARBatchUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// These are the ledger detail rows tied to this deposit.
		/// </summary>
		public IEntityObjectList<AR_LedgerDetail> AR_LedgerDetailDeposit { get { return GetRelatedList<AR_LedgerDetail>(); } }
		public decimal Amount { get { return Get<decimal>(); } set { Set(value); } }
		public Guid AppointmentUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Comment { get { return Get<string>(); } set { Set(value); } }
		public NeoDate DepositDate { get { return Get<NeoDate>(); } set { Set(value); } }
		public Guid DepositUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PaymentTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ReferenceNumber { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// ResponsibleParty has no matching Uid property. WhoPaidPersonUid is a separate bare key
		/// and is not derived from it.
		/// </summary>
		public AccountResponsibleParty ResponsibleParty { get { return GetRelated<AccountResponsibleParty>(); } set { SetRelated(value); } }
		public Guid WhoPaidPersonUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class DepositFactory : ObjectFactoryView<Deposit>
	{
		public DepositFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
