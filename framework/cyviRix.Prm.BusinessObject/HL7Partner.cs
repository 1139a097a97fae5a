using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HL7Partner (business object, written from its callers).
	/// </summary>
	public class HL7PartnerBase : GeneralObject
	{
		public string AlertUserUid { get { return Get<string>(); } set { Set(value); } }
		public string BeginMessage { get { return Get<string>(); } set { Set(value); } }
		public string EndMessage { get { return Get<string>(); } set { Set(value); } }
		public string ExternalId { get { return Get<string>(); } set { Set(value); } }
		public Guid HL7PartnerUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string ReceiveMessageDirectory { get { return Get<string>(); } set { Set(value); } }
		public string RestTabXML { get { return Get<string>(); } set { Set(value); } }
		public bool SendAck { get { return Get<bool>(); } set { Set(value); } }
		public string SendMessageDirectory { get { return Get<string>(); } set { Set(value); } }
		public bool TestMode { get { return Get<bool>(); } set { Set(value); } }
		public string TranslatorAQN { get { return Get<string>(); } set { Set(value); } }
		public string TransmissionSettings { get { return Get<string>(); } set { Set(value); } }
	}

	public class HL7Partner : HL7PartnerBase
	{

	}

	public class HL7PartnerFactory : ObjectFactoryView<HL7Partner>
	{
		public HL7PartnerFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
