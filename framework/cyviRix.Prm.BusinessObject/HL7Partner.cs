using System;
using Neo.Core;
using Neo.Framework;
using System.Linq;
using System.Xml.Linq;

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
		/// <summary>The framing bytes written as a comma separated list of numbers ("11" or "28,13"); empty text gives no bytes.</summary>
		public static byte[] ConvertCommaByteListToByteArray(string commaByteList)
		{
			if (string.IsNullOrWhiteSpace(commaByteList))
				return new byte[0];
			return commaByteList.Split(',').Select(b => byte.Parse(b.Trim())).ToArray();
		}

		/// <summary>A REST setting of the partner: the text of the element (or root attribute) of that name in RestTabXML, null when absent.</summary>
		public string GetRestTabValue(string name)
		{
			if (string.IsNullOrEmpty(RestTabXML))
				return null;
			XElement root = XElement.Parse(RestTabXML);
			XElement element = root.Descendants(name).FirstOrDefault();
			if (element != null)
				return element.Value;
			XAttribute attribute = root.Attribute(name);
			return attribute == null ? null : attribute.Value;
		}
	}

	public class HL7PartnerFactory : ObjectFactoryView<HL7Partner>
	{
		public HL7PartnerFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
