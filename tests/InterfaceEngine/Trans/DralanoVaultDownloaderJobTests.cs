using System;
using System.Linq;
using cyviRix.Framework.InterfaceEngine.DralanoVault;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// The Corepoint downloader job, created through the dependency-injection factory as the engine does: it fetches
	/// the mailbox of each configuration that downloads automatically and hands each download to its processor.
	/// </summary>
	[Collection("Database")]
	public class DralanoVaultDownloaderJobTests : IDisposable
	{
		/// <summary>
		/// This is the assembly-qualified name the configuration stores: the processor's FullName
		/// plus the engine assembly.
		/// </summary>
		private static readonly string EnrollmentProcessor = typeof(EnrollmentCorepointDownloadProcessor).FullName + ", InterfaceEngine";
		private readonly Guid _patient = Guid.NewGuid();
		private readonly Guid _request = Guid.NewGuid();

		public DralanoVaultDownloaderJobTests()
		{
			TransJobs.Reset();
			// The response's RequestID, TEST-EXT-1, is this patient's ExternalID. The enrollment
			// request starts as 'Sent', and the unknown-type test checks that it stays so.
			Engine.Sql("INSERT INTO Patient (PersonUid, ExternalID) VALUES (@p0, 'TEST-EXT-1');" +
				" INSERT INTO eEnrollmentsOutbound (eEnrollmentsOutboundUid, PatientUid, TransmitDate, TransmitStatus) VALUES (@p1, @p0, NOW(), 'Sent')", _patient, _request);
		}

		public void Dispose()
		{
			TransJobs.Reset();
			Engine.Sql("DELETE FROM eEnrollmentsOutbound WHERE eEnrollmentsOutboundUid = @p0; DELETE FROM Patient WHERE PersonUid = @p1", _request, _patient);
		}

		/// <summary>
		/// An ACK of the given transmission type and status, for file enroll.xml and request
		/// TEST-EXT-1.
		/// </summary>
		private static string Response(string transmissionType, string status)
		{
			return "<Response><Type>ACK</Type><TransmissionType>" + transmissionType + "</TransmissionType><Content>Accepted</Content>" +
				"<ParsedContent>Enrollment accepted</ParsedContent><Filename>enroll.xml</Filename><TransmitStatus>" + status + "</TransmitStatus><RequestID>TEST-EXT-1</RequestID></Response>";
		}

		[Fact]
		public void DownloadsTheMailboxAndRecordsTheResponseOnThePatientsRequest()
		{
			using (PartnerServer mailbox = TransJobs.Mailbox("enroll.xml", Response("ENROLL_TEST", "3")))
			{
				// The two trues fill AutoDownload and AutoProcessDownloads, in the order of the
				// column list.
				TransJobs.AddConfiguration("TestDownload", mailbox.Url, "CLIENT1", ", AutoDownload, AutoProcessDownloads, CorepointDownloadProcessorAQN", true, true, EnrollmentProcessor);

				JobRun.Start(typeof(DralanoVaultDownloaderJob));

				// Receive comes first and Acknowledge second, so a download is acknowledged only
				// after it has been fetched.
				Assert.Equal(new[] { "/Receive", "/Acknowledge" }, mailbox.Requests.Select(r => r.Path).ToArray());
				Assert.Equal("?TransmissionType=TestDownload&Id=7", mailbox.Requests[1].Query);
				Assert.Equal(1L, Convert.ToInt64(Engine.Scalar("SELECT COUNT(*) FROM TransmissionData WHERE TransmissionType = 'TestDownload' AND MessageProcessed = 1 AND IsError = 0 AND Filename = 'enroll.xml'")));
				// The response's TransmitStatus, 3, lands in TransmitStatusID, and its
				// ParsedContent becomes the TransmitStatus text.
				Assert.Equal(3, Convert.ToInt32(Engine.Scalar("SELECT TransmitStatusID FROM eEnrollmentsOutbound WHERE eEnrollmentsOutboundUid = @p0", _request)));
				Assert.Equal("Enrollment accepted", Engine.Scalar("SELECT TransmitStatus FROM eEnrollmentsOutbound WHERE eEnrollmentsOutboundUid = @p0", _request));
			}
		}

		[Fact]
		public void AResponseOfAnUnknownTypeIsKeptAsAnError()
		{
			using (PartnerServer mailbox = TransJobs.Mailbox("enroll.xml", Response("UNKNOWN_TEST", "3")))
			{
				TransJobs.AddConfiguration("TestDownload", mailbox.Url, "CLIENT1", ", AutoDownload, AutoProcessDownloads, CorepointDownloadProcessorAQN", true, true, EnrollmentProcessor);

				// The unknown type fails the run, but the download is still stored, with both
				// IsError and MessageProcessed set.
				Exception error = Assert.ThrowsAny<Exception>(() => JobRun.Start(typeof(DralanoVaultDownloaderJob)));

				Assert.Contains("An unknown Transmission Type has been received", Convert.ToString(Engine.Scalar("SELECT LastError FROM TransmissionData WHERE TransmissionType = 'TestDownload' AND IsError = 1 AND MessageProcessed = 1")));
				// The enrollment request is left as it was.
				Assert.Equal("Sent", Engine.Scalar("SELECT TransmitStatus FROM eEnrollmentsOutbound WHERE eEnrollmentsOutboundUid = @p0", _request));
			}
		}

		[Fact]
		public void AResponseForAPatientWithoutARequestIsAnExpectedFailure()
		{
			// The same response, but for an external ID that no patient has.
			using (PartnerServer mailbox = TransJobs.Mailbox("enroll.xml", Response("ENROLL_TEST", "3").Replace("TEST-EXT-1", "TEST-EXT-NONE")))
			{
				TransJobs.AddConfiguration("TestDownload", mailbox.Url, "CLIENT1", ", AutoDownload, AutoProcessDownloads, CorepointDownloadProcessorAQN", true, true, EnrollmentProcessor);

				// A ProcessingException fails the download alone, not the run.
				JobRun.Start(typeof(DralanoVaultDownloaderJob));

				Assert.Contains("no patient with external ID 'TEST-EXT-NONE'", Convert.ToString(Engine.Scalar("SELECT LastError FROM TransmissionData WHERE TransmissionType = 'TestDownload' AND IsError = 1")));
			}
		}
	}
}
