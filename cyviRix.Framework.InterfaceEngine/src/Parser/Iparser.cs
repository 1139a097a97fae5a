// The parser contract (missing interface, written from its implementer parser): raw HL7 text in, the XML of its segments out.
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.Parser
{
	public interface Iparser
	{
		void callParseMsg(string sHL7Msg, string sHL7MsgType);

		string msgHL7 { get; }

		XmlDocument msgXML { get; }
	}
}
