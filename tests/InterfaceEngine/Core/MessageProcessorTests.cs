using System;
using cyviRix.Framework.Context;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Neo.Core;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Core
{
	/// <summary>
	/// Drives MessageProcessor as the job engine runs it over received ADT messages that the interface engine's parser
	/// turned into XML, sent by a test partner whose mapping names ADT04.
	/// </summary>
	[Collection("Database")]
	public class MessageProcessorTests
	{
		private static readonly Guid Partner = new Guid("C07E0000-0000-4000-8000-000000000001");
		private static readonly Guid PartnerMessage = new Guid("C07E0000-0000-4000-8000-000000000002");
		private static readonly Guid OutboundPartnerMessage = new Guid("C07E0000-0000-4000-8000-000000000003");
		private static readonly Guid CsvPartnerMessage = new Guid("C07E0000-0000-4000-8000-000000000004");
		private const string Adt04Processor = "cyviRix.Framework.InterfaceEngine.MessageAssemblies.ADT04, InterfaceEngine";

		// The partner's field mapping for ADT04: FieldName first, XPath second.
		private const string Mapping = "<ADT PartnerName='Test core partner' RequirePatientExternalIdMatch='False' IgnoreProviderNotFoundError='True'>" +
			"<HL7Segment type='MSH'/><HL7Segment type='PID'>" +
			"<HL7FieldMapping FieldName='Person.ExternalID' XPath='//PID.3.1'/>" +
			"<HL7FieldMapping FieldName='Person.LastName' XPath='//PID.5.1'/>" +
			"<HL7FieldMapping FieldName='Person.FirstName' XPath='//PID.5.2'/>" +
			"<HL7FieldMapping FieldName='Person.Birthdate' XPath='//PID.7'/>" +
			"<HL7FieldMapping FieldName='Person.Gender.ANSICode' XPath='//PID.8'/>" +
			"<HL7FieldMapping FieldName='Person.Address1.Address1' XPath='//PID.11.1'/>" +
			"<HL7FieldMapping FieldName='Person.Address1.City' XPath='//PID.11.3'/>" +
			"<HL7FieldMapping FieldName='Person.Address1.State' XPath='//PID.11.4'/>" +
			"<HL7FieldMapping FieldName='Person.Address1.Zip' XPath='//PID.11.5'/>" +
			"<HL7FieldMapping FieldName='Person.Phone1.PhoneNumber' XPath='//PID.13.1' PhoneType='Home'/>" +
			"</HL7Segment><HL7Segment type='PV1'><HL7FieldMapping FieldName='Patient.PatientClass.ANSICode' XPath='//PV1.2'/></HL7Segment></ADT>";

		public MessageProcessorTests()
		{
			Engine.Sql("DELETE FROM HL7MessageError WHERE HL7MessageUid IN (SELECT HL7MessageUid FROM HL7Message WHERE HL7PartnerMessageUid IN (@p0, @p2, @p3));" +
				" DELETE FROM HL7Message WHERE HL7PartnerMessageUid IN (@p0, @p2, @p3); DELETE FROM HL7ActionTypeObject WHERE HL7PartnerMessageUid = @p2;" +
				" DELETE FROM Account WHERE PersonUid IN (SELECT PersonUid FROM Person WHERE LastName LIKE 'Tester%');" +
				" DELETE FROM Address WHERE AddressUid IN (SELECT Address1Uid FROM Person WHERE LastName LIKE 'Tester%');" +
				" DELETE FROM Phone WHERE PhoneUid IN (SELECT Phone1Uid FROM Person WHERE LastName LIKE 'Tester%');" +
				" DELETE FROM Patient WHERE ExternalID LIKE 'T-%'; DELETE FROM Person WHERE LastName LIKE 'Tester%';" +
				" DELETE FROM HL7PartnerMessage WHERE HL7PartnerMessageUid IN (@p0, @p2, @p3); DELETE FROM HL7Partner WHERE HL7PartnerUid = @p1;" +
				" DELETE FROM ListGender WHERE Name = 'Test female'; DELETE FROM ListPatientClass WHERE Name = 'Test outpatient'",
				PartnerMessage, Partner, OutboundPartnerMessage, CsvPartnerMessage);
			Engine.Sql("INSERT INTO HL7Partner (HL7PartnerUid, Name, ExternalId, Inactive) VALUES (@p0, 'Test core partner', 'TESTCORE', 0);" +
				" INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, MessageEvent, Receive, ProcessorAQN, FieldMappingTable, Inactive)" +
				" VALUES (@p1, @p0, 'ADT', 'A04', 1, @p2, @p3, 0);" +
				" INSERT INTO ListGender (ListGenderUid, ExternalID, ANSICode, Name, Inactive) VALUES (UUID(), 'TF', 'TF', 'Test female', 0);" +
				" INSERT INTO ListPatientClass (PatientClassUid, ExternalID, ANSICode, Name, Inactive) VALUES (UUID(), 'TO', 'TO', 'Test outpatient', 0)",
				Partner, PartnerMessage, Adt04Processor, Mapping);
		}

		private static string Adt04(string externalId, string gender = "TF", string phone = "5551234")
		{
			return "MSH|^~\\&|LAB|FAC|PRM|PRM|20240101||ADT^A04|1|P|2.3\rPID|1||" + externalId + "||Tester^Anna||19800512|" + gender +
				"|||12 Elm St^^Springfield^IL^62701||" + phone + "\rPV1|1|TO\r";
		}

		private static Guid Receive(string raw)
		{
			return Inbound.Receive(PartnerMessage, raw, "ADT", "<MSH><PID><PV1/></PID></MSH>");
		}

		[Fact]
		public void A04ForANewPatientCreatesPatientAndPerson()
		{
			Guid message = Receive(Adt04("T-100"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Success, Inbound.Status(message));
			Assert.Equal("Tester|Anna|1980-05-12|TF|12 Elm St|Springfield|IL|62701|5551234|TO", Engine.Scalar(
				"SELECT CONCAT_WS('|', pe.LastName, pe.FirstName, pe.Birthdate, g.ANSICode, a.Address1, a.City, a.State, a.Zip, ph.PhoneNumber, c.ExternalID)" +
				" FROM Patient p JOIN Person pe ON pe.PersonUid = p.PersonUid LEFT JOIN ListGender g ON g.ListGenderUid = pe.GenderUid" +
				" LEFT JOIN Address a ON a.AddressUid = pe.Address1Uid LEFT JOIN Phone ph ON ph.PhoneUid = pe.Phone1Uid" +
				" LEFT JOIN ListPatientClass c ON c.PatientClassUid = p.PatientClassUid WHERE p.ExternalID = 'T-100'"));
		}

		[Fact]
		public void TheSameMessageAgainFindsTheExistingPatient()
		{
			Receive(Adt04("T-200"));
			JobRun.RunMessageProcessor();
			Guid again = Receive(Adt04("T-200", phone: "5559876"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Success, Inbound.Status(again));
			Assert.Equal(1L, Engine.Scalar("SELECT COUNT(*) FROM Patient WHERE ExternalID = 'T-200'"));
			Assert.Equal("5559876", Engine.Scalar("SELECT ph.PhoneNumber FROM Patient p JOIN Person pe ON pe.PersonUid = p.PersonUid" +
				" JOIN Phone ph ON ph.PhoneUid = pe.Phone1Uid WHERE p.ExternalID = 'T-200'"));
		}

		[Fact]
		public void AMessageWithoutXmlIsMarkedErrorWithItsRetryCleared()
		{
			Guid message = Receive(Adt04("T-300"));
			Engine.Sql("UPDATE HL7Message SET XmlMessage = NULL, RetryTime = NOW() WHERE HL7MessageUid = @p0", message);

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.ERROR, Inbound.Status(message));
			Assert.Equal(DBNull.Value, Engine.Scalar("SELECT RetryTime FROM HL7Message WHERE HL7MessageUid = @p0", message));
			Assert.Equal(0L, Engine.Scalar("SELECT COUNT(*) FROM Patient WHERE ExternalID = 'T-300'"));
		}

		[Fact]
		public void AProcessorThatCannotBeCreatedIsLoggedOnTheMessage()
		{
			Engine.Sql("UPDATE HL7PartnerMessage SET ProcessorAQN = @p1 WHERE HL7PartnerMessageUid = @p0", PartnerMessage,
				"cyviRix.Framework.InterfaceEngine.MessageAssemblies.NoSuchProcessor, InterfaceEngine");
			Guid message = Receive(Adt04("T-400"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.ERROR, Inbound.Status(message));
			Assert.Contains("Unexpected error", Inbound.Error(message));
			Assert.Contains("Could not create processor", Inbound.Error(message));
		}

		[Fact]
		public void APartnerNotSetToReceiveIsReportedAndNothingIsCreated()
		{
			Engine.Sql("UPDATE HL7PartnerMessage SET Receive = 0 WHERE HL7PartnerMessageUid = @p0", PartnerMessage);
			Guid message = Receive(Adt04("T-500"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Error, Inbound.Status(message));
			Assert.Contains("not set to Receive", Inbound.Error(message));
			Assert.Equal(0L, Engine.Scalar("SELECT COUNT(*) FROM Patient WHERE ExternalID = 'T-500'"));
		}

		[Fact]
		public void AnUnknownGenderStopsTheMessageWithTheListEditorHint()
		{
			Guid message = Receive(Adt04("T-600", gender: "ZZ"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Error, Inbound.Status(message));
			Assert.Contains("Gender with ExternalID 'ZZ'", Inbound.Error(message));
			Assert.Equal(0L, Engine.Scalar("SELECT COUNT(*) FROM Patient WHERE ExternalID = 'T-600'"));
		}

		[Fact]
		public void AnActionObjectIsGeneratedIntoTheMappedSegments()
		{
			Receive(Adt04("T-700"));
			JobRun.RunMessageProcessor();
			Engine.Sql("INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, MessageEvent, Receive, ProcessorAQN, FieldMappingTable, Inactive)" +
				" VALUES (@p0, @p1, 'ADT', 'A04', 0, @p2, @p3, 0);" +
				" INSERT INTO HL7ActionTypeObject (HL7ActionTypeObjectUid, HL7PartnerMessageUid, ActionType, ObjectType, ObjectUid)" +
				" SELECT UUID(), @p0, 'UpdatePatient', 'Patient', PersonUid FROM Patient WHERE ExternalID = 'T-700'",
				OutboundPartnerMessage, Partner, Adt04Processor, "<ADT><HL7Segment type='MSH'/><HL7Segment type='PID'>" +
				"<HL7FieldMapping FieldName='Patient.ExternalID' XPath='//PID.3.1'/><HL7FieldMapping FieldName='Person.LastName' XPath='//PID.5.1'/>" +
				"<HL7FieldMapping FieldName='Person.Birthdate' XPath='//PID.7'/></HL7Segment></ADT>");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.SAVED, Engine.Scalar("SELECT Status FROM HL7Message WHERE HL7PartnerMessageUid = @p0", OutboundPartnerMessage));
			Assert.Equal("<ADTA04><PID><PID.3 Type=\"Element\"><PID.3.1 Type=\"Sub Component\"><![CDATA[T-700]]></PID.3.1></PID.3>" +
				"<PID.5 Type=\"Element\"><PID.5.1 Type=\"Sub Component\"><![CDATA[Tester]]></PID.5.1></PID.5><PID.7 Type=\"Element\"><![CDATA[19800512]]></PID.7></PID></ADTA04>",
				Engine.Scalar("SELECT XmlMessage FROM HL7Message WHERE HL7PartnerMessageUid = @p0", OutboundPartnerMessage));
			Assert.Equal(0L, Engine.Scalar("SELECT COUNT(*) FROM HL7ActionTypeObject WHERE HL7PartnerMessageUid = @p0", OutboundPartnerMessage));
		}

		[Fact]
		public void EachRowOfAnAdtLlcCsvFileBecomesAnA04ThatRegistersItsPatient()
		{
			Engine.Sql("INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, MessageEvent, Receive, ProcessorAQN, FieldMappingTable, Inactive)" +
				" VALUES (@p0, @p1, 'CSV', 'ADT', 1, 'cyviRix.Framework.InterfaceEngine.MessageAssemblies.ADTLLC_CSVADTProcessor, InterfaceEngine', @p2, 0)",
				CsvPartnerMessage, Partner, "<CSV Delimiter=',' HL7PartnerMessageUid='" + PartnerMessage + "'><Column Header='Id' HL7Field='PID.3.1'/>" +
				"<Column Header='Last' HL7Field='PID.5.1'/><Column Header='First' HL7Field='PID.5.2'/><Column Header='Born' HL7Field='PID.7' DateFormatting='yyyyMMdd'/></CSV>");
			Engine.Sql("INSERT INTO HL7Message (HL7MessageUid, HL7PartnerMessageUid, RawMessage, XmlMessage, Status, LastModifiedDate) VALUES (UUID(), @p0, @p1, @p1, @p2, NOW())",
				CsvPartnerMessage, "Id,Last,First,Born\nT-801,Tester,Carl,1975-01-01\nT-802,Tester,Dora,1980-05-12\n", (int)HL7MessageStatus.RECEIVED);

			JobRun.RunMessageProcessor();
			JobRun.RunMessageProcessor();

			Assert.Equal("T-801|Carl|1975-01-01,T-802|Dora|1980-05-12", Engine.Scalar("SELECT GROUP_CONCAT(CONCAT_WS('|', p.ExternalID, pe.FirstName, pe.Birthdate) ORDER BY p.ExternalID)" +
				" FROM Patient p JOIN Person pe ON pe.PersonUid = p.PersonUid WHERE p.ExternalID IN ('T-801', 'T-802')"));
		}

		[Fact]
		public void TheGenericConsumerSkipsAFieldTheMessageOmitsAndTakesACustomFieldValue()
		{
			Engine.Sql("UPDATE HL7PartnerMessage SET FieldMappingTable = @p1 WHERE HL7PartnerMessageUid = @p0; INSERT INTO Patient (PersonUid, ExternalID, MedicalRecordNumber) VALUES (UUID(), 'T-900', 'M-900')",
				PartnerMessage, "<ADT><HL7Segment type='PID'><HL7FieldMapping BusinessObject='Patient' FieldName='ExternalID' XPath='PID.3/text()' Matching='true'/>" +
				"<HL7FieldMapping BusinessObject='Patient' FieldName='MedicalRecordNumber' XPath='PID.2/text()'/></HL7Segment></ADT>");
			using (ObjectContext oc = DBContext.FromSettings().GetObjectContext("MessageProcessorTests", false))
			{
				MessageXmlDefinition definition = new MessageXmlDefinitionFactory(oc).FindFirst("MessageXmlDefinitionUid = {0}", PartnerMessage);
				HL7Consumer consumer = new HL7Consumer(oc, definition, "<MSH><PID><PID.3><![CDATA[T-900]]></PID.3></PID></MSH>");

				consumer.Consume("PID", typeof(PatientFactory));
				Assert.Equal("M-900", new PatientFactory(oc).FindFirst("ExternalID = {0}", "T-900").MedicalRecordNumber);

				consumer.Consume(null, "PID", null, typeof(PatientFactory), (field, format, data) => field == "ExternalID" ? "T-900" : "M-901", null);
				Assert.Equal("M-901", new PatientFactory(oc).FindFirst("ExternalID = {0}", "T-900").MedicalRecordNumber);
			}
		}

		[Fact]
		public void TheLicenceCountThatGrantsNothingIsReported()
		{
			JobRun.RunMessageProcessor();

			Assert.NotEqual(0L, Engine.Scalar("SELECT COUNT(*) FROM ErrorReport WHERE Message = 'Interface Validation Failed'"));
		}
	}
}
