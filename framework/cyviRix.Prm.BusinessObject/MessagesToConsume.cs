using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MessagesToConsume (business object, written from its callers).
	/// </summary>
	[EntityKey("HL7MessageUid")]
	public class MessagesToConsumeBase : GeneralObject
	{
		/// <summary>
		/// Kept equal to the name of the LastModifiedDate property.
		/// </summary>
		public const string LastModifiedDateProperty = "LastModifiedDate";

		/// <summary>
		/// Each HL7 link has both a related object and a Uid. HL7MessageUid is the row key.
		/// </summary>
		public HL7Message HL7Message { get { return GetRelated<HL7Message>(); } set { SetRelated(value); } }
		public Guid HL7MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public HL7Partner HL7Partner { get { return GetRelated<HL7Partner>(); } set { SetRelated(value); } }
		public HL7PartnerMessage HL7PartnerMessage { get { return GetRelated<HL7PartnerMessage>(); } set { SetRelated(value); } }
		public Guid HL7PartnerMessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid HL7PartnerUid { get { return Get<Guid>(); } set { Set(value); } }
		public string MessageEvent { get { return Get<string>(); } set { Set(value); } }
		public string MessageType { get { return Get<string>(); } set { Set(value); } }
		public MessageXmlDefinition MessageXmlDefinition { get { return GetRelated<MessageXmlDefinition>(); } set { SetRelated(value); } }
		public string ProcessorAQN { get { return Get<string>(); } set { Set(value); } }
		public string XmlMessage { get { return Get<string>(); } set { Set(value); } }
		public HL7MessageStatus Status { get { return Get<HL7MessageStatus>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
	}

	/// <summary>
	/// Empty on purpose: the members and the EntityKey attribute live on the base, and the factory
	/// uses this type.
	/// </summary>
	public class MessagesToConsume : MessagesToConsumeBase
	{

	}

	public class MessagesToConsumeFactory : ObjectFactoryView<MessagesToConsume>
	{
		public MessagesToConsumeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
