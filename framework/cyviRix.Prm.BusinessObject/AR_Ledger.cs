using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// AR_Ledger (business object, written from its callers).
	/// </summary>
	public class AR_Ledger : GeneralObject
	{
		public Guid AR_LedgerUid { get { return Get<Guid>(); } set { Set(value); } }
		public string LedgerType { get { return Get<string>(); } set { Set(value); } }
		public Guid ARBatchUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid AR_TransactionUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid DepositUid { get { return Get<Guid>(); } set { Set(value); } }
		public NeoDate PostingDate { get { return Get<NeoDate>(); } set { Set(value); } }
		public decimal Amount { get { return Get<decimal>(); } set { Set(value); } }

		/// <summary>Books the deposit in the ledger: its payment entry and the credit detail carrying the amount, created
		/// the first time and brought up to date after; saved when save is true.</summary>
		public static AR_Ledger SyncPayment(Deposit deposit, bool save)
		{
			ObjectContext context = deposit.Context;
			// A deposit keeps one payment entry. It is looked up by deposit and type, so repeated
			// syncs update it instead of adding another.
			AR_Ledger ledger = new AR_LedgerFactory(context).FindFirst("DepositUid = {0} AND LedgerType = {1}", deposit.DepositUid, PaymentType)
				?? NewLedger(context, PaymentType, deposit.ARBatchUid, Guid.Empty);
			ledger.DepositUid = deposit.DepositUid;
			ledger.PostingDate = deposit.DepositDate;
			ledger.Amount = deposit.Amount;
			// A deposit keeps one credit detail, found among its own details by IsCredit.
			AR_LedgerDetail credit = deposit.AR_LedgerDetailDeposit.FindFirst("IsCredit = {0}", true);
			if (credit == null)
			{
				credit = new AR_LedgerDetailFactory(context).CreateObject();
				credit.AR_LedgerDetailUid = Guid.NewGuid();
				credit.IsCredit = true;
				deposit.AR_LedgerDetailDeposit.Add(credit);
			}
			// Set on every sync so the detail always points at the entry found or created above.
			credit.AR_LedgerUid = ledger.AR_LedgerUid;
			credit.Amount = deposit.Amount;
			credit.PostingDate = deposit.DepositDate;
			// When save is false, the changes stay in the context for the caller to save.
			if (save)
				context.SaveChanges();
			return ledger;
		}

		/// <summary>Applies part of a payment (paymentDetail) to a charge: a distribution entry whose credit detail lowers
		/// the procedure's and the superbill's patient balance by the amount.</summary>
		public static AR_Ledger SyncDistribution(AR_LedgerDetail chargeDetail, AR_LedgerDetail paymentDetail, Guid creditTypeUid, NeoDate postingDate, decimal amount, AR_Transaction transaction, ARBatch batch, bool save)
		{
			return Apply(DistributionType, chargeDetail, paymentDetail, creditTypeUid, postingDate, amount, transaction, batch, save);
		}

		/// <summary>Adjusts a charge by the amount (an adjustment entry of that type), lowering the patient balances like a payment.</summary>
		public static AR_Ledger SyncAdjustment(AR_LedgerDetail chargeDetail, Guid adjustmentTypeUid, NeoDate postingDate, decimal amount, AR_Transaction transaction, ARBatch batch, bool save)
		{
			return Apply(AdjustmentType, chargeDetail, null, adjustmentTypeUid, postingDate, amount, transaction, batch, save);
		}

		public const string PaymentType = "Payment";
		public const string DistributionType = "Distribution";
		public const string AdjustmentType = "Adjustment";

		private static AR_Ledger NewLedger(ObjectContext context, string type, Guid batchUid, Guid transactionUid)
		{
			AR_Ledger ledger = new AR_LedgerFactory(context).CreateObject();
			ledger.AR_LedgerUid = Guid.NewGuid();
			ledger.LedgerType = type;
			ledger.ARBatchUid = batchUid;
			ledger.AR_TransactionUid = transactionUid;
			return ledger;
		}

		private static AR_Ledger Apply(string type, AR_LedgerDetail chargeDetail, AR_LedgerDetail paymentDetail, Guid typeUid, NeoDate postingDate, decimal amount, AR_Transaction transaction, ARBatch batch, bool save)
		{
			ObjectContext context = chargeDetail.Context;
			// A null batch or transaction is stored as Guid.Empty.
			AR_Ledger ledger = NewLedger(context, type, batch == null ? Guid.Empty : batch.ARBatchUid, transaction == null ? Guid.Empty : transaction.AR_TransactionUid);
			ledger.PostingDate = postingDate;
			ledger.Amount = amount;
			// Every call books a new entry and detail, so calling twice applies the amount twice.
			AR_LedgerDetail credit = new AR_LedgerDetailFactory(context).CreateObject();
			credit.AR_LedgerDetailUid = Guid.NewGuid();
			credit.AR_LedgerUid = ledger.AR_LedgerUid;
			credit.IsCredit = true;
			credit.Amount = amount;
			credit.PostingDate = postingDate;
			credit.TypeUid = typeUid;
			credit.SuperbillProcedureUid = chargeDetail.SuperbillProcedureUid;
			// This links the credit to the charge's detail. PaymentLedgerDetailUid is set only for
			// distributions.
			credit.RelatedLedgerDetailUid = chargeDetail.AR_LedgerDetailUid;
			if (paymentDetail != null)
				credit.PaymentLedgerDetailUid = paymentDetail.AR_LedgerDetailUid;
			SuperbillProcedure procedure = chargeDetail.SuperbillProcedure;
			if (procedure != null)
			{
				// For example, a balance of 100 with 30 applied becomes 70. There is no floor, so
				// an amount above the balance leaves it negative.
				procedure.PatientBalance -= amount;
				// The superbill's balance moves with the procedure's. Without a procedure, neither
				// changes.
				if (procedure.Superbill != null)
					procedure.Superbill.PatientBalance -= amount;
			}
			if (save)
				context.SaveChanges();
			return ledger;
		}
	}

	public class AR_LedgerFactory : ObjectFactoryView<AR_Ledger>
	{
		public AR_LedgerFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
