using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// TransmissionData (business object, written from its callers).
	/// </summary>
	public class TransmissionData : GeneralObject
	{
		/// <summary>
		/// Guid properties are non-nullable, so a missing link can only appear as a sentinel such
		/// as Guid.Empty, never as null.
		/// </summary>
		public Guid ClaimClearingHouseUid { get { return Get<Guid>(); } set { Set(value); } }
		public string DataContent { get { return Get<string>(); } set { Set(value); } }
		public string Filename { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// IsError and LastError are independent fields; nothing in this class keeps them
		/// consistent, so code that sets one should set the other.
		/// </summary>
		public bool IsError { get { return Get<bool>(); } set { Set(value); } }
		public string LastError { get { return Get<string>(); } set { Set(value); } }
		public bool MessageProcessed { get { return Get<bool>(); } set { Set(value); } }
		public string RawMessage { get { return Get<string>(); } set { Set(value); } }
		public Guid TransmissionDataUid { get { return Get<Guid>(); } set { Set(value); } }
		public string TransmissionType { get { return Get<string>(); } set { Set(value); } }
		public DateTime TransmissionReceivedDate { get { return Get<DateTime>(); } set { Set(value); } }
	}

	public class TransmissionDataFactory : ObjectFactoryView<TransmissionData>
	{
		public TransmissionDataFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
