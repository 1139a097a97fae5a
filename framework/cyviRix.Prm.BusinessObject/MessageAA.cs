using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MessageAA (business object, written from its callers).
	/// </summary>
	[EntityKey("MessageUid")]
	public class MessageAA : GeneralObject
	{
		/// <summary>
		/// Approved and Rejected are two separate flags, not one state value.
		/// </summary>
		public bool Approved { get { return Get<bool>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public Message Message { get { return GetRelated<Message>(); } set { SetRelated(value); } }
		/// <summary>
		/// Row key, per the EntityKey attribute, and also the uid of the related Message.
		/// </summary>
		public Guid MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		public bool Rejected { get { return Get<bool>(); } set { Set(value); } }
		public Guid RelAttachmentGroupUid { get { return Get<Guid>(); } set { Set(value); } }

		/// <summary>The attachment approval message type, one uid with SystemGuid.AAMessageType.</summary>
		public static readonly Guid MessageType = SystemGuid.AAMessageType;
	}

	public class MessageAAFactory : ObjectFactoryView<MessageAA>
	{
		public MessageAAFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
