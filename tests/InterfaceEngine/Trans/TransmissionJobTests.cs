using System;
using System.Linq;
using System.Text;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.InterfaceEngine.Creator;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// The partner jobs of the interface engine's Transmission namespace from their schedules (db/30_jobs.sql), against local stand-ins of
	/// the partners: the care-management imports (CircleLink, Persivia), PointClickCare's nightly visit documents and the
	/// delimited report.
	/// </summary>
	[Collection("Database")]
	public class TransmissionJobTests : IDisposable
	{
		private const string Organization = "2f6a0c1e-9b1d-4b8e-8c55-3a1d2e4f5a60";
		private readonly Outbound data = new Outbound();
		private readonly Guid patient;
		private readonly Guid provider;

		public TransmissionJobTests()
		{
			patient = data.Patient("TJ-1", "Known");
			provider = data.Person("Carer", "Dana");
		}

		/// <summary>Removes what the jobs wrote for the test patients, then the test's rows.</summary>
		public void Dispose()
		{
			const string people = "(SELECT PersonUid FROM Patient WHERE ExternalID LIKE 'TJ-%')";
			const string groups = "(SELECT AttachmentGroupUid FROM RelAttachmentGroup WHERE PersonUid IN " + people + ")";
			const string messages = "(SELECT MessageUid FROM Message WHERE PersonUid IN " + people + ")";
			Engine.Sql("DELETE FROM PCCVisitSend WHERE VisitUid IN (SELECT VisitUid FROM Visit WHERE PatientUid IN " + people + ");" +
				" DELETE FROM RawAttachment WHERE RawAttachmentUid IN (SELECT RawAttachmentUid FROM Attachment WHERE AttachmentGroupUid IN " + groups + ");" +
				" DELETE FROM Attachment WHERE AttachmentGroupUid IN " + groups + "; DELETE FROM AttachmentGroup WHERE AttachmentGroupUid IN " + groups + ";" +
				" DELETE FROM RelAttachmentGroup WHERE PersonUid IN " + people + "; DELETE FROM PatientCareManagementLog WHERE PatientUid IN " + people + ";" +
				" DELETE FROM MessageUser WHERE MessageUid IN " + messages + "; DELETE FROM MessageTask WHERE MessageUid IN " + messages + ";" +
				" DELETE FROM MessageAA WHERE MessageUid IN " + messages + "; DELETE FROM Message WHERE PersonUid IN " + people);
			data.Dispose();
		}

		/// <summary>A care-management partner whose lists each hold the given records, {0} opening one of the test patient and provider.</summary>
		private PartnerServer CareManagementPartner(string carePlans, string timeSpent, string clinicalNotes)
		{
			return new PartnerServer(r => Tuple.Create(200, string.Format(r.Path.EndsWith("/careplans") ? carePlans : r.Path.EndsWith("/timespent") ? timeSpent
				: r.Path.EndsWith("/clinicalnotes") ? clinicalNotes : "[]", "{\"patientId\":\"TJ-1\",\"providerId\":\"" + provider + "\",")));
		}

		private string TimeLog(string columns)
		{
			return (string)Engine.Scalar("SELECT CONCAT_WS('|', " + columns + ") FROM PatientCareManagementLog l JOIN MessageTask t ON t.MessageUid = l.LoggedFromMessageUid" +
				" WHERE l.PatientUid = @p0 AND l.ProviderUid = @p1", patient, provider);
		}

		[Fact]
		public void CircleLinkCarePlansAndTimeSpentBecomeThePatientsMessagesAndLog()
		{
			using (PartnerServer circleLink = CareManagementPartner("[{0}\"comment\":\"Care plan\",\"file\":\"JVBERi0=\"}}]",
				"[{0}\"careEvents\":[{{\"commentstring\":\"Call\",\"startingDateTime\":\"2024-03-01T10:00:00\",\"length\":150,\"lengthUnit\":\"seconds\"}}]}}]", "[]"))
			{
				data.Insert("ListIntegrationPartner", "IntegrationPartnerUid", SystemGuid.ListIntegrationPartnerCircleLinkUid, "Name", "CircleLink", "Inactive", 0,
					"AdditionalOutboundXML", "<settings baseUrl=\"" + circleLink.Url + "\" userName=\"cl-user\" password=\"cl-password\"/>");

				Assert.Equal(0, JobRun.Run(JobRun.CircleLinkCCMGetBatchData).Status);

				Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("cl-user:cl-password")), circleLink.Requests[0].Headers["Authorization"]);
				Assert.Equal("Care plan|CircleLink - Care plan|5", Engine.Scalar("SELECT CONCAT_WS('|', m.Header, aa.Notes, LENGTH(r.AttachmentContent)) FROM Message m" +
					" JOIN MessageAA aa ON aa.MessageUid = m.MessageUid JOIN RelAttachmentGroup g ON g.RelAttachmentGroupUid = aa.RelAttachmentGroupUid" +
					" JOIN Attachment a ON a.AttachmentGroupUid = g.AttachmentGroupUid JOIN RawAttachment r ON r.RawAttachmentUid = a.RawAttachmentUid WHERE m.PersonUid = @p0", patient));
				Assert.Equal("CircleLink - Call|2|2024-03-01 10:00:00", TimeLog("t.Note, l.LogMinutes, l.LogDate"));
			}
		}

		[Fact]
		public void PersiviaTimeSpentAndClinicalNotesBecomeThePatientsTasksAndLog()
		{
			using (PartnerServer persivia = CareManagementPartner("[]", "[{0}\"careEvents\":[{{\"comment\":\"Call\",\"startingDateTime\":\"2024-03-01T10:00:00\",\"length\":4.2}}]}}]",
				"[{0}\"clinicalNotes\":[{{\"note\":\"Doing well\",\"dateTime\":\"2024-03-02T09:00:00\",\"author\":{{\"firstName\":\"Nina\",\"lastName\":\"Nurse\"}}}}]}}]"))
			{
				AddPersivia(persivia.Url);

				Assert.Equal(0, JobRun.Run(JobRun.PersiviaCCMGetBatchData).Status);

				Assert.Equal("/enterprises/2.16.840.1.113883.3.638.1001/practices/2.16.840.1.113883.3.638.1001/timespent", persivia.Requests[1].Path);
				Assert.Equal("Persivia - Call|5|5|1", TimeLog("t.Note, t.CPOMinutes, l.LogMinutes, l.Received"));
				Assert.Equal(new DateTime(2024, 3, 2).ToShortDateString() + " - Persivia (Nurse, Nina) - Doing well", Engine.Scalar("SELECT t.Note FROM Message m" +
					" JOIN MessageTask t ON t.MessageUid = m.MessageUid JOIN MessageUser u ON u.MessageUid = m.MessageUid WHERE m.PersonUid = @p0 AND m.Header = 'Doing well' AND u.UserUid = @p1", patient, provider));
			}
		}

		private void AddPersivia(string url)
		{
			data.Insert("ListIntegrationPartner", "IntegrationPartnerUid", SystemGuid.ListIntegrationPartnerPersiviaUid, "Name", "Persivia", "Inactive", 0);
			data.Insert("ListProductParameter", "ListProductParameterUid", SystemGuid.ProductParameterDiagnosisOneUrl, "StringValue", url + "pes/D1_PES?wsdl");
			data.Insert("ListProductParameter", "ListProductParameterUid", SystemGuid.ProductParameterDiagnosisOneUserName, "StringValue", "pv-user");
			data.Insert("ListProductParameter", "ListProductParameterUid", SystemGuid.ProductParameterDiagnosisOnePassword, "StringValue", "pv-password");
			data.Insert("ListProductParameter", "ListProductParameterUid", Guid.NewGuid(), "ParameterName", "RegistrationCustomerNumber", "StringValue", "1001");
		}

		/// <summary>
		/// A run that fails on a malformed timestamp of the partner keeps nothing, and the next run asks again from where the failed one did.
		/// </summary>
		[Fact]
		public void ACareManagementImportThatFailedIsAskedForAgainByTheNextRun()
		{
			string startingDateTime = "not a date";
			using (PartnerServer partner = new PartnerServer(r => Tuple.Create(200, !r.Path.EndsWith("/timespent") ? "[]" : "[{\"patientId\":\"TJ-1\",\"providerId\":\"" + provider +
				"\",\"careEvents\":[{\"comment\":\"Call\",\"commentstring\":\"Call\",\"startingDateTime\":\"" + startingDateTime + "\",\"length\":3,\"lengthUnit\":\"minutes\"}]}]")))
			{
				data.Insert("ListIntegrationPartner", "IntegrationPartnerUid", SystemGuid.ListIntegrationPartnerCircleLinkUid, "Name", "CircleLink", "Inactive", 0,
					"AdditionalOutboundXML", "<settings baseUrl=\"" + partner.Url + "\" userName=\"cl-user\" password=\"cl-password\"/>");
				AddPersivia(partner.Url);
				foreach (Guid schedule in new[] { JobRun.CircleLinkCCMGetBatchData, JobRun.PersiviaCCMGetBatchData })
				{
					startingDateTime = "not a date";
					Assert.Equal(1, JobRun.Run(schedule).Status);
					startingDateTime = "2024-03-01T10:00:00";
					Assert.Equal(0, JobRun.Run(schedule).Status);
				}

				string[] starts = partner.Requests.Where(r => r.Path.EndsWith("/timespent")).Select(r => r.Query.Substring(0, r.Query.IndexOf('&'))).ToArray();
				Assert.Equal(starts[0], starts[1]);
				Assert.Equal(starts[2], starts[3]);
				Assert.Equal(2L, Engine.Count("SELECT COUNT(*) FROM Message WHERE PersonUid = @p0", patient));
			}
		}

		[Fact]
		public void PointClickCareGetsEachCompletedVisitOfTheFacilityAndTheFailedSendIsRecorded()
		{
			using (PartnerServer pcc = new PartnerServer(r => r.Path == "/auth/token" ? Tuple.Create(200, "{\"access_token\":\"t1\"}")
				: r.Path.EndsWith("/patients/match") ? Tuple.Create(200, r.Body.Contains("\"Known\"") ? "[{\"patientId\":\"77\"}]" : "[]")
				: Tuple.Create(201, "{\"documentId\":\"D1\"}")))
			{
				Guid site = data.Insert("ListServiceSite", "ServiceSiteUid", Guid.NewGuid(), "Name", "Test nursing home");
				Guid source = data.Insert("MapSource", "MapSourceUid", Guid.NewGuid(), "Name", "Pointclickcare facilities", "Notes", Organization, "Inactive", 0);
				data.Insert("MapItem", "MapItemUid", Guid.NewGuid(), "MapSourceUid", source, "FindTableFromItemUid", site, "SubstitutionText", "12");
				Guid template = data.Insert("ListFormattingTemplate", "FormattingTemplateUid", Guid.NewGuid(), "Name", "Visit Note", "TemplateText", "Visit of {Person.LastName}");
				data.Insert("ListIntegrationPartner", "IntegrationPartnerUid", Guid.NewGuid(), "Name", "Pointclickcare", "Inactive", 0, "AdditionalOutboundXML",
					"<Controls><Control Name=\"Key\" Value=\"k1\"/><Control Name=\"Secret\" Value=\"s1\"/><Control Name=\"PointClickCareURL\" Value=\"" + pcc.Url +
					"\"/><Control Name=\"FormattingModel\" Guid=\"" + template + "\"/></Controls>");
				Guid[] visits = new[] { patient, data.Patient("TJ-2", "Unknown") }.Select(person => data.Insert("Visit", "VisitUid", Guid.NewGuid(),
					"PatientUid", person, "PersonUid", person, "ServiceSiteUid", site, "VisitDate", new DateTime(2024, 3, 1), "IsCompleted", 1)).ToArray();

				JobHistory run = JobRun.Run(JobRun.PointClickCareNightlyJob);

				Assert.StartsWith("|Successfully processed 1 file(s) and failed to process 1 file(s)", run.JobInfo);
				PartnerServer.Request document = pcc.Requests.Single(r => r.Path.EndsWith("/documents"));
				Assert.Equal("/orgs/" + Organization + "/patients/77/documents", document.Path);
				Assert.Contains("\"effectiveDate\":\"2024-03-01T12:00:00.000Z\"},\"attachmentContent\":\"JVBER", document.Body);
				Assert.Equal("1|", Engine.Scalar("SELECT CONCAT_WS('|', Sent, ErrorMessage) FROM PCCVisitSend WHERE VisitUid = @p0", visits[0]));
				Assert.Equal("0|Patient not found:Unknown, Jane is not a patient of facility 12", Engine.Scalar("SELECT CONCAT_WS('|', Sent, ErrorMessage) FROM PCCVisitSend WHERE VisitUid = @p0", visits[1]));
				// Only the sent visit keeps its note as an attachment.
				Assert.Equal(new[] { 1L, 0L }, visits.Select(visit => Engine.Count("SELECT COUNT(*) FROM RelAttachmentGroup WHERE VisitUid = @p0", visit)));
			}
		}

		[Fact]
		public void TheFilteredDelimitedReportIsStoredAsAnOutboundMessage()
		{
			Engine.Sql("CREATE PROCEDURE TestDelimitedReport(IN FromName VARCHAR(50)) SELECT Name, ExternalId, TranslatorAQN FROM HL7Partner" +
				" WHERE Name LIKE 'Test delimited%' AND Name >= FromName ORDER BY Name");
			Guid partner = data.Insert("HL7Partner", "HL7PartnerUid", Guid.NewGuid(), "Name", "Test delimited A", "ExternalId", "TDA");
			data.Insert("HL7Partner", "HL7PartnerUid", Guid.NewGuid(), "Name", "Test delimited B", "ExternalId", "TDB");
			Guid partnerMessage = data.Insert("HL7PartnerMessage", "HL7PartnerMessageUid", Guid.NewGuid(), "HL7PartnerUid", partner, "MessageType", "CSV");
			Guid report = data.Insert("ListReport", "ReportUid", Guid.NewGuid(), "Name", "Test delimited report");
			data.Insert("ListReportRdl", "ReportRdlUid", Guid.NewGuid(), "ReportUid", report, "ReportDefinition", "TestDelimitedReport");
			data.Insert("ListFilter", "FilterUid", Guid.NewGuid(), "Name", "Test from B",
				"ReportParameters", "<vars><var name=\"FromName\" value=\"Test delimited B\"/><var name=\"PracticeName\" value=\"Test practice\"/></vars>");
			try
			{
				JobHistory run = JobRun.Run(JobRun.GenericSendDelimitedFile, "<Control Name=\"findPartnerMessage\" Value=\"Test CSV\" Guid=\"" + partnerMessage + "\"/>" +
					"<Control Name=\"findReport\" Value=\"Test delimited report\"/><Control Name=\"prmTextBoxFilter\" Value=\"Test from B\"/><Control Name=\"prmTextBoxDelimiter\" Value=\"|\"/>");

				Assert.Equal(0, run.Status);
				Assert.Equal((int)HL7MessageStatus.SAVED + "|Test delimited B|TDB|" + Environment.NewLine,
					Engine.Scalar("SELECT CONCAT_WS('|', Status, XmlMessage) FROM HL7Message WHERE HL7PartnerMessageUid = @p0", partnerMessage));
			}
			finally
			{
				Engine.Sql("DROP PROCEDURE TestDelimitedReport; DELETE FROM HL7Message WHERE HL7PartnerMessageUid = @p0", partnerMessage);
			}
		}
	}
}
