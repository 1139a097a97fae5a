using System;
using System.Text;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Framework.InterfaceEngine.Processor;
using cyviRix.Framework.InterfaceEngine.Processor.CSV;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Jobs
{
	/// <summary>
	/// Processors of this area run by the interface engine's MessageProcessor job: the partner message names the
	/// processor (ProcessorAQN); received messages are consumed, action objects generate outbound messages.
	/// </summary>
	[Collection("Database")]
	public class ProcessorTests
	{
		/// <summary>
		/// The id of the MessageProcessor job that JobRun starts.
		/// </summary>
		private static readonly Guid MessageProcessor = new Guid("7E4D2A9C-1B3F-4E5A-8C6D-0F9B2E7A5D31");

		private static string Aqn(Type processor)
		{
			// The processors are expected to live in the InterfaceEngine assembly.
			return processor.FullName + ", InterfaceEngine";
		}

		private static void Clean()
		{
			// Error rows and messages are deleted before the partner messages and partners they
			// point to.
			Engine.Sql("DELETE FROM HL7MessageError; DELETE FROM HL7Message; DELETE FROM HL7ActionTypeObject; DELETE FROM HL7PartnerMessage; DELETE FROM HL7Partner");
		}

		/// <summary>A partner (with that ExternalId) and its partner message; returns the partner message.</summary>
		private static Guid PartnerMessage(string externalId, string type, string evnt, string processorAqn, string mapping, bool receive = false)
		{
			Guid partner = Guid.NewGuid(), partnerMessage = Guid.NewGuid();
			// Name and ExternalId are both set to externalId; routing matches a procedure group's
			// name to a partner's ExternalId.
			Engine.Sql("INSERT INTO HL7Partner (HL7PartnerUid, Name, ExternalId) VALUES (@p0, @p1, @p1);" +
				" INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, MessageEvent, ProcessorAQN, FieldMappingTable, Receive, Inactive)" +
				" VALUES (@p2, @p0, @p3, @p4, @p5, @p6, @p7, 0)", partner, externalId, partnerMessage, type, evnt, processorAqn, mapping, receive);
			return partnerMessage;
		}

		private static Guid Received(Guid partnerMessage, string xml)
		{
			Guid message = Guid.NewGuid();
			Engine.Sql("INSERT INTO HL7Message (HL7MessageUid, HL7PartnerMessageUid, Status, XmlMessage, RawMessage, LastModifiedDate) VALUES (@p0, @p1, @p2, @p3, 'raw', NOW())",
				message, partnerMessage, (int)HL7MessageStatus.Received, xml);
			return message;
		}

		[Fact]
		public void RoutingQueuesAResultForThePartnerOfItsCptCodesProcedureGroup()
		{
			Clean();
			// 80053 belongs to the CHEM group. 99999 is removed and not inserted again, so it must
			// fail routing.
			Engine.Sql("DELETE FROM ListProcedure WHERE ExternalID IN ('80053', '99999'); DELETE FROM ListProcedureGroup WHERE Name = 'CHEM';" +
				" INSERT INTO ListProcedureGroup (ProcedureGroupUid, Name) VALUES (@p0, 'CHEM');" +
				" INSERT INTO ListProcedure (ProcedureUid, Code, ExternalID, ProcedureGroupUid, Inactive) VALUES (UUID(), '80053', '80053', @p0, 0)", Guid.NewGuid());
			Guid router = PartnerMessage("LAB", "ORU", "R01", Aqn(typeof(RoutingMessage_DRAVEVIK)),
				"<ORU><HL7Segment type=\"OBR\"><HL7FieldMapping FieldName=\"CPTCode\" Path=\"/OBR.4/OBR.4.1\"/>" +
				"<HL7FieldMapping FieldName=\"ResultType\" Path=\"/OBR.24\"/></HL7Segment></ORU>");
			// The target is a receiving partner message of the partner whose ExternalId equals the
			// group name.
			Guid chemistry = PartnerMessage("CHEM", "ORU", "R01", null, null, receive: true);
			const string result = "<ORUR01><PID><OBR><OBR.4><OBR.4.1>80053</OBR.4.1></OBR.4></OBR></PID></ORUR01>";
			Guid routed = Received(router, result);
			Guid unknownCode = Received(router, result.Replace("80053", "99999"));

			JobRun.Run(MessageProcessor);

			Assert.Equal((int)HL7MessageStatus.Success, Inbound.Status(routed));
			// The routed copy keeps the XML, the raw text and the Received status, ready for the
			// target to consume.
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM HL7Message WHERE HL7PartnerMessageUid = @p0 AND Status = @p1 AND XmlMessage = @p2 AND RawMessage = 'raw'",
				chemistry, (int)HL7MessageStatus.Received, result));
			Assert.Equal((int)HL7MessageStatus.Error, Inbound.Status(unknownCode));
			Assert.Contains("Invalid CPT Code '99999'", (string)Engine.Scalar("SELECT Error FROM HL7MessageError WHERE HL7MessageUid = @p0", unknownCode));
		}

		[Fact]
		public void CsvPaymentsBecomeDepositsAndFailedRowsAreListedOnTheMessage()
		{
			Clean();
			Guid patient = Guid.NewGuid(), superbill = Guid.NewGuid();
			string transaction = Guid.NewGuid().ToString();
			Engine.Sql("DELETE FROM PatientPartnerTransaction; DELETE FROM Deposit; DELETE FROM Superbill; DELETE FROM ARBatch; DELETE FROM Patient WHERE ExternalID = 'A100';" +
				" INSERT INTO Person (PersonUid, LastName, FirstName) VALUES (@p0, 'Doe', 'Jane'); INSERT INTO Patient (PersonUid, ExternalID) VALUES (@p0, 'A100');" +
				" INSERT INTO Superbill (SuperbillUid, PatientUid, ExternalID) VALUES (@p1, @p0, 'SB1')", patient, superbill);
			// Each segment maps a CSV header to a field of the payment.
			Guid upg = PartnerMessage("UPG", "CSV", "PAY", Aqn(typeof(UPGPaymentProcessor)),
				"<CSVFieldMapping Delimiter=\",\"><CSVSegment Name=\"PatientExternalID\" Header=\"Account\"/><CSVSegment Name=\"SuperbillID\" Header=\"Invoice\"/>" +
				"<CSVSegment Name=\"PaymentAmount\" Header=\"Amount\"/><CSVSegment Name=\"PaymentMethod\" Header=\"Method\"/><CSVSegment Name=\"TransactionID\" Header=\"Id\"/></CSVFieldMapping>");
			// Row 1 is a check against SB1. Row 2 has an unknown patient. Row 3 is cash found by
			// the patient's id. Row 4 repeats row 1's transaction id.
			Guid file = Received(upg, "Account,Invoice,Amount,Method,Id\r\nA100,SB1,25.00,CHECK," + transaction + "\r\nZ999,,10.00,CASH,\r\nA100,,5.00,CASH,\r\n" +
				"A100,SB1,25.00,CHECK," + transaction + "\r\n");

			JobRun.Run(MessageProcessor);

			// A check against the superbill and a cash payment found by the patient's id; the repeated transaction is skipped,
			// the unknown patient is the message's error.
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM Deposit WHERE Amount = 25 AND PaymentTypeUid = '4f1f3c2e-8d0a-4a37-9e0b-1c5a7d2e3b02'"));
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM Deposit WHERE Amount = 5 AND PaymentTypeUid = '40814717-1da2-47f4-b137-c7e685dd944b'"));
			// The repeated row and the failed row make no deposit.
			Assert.Equal(2L, Engine.Count("SELECT COUNT(*) FROM Deposit"));
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM PatientPartnerTransaction WHERE SuperbillUid = @p0 AND TransactionUid = @p1", superbill, transaction));
			// One failed row marks the whole message, though the other rows were posted. Rows are
			// counted from the first data row, so Z999 is row 2.
			Assert.Equal((int)HL7MessageStatus.MESSAGE_ERROR, Inbound.Status(file));
			string error = (string)Engine.Scalar("SELECT Error FROM HL7MessageError WHERE HL7MessageUid = @p0", file);
			Assert.Contains("Row:\t 2 Z999,,10.00,CASH,", error);
			Assert.Contains("No patient matches the row.", error);
		}

		[Fact]
		public void AVisitNoteIsGeneratedAsABase64PdfOfItsFormattingTemplate()
		{
			Clean();
			Guid template = Guid.NewGuid(), visit = Guid.NewGuid(), patient = Guid.NewGuid();
			// The placeholders resolve from the visit; {Missing.Path} resolves to nothing, which
			// leaves the trailing space seen in the PDF text.
			Engine.Sql("DELETE FROM ListFormattingTemplate; INSERT INTO ListFormattingTemplate (FormattingTemplateUid, Name, TemplateText) VALUES (@p0, 'Note', 'Visit note of {Person.FirstName} {Patient.Person.LastName} {Missing.Path}');" +
				" INSERT INTO Person (PersonUid, LastName, FirstName) VALUES (@p2, 'Roe', 'Rita'); INSERT INTO Patient (PersonUid, ExternalID) VALUES (@p2, 'R1');" +
				" INSERT INTO Visit (VisitUid, PatientUid, VisitDate) VALUES (@p1, @p2, CURDATE())", template, visit, patient);
			Guid notes = PartnerMessage("NOTES", "MDM", "T02", Aqn(typeof(VisitNotePDF)), "<VisitNote><FormattingTemplateUid>" + template + "</FormattingTemplateUid></VisitNote>");
			// An action object for the visit makes the processor generate the note.
			Engine.Sql("INSERT INTO HL7ActionTypeObject (HL7ActionTypeObjectUid, HL7PartnerMessageUid, ActionType, ObjectType, ObjectUid) VALUES (UUID(), @p0, 'MDM', 'Visit', @p1)", notes, visit);

			JobRun.Run(MessageProcessor);

			string base64 = (string)Engine.Scalar("SELECT XmlMessage FROM HL7Message WHERE HL7PartnerMessageUid = @p0 AND Status = @p1", notes, (int)HL7MessageStatus.SAVED);
			// The PDF bytes are read as text only so that the assertions can search them.
			string pdf = Encoding.GetEncoding(1252).GetString(Convert.FromBase64String(base64));
			Assert.StartsWith("%PDF-", pdf);
			Assert.Contains("(Visit note of Rita Roe ) Tj", pdf);
		}
	}
}
