using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MessageTransmission (business object, written from its callers).
	/// </summary>
	public class MessageTransmission : GeneralObject
	{
		public Guid MessageTransmissionUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string TranslatorAQN { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// TransmissionSettings is one string. Any structure inside it is left to the code that
		/// reads it.
		/// </summary>
		public string TransmissionSettings { get { return Get<string>(); } set { Set(value); } }
		public string OutboundFilePrefix { get { return Get<string>(); } set { Set(value); } }
		public string OutboundFileSuffix { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// TestMode is stored per transmission row, not for the whole process.
		/// </summary>
		public bool TestMode { get { return Get<bool>(); } set { Set(value); } }
	}

	public class MessageTransmissionFactory : ObjectFactoryView<MessageTransmission>
	{
		public MessageTransmissionFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
