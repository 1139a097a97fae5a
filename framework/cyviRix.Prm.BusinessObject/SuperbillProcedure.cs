using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// SuperbillProcedure (business object, written from its callers).
	/// </summary>
	public class SuperbillProcedure : GeneralObject
	{
		public DateTime DFTGeneratedDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public decimal PatientBalance { get { return Get<decimal>(); } set { Set(value); } }
		public Guid SuperbillProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
		public Superbill Superbill { get { return GetRelated<Superbill>(); } set { SetRelated(value); } }
		public Guid SuperbillUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListProcedure Procedure { get { return GetRelated<ListProcedure>(); } set { SetRelated(value); } }
		public int Units { get { return Get<int>(); } set { Set(value); } }
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }

		/// <summary>The procedure's charge (its debit ledger detail), made from the patient balance the first time a
		/// deposit pays on it.</summary>
		public AR_LedgerDetail GetChargeDetail(Deposit deposit)
		{
			// The charge is this procedure's debit row (IsCredit false). Only the first match is
			// used.
			AR_LedgerDetail charge = new AR_LedgerDetailFactory(Context).FindFirst("SuperbillProcedureUid = {0} AND IsCredit = {1}", SuperbillProcedureUid, false);
			// When no charge exists yet, one is built from the current patient balance. deposit is
			// dereferenced only on this path, so it must be non-null whenever no charge exists.
			if (charge == null)
			{
				charge = new AR_LedgerDetailFactory(Context).CreateObject();
				charge.AR_LedgerDetailUid = Guid.NewGuid();
				charge.SuperbillProcedureUid = SuperbillProcedureUid;
				charge.IsCredit = false;
				// The amount is a snapshot. Later changes to PatientBalance leave an existing
				// charge untouched.
				charge.Amount = PatientBalance;
				charge.PostingDate = deposit.DepositDate;
			}
			return charge;
		}
	}

	public class SuperbillProcedureFactory : ObjectFactoryView<SuperbillProcedure>
	{
		public SuperbillProcedureFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
