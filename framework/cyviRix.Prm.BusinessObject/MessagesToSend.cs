using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MessagesToSend (business object, written from its callers).
	/// </summary>
	[EntityKey("HL7MessageUid")]
	public class MessagesToSend : GeneralObject
	{
		public HL7Message HL7Message { get { return GetRelated<HL7Message>(); } set { SetRelated(value); } }
		/// <summary>
		/// Row key, per EntityKey, the same key column MessagesToConsume uses.
		/// </summary>
		public Guid HL7MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public HL7PartnerMessage HL7PartnerMessage { get { return GetRelated<HL7PartnerMessage>(); } set { SetRelated(value); } }
		/// <summary>
		/// MessageControlID is an int, so it holds at most int.MaxValue (2147483647).
		/// </summary>
		public int MessageControlID { get { return Get<int>(); } set { Set(value); } }
		public string RawMessage { get { return Get<string>(); } set { Set(value); } }
		public string XmlMessage { get { return Get<string>(); } set { Set(value); } }
		public HL7MessageStatus Status { get { return Get<HL7MessageStatus>(); } set { Set(value); } }
	}

	public class MessagesToSendFactory : ObjectFactoryView<MessagesToSend>
	{
		public MessagesToSendFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
