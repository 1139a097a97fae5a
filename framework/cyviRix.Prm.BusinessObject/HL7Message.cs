using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HL7Message (business object, written from its callers).
	/// </summary>
	public class HL7MessageBase : GeneralObject
	{
		/// <summary>
		/// This must stay equal to the RetryTime property name.
		/// </summary>
		public const string RetryTimeProperty = "RetryTime";

		public IEntityObjectList<HL7MessageError> HL7MessageErrorHL7Message { get { return GetRelatedList<HL7MessageError>(); } }
		public Guid HL7MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public HL7PartnerMessage HL7PartnerMessage { get { return GetRelated<HL7PartnerMessage>(); } set { SetRelated(value); } }
		public Guid HL7PartnerMessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid LastModifiedByUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public int MessageControlID { get { return Get<int>(); } set { Set(value); } }
		public string OriginalActionType { get { return Get<string>(); } set { Set(value); } }
		public string OriginalAtoXml { get { return Get<string>(); } set { Set(value); } }
		public string OriginalObjectType { get { return Get<string>(); } set { Set(value); } }
		public Guid OriginalObjectUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public string RawMessage { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// RetryMinutes and RetryTime are stored independently. Neither is computed from the other
		/// here.
		/// </summary>
		public int RetryMinutes { get { return Get<int>(); } set { Set(value); } }
		public DateTime RetryTime { get { return Get<DateTime>(); } set { Set(value); } }
		public Guid ServiceSiteUid { get { return Get<Guid>(); } set { Set(value); } }
		public HL7MessageStatus Status { get { return Get<HL7MessageStatus>(); } set { Set(value); } }
		public string XmlMessage { get { return Get<string>(); } set { Set(value); } }

		public static class PropertyNames
		{
			public const string HL7MessageUid = "HL7MessageUid";
		}
	}

	public class HL7Message : HL7MessageBase
	{
		/// <summary>Sets the status and records the exception (with its inner exceptions) as an HL7MessageError row of this message.</summary>
		public HL7MessageError GenerateError(HL7MessageStatus status, Exception exception)
		{
			// Guid.Empty means there is no action type object, so ActionTypeObjectUid is left
			// unset on the error.
			return GenerateATOError(status, exception, Guid.Empty);
		}

		/// <summary>GenerateError for the failed generation of one action type object (outbound); the error row names it.</summary>
		public HL7MessageError GenerateATOError(HL7MessageStatus status, Exception exception, Guid hl7ActionTypeObjectUid)
		{
			// Status changes before the error row is built. If anything below throws, the new
			// status stays.
			Status = status;
			// exception must not be null, because its Message is read at once.
			string text = exception.Message;
			// Each inner message goes on its own line, outermost first. Outer "A" with inner "B"
			// gives "A", a newline, then "B".
			for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
				text += Environment.NewLine + inner.Message;
			HL7MessageError error = new HL7MessageErrorFactory(Context).CreateObject();
			// This links by key only; the error's HL7Message relation is not set here.
			error.HL7MessageUid = HL7MessageUid;
			if (hl7ActionTypeObjectUid != Guid.Empty)
				error.ActionTypeObjectUid = hl7ActionTypeObjectUid;
			error.Error = text;
			// The status's underlying value is stored widened to long.
			error.ErrorStatus = (long)status;
			// The timestamp is in UTC. This method does not save; the error only exists in the
			// context.
			error.LastModifiedDate = DateTime.UtcNow;
			return error;
		}
	}

	public class HL7MessageFactory : ObjectFactoryView<HL7Message>
	{
		public HL7MessageFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
