using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PatientPartnerTransaction (business object, written from its callers).
	/// </summary>
	public class PatientPartnerTransaction : GeneralObject
	{
		public string AccountName { get { return Get<string>(); } set { Set(value); } }
		public string AccountNumber { get { return Get<string>(); } set { Set(value); } }
		public string AccountType { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Action, TransactionType, EntryMethod and PaymentMethod are free strings, not enums, so
		/// comparisons must match the stored text exactly.
		/// </summary>
		public string Action { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Amount is a decimal, so totals over transactions stay exact in base ten. Keep sums in
		/// decimal too.
		/// </summary>
		public decimal Amount { get { return Get<decimal>(); } set { Set(value); } }
		public string BranchID { get { return Get<string>(); } set { Set(value); } }
		public string ClientID { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// CreatedDateTime, TransactionTimeStamp and LastModifiedDate are three separate
		/// timestamps. None is derived from another here.
		/// </summary>
		public DateTime CreatedDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public string EntryMethod { get { return Get<string>(); } set { Set(value); } }
		public Guid HL7PartnerUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Refers to another transaction by uid only. There is no related-object property for the
		/// original.
		/// </summary>
		public Guid OriginalTransactionUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public string PaymentMethod { get { return Get<string>(); } set { Set(value); } }
		public string PlanID { get { return Get<string>(); } set { Set(value); } }
		public string ReferenceNumber { get { return Get<string>(); } set { Set(value); } }
		public Guid SuperbillUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime TransactionTimeStamp { get { return Get<DateTime>(); } set { Set(value); } }
		public string TransactionType { get { return Get<string>(); } set { Set(value); } }
		public Guid TransactionUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class PatientPartnerTransactionFactory : ObjectFactoryView<PatientPartnerTransaction>
	{
		public PatientPartnerTransactionFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
