using System;
using System.Text;
using cyviRix.Framework.InterfaceEngine.DralanoVault;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// A partner's own sender named by its transmission configuration (CircleLinkCCDA): the sender job hands it the
	/// queued CCDA, which it exports through the CircleLink REST client to a local stand-in of the partner.
	/// </summary>
	[Collection("Database")]
	public class CircleLinkCCDATests : IDisposable
	{
		/// <summary>
		/// A new patient per test keeps the consent row and the queued message's PatientUid apart
		/// from other tests' data.
		/// </summary>
		private readonly Guid _patient = Guid.NewGuid();

		public CircleLinkCCDATests()
		{
			TransJobs.Reset();
			Engine.Sql("INSERT INTO Person (PersonUid, FirstName, LastName) VALUES (@p0, 'Ann', 'Test')", _patient);
		}

		public void Dispose()
		{
			TransJobs.Reset();
			// Consent rows are deleted before the Person they point to. The partner row has a
			// fixed system uid shared by every test, so it is removed each time before Queue
			// inserts it again.
			Engine.Sql("DELETE FROM RelHL7PartnerPatientConsent WHERE PatientUid = @p0; DELETE FROM Person WHERE PersonUid = @p0; DELETE FROM ListIntegrationPartner WHERE IntegrationPartnerUid = @p1",
				_patient, SystemGuid.ListIntegrationPartnerCircleLinkUid);
		}

		private Guid Queue(PartnerServer circleLink, bool consented)
		{
			// The partner's AdditionalOutboundXML carries the base URL and credentials. The
			// export's Basic header is built from userName:password.
			Engine.Sql("INSERT INTO ListIntegrationPartner (IntegrationPartnerUid, Name, Inactive, AdditionalOutboundXML) VALUES (@p0, 'CircleLink', 0, @p1);" +
				" INSERT INTO RelHL7PartnerPatientConsent (RelHL7PartnerPatientConsentUid, PatientUid, IntegrationPartnerUid, IsConsented) VALUES (UUID(), @p2, @p0, @p3)",
				SystemGuid.ListIntegrationPartnerCircleLinkUid, "<settings baseUrl=\"" + circleLink.Url + "\" userName=\"cl-user\" password=\"cl-password\"/>", _patient, consented);
			TransJobs.AddConfiguration("TestCircleLink", null, "CLIENT1", ", CorepointSenderAQN", "cyviRix.Framework.InterfaceEngine.Transmission.CircleLinkCCDA, InterfaceEngine");
			Guid outbound = TransJobs.AddOutbound("TestCircleLink", "<ClinicalDocument/>");
			// The partner's consent is looked up through the outbound row's patient, so PatientUid
			// is set on the row AddOutbound created.
			Engine.Sql("UPDATE TransmissionOutbound SET PatientUid = @p1 WHERE TransmissionOutboundUid = @p0", outbound, _patient);
			return outbound;
		}

		[Fact]
		public void ExportsTheConsentedPatientsCcda()
		{
			using (PartnerServer circleLink = new PartnerServer(r => Tuple.Create(200, "{}")))
			{
				Guid outbound = Queue(circleLink, true);

				JobRun.Start(typeof(DralanoVaultSenderJob));

				PartnerServer.Request export = Assert.Single(circleLink.Requests);
				Assert.Equal("/ccd", export.Path);
				Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("cl-user:cl-password")), export.Headers["Authorization"]);
				// No provider is given, so it serialises as null beside the queued document text.
				Assert.Equal("{\"ccd\":\"<ClinicalDocument/>\",\"provider\":null}", export.Body);
				Assert.Equal(2, Convert.ToInt32(Engine.Scalar("SELECT Status FROM TransmissionOutbound WHERE TransmissionOutboundUid = @p0", outbound)));
			}
		}

		[Fact]
		public void NothingIsSentWithoutThePatientsConsent()
		{
			using (PartnerServer circleLink = new PartnerServer(r => Tuple.Create(200, "{}")))
			{
				Guid outbound = Queue(circleLink, false);

				// A missing consent fails the run, no request reaches the partner, and the reason
				// is kept in LastError.
				Assert.ThrowsAny<Exception>(() => JobRun.Start(typeof(DralanoVaultSenderJob)));

				Assert.Empty(circleLink.Requests);
				Assert.Contains("Missing patient consent", (string)Engine.Scalar("SELECT LastError FROM TransmissionOutbound WHERE TransmissionOutboundUid = @p0", outbound));
			}
		}
	}
}
