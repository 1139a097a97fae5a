using System;
using System.IO;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Results
{
	/// <summary>
	/// Received ORU^R01 lab results run through MessageProcessor as the job engine runs it, for a test laboratory whose
	/// partner mapping names the generic ORU processor (or the radiology one).
	/// </summary>
	[Collection("Database")]
	public class LabResultTests
	{
		internal static readonly Guid Partner = new Guid("A2A20000-0000-4000-8000-000000000001");
		private static readonly Guid PartnerMessage = new Guid("A2A20000-0000-4000-8000-000000000002");
		private static readonly Guid Laboratory = new Guid("A2A20000-0000-4000-8000-000000000003");
		internal static readonly Guid Patient = new Guid("A2A20000-0000-4000-8000-000000000004");
		internal static readonly Guid Doctor = new Guid("A2A20000-0000-4000-8000-000000000005");
		private static readonly Guid Visit = new Guid("A2A20000-0000-4000-8000-000000000006");
		private static readonly Guid Order = new Guid("A2A20000-0000-4000-8000-000000000007");
		private const string OruProcessor = "cyviRix.Framework.InterfaceEngine.MessageAssemblies.ORU, InterfaceEngine";

		private const string Mapping = "<ORU PartnerName='TESTLAB'{0}><HL7Segment type='MSH'/><HL7Segment type='PID'>" +
			"<HL7FieldMapping FieldName='patient.ExternalId' XPath='//PID.3.1'/><HL7FieldMapping FieldName='person.LastName' XPath='//PID.5.1'/>" +
			"<HL7FieldMapping FieldName='person.FirstName' XPath='//PID.5.2'/><HL7FieldMapping FieldName='person.Birthdate' XPath='//PID.7'/></HL7Segment>" +
			"<HL7Segment type='OBR'><HL7FieldMapping FieldName='ObservationOrder.TrackingNum' XPath='//OBR.2.1'/>" +
			"<HL7FieldMapping FieldName='ObservationOrder.LabAccessionNumber' XPath='//OBR.3.1'/>" +
			"<HL7FieldMapping FieldName='ObservationOrder.Observation.ExternalID' XPath='//OBR.4.1'/>" +
			"<HL7FieldMapping FieldName='ObservationOrder.Observation.Name' XPath='//OBR.4.2'/>" +
			"<HL7FieldMapping FieldName='ObservationOrder.ExtractDate' XPath='//OBR.7'/>" +
			"<HL7FieldMapping FieldName='ObservationOrder.OrderProvider.ExternalID' XPath='//OBR.16.1'/>" +
			"<HL7FieldMapping FieldName='ObservationOrder.OrderProvider.Person.LastName' XPath='//OBR.16.2'/>" +
			"<HL7FieldMapping FieldName='ObservationOrder.OrderProvider.Person.FirstName' XPath='//OBR.16.3'/>" +
			"<HL7FieldMapping FieldName='ObservationOrder.ResultStatusCode' XPath='//OBR.25'/></HL7Segment>" +
			"<HL7Segment type='OBX'><HL7FieldMapping FieldName='ObservationValue.ObservationOrder.Observation.ExternalID' XPath='//OBX.3.1'/>" +
			"<HL7FieldMapping FieldName='ObservationValue.ObservationOrder.Observation.Name' XPath='//OBX.3.2'/>" +
			"<HL7FieldMapping FieldName='ObservationValue.ObservationValue' XPath='//OBX.5'/>" +
			"<HL7FieldMapping FieldName='ObservationValue.ObservationItem.Measurement' XPath='//OBX.6.1'/>" +
			"<HL7FieldMapping FieldName='ObservationValue.ReferenceRange' XPath='//OBX.7'/>" +
			"<HL7FieldMapping FieldName='ObservationValue.AbnormalFlagCode' XPath='//OBX.8'/>" +
			"<HL7FieldMapping FieldName='ObservationValue.Notes' XPath='//NTE.3'/></HL7Segment></ORU>";

		public LabResultTests()
		{
			Clear();
			Engine.Sql("INSERT INTO HL7Partner (HL7PartnerUid, Name, ExternalId, Inactive) VALUES (@p0, 'Test results lab', 'TESTLAB', 0);" +
				" INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, MessageEvent, Receive, ProcessorAQN, FieldMappingTable, Inactive)" +
				" VALUES (@p1, @p0, 'ORU', 'R01', 1, @p2, @p3, 0);" +
				" INSERT INTO ListLaboratory (LaboratoryUid, Name, ExternalID, Inactive) VALUES (@p4, 'Test results lab', 'TESTLAB', 0)",
				Partner, PartnerMessage, OruProcessor, string.Format(Mapping, ""), Laboratory);
			AddPatientAndDoctor();
			Engine.Sql("INSERT INTO Visit (VisitUid, PatientUid, ProviderUid, VisitDate) VALUES (@p0, @p1, @p2, '2024-03-01');" +
				" INSERT INTO ObservationOrder (ObservationOrderUid, PatientUid, VisitUid, LaboratoryUid, OrderProviderUid, TrackingNum, ResultStatusID)" +
				" VALUES (@p3, @p1, @p0, @p4, @p2, 'ORD-1', 2)", Visit, Patient, Doctor, Order, Laboratory);
		}

		/// <summary>Removes what these tests and the processors wrote for the test patient, lab and partner.</summary>
		internal static void Clear()
		{
			Engine.Sql("DELETE FROM HL7MessageError WHERE HL7MessageUid IN (SELECT HL7MessageUid FROM HL7Message WHERE HL7PartnerMessageUid IN" +
				" (SELECT HL7PartnerMessageUid FROM HL7PartnerMessage WHERE HL7PartnerUid = @p0));" +
				" DELETE FROM HL7Message WHERE HL7PartnerMessageUid IN (SELECT HL7PartnerMessageUid FROM HL7PartnerMessage WHERE HL7PartnerUid = @p0);" +
				" DELETE FROM HL7ActionTypeObject WHERE HL7PartnerMessageUid IN (SELECT HL7PartnerMessageUid FROM HL7PartnerMessage WHERE HL7PartnerUid = @p0);" +
				" DELETE FROM HL7PartnerMessage WHERE HL7PartnerUid = @p0; DELETE FROM HL7Partner WHERE HL7PartnerUid = @p0;" +
				" DELETE FROM MessageUser WHERE MessageUid IN (SELECT MessageUid FROM Message WHERE PersonUid = @p1);" +
				" DELETE FROM MessageHL7 WHERE MessageUid IN (SELECT MessageUid FROM Message WHERE PersonUid = @p1);" +
				" DELETE FROM MessageAA WHERE MessageUid IN (SELECT MessageUid FROM Message WHERE PersonUid = @p1);" +
				" DELETE FROM RelMessageHL7ObservationOrder WHERE MessageUid IN (SELECT MessageUid FROM Message WHERE PersonUid = @p1);" +
				" DELETE FROM Message WHERE PersonUid = @p1;" +
				" UPDATE RelAttachmentGroup SET PersonUid = @p1 WHERE ObservationOrderUid IN (SELECT ObservationOrderUid FROM ObservationOrder WHERE PatientUid = @p1);" +
				" DELETE FROM Attachment WHERE AttachmentGroupUid IN (SELECT AttachmentGroupUid FROM RelAttachmentGroup WHERE PersonUid = @p1);" +
				" DELETE FROM AttachmentGroup WHERE AttachmentGroupUid IN (SELECT AttachmentGroupUid FROM RelAttachmentGroup WHERE PersonUid = @p1);" +
				" DELETE FROM RelAttachmentGroup WHERE PersonUid = @p1;" +
				" DELETE FROM ObservationValue WHERE ObservationOrderUid IN (SELECT ObservationOrderUid FROM ObservationOrder WHERE PatientUid = @p1);" +
				" DELETE FROM ObservationOrder WHERE PatientUid = @p1;" +
				" DELETE FROM ImmunizationHistory WHERE PatientUid = @p1;" +
				" DELETE FROM VisitProcedure WHERE VisitUid IN (SELECT VisitUid FROM Visit WHERE PatientUid = @p1); DELETE FROM Visit WHERE PatientUid = @p1;" +
				" DELETE FROM RelObservationItemLaboratory WHERE LaboratoryUid = @p2; DELETE FROM ListProcedure WHERE LaboratoryUid = @p2; DELETE FROM ListLaboratory WHERE LaboratoryUid = @p2;" +
				" DELETE FROM UserPRM WHERE PersonUid = @p3; DELETE FROM Provider WHERE PersonUid = @p3;" +
				" DELETE FROM Patient WHERE PersonUid = @p1; DELETE FROM Person WHERE PersonUid IN (@p1, @p3)",
				Partner, Patient, Laboratory, Doctor);
		}

		/// <summary>The test patient Anna Results (R-100) and Dr. Test Orderer (provider DOC-1, a user).</summary>
		internal static void AddPatientAndDoctor()
		{
			Engine.Sql("INSERT INTO Person (PersonUid, LastName, FirstName, Birthdate, Inactive) VALUES (@p0, 'Results', 'Anna', '1980-05-12', 0), (@p1, 'Orderer', 'Test', '1970-01-01', 0);" +
				" INSERT INTO Patient (PersonUid, ExternalID, MedicalRecordNumber, Inactive) VALUES (@p0, 'R-100', 'R-100', 0);" +
				" INSERT INTO Provider (PersonUid, ExternalID, Inactive) VALUES (@p1, 'DOC-1', 0);" +
				" INSERT INTO UserPRM (UserPRMUid, PersonUid, Login, Inactive) VALUES (UUID(), @p1, 'testorderer', 0)", Patient, Doctor);
		}

		/// <summary>A lab result message: OBR for tracking number ORD-1 (test CBC), two OBX results, one with a note.</summary>
		private static string Oru(string trackingNumber = "ORD-1", string hemoglobin = "13.5")
		{
			return "MSH|^~\\&|LAB|TESTLAB|PRM|PRM|20240301||ORU^R01|1|P|2.3\r" +
				"PID|1||R-100||Results^Anna||19800512|F\r" +
				"OBR|1|" + trackingNumber + "|ACC-9|85025^CBC|||202403011000|||||||||DOC-1^Orderer^Test|||||||||F\r" +
				"OBX|1|NM|718-7^Hemoglobin||" + hemoglobin + "|g/dL|12.0-16.0|N|||F\r" +
				"OBX|2|NM|6690-2^WBC||11.2|10*3/uL|4.0-10.5|H|||F\r" +
				"NTE|1||Repeat in a week\r";
		}

		private static Guid ReceiveOru(string raw)
		{
			return Inbound.Receive(PartnerMessage, raw, "ORU", "<MSH><PID><PV1/><OBR><NTE/><OBX><NTE/></OBX></OBR></PID></MSH>");
		}

		private static string Values()
		{
			return Convert.ToString(Engine.Scalar("SELECT GROUP_CONCAT(CONCAT_WS('|', i.ExternalID, v.ObservationValue, v.MeasurementUnits, v.ReferenceRange, v.AbnormalFlagCode, TRIM(BOTH '\n' FROM v.Notes))" +
				" ORDER BY i.ExternalID SEPARATOR ';') FROM ObservationValue v JOIN ListObservationItem i ON i.ObservationItemUid = v.ObservationItemUid" +
				" JOIN ObservationOrder o ON o.ObservationOrderUid = v.ObservationOrderUid WHERE o.PatientUid = @p0", Patient));
		}

		[Fact]
		public void AResultForAnOrderedTestStoresItsValuesAndNotifiesTheOrderingProvider()
		{
			Guid message = ReceiveOru(Oru());

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Processed, Inbound.Status(message));
			Assert.Equal("6690-2|11.2|10*3/uL|4.0-10.5|H|Repeat in a week;718-7|13.5|g/dL|12.0-16.0|N|", Values());
			Assert.Equal("ACC-9|7|1", Engine.Scalar("SELECT CONCAT_WS('|', LabAccessionNumber, ResultStatusID, ElectronicResult) FROM ObservationOrder WHERE ObservationOrderUid = @p0", Order));
			Assert.Equal("Result received from Test results lab. |" + Doctor, Engine.Scalar("SELECT CONCAT_WS('|', m.Header, u.UserUid) FROM Message m" +
				" JOIN MessageUser u ON u.MessageUid = m.MessageUid JOIN RelMessageHL7ObservationOrder r ON r.MessageUid = m.MessageUid" +
				" WHERE m.PersonUid = @p0 AND r.ObservationOrderUid = @p1", Patient, Order));
		}
		[Fact]
		public void AResultWithOneOrderIsStoredByTheEmdeonProcessor()
		{
			Engine.Sql("UPDATE HL7PartnerMessage SET ProcessorAQN = @p1 WHERE HL7PartnerMessageUid = @p0", PartnerMessage,
				"cyviRix.Framework.InterfaceEngine.MessageAssemblies.ORUR01_EMDEON, InterfaceEngine");
			Guid message = ReceiveOru(Oru());

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.HL7PROCESSED, Inbound.Status(message));
			Assert.StartsWith("6690-2|11.2|", Values());
		}

		[Fact]
		public void AResultForNoKnownOrderIsAnErrorOfTheMessage()
		{
			Guid message = ReceiveOru(Oru("ORD-9"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Failed_2, Inbound.Status(message));
			Assert.Contains("Could not find Observation for Laboratory : Test results lab, Tracking number ORD-9",
				Convert.ToString(Engine.Scalar("SELECT Error FROM HL7MessageError WHERE HL7MessageUid = @p0", message)));
			Assert.Equal("", Values());
		}

		[Fact]
		public void AnUnsolicitedResultGetsALabVisitAndOrderForTheOrderingProvider()
		{
			Engine.Sql("UPDATE HL7PartnerMessage SET FieldMappingTable = @p1 WHERE HL7PartnerMessageUid = @p0", PartnerMessage,
				string.Format(Mapping, " ProcessUnsolicated='True'"));
			Guid message = ReceiveOru(Oru("ORD-9"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Processed, Inbound.Status(message));
			Assert.Equal("2024-03-01|(85025) CBC|" + Doctor + "|7", Engine.Scalar("SELECT CONCAT_WS('|', v.VisitDate, vp.Name, o.OrderProviderUid, o.ResultStatusID)" +
				" FROM ObservationOrder o JOIN Visit v ON v.VisitUid = o.VisitUid JOIN VisitProcedure vp ON vp.VisitProcedureUid = o.VisitProcedureUid" +
				" WHERE o.PatientUid = @p0 AND o.TrackingNum = 'ORD-9'", Patient));
			Assert.Equal(2L, Engine.Scalar("SELECT COUNT(*) FROM ObservationValue v JOIN ObservationOrder o ON o.ObservationOrderUid = v.ObservationOrderUid WHERE o.TrackingNum = 'ORD-9'"));
		}

		[Fact]
		public void AResentResultUpdatesTheStoredValueInPlace()
		{
			ReceiveOru(Oru());
			JobRun.RunMessageProcessor();
			Guid corrected = ReceiveOru(Oru(hemoglobin: "14.1"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Processed, Inbound.Status(corrected));
			Assert.StartsWith("6690-2|11.2|10*3/uL|4.0-10.5|H|Repeat in a week;718-7|14.1|", Values());
			Assert.Equal(1L, Engine.Scalar("SELECT COUNT(*) FROM Message WHERE PersonUid = @p0", Patient));
		}

		[Theory]
		[InlineData("ORUR01_Galdavex")]
		[InlineData("ORUR01_SOLVANIA")]
		[InlineData("ORUR01_Skinner")]
		public void APanelReceivedAgainReusesTheResultTemplateItCreated(string processor)
		{
			Engine.Sql("UPDATE HL7PartnerMessage SET ProcessorAQN = @p1 WHERE HL7PartnerMessageUid = @p0", PartnerMessage,
				"cyviRix.Framework.InterfaceEngine.MessageAssemblies." + processor + ", InterfaceEngine");
			Engine.Sql("DELETE FROM RelObservationObservationItem; DELETE FROM ListObservation");
			ReceiveOru(Oru());
			JobRun.RunMessageProcessor();
			Guid again = ReceiveOru(Oru(hemoglobin: "14.1"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Processed, Inbound.Status(again));
			Assert.Equal(1L, Engine.Scalar("SELECT COUNT(*) FROM ListObservation"));
		}

		[Fact]
		public void ADorriLiaResultLinksItsValueToTheNewLaboratoryLocationOfItsZps()
		{
			Engine.Sql("UPDATE HL7PartnerMessage SET ProcessorAQN = @p1, FieldMappingTable = @p2 WHERE HL7PartnerMessageUid = @p0", PartnerMessage,
				"cyviRix.Framework.InterfaceEngine.MessageAssemblies.ORUR01_DorriLia_Lab, InterfaceEngine", string.Format(Mapping, "").Replace("</ORU>",
				"<HL7Segment type='OBX-ZPS'><HL7FieldMapping FieldName='ObservationValue.LaboratoryLocation.ExternalID' XPath='//ZPS.2'/>" +
				"<HL7FieldMapping FieldName='ObservationValue.LaboratoryLocation.Name' XPath='//ZPS.3'/></HL7Segment>" +
				"<HL7Segment type='ZPS'><HL7FieldMapping FieldName='ObservationValue.LaboratoryLocation.Address1.City' XPath='//ZPS.4.3'/></HL7Segment></ORU>"));
			Engine.Sql("DELETE FROM LaboratoryLocation WHERE LaboratoryUid = @p0", Laboratory);
			Guid message = Inbound.Receive(PartnerMessage, Oru().Replace("NTE|1||Repeat in a week\r", "ZPS|1|TL-EAST|Test lab east|1 Main St^^Springfield^IL^62701\r"),
				"ORU", "<MSH><PID><PV1/><OBR><NTE/><OBX><NTE/><ZPS/></OBX></OBR></PID></MSH>");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Processed, Inbound.Status(message));
			Assert.Equal("6690-2|TL-EAST|Test lab east|Springfield", Engine.Scalar("SELECT CONCAT_WS('|', i.ExternalID, l.ExternalID, l.Name, a.City) FROM ObservationValue v" +
				" JOIN ListObservationItem i ON i.ObservationItemUid = v.ObservationItemUid JOIN LaboratoryLocation l ON l.LaboratoryLocationUid = v.LaboratoryLocationUid" +
				" LEFT JOIN Address a ON a.AddressUid = l.Address1Uid WHERE v.ObservationOrderUid = @p0", Order));
		}

		/// <summary>The partner message processed by the named processor, with the lab's procedure 85025 (CBC).</summary>
		private static void UseProcessorWithCbc(string processor)
		{
			Engine.Sql("UPDATE HL7PartnerMessage SET ProcessorAQN = @p1, FieldMappingTable = @p2 WHERE HL7PartnerMessageUid = @p0;" +
				" INSERT INTO ListProcedure (ProcedureUid, Code, ExternalID, ShortDescription, LaboratoryUid, Inactive) VALUES (UUID(), '85025', '85025', 'CBC', @p3, 0)", PartnerMessage,
				"cyviRix.Framework.InterfaceEngine.MessageAssemblies." + processor + ", InterfaceEngine", string.Format(Mapping, "").Replace("</HL7Segment></ORU>",
				"<HL7FieldMapping FieldName='ObservationValue.ObservationOrder.Observation.MICExternalID' XPath='//OBR.4.1'/></HL7Segment></ORU>"), Laboratory);
		}

		[Theory]
		[InlineData("DOC-1^Orderer^Test", 17, "2024-09-15", "")]
		[InlineData("DOC-9^Nobody^Some", 100, "", "Provider not found")]
		public void ABravomexResultWithoutPV1MakesALabVisitOnItsDateOrReportsAnUnknownOrderer(string orderer, int status, string visitDate, string error)
		{
			UseProcessorWithCbc("ORUR01_Bravomex_Lab");
			Guid message = ReceiveOru(Oru("ORD-9").Replace("202403011000", "202409151000").Replace("DOC-1^Orderer^Test", orderer));

			JobRun.RunMessageProcessor();

			Assert.Equal(status, Convert.ToInt32(Inbound.Status(message)));
			Assert.Equal(visitDate, Convert.ToString(Engine.Scalar("SELECT DATE_FORMAT(v.VisitDate, '%Y-%m-%d') FROM ObservationOrder o" +
				" JOIN Visit v ON v.VisitUid = o.VisitUid WHERE o.PatientUid = @p0 AND o.LabAccessionNumber = 'ACC-9'", Patient)));
			Assert.Contains(error, Inbound.Error(message));
		}

		[Fact]
		public void ABravomexResultWithoutAnExtractDateIsOrderedOnItsPV1VisitDate()
		{
			UseProcessorWithCbc("ORUR01_Bravomex_Lab");
			Engine.Sql("UPDATE HL7PartnerMessage SET FieldMappingTable = REPLACE(FieldMappingTable, '</ORU>', @p1) WHERE HL7PartnerMessageUid = @p0", PartnerMessage,
				"<HL7Segment type='PV1'><HL7FieldMapping FieldName='VisitDate' XPath='//PV1.44'/></HL7Segment></ORU>");
			Guid message = ReceiveOru(Oru("ORD-9").Replace("|202403011000|", "||").Replace("|F\rOBR|", "|F\rPV1|1|O" + new string('|', 42) + "202409151000\rOBR|"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Success, Convert.ToInt32(Inbound.Status(message)));
			Assert.Equal("2024-09-15 10:00|2024-09-15", Convert.ToString(Engine.Scalar("SELECT CONCAT_WS('|', DATE_FORMAT(o.OrderDateTime, '%Y-%m-%d %H:%i')," +
				" DATE_FORMAT(v.VisitDate, '%Y-%m-%d')) FROM ObservationOrder o JOIN Visit v ON v.VisitUid = o.VisitUid WHERE o.PatientUid = @p0 AND o.LabAccessionNumber = 'ACC-9'", Patient)));
		}

		[Theory]
		[InlineData("ORUR01_TorriFen_Mic", HL7MessageStatus.Consumed)]
		[InlineData("ORUR01_ADS", HL7MessageStatus.Processed)]
		public void AResultWithoutAnExtractDateIsOrderedOnItsPV1VisitDate(string processor, HL7MessageStatus status)
		{
			UseProcessorWithCbc(processor);
			Engine.Sql("UPDATE HL7PartnerMessage SET FieldMappingTable = REPLACE(FieldMappingTable, '</ORU>', @p1) WHERE HL7PartnerMessageUid = @p0", PartnerMessage,
				"<HL7Segment type='PV1'><HL7FieldMapping FieldName='VisitDate' XPath='//PV1.44'/></HL7Segment></ORU>");
			// The processor's report folder C:\Attachment, as for the Meditech report below.
			Directory.CreateDirectory(@"C:\Attachment");
			Directory.CreateDirectory("C:/Attachment");
			Guid message = ReceiveOru(Oru("ORD-9").Replace("|202403011000|", "||").Replace("|F\rOBR|", "|F\rPV1|1|O" + new string('|', 42) + "202409151000\rOBR|"));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)status, Convert.ToInt32(Inbound.Status(message)));
			Assert.Equal("2024-09-15 10:00|2024-09-15", Convert.ToString(Engine.Scalar("SELECT CONCAT_WS('|', DATE_FORMAT(o.OrderDateTime, '%Y-%m-%d %H:%i')," +
				" DATE_FORMAT(v.VisitDate, '%Y-%m-%d')) FROM ObservationOrder o JOIN Visit v ON v.VisitUid = o.VisitUid WHERE o.PatientUid = @p0 AND o.LabAccessionNumber = 'ACC-9'", Patient)));
		}

		[Theory]
		[InlineData("202409151000")]
		[InlineData("2024091510")]
		public void AnOrchardResultForAnotherTestOfATrackedOrderJoinsThatOrdersVisit(string extractDate)
		{
			UseProcessorWithCbc("ORUR01_Orchard");
			Engine.Sql("INSERT INTO ListProcedure (ProcedureUid, Code, ExternalID, ShortDescription, LaboratoryUid, Inactive) VALUES (@p0, '80053', '80053', 'CMP', @p1, 0);" +
				" INSERT INTO VisitProcedure (VisitProcedureUid, VisitUid, ProcedureUid, Name) VALUES (@p2, @p3, @p0, '(80053) CMP');" +
				" UPDATE ObservationOrder SET VisitProcedureUid = @p2 WHERE ObservationOrderUid = @p4", Guid.NewGuid(), Laboratory, Guid.NewGuid(), Visit, Order);
			Guid message = ReceiveOru(Oru().Replace("202403011000", extractDate));

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Success, Convert.ToInt32(Inbound.Status(message)));
			Assert.Equal(Visit.ToString(), Convert.ToString(Engine.Scalar("SELECT o.VisitUid FROM ObservationOrder o JOIN VisitProcedure vp ON vp.VisitProcedureUid = o.VisitProcedureUid" +
				" WHERE o.PatientUid = @p0 AND vp.Name = '(85025) CBC'", Patient)), true);
			Assert.Equal(1L, Engine.Scalar("SELECT COUNT(*) FROM Visit WHERE PatientUid = @p0", Patient));
		}

		[Fact]
		public void AMeditechMicrobiologyReportForAnOrderedTestNamesTheOrdersProcedure()
		{
			UseProcessorWithCbc("ORUR01_Meditech_Mic");
			Engine.Sql("INSERT INTO VisitProcedure (VisitProcedureUid, VisitUid, ProcedureUid, Name) SELECT @p0, @p1, ProcedureUid, '(85025) CBC' FROM ListProcedure WHERE LaboratoryUid = @p2;" +
				" UPDATE ObservationOrder SET VisitProcedureUid = @p0, OrderDateTime = '2024-03-01 09:00' WHERE ObservationOrderUid = @p3;" +
				" UPDATE Person SET FullName = 'Results, Anna' WHERE PersonUid = @p4", Guid.NewGuid(), Visit, Laboratory, Order, Patient);
			// The processor's report folder C:\Attachment: under Mono it checks a folder of that literal name and writes in C:/Attachment.
			Directory.CreateDirectory(@"C:\Attachment");
			Directory.CreateDirectory("C:/Attachment");
			Guid message = ReceiveOru(Oru());

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.OK, Inbound.Status(message));
			Assert.Contains("Procedure     \t: CBC", Convert.ToString(Engine.Scalar("SELECT CAST(ra.AttachmentContent AS CHAR) FROM RelAttachmentGroup r" +
				" JOIN Attachment a ON a.AttachmentGroupUid = r.AttachmentGroupUid JOIN RawAttachment ra ON ra.RawAttachmentUid = a.RawAttachmentUid WHERE r.ObservationOrderUid = @p0", Order)));
		}

		[Fact]
		public void ARadiologyReportIsFiledAsTheOrdersAttachmentForApproval()
		{
			Engine.Sql("UPDATE HL7PartnerMessage SET ProcessorAQN = @p1 WHERE HL7PartnerMessageUid = @p0", PartnerMessage,
				"cyviRix.Framework.InterfaceEngine.MessageAssemblies.ORUR01_Colstrip_Rad, InterfaceEngine");
			Guid message = ReceiveOru("MSH|^~\\&|RAD|TESTLAB|PRM|PRM|20240301||ORU^R01|2|P|2.3\r" +
				"PID|1||R-100||Results^Anna||19800512|F\r" +
				"OBR|1|ORD-1|ACC-7|71045^Chest X-ray|||202403011000|||||||||DOC-1|||||||||F\r" +
				"OBX|1|TX|71045^Chest X-ray||Lungs are clear.||||||F\r" +
				"OBX|2|TX|71045^Chest X-ray||No acute findings.||||||F\r");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Processed, Inbound.Status(message));
			Assert.Equal("71045 - ACC-7|.rtf|{\\rtf1\\ansi\\deff0 Lungs are clear.\\par No acute findings.\\par }", Engine.Scalar(
				"SELECT CONCAT_WS('|', g.Name, a.FileExtension, CAST(a.AttachmentData AS CHAR)) FROM RelAttachmentGroup r" +
				" JOIN AttachmentGroup g ON g.AttachmentGroupUid = r.AttachmentGroupUid JOIN Attachment a ON a.AttachmentGroupUid = g.AttachmentGroupUid" +
				" WHERE r.ObservationOrderUid = @p0", Order));
			Assert.Equal("Radiology received from Test results lab|0|" + Doctor, Engine.Scalar("SELECT CONCAT_WS('|', m.Header, aa.Approved, u.UserUid)" +
				" FROM MessageAA aa JOIN Message m ON m.MessageUid = aa.MessageUid JOIN MessageUser u ON u.MessageUid = m.MessageUid WHERE m.PersonUid = @p0", Patient));
		}

		[Theory]
		[InlineData("ORU_UnipathPDF", "</HL7Segment><HL7Segment type='OBX'>", "<HL7FieldMapping FieldName='FileName' XPath='//OBR.19'/></HL7Segment><HL7Segment type='OBX'>",
			"DOC-1^Orderer^Test|||", "DOC-1^Orderer^Test|||report1.pdf")]
		[InlineData("ORU_UltraLinq", "</HL7Segment></ORU>", "<HL7FieldMapping FieldName='ReportType' XPath='//OBX.2'/><HL7FieldMapping FieldName='ObservationValue' XPath='//OBX.5'/></HL7Segment></ORU>",
			"NTE|1||Repeat in a week\r", "NTE|1||Repeat in a week\rOBX|3|RP|PDF^Report||report1.pdf||||||F\r")]
		[InlineData("ORU_MedGraphics", "</HL7Segment></ORU>", MedGraphicsMapping, "NTE|1||Repeat in a week\r", MedGraphicsReport + "report1.pdf||||||F\r")]
		public void AReportPdfInThePartnersFolderIsFiledAsTheOrdersAttachment(string processor, string mappingAt, string mappingWith, string messageAt, string messageWith)
		{
			Guid message = ReceiveReport(processor, mappingAt, mappingWith, messageAt, messageWith);

			Assert.Equal((int)HL7MessageStatus.Processed, Inbound.Status(message));
			Assert.Equal("report1.pdf|.pdf|%PDF-1.4 x", Engine.Scalar("SELECT CONCAT_WS('|', a.FileName, a.FileExtension, CAST(a.AttachmentData AS CHAR))" +
				" FROM RelAttachmentGroup r JOIN Attachment a ON a.AttachmentGroupUid = r.AttachmentGroupUid WHERE r.ObservationOrderUid = @p0", Order));
		}

		[Fact]
		public void AReportPdfThatIsNotInThePartnersFolderEndsTheResultInErrorWithNothingAttached()
		{
			Guid message = ReceiveReport("ORU_UnipathPDF", "</HL7Segment><HL7Segment type='OBX'>",
				"<HL7FieldMapping FieldName='FileName' XPath='//OBR.19'/></HL7Segment><HL7Segment type='OBX'>", "DOC-1^Orderer^Test|||", "DOC-1^Orderer^Test|||absent.pdf");

			Assert.Equal((int)HL7MessageStatus.ERROR, Inbound.Status(message));
			Assert.Contains("File Attachment failure - ", Inbound.Error(message));
			Assert.Equal(0L, Engine.Count("SELECT COUNT(*) FROM RelAttachmentGroup WHERE ObservationOrderUid = @p0", Order));
		}

		private const string MedGraphicsMapping = "<HL7FieldMapping FieldName='Name' XPath='//OBX.3.2'/><HL7FieldMapping FieldName='ObservationValue' XPath='//OBX.5'/></HL7Segment></ORU>";
		private const string MedGraphicsReport = "NTE|1||Repeat in a week\rOBX|3|ST|RPT^Report File Name||";

		[Fact]
		public void AMedGraphicsReportFileOutsideThePartnersFolderIsNotAttached()
		{
			string outside = Path.Combine(Path.GetTempPath(), "medgraphics-" + Guid.NewGuid() + ".pdf");
			File.WriteAllText(outside, "%PDF-1.4 x");
			Guid message = ReceiveReport("ORU_MedGraphics", "</HL7Segment></ORU>", MedGraphicsMapping, "NTE|1||Repeat in a week\r", MedGraphicsReport + outside + "||||||F\r");
			File.Delete(outside);

			Assert.Equal((int)HL7MessageStatus.Processed, Inbound.Status(message));
			Assert.Equal(0L, Engine.Count("SELECT COUNT(*) FROM RelAttachmentGroup WHERE ObservationOrderUid = @p0", Order));
		}

		/// <summary>The result, with the processor's mapping and message changes, received and processed with report1.pdf in the partner's folder.</summary>
		private Guid ReceiveReport(string processor, string mappingAt, string mappingWith, string messageAt, string messageWith)
		{
			string folder = Path.Combine(Path.GetTempPath(), "unipath-" + Guid.NewGuid());
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "report1.pdf"), "%PDF-1.4 x");
			Engine.Sql("UPDATE HL7Partner SET ReceiveMessageDirectory = @p1 WHERE HL7PartnerUid = @p0;" +
				" UPDATE HL7PartnerMessage SET ProcessorAQN = @p3, FieldMappingTable = @p4 WHERE HL7PartnerMessageUid = @p2", Partner, folder, PartnerMessage,
				"cyviRix.Framework.InterfaceEngine.MessageAssemblies." + processor + ", InterfaceEngine", string.Format(Mapping, "").Replace(mappingAt, mappingWith));
			Guid message = ReceiveOru(Oru().Replace(messageAt, messageWith));

			JobRun.RunMessageProcessor();
			Directory.Delete(folder, true);
			return message;
		}
	}
}
