using System;
using System.IO;
using System.Linq;
using ApplicationServer.Interfaces;
using cyviRix.Framework.Context;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.InterfaceEngine.Creator;
using cyviRix.Tests.JobEngine;
using Framework.Activation;
using Neo.Core;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Residual
{
	/// <summary>
	/// The raw HL7 translator, created by the AQN the partners name: a received message encoded and consumed by the
	/// message processor, a generated message written by a file transmitter, and the acknowledgements.
	/// </summary>
	[Collection("Database")]
	public class HL7TranslatorTests
	{
		private const string Aqn = "cyviRix.Framework.InterfaceEngine.HL7Translator, InterfaceEngine";

		/// <summary>
		/// Created from the AQN string the way a partner's processor is resolved, not with new.
		/// </summary>
		private static IInterfaceTranslator Translator()
		{
			return (IInterfaceTranslator)TypeResolver.CreateInstance(Aqn);
		}

		/// <summary>A received message encoded by the translator, stored for a test ADT04 partner and consumed by the message processor.</summary>
		private static TranslatorMessage ReceiveA04(Outbound data, string raw, ref string parseError)
		{
			Guid partnerMessage = data.PartnerMessage("TESTHL7", "ADT", "A04", typeof(ADT04),
				"<ADT PartnerName='Test HL7' RequirePatientExternalIdMatch='False' IgnoreProviderNotFoundError='True'><HL7Segment type='PID'>" +
				"<HL7FieldMapping FieldName='Person.ExternalID' XPath='//PID.3.1'/><HL7FieldMapping FieldName='Person.LastName' XPath='//PID.5.1'/>" +
				"<HL7FieldMapping FieldName='Person.FirstName' XPath='//PID.5.2'/><HL7FieldMapping FieldName='Person.Birthdate' XPath='//PID.7'/></HL7Segment></ADT>");
			// Receive = 1 marks this partner message as inbound, as the other fixtures do.
			Engine.Sql("UPDATE HL7PartnerMessage SET Receive = 1 WHERE HL7PartnerMessageUid = @p0", partnerMessage);

			// Encode is given no partner here. Its XML output is what the processor reads from
			// XmlMessage.
			TranslatorMessage msg = Translator().Encode(null, raw, ref parseError);
			Engine.Sql("INSERT INTO HL7Message (HL7MessageUid, HL7PartnerMessageUid, RawMessage, XmlMessage, Status, LastModifiedDate) VALUES (UUID(), @p0, @p1, @p2, @p3, NOW())",
				partnerMessage, raw, msg.Output, (int)HL7MessageStatus.RECEIVED);
			JobRun.RunMessageProcessor();
			return msg;
		}

		private static string Adt04(string externalId)
		{
			return "MSH|^~\\&|LAB|FAC|PRM|PRM|20240101||ADT^A04|1|P|2.3\rPID|1||" + externalId + "||Translated^Tina||19750203|F\rPV1|1|O\r";
		}

		[Fact]
		public void AReceivedA04BecomesAPatient()
		{
			using (Outbound data = new Outbound())
			{
				string parseError = null;

				TranslatorMessage msg = ReceiveA04(data, Adt04("HT-1"), ref parseError);

				Assert.Null(parseError);
				Assert.Equal("ADT A04", msg.MessageType + " " + msg.MessageEvent);
				Assert.Equal("Translated Tina 1975-02-03", Engine.Scalar("SELECT CONCAT_WS(' ', pe.LastName, pe.FirstName, pe.Birthdate) FROM Patient p" +
					" JOIN Person pe ON pe.PersonUid = p.PersonUid WHERE p.ExternalID = 'HT-1'"));
				// Patient is deleted last because the Account and Person deletes select through
				// it.
				Engine.Sql("DELETE FROM Account WHERE PersonUid IN (SELECT PersonUid FROM Patient WHERE ExternalID = 'HT-1');" +
					" DELETE FROM Person WHERE PersonUid IN (SELECT PersonUid FROM Patient WHERE ExternalID = 'HT-1'); DELETE FROM Patient WHERE ExternalID = 'HT-1'");
			}
		}

		[Fact]
		public void AnA04IsMatchedToTheStoredPatientByNamesAndBirthDate()
		{
			using (Outbound data = new Outbound())
			{
				Guid person = data.Person("Translated", "Tina", new DateTime(1975, 2, 3));
				data.Insert("Patient", "PersonUid", person, "ExternalID", "HT-0", "Inactive", 0);
				string parseError = null;

				// The message id HT-2 differs from the stored HT-0. With
				// RequirePatientExternalIdMatch off, the names and birth date must find the stored
				// person, leaving one Translated row.
				ReceiveA04(data, Adt04("HT-2"), ref parseError);

				Assert.Equal(person.ToString(), Convert.ToString(Engine.Scalar("SELECT GROUP_CONCAT(PersonUid) FROM Person WHERE LastName = 'Translated'")));
			}
		}

		[Fact]
		public void ObservationsNestUnderTheirOrderAndABadMessageGivesItsError()
		{
			string parseError = null;
			// \S\ is the HL7 escape for the component separator and decodes to ^ in OBX.5. The NTE
			// after OBX nests under it, and the unknown ZZZ stays under MSH.
			TranslatorMessage msg = Translator().Encode(null, "MSH|^~\\&|LAB||||||ORU^R01|7\rPID|1\rOBR|1\rOBX|1|ST|X||A\\S\\B\rNTE|1||note\rZZZ|1\r", ref parseError);
			System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
			xml.LoadXml(msg.Output);

			Assert.Equal("A^B", xml.SelectSingleNode("/MSH/PID/OBR/OBX/OBX.5").InnerText);
			Assert.NotNull(xml.SelectSingleNode("/MSH/PID/OBR/OBX/NTE"));
			Assert.NotNull(xml.SelectSingleNode("/MSH/ZZZ"));
			Assert.Null(parseError);

			// An OBX with no OBR before it is refused. parseError is reused from the first call,
			// where it stayed null.
			Translator().Encode(null, "MSH|^~\\&|LAB||||||ORU^R01|7\rOBX|1\r", ref parseError);
			Assert.Equal("OBR segment is missing.", parseError);
		}

		[Fact]
		public void AGeneratedMessageIsWrittenAsHL7Text()
		{
			string folder = Path.Combine(Path.GetTempPath(), "hl7-" + Guid.NewGuid());
			Directory.CreateDirectory(folder);
			using (Outbound data = new Outbound())
			{
				Guid patient = data.Patient("PT0046");
				Guid diagnosis = data.Insert("ListDiagnosis", "DiagnosisUid", Guid.NewGuid(), "DiagnosisCode9", "401.9", "Name", "Hypertension");
				Guid message = data.PartnerMessage("TESTDX2", "ADT", "A08", typeof(ADTPatientDxExport),
					"<ADT><HL7Segment type=\"PID\"><HL7FieldMapping FieldName=\"ExternalID\" XPath=\"PID.3.1\"/></HL7Segment><HL7Segment type=\"DG1\"/></ADT>");
				data.Action(message, patient, "Patient", "DiagnosisExport", "<DiagnosisList><DiagnosisUid>" + diagnosis + "</DiagnosisUid></DiagnosisList>");
				JobRun.RunMessageProcessor();
				Guid transmission = data.Insert("MessageTransmission", "MessageTransmissionUid", Guid.NewGuid(), "TranslatorAQN", Aqn,
					"TransmissionSettings", "<settings OutboundPath=\"" + folder + "\"/>", "OutboundFilePrefix", "ADT", "OutboundFileSuffix", ".hl7");
				// A fixed control id makes the file name predictable: prefix ADT + 77 + suffix
				// .hl7 gives ADT77.hl7.
				Engine.Sql("UPDATE HL7Message SET MessageControlID = 77 WHERE OriginalObjectUid = @p0", patient);
				Guid sent = new Guid(Convert.ToString(Engine.Scalar("SELECT HL7MessageUid FROM HL7Message WHERE OriginalObjectUid = @p0", patient)));

				using (ObjectContext oc = DBContext.FromSettings().GetObjectContext("HL7TranslatorTests", false))
				{
					HL7MessageStatus status = new cyviRix.Framework.InterfaceEngine.Transmission.GenericTransmitter().ProcessTransmission(
						new MessageTransmissionFactory(oc).FindObject(transmission), new MessagesToSendFactory(oc).FindObject(sent));
					Assert.Equal(HL7MessageStatus.TransmissionSuccess, status);
				}
				string[] segments = File.ReadAllText(Path.Combine(folder, "ADT77.hl7")).Split('\r');
				// The folder is removed before the asserts, so a failing assertion leaves no
				// folder behind.
				Directory.Delete(folder, true);

				// Index 6 is MSH.7, the message time, which differs on every run.
				Assert.Equal(new[] { "MSH", "^~\\&", "", "", "", "", "", "ADT^A08", "77", "P", "2.5.1" }, segments[0].Split('|').Where((f, i) => i != 6));
				Assert.Equal("PID|||PT0046", segments[1]);
				Assert.Equal("DG1|1||401.9^Hypertension", segments[2]);
				// An empty last piece means the file ends with \r.
				Assert.Equal("", segments.Last());
			}
		}

		[Theory]
		[InlineData(true, "MSA|AE|42|Unknown patient")]
		[InlineData(false, "MSA|AA|42")]
		public void AcknowledgesTheReceivedMessage(bool error, string msa)
		{
			// Bytes 11 and 28, 13 are the MLLP start and end frame. The reply swaps sender and
			// receiver and echoes control id 42.
			string ack = Translator().GenerateAck("MSH|^~\\&|LAB|FAC|PRM|CLINIC|20240101||ADT^A04|42|P|2.3\rPID|1\r", error, "Unknown patient", new byte[] { 11 }, new byte[] { 28, 13 });

			string[] segments = ack.Split('\r');
			Assert.StartsWith("\vMSH|^~\\&|PRM|CLINIC|LAB|FAC|", segments[0]);
			Assert.EndsWith("||ACK^A04|42|P|2.3", segments[0]);
			Assert.Equal(msa, segments[1]);
			// The end bytes follow the last segment's \r, so 28 forms a piece of its own.
			Assert.Equal("\u001c", segments[2]);
		}
	}
}
