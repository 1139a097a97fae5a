using System;
using cyviRix.Framework.InterfaceEngine.Parser;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;

namespace cyviRix.Tests.InterfaceEngine
{
	/// <summary>
	/// Received messages for MessageProcessor (JobRun.RunMessageProcessor), as a listener stores them, and what became of them.
	/// </summary>
	internal static class Inbound
	{
		/// <summary>A received message of the partner message: the raw text and the XML the interface engine's parser makes of it.</summary>
		public static Guid Receive(Guid partnerMessage, string raw, string type, string structure)
		{
			parser hl7Parser = new parser(raw, type, structure, "\r");
			hl7Parser.callParseMsg(raw, type);
			Guid message = Guid.NewGuid();
			Engine.Sql("INSERT INTO HL7Message (HL7MessageUid, HL7PartnerMessageUid, RawMessage, XmlMessage, Status, LastModifiedDate) VALUES (@p0, @p1, @p2, @p3, @p4, NOW())",
				message, partnerMessage, raw, hl7Parser.msgXML.OuterXml, (int)HL7MessageStatus.RECEIVED);
			return message;
		}

		public static object Status(Guid message)
		{
			return Engine.Scalar("SELECT Status FROM HL7Message WHERE HL7MessageUid = @p0", message);
		}

		/// <summary>The errors logged on the message.</summary>
		public static string Error(Guid message)
		{
			return Convert.ToString(Engine.Scalar("SELECT GROUP_CONCAT(Error) FROM HL7MessageError WHERE HL7MessageUid = @p0", message));
		}
	}
}
