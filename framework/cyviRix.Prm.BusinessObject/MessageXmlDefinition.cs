using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MessageXmlDefinition (business object, written from its callers).
	/// </summary>
	[EntityKey("MessageXmlDefinitionUid")]
	public class MessageXmlDefinitionBase : GeneralObject
	{
		/// <summary>
		/// Must stay equal to the name of the FieldMappingTable property below.
		/// </summary>
		public const string FieldMappingTableProperty = "FieldMappingTable";

		public string FieldMappingTable { get { return Get<string>(); } set { Set(value); } }
		public string FindTableMappingXml { get { return Get<string>(); } set { Set(value); } }
		public Guid HL7PartnerMessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid HL7PartnerUid { get { return Get<Guid>(); } set { Set(value); } }
		public string MessageEvent { get { return Get<string>(); } set { Set(value); } }
		public string MessageType { get { return Get<string>(); } set { Set(value); } }
		public string ProcessorAQN { get { return Get<string>(); } set { Set(value); } }
		public Guid MessageXmlDefinitionUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	/// <summary>
	/// The members and the EntityKey attribute live on the base. The factory works with this
	/// derived type.
	/// </summary>
	public class MessageXmlDefinition : MessageXmlDefinitionBase
	{

	}

	public class MessageXmlDefinitionFactory : ObjectFactoryView<MessageXmlDefinition>
	{
		public MessageXmlDefinitionFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
