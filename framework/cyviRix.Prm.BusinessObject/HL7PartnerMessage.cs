using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HL7PartnerMessage (business object, written from its callers).
	/// </summary>
	public class HL7PartnerMessageBase : GeneralObject
	{
		public string FieldMappingTable { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// This class does no copying between HL7Partner and HL7PartnerUid; each accessor reads and
		/// writes on its own.
		/// </summary>
		public HL7Partner HL7Partner { get { return GetRelated<HL7Partner>(); } set { SetRelated(value); } }
		public Guid HL7PartnerMessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid HL7PartnerUid { get { return Get<Guid>(); } set { Set(value); } }
		public string MessageEvent { get { return Get<string>(); } set { Set(value); } }
		public string MessageType { get { return Get<string>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		public bool Receive { get { return Get<bool>(); } set { Set(value); } }
		public string SendFunction { get { return Get<string>(); } set { Set(value); } }
		public string ProcessorAQN { get { return Get<string>(); } set { Set(value); } }
		public string FindTableMappingXml { get { return Get<string>(); } set { Set(value); } }
	}

	/// <summary>
	/// Empty: every field comes from HL7PartnerMessageBase, and the factory below is typed on this
	/// subclass.
	/// </summary>
	public class HL7PartnerMessage : HL7PartnerMessageBase
	{

	}

	public class HL7PartnerMessageFactory : ObjectFactoryView<HL7PartnerMessage>
	{
		public HL7PartnerMessageFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
