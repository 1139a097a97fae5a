using System;
using System.IO;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// The sending job's schedule run: a partner message's messages waiting to go out, handed to the transmitter of the
	/// params (GenericTransmitter with HL7Translator, writing to a folder) in control id order.
	/// </summary>
	[Collection("Database")]
	public class MessageTransmissionJobTests : IDisposable
	{
		private readonly Guid _partnerMessage = Guid.NewGuid();
		private readonly Guid _transmission = Guid.NewGuid();
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "send-" + Guid.NewGuid());

		public void Dispose()
		{
			// Errors are deleted first, since they reference this partner message's messages.
			Engine.Sql("DELETE FROM HL7MessageError WHERE HL7MessageUid IN (SELECT HL7MessageUid FROM HL7Message WHERE HL7PartnerMessageUid = @p0);" +
				" DELETE FROM HL7Message WHERE HL7PartnerMessageUid = @p0; DELETE FROM MessageTransmission WHERE MessageTransmissionUid = @p1", _partnerMessage, _transmission);
			if (Directory.Exists(_folder))
				Directory.Delete(_folder, true);
		}

		private Guid Message(string xmlMessage, HL7MessageStatus status)
		{
			Guid message = Guid.NewGuid();
			Engine.Sql("INSERT INTO HL7Message (HL7MessageUid, HL7PartnerMessageUid, XmlMessage, Status) VALUES (@p0, @p1, @p2, @p3)", message, _partnerMessage, xmlMessage, (int)status);
			return message;
		}

		/// <summary>A message that fails is recorded in error and the next one is still sent; a message already sent stays.</summary>
		[Fact]
		public void SendsTheReadyMessagesAndRecordsTheOneThatFails()
		{
			Directory.CreateDirectory(_folder);
			// No file prefix is set, so each message is written as its MessageControlID plus .hl7.
			Engine.Sql("INSERT INTO MessageTransmission (MessageTransmissionUid, TranslatorAQN, TransmissionSettings, OutboundFileSuffix) VALUES" +
				" (@p0, 'cyviRix.Framework.InterfaceEngine.HL7Translator, InterfaceEngine', @p1, '.hl7')", _transmission, "<settings OutboundPath=\"" + _folder + "\"/>");
			// Not XML: translation fails, the message goes to ERROR with the parser's text, and
			// the others are still sent.
			Guid broken = Message("not xml", HL7MessageStatus.SAVED);
			Guid saved = Message("<DFTP03><PID><PID.2>0042</PID.2></PID></DFTP03>", HL7MessageStatus.SAVED);
			Guid ready = Message("<VXUV04><RXA><RXA.15>LOT42</RXA.15></RXA></VXUV04>", HL7MessageStatus.ReadySend);
			// Already sent, so it is not picked up again. The folder ends with two files, not
			// three.
			Message("<ADTA04/>", HL7MessageStatus.TransmissionSuccess);

			JobHistory history = JobRun.Run(JobRun.MessageTransmission, "<Control PartnerMessageUids=\"" + _partnerMessage + "\" MessageTransmissionUid=\"" + _transmission +
				"\" TransmitterAQN=\"cyviRix.Framework.InterfaceEngine.Transmission.GenericTransmitter, InterfaceEngine\"/>");

			// Status 0: one failing message does not fail the run.
			Assert.Equal(0, history.Status);
			Assert.Equal((int)HL7MessageStatus.ERROR, Convert.ToInt32(Inbound.Status(broken)));
			Assert.Contains("Data at the root level is invalid", Inbound.Error(broken));
			Assert.Equal(2, Directory.GetFiles(_folder).Length);
			foreach (Guid message in new[] { saved, ready })
			{
				string id = Convert.ToString(Engine.Scalar("SELECT MessageControlID FROM HL7Message WHERE HL7MessageUid = @p0", message));
				Assert.Equal((int)HL7MessageStatus.TransmissionSuccess, Convert.ToInt32(Inbound.Status(message)));
				// Splitting on '|' puts MSH-10, the control id, at index 9, because MSH-1 is the
				// separator itself. It must match the file name.
				Assert.Equal(id, File.ReadAllText(Path.Combine(_folder, id + ".hl7")).Split('|')[9]);
			}
		}
	}
}
