using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MessageHL7 (business object, written from its callers).
	/// </summary>
	[EntityKey("MessageUid")]
	public class MessageHL7 : GeneralObject
	{
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// Row key, so there is one MessageHL7 per Message. Message.MessageHL7Message relies on
		/// that.
		/// </summary>
		public Guid MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ObservationOrderUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ReviewNotes { get { return Get<string>(); } set { Set(value); } }
		public Message Message { get { return GetRelated<Message>(); } set { SetRelated(value); } }
		public IEntityObjectList<RelMessageHL7ObservationOrder> RelMessageHL7ObservationOrderMessage { get { return GetRelatedList<RelMessageHL7ObservationOrder>(); } }

		/// <summary>
		/// Guid has no const form, hence static readonly. Unlike MessageAA, this uid is written as
		/// a literal.
		/// </summary>
		public static readonly Guid MessageType = new Guid("5C1E4A0B-7D2F-4E8A-9B61-0A3F2D7C8E11");
	}

	public class MessageHL7Factory : ObjectFactoryView<MessageHL7>
	{
		public MessageHL7Factory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
