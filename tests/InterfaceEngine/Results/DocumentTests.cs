using System;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Results
{
	/// <summary>
	/// Clinical documents through MessageProcessor: a visit generated into a CCD, a received CCD filed as its patient's
	/// attachment, and a received C-CDA imported section by section into the patient's chart.
	/// </summary>
	[Collection("Database")]
	public class DocumentTests
	{
		private static readonly Guid CcdOut = new Guid("A2A20000-0000-4000-8000-000000000031");
		private static readonly Guid CcdIn = new Guid("A2A20000-0000-4000-8000-000000000032");
		private static readonly Guid CcdaIn = new Guid("A2A20000-0000-4000-8000-000000000033");
		private static readonly Guid Visit = new Guid("A2A20000-0000-4000-8000-000000000034");
		private static readonly Guid QrdaIn = new Guid("A2A20000-0000-4000-8000-000000000035");
		private static readonly Guid LabProcedure = new Guid("A2A20000-0000-4000-8000-000000000036");
		private static readonly Guid General = new Guid("A2A20000-0000-4000-8000-000000000037");
		private const string Ccd = "cyviRix.Framework.InterfaceEngine.MessageAssemblies.CCD, InterfaceEngine";
		private const string RecordTarget = "<recordTarget><patientRole><id extension=\"R-100\"/>" +
				"<patient><name><given>Anna</given><family>Results</family></name><birthTime value=\"19800512\"/></patient></patientRole></recordTarget>";

		public DocumentTests()
		{
			LabResultTests.Clear();
			Engine.Sql("DELETE FROM PracticeSettings; DELETE FROM ClaimFormatValue WHERE ProviderUid = @p1; DELETE FROM PatientProblemDiagnosisHistory WHERE PatientUid = @p0; DELETE FROM ListDiagnosis WHERE Code = 'T10.9';" +
				" DELETE FROM PatientHistoryDetail WHERE PatientHistoryUid IN (SELECT PatientHistoryUid FROM PatientHistory WHERE PatientUid = @p0);" +
				" DELETE FROM PatientHistory WHERE PatientUid = @p0; DELETE FROM RelProcedureLaboratoryOrder WHERE ProcedureUid = @p2;" +
				" DELETE FROM ListLaboratoryOrder WHERE LaboratoryUid = @p3; DELETE FROM ListLaboratory WHERE LaboratoryUid = @p3; DELETE FROM ListProcedure WHERE ProcedureUid = @p2",
				LabResultTests.Patient, LabResultTests.Doctor, LabProcedure, General);
			Engine.Sql("INSERT INTO HL7Partner (HL7PartnerUid, Name, ExternalId, Inactive) VALUES (@p0, 'Test HIE', 'TESTHIE', 0);" +
				" INSERT INTO HL7PartnerMessage (HL7PartnerMessageUid, HL7PartnerUid, MessageType, MessageEvent, Receive, ProcessorAQN, FieldMappingTable, Inactive)" +
				" VALUES (@p1, @p0, 'CCD', 'OUT', 0, @p4, '<CCD/>', 0), (@p2, @p0, 'CCD', 'IN', 1, @p4, '<CCD/>', 0)," +
				" (@p3, @p0, 'CCDA', 'IN', 1, 'cyviRix.Framework.InterfaceEngine.MessageAssemblies.CCDABatchImport, InterfaceEngine'," +
				" '<CCDA><section name=\"Problems\" include=\"true\"/><section name=\"VitalSigns\" include=\"true\"/><section name=\"SocialHistory\" include=\"false\"/></CCDA>', 0)," +
				" (@p5, @p0, 'QRDA', 'IN', 1, 'cyviRix.Framework.InterfaceEngine.MessageAssemblies.ProcessQRDA, InterfaceEngine', '<QRDA/>', 0)",
				LabResultTests.Partner, CcdOut, CcdIn, CcdaIn, Ccd, QrdaIn);
			LabResultTests.AddPatientAndDoctor();
			Engine.Sql("INSERT INTO Visit (VisitUid, PatientUid, ProviderUid, VisitDate) VALUES (@p0, @p1, @p2, '2024-03-01');" +
				" INSERT INTO ClaimFormatValue (ClaimFormatValueUid, ProviderUid, Value, ClaimFormatValueTypeUid) VALUES (UUID(), @p2, '1234567893', 'CE282F4E-A866-49BA-9636-C4BA0439E907')",
				Visit, LabResultTests.Patient, LabResultTests.Doctor);
		}

		private static Guid ReceiveDocument(Guid partnerMessage, string document)
		{
			Guid message = Guid.NewGuid();
			Engine.Sql("INSERT INTO HL7Message (HL7MessageUid, HL7PartnerMessageUid, RawMessage, XmlMessage, Status, LastModifiedDate) VALUES (@p0, @p1, @p2, @p2, @p3, NOW())",
				message, partnerMessage, document, (int)HL7MessageStatus.RECEIVED);
			return message;
		}

		[Fact]
		public void AVisitIsGeneratedIntoACcdAboutItsPatientThatComesBackAsTheirAttachment()
		{
			Engine.Sql("INSERT INTO HL7ActionTypeObject (HL7ActionTypeObjectUid, HL7PartnerMessageUid, ActionType, ObjectType, ObjectUid) VALUES (UUID(), @p0, 'CCD', 'Visit', @p1)", CcdOut, Visit);
			JobRun.RunMessageProcessor();
			string document = Convert.ToString(Engine.Scalar("SELECT XmlMessage FROM HL7Message WHERE HL7PartnerMessageUid = @p0", CcdOut));
			Assert.Contains("<recordTarget><patientRole><id root=\"" + LabResultTests.Patient.ToString().ToLower() + "\" extension=\"R-100\" /><patient><name><given>Anna</given><family>Results</family></name>", document);
			Assert.Contains("<birthTime value=\"19800512\" />", document);

			Guid received = ReceiveDocument(CcdIn, document);
			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Consumed, Inbound.Status(received));
			Assert.Equal("Continuity of Care Document|.CCD|" + document.Length, Engine.Scalar("SELECT CONCAT_WS('|', g.Name, a.FileExtension, a.AttachmentContentSize)" +
				" FROM RelAttachmentGroup r JOIN AttachmentGroup g ON g.AttachmentGroupUid = r.AttachmentGroupUid JOIN Attachment a ON a.AttachmentGroupUid = g.AttachmentGroupUid" +
				" WHERE r.PersonUid = @p0", LabResultTests.Patient));
		}

		[Fact]
		public void ASecondCcrForThePatientReplacesTheContentOfTheirCcrAttachment()
		{
			const string ccr = "<ContinuityOfCareRecord xmlns=\"urn:astm-org:CCR\"><Patient><ActorID>R-100</ActorID></Patient><Actors><Actor><ActorObjectID>R-100</ActorObjectID>" +
				"<Person><Name><CurrentName><Given>Anna</Given><Family>Results</Family></CurrentName></Name><DateOfBirth>1980-05-12T00:00:00</DateOfBirth></Person></Actor></Actors></ContinuityOfCareRecord>";
			Guid first = ReceiveDocument(CcdIn, ccr);
			JobRun.RunMessageProcessor();
			Guid second = ReceiveDocument(CcdIn, ccr.Replace("<Actors>", "<Actors> "));
			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Consumed, Inbound.Status(first));
			Assert.Equal((int)HL7MessageStatus.Consumed, Inbound.Status(second));
			Assert.Equal(".CCR|" + (ccr.Length + 1), Engine.Scalar("SELECT GROUP_CONCAT(CONCAT_WS('|', a.FileExtension, a.AttachmentContentSize))" +
				" FROM RelAttachmentGroup r JOIN Attachment a ON a.AttachmentGroupUid = r.AttachmentGroupUid WHERE r.PersonUid = @p0", LabResultTests.Patient));
		}

		[Fact]
		public void ACcrWhoseProviderActorComesFirstIsFiledForThePatientActor()
		{
			Guid received = ReceiveDocument(CcdIn, "<ContinuityOfCareRecord xmlns=\"urn:astm-org:CCR\"><Patient><ActorID>R-100</ActorID></Patient><Actors>" +
				"<Actor><ActorObjectID>DOC-1</ActorObjectID><Person><Name><CurrentName><Given>Test</Given><Family>Orderer</Family></CurrentName></Name>" +
				"<DateOfBirth>1970-01-01T00:00:00</DateOfBirth></Person></Actor><Actor><ActorObjectID>R-100</ActorObjectID>" +
				"<Person><Name><CurrentName><Given>Anna</Given><Family>Results</Family></CurrentName></Name><DateOfBirth>1980-05-12T00:00:00</DateOfBirth></Person></Actor>" +
				"</Actors></ContinuityOfCareRecord>");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Consumed, Inbound.Status(received));
			Assert.Equal(".CCR", Engine.Scalar("SELECT a.FileExtension FROM RelAttachmentGroup r JOIN Attachment a ON a.AttachmentGroupUid = r.AttachmentGroupUid WHERE r.PersonUid = @p0", LabResultTests.Patient));
		}

		[Fact]
		public void ACcdaProblemAndVitalSignGoOnThePatientsChartAndExcludedSectionsAreSkipped()
		{
			Guid received = ReceiveDocument(CcdaIn, "<ClinicalDocument xmlns=\"urn:hl7-org:v3\">" + RecordTarget +
				"<component><structuredBody><component><section><code code=\"11450-4\"/><entry><act><entryRelationship><observation>" +
				"<effectiveTime><low value=\"20240215\"/></effectiveTime><value code=\"T10.9\" codeSystem=\"2.16.840.1.113883.6.90\" displayName=\"Test hypertension\"/>" +
				"</observation></entryRelationship></act></entry></section></component>" +
				"<component><section><code code=\"8716-3\"/><entry><organizer><component><observation><code code=\"8867-4\"/><effectiveTime value=\"20240301\"/>" +
				"<value value=\"72\" unit=\"/min\"/></observation></component></organizer></entry></section></component>" +
				"<component><section><code code=\"29762-2\"/><entry><observation><code code=\"72166-2\" displayName=\"Tobacco smoking status\"/>" +
				"<value code=\"8517006\" codeSystem=\"2.16.840.1.113883.6.96\" displayName=\"Ex-smoker\"/></observation></entry></section></component>" +
				"</structuredBody></component></ClinicalDocument>");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.Consumed, Inbound.Status(received));
			Assert.Equal("T10.9|Test hypertension|2024-02-15 00:00:00", Engine.Scalar("SELECT CONCAT_WS('|', d.Code, d.Name, h.RecordDateTime)" +
				" FROM PatientProblemDiagnosisHistory h JOIN ListDiagnosis d ON d.DiagnosisUid = h.DiseaseUid WHERE h.PatientUid = @p0", LabResultTests.Patient));
			// The vital sign is the patient's, on their visit of that day.
			Assert.Equal("Heart Rate|72|/min", Engine.Scalar("SELECT CONCAT_WS('|', v.Name, v.ObservationValue, v.MeasurementUnits) FROM ObservationValue v" +
				" JOIN ObservationOrder o ON o.ObservationOrderUid = v.ObservationOrderUid WHERE o.PatientUid = @p0 AND o.VisitUid = @p1 AND v.VisitUid = @p1", LabResultTests.Patient, Visit));
			Assert.Equal(0L, Engine.Scalar("SELECT COUNT(*) FROM PatientHistory WHERE PatientUid = @p0", LabResultTests.Patient));
		}
		[Fact]
		public void AQrdaDocumentIsFiledForThePatientAndItsProblemsImported()
		{
			Guid received = ReceiveDocument(QrdaIn, "<ClinicalDocument xmlns=\"urn:hl7-org:v3\" xmlns:sdtc=\"urn:hl7-org:sdtc\">" + RecordTarget +
				"<documentationOf><serviceEvent><performer><assignedEntity><id root=\"2.16.840.1.113883.4.6\" extension=\"1234567893\"/></assignedEntity></performer></serviceEvent></documentationOf>" +
				"<component><structuredBody>" +
				"<component><section><entry><organizer><reference><externalDocument><setId root=\"test-measure\"/></externalDocument></reference></organizer></entry></section></component>" +
				"<component><section><title>Reporting Parameters</title></section></component><!-- the patient data follows -->" +
				"<component><section><entry><act><templateId root=\"2.16.840.1.113883.10.20.22.4.3\"/><templateId root=\"2.16.840.1.113883.10.20.24.3.137\"/>" +
				"<templateId root=\"2.16.840.1.113883.10.20.24.3.137\" extension=\"2019-12-01\"/><entryRelationship><observation><effectiveTime><low value=\"20240215\"/></effectiveTime>" +
				"<value code=\"T10.9\" codeSystem=\"2.16.840.1.113883.6.90\" displayName=\"Test hypertension\"/></observation></entryRelationship></act></entry></section></component>" +
				"</structuredBody></component></ClinicalDocument>");

			JobRun.RunMessageProcessor();

			Assert.Equal((int)HL7MessageStatus.ProcessedCompleted, Inbound.Status(received));
			Assert.Equal("T10.9|2024-02-15 00:00:00", Engine.Scalar("SELECT CONCAT_WS('|', d.Code, h.RecordDateTime)" +
				" FROM PatientProblemDiagnosisHistory h JOIN ListDiagnosis d ON d.DiagnosisUid = h.DiseaseUid WHERE h.PatientUid = @p0", LabResultTests.Patient));
			Assert.Equal("QRDA Document_Results_Anna", Engine.Scalar("SELECT a.FileName FROM RelAttachmentGroup r JOIN Attachment a ON a.AttachmentGroupUid = r.AttachmentGroupUid WHERE r.PersonUid = @p0", LabResultTests.Patient));
		}

		[Fact]
		public void AQrdaPlannedLabTestTakesTheProcedureOfItsFirstMatchingTranslation()
		{
			Engine.Sql("INSERT INTO ListLaboratory (LaboratoryUid, Name, Inactive) VALUES (@p0, 'General', 0); INSERT INTO ListProcedure (ProcedureUid, Code, ShortDescription, Inactive) VALUES (@p1, 'TQ-1', 'Test lab', 0)",
				General, LabProcedure);
			Guid received = ReceiveDocument(QrdaIn, "<ClinicalDocument xmlns=\"urn:hl7-org:v3\" xmlns:sdtc=\"urn:hl7-org:sdtc\">" + RecordTarget +
				"<documentationOf><serviceEvent><performer><assignedEntity><id root=\"2.16.840.1.113883.4.6\" extension=\"1234567893\"/></assignedEntity></performer></serviceEvent></documentationOf>" +
				"<component><structuredBody>" +
				"<component><section><entry><organizer><reference><externalDocument><setId root=\"test-measure\"/></externalDocument></reference></organizer></entry></section></component>" +
				"<component><section><title>Reporting Parameters</title></section></component>" +
				"<component><section><entry><observation><templateId root=\"2.16.840.1.113883.10.20.22.4.44\"/><templateId root=\"2.16.840.1.113883.10.20.24.3.37\"/>" +
				"<templateId root=\"2.16.840.1.113883.10.20.24.3.37\" extension=\"2019-12-01\"/><code code=\"TQ-0\"><translation code=\"TQ-1\"/><translation code=\"TQ-2\"/></code>" +
				"<author><time value=\"20240301\"/></author></observation></entry></section></component></structuredBody></component></ClinicalDocument>");

			JobRun.RunMessageProcessor();

			Assert.Equal("TQ-1|Test lab", Engine.Scalar("SELECT CONCAT_WS('|', Code, Name) FROM VisitProcedure WHERE VisitUid = @p0", Visit));
		}
	}
}
