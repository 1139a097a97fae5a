using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// AR_Transaction (business object, written from its callers).
	/// </summary>
	public class AR_Transaction : GeneralObject
	{
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		public Guid AR_TransactionUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid SuperbillUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid DepositUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime TransactionDate { get { return Get<DateTime>(); } set { Set(value); } }

		/// <summary>A new transaction grouping what one deposit pays on one superbill (unsaved).</summary>
		public static AR_Transaction Create(ObjectContext objectContext, Guid superbillUid, Guid depositUid)
		{
			AR_Transaction transaction = new AR_TransactionFactory(objectContext).CreateObject();
			transaction.AR_TransactionUid = Guid.NewGuid();
			transaction.SuperbillUid = superbillUid;
			transaction.DepositUid = depositUid;
			// This is local time, not UTC.
			transaction.TransactionDate = DateTime.Now;
			return transaction;
		}
	}

	public class AR_TransactionFactory : ObjectFactoryView<AR_Transaction>
	{
		public AR_TransactionFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
