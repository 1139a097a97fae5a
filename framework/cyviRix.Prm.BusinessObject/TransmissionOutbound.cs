using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// TransmissionOutbound (business object, written from its callers).
	/// </summary>
	public class TransmissionOutbound : GeneralObject
	{
		public string Description { get { return Get<string>(); } set { Set(value); } }
		public Guid ForeignObjectUid { get { return Get<Guid>(); } set { Set(value); } }
		public string LastError { get { return Get<string>(); } set { Set(value); } }
		public DateTime LastTransmissionAttempt { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime NextSendAttempt { get { return Get<DateTime>(); } set { Set(value); } }
		public int NumberOfTransmissionAttempts { get { return Get<int>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public string RawMessage { get { return Get<string>(); } set { Set(value); } }
		public Statuss Status { get { return Get<Statuss>(); } set { Set(value); } }
		public DateTime SuccessfulTransmissionTimestamp { get { return Get<DateTime>(); } set { Set(value); } }
		public string TransmissionControlXML { get { return Get<string>(); } set { Set(value); } }
		public Guid TransmissionOutboundUid { get { return Get<Guid>(); } set { Set(value); } }
		public string TransmissionType { get { return Get<string>(); } set { Set(value); } }
		public DateTime EnqueuedTimestamp { get { return Get<DateTime>(); } set { Set(value); } }

		/// <summary>
		/// These name constants let code refer to fields without literals; each string must match
		/// its property's identifier exactly, or lookups by name will miss.
		/// </summary>
		public static class Columns
		{
			public const string RawMessage = "RawMessage";
			public const string TransmissionControlXML = "TransmissionControlXML";
		}
		public static class PropertyNames
		{
			public const string EnqueuedTimestamp = "EnqueuedTimestamp";
			public const string Status = "Status";
			public const string TransmissionOutboundUid = "TransmissionOutboundUid";
		}
		/// <summary>
		/// Values are explicit, and TransmissionError is 500, not 3, so code must not assume the
		/// statuses are contiguous. Renumbering a member changes what existing int values mean.
		/// </summary>
		public enum Statuss
		{
			Pending = 0,
			Enqueued = 1,
			Transmitted = 2,
			TransmissionError = 500
		}
	}

	public class TransmissionOutboundFactory : ObjectFactoryView<TransmissionOutbound>
	{
		public TransmissionOutboundFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
