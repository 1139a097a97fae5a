using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MessagesToGenerate (business object, written from its callers).
	/// </summary>
	[EntityKey("HL7ActionTypeObjectUid")]
	public class MessagesToGenerate : GeneralObject
	{
		public string ActionType { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// This is the row key, not ObjectUid, so ObjectUid alone does not identify a row.
		/// </summary>
		public Guid HL7ActionTypeObjectUid { get { return Get<Guid>(); } set { Set(value); } }
		public HL7PartnerMessage HL7PartnerMessage { get { return GetRelated<HL7PartnerMessage>(); } set { SetRelated(value); } }
		public Guid HL7PartnerMessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public string MessageContextXML { get { return Get<string>(); } set { Set(value); } }
		public MessageXmlDefinition MessageXmlDefinition { get { return GetRelated<MessageXmlDefinition>(); } set { SetRelated(value); } }
		/// <summary>
		/// ObjectType is a string, not a Type. It pairs with ObjectUid.
		/// </summary>
		public string ObjectType { get { return Get<string>(); } set { Set(value); } }
		public Guid ObjectUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class MessagesToGenerateFactory : ObjectFactoryView<MessagesToGenerate>
	{
		public MessagesToGenerateFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
