using System;
using System.IO;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.InterfaceEngine.Creator;
using cyviRix.Tests.JobEngine;
using Newtonsoft.Json;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// The receiving jobs of db/50_transmission.sql: the partner listener reads the files dropped into the partner's folder,
	/// ActXReceiveORUResults the results its partner's gateway gives; both store them for MessageProcessor.
	/// </summary>
	[Collection("Database")]
	public class ReceiveTests
	{
		/// <summary>
		/// An ADT^A04 whose control id and PID-3 are both the external id. The last name is always
		/// Dropped, which cleanup uses to find the persons.
		/// </summary>
		private static string Adt04(string externalId, string firstName)
		{
			// Segments end in \r, so two messages written back to back in one file still start
			// each at its own MSH.
			return "MSH|^~\\&|LAB|FAC|PRM|PRM|20240101||ADT^A04|" + externalId + "|P|2.3\rPID|1||" + externalId + "||Dropped^" + firstName + "||19750203\rPV1|1|O\r";
		}

		[Fact]
		public void TheListenerStoresEachMessageOfAFileForTheProcessorAndAnUnknownTypeInError()
		{
			string folder = Path.Combine(Path.GetTempPath(), "inbox-" + Guid.NewGuid());
			Directory.CreateDirectory(folder);
			// Two messages in one file: both must be stored and processed.
			File.WriteAllText(Path.Combine(folder, "a04.hl7"), Adt04("DR-1", "Anna") + Adt04("DR-2", "Bert"));
			// An ORM^O01, which no partner message defines, so it is stored in error.
			File.WriteAllText(Path.Combine(folder, "orm.hl7"), "MSH|^~\\&|LAB|FAC|PRM|PRM|20240101||ORM^O01|DR-3|P|2.3\rPID|1||DR-3\r");
			using (Outbound data = new Outbound())
			{
				// The mapping takes ExternalID from PID.3.1, the names from PID.5.1 and PID.5.2,
				// and the birthdate from PID.7.
				Guid partnerMessage = data.PartnerMessage("TESTDROP", "ADT", "A04", typeof(ADT04), "<ADT PartnerName='Test TESTDROP' RequirePatientExternalIdMatch='False'>" +
					"<HL7Segment type='PID'><HL7FieldMapping FieldName='Person.ExternalID' XPath='//PID.3.1'/><HL7FieldMapping FieldName='Person.LastName' XPath='//PID.5.1'/>" +
					"<HL7FieldMapping FieldName='Person.FirstName' XPath='//PID.5.2'/><HL7FieldMapping FieldName='Person.Birthdate' XPath='//PID.7'/></HL7Segment></ADT>");
				object partner = Engine.Scalar("SELECT HL7PartnerUid FROM HL7PartnerMessage WHERE HL7PartnerMessageUid = @p0", partnerMessage);
				// Marks the message type as received and points the partner at the folder.
				Engine.Sql("UPDATE HL7PartnerMessage SET Receive = 1 WHERE HL7PartnerMessageUid = @p0; UPDATE HL7Partner SET ReceiveMessageDirectory = @p1 WHERE HL7PartnerUid = @p2",
					partnerMessage, folder, partner);

				Assert.Equal(0, JobRun.Run(JobRun.HL7PartnerListener, "<Control HL7PartnerUid=\"" + partner + "\"/>").Status);
				// The listener only stores the messages. The processor run afterwards turns them
				// into patients.
				JobRun.RunMessageProcessor();

				Assert.Equal("Anna Bert", Engine.Scalar("SELECT GROUP_CONCAT(pe.FirstName ORDER BY pe.FirstName SEPARATOR ' ') FROM Patient p JOIN Person pe ON pe.PersonUid = p.PersonUid" +
					" WHERE p.ExternalID IN ('DR-1', 'DR-2')"));
				// Status 100 and the error text are joined by one space.
				Assert.Equal("100 The message type ORM with event O01 could not be found for partner Test TESTDROP", Engine.Scalar("SELECT CONCAT_WS(' ', m.Status, e.Error)" +
					" FROM HL7Message m JOIN HL7MessageError e ON e.HL7MessageUid = m.HL7MessageUid WHERE m.RawMessage LIKE '%|DR-3|%'"));
				// Every file read is removed from the folder.
				Assert.Empty(Directory.GetFiles(folder));
				// Cleanup runs inside the using: accounts before the persons they belong to, found
				// by the last name Dropped.
				Engine.Sql("DELETE FROM HL7MessageError WHERE HL7MessageUid IN (SELECT HL7MessageUid FROM HL7Message WHERE RawMessage LIKE '%|DR-3|%');" +
					" DELETE FROM HL7Message WHERE RawMessage LIKE '%|DR-3|%'; DELETE FROM Account WHERE PersonUid IN (SELECT PersonUid FROM Person WHERE LastName = 'Dropped');" +
					" DELETE FROM Patient WHERE ExternalID IN ('DR-1', 'DR-2'); DELETE FROM Person WHERE LastName = 'Dropped'");
			}
			// Deleted without recursion, which works only because the listener emptied the folder.
			Directory.Delete(folder);
		}

		[Fact]
		public void ActXResultsAreStoredAsReceivedOruMessages()
		{
			// The gateway answers with a JSON array of two raw ORU^R01 strings, AX-1 and AX-2.
			string oru = "MSH|^~\\&|ACTX||PRM||20240101||ORU^R01|AX-1|P|2.3\rPID|1||AX-1\rOBR|1\rOBX|1|NM|GLU||91\r";
			using (PartnerServer gateway = new PartnerServer(r => Tuple.Create(200, JsonConvert.SerializeObject(new[] { oru, oru.Replace("AX-1", "AX-2") }))))
			using (Outbound data = new Outbound())
			{
				// Requests go to CorepointURL. ActXURL has to appear in the request body.
				data.Insert("HL7Partner", "HL7PartnerUid", SystemGuid.ActXPartner, "Name", "Test ActX", "RestTabXML",
					"<Rest><CorepointURL>" + gateway.Url + "</CorepointURL><ActXURL>https://actx.test/api</ActXURL></Rest>");
				data.Insert("HL7PartnerMessage", "HL7PartnerMessageUid", Guid.NewGuid(), "HL7PartnerUid", SystemGuid.ActXPartner, "MessageType", "ORU", "MessageEvent", "R01");

				Assert.Equal(0, JobRun.Run(JobRun.ActXReceiveORUResults).Status);

				Assert.Contains("https://actx.test/api/results/oru", gateway.Requests[0].Body);
				// Both results are stored with Status 0, each XmlMessage starting at MSH and
				// holding the OBX.
				Assert.Equal(2, Engine.Count("SELECT COUNT(*) FROM HL7Message m JOIN HL7PartnerMessage pm ON pm.HL7PartnerMessageUid = m.HL7PartnerMessageUid" +
					" WHERE pm.HL7PartnerUid = @p0 AND m.Status = 0 AND m.XmlMessage LIKE '<MSH%<OBX%'", SystemGuid.ActXPartner));
				Engine.Sql("DELETE FROM HL7Message WHERE RawMessage LIKE '%|ACTX|%'");
			}
		}
	}
}
