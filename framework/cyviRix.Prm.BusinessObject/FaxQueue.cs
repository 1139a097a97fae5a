using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// FaxQueue (business object, written from its callers).
	/// </summary>
	public class FaxQueue : GeneralObject
	{
		public DateTime CompletionTime { get { return Get<DateTime>(); } set { Set(value); } }
		public string Contact { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// CostPerUnit, TransactionID and Units are decimals. No total is computed from them here.
		/// </summary>
		public decimal CostPerUnit { get { return Get<decimal>(); } set { Set(value); } }
		public int Duration { get { return Get<int>(); } set { Set(value); } }
		public Guid FaxCoverSheetUid { get { return Get<Guid>(); } set { Set(value); } }
		public string FaxNumber { get { return Get<string>(); } set { Set(value); } }
		public Guid FaxQueueUid { get { return Get<Guid>(); } set { Set(value); } }
		public string FaxReceipientName { get { return Get<string>(); } set { Set(value); } }
		public Guid FaxServerUid { get { return Get<Guid>(); } set { Set(value); } }
		public string FaxSubType { get { return Get<string>(); } set { Set(value); } }
		public string FaxType { get { return Get<string>(); } set { Set(value); } }
		public string JobID { get { return Get<string>(); } set { Set(value); } }
		public string Message { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// This recipient is a Guid key, unlike FaxReceipientName, which is free text.
		/// </summary>
		public Guid MsgReceipient { get { return Get<Guid>(); } set { Set(value); } }
		public string PageHeader { get { return Get<string>(); } set { Set(value); } }
		public string PageOrientation { get { return Get<string>(); } set { Set(value); } }
		public string PageResolution { get { return Get<string>(); } set { Set(value); } }
		public string PageSize { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// PagesSent and PagesSubmitted are separate counters. This class keeps no relation between
		/// them.
		/// </summary>
		public int PagesSent { get { return Get<int>(); } set { Set(value); } }
		public int PagesSubmitted { get { return Get<int>(); } set { Set(value); } }
		public string Parameters { get { return Get<string>(); } set { Set(value); } }
		public Patient Patient { get { return GetRelated<Patient>(); } set { SetRelated(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public string RemoteCSID { get { return Get<string>(); } set { Set(value); } }
		public string RenderingQuality { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// RetriesToPerform and TrialsPerformed are stored independently. Nothing in this class
		/// compares them or stops further tries.
		/// </summary>
		public int RetriesToPerform { get { return Get<int>(); } set { Set(value); } }
		/// <summary>
		/// This is kept apart from FaxNumber and does not replace it here.
		/// </summary>
		public string RetryFaxNumber { get { return Get<string>(); } set { Set(value); } }
		public string SenderCSID { get { return Get<string>(); } set { Set(value); } }
		public int SequentialNumber { get { return Get<int>(); } set { Set(value); } }
		public string ServicedBy { get { return Get<string>(); } set { Set(value); } }
		public string StatusDetail { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// StatusID is a plain int, and StatusDetail carries the text. The class defines no meaning
		/// for the numbers.
		/// </summary>
		public int StatusID { get { return Get<int>(); } set { Set(value); } }
		public string Subject { get { return Get<string>(); } set { Set(value); } }
		public DateTime SubmitTime { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// Submitted and SubmitTime are set separately, so one can change without the other.
		/// </summary>
		public bool Submitted { get { return Get<bool>(); } set { Set(value); } }
		public decimal TransactionID { get { return Get<decimal>(); } set { Set(value); } }
		public int TrialsPerformed { get { return Get<int>(); } set { Set(value); } }
		public decimal Units { get { return Get<decimal>(); } set { Set(value); } }
		public Guid UserUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Visit has no matching Uid property here, unlike Patient and PatientUid.
		/// </summary>
		public Visit Visit { get { return GetRelated<Visit>(); } set { SetRelated(value); } }
		public string XDN { get { return Get<string>(); } set { Set(value); } }
	}

	public class FaxQueueFactory : ObjectFactoryView<FaxQueue>
	{
		public FaxQueueFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
