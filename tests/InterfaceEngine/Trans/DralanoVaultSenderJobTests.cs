using System;
using System.Linq;
using cyviRix.Framework.InterfaceEngine.DralanoVault;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Trans
{
	/// <summary>
	/// The Corepoint sender jobs, created through the dependency-injection factory as the engine does, against a local
	/// mailbox service.
	/// </summary>
	[Collection("Database")]
	public class DralanoVaultSenderJobTests : IDisposable
	{
		private const int Transmitted = 2, TransmissionError = 500;

		public DralanoVaultSenderJobTests()
		{
			TransJobs.Reset();
		}

		public void Dispose()
		{
			TransJobs.Reset();
		}

		private static object Outbound(string column, Guid uid)
		{
			return Engine.Scalar("SELECT " + column + " FROM TransmissionOutbound WHERE TransmissionOutboundUid = @p0", uid);
		}

		[Fact]
		public void SendsTheQueuedMessageToTheMailboxOfItsType()
		{
			using (PartnerServer mailbox = new PartnerServer(r => Tuple.Create(200, "")))
			{
				TransJobs.AddConfiguration("TestSend", mailbox.Url);
				Guid outbound = TransJobs.AddOutbound("TestSend", "<Message>1</Message>");

				JobRun.Start(typeof(DralanoVaultSenderJob));

				PartnerServer.Request send = Assert.Single(mailbox.Requests);
				Assert.Equal("/Send", send.Path);
				Assert.Equal("?TransmissionType=TestSend", send.Query);
				Assert.Equal("<Message>1</Message>", send.Body);
				Assert.Equal("CLIENT1", send.Headers["ClientID"]);
				Assert.Equal(Transmitted, Convert.ToInt32(Outbound("Status", outbound)));
				Assert.Equal(1, Convert.ToInt32(Outbound("NumberOfTransmissionAttempts", outbound)));
			}
		}

		[Fact]
		public void RefusedMessageIsMarkedInErrorAndWaitsForItsNextAttempt()
		{
			using (PartnerServer mailbox = new PartnerServer(r => Tuple.Create(500, "mailbox full")))
			{
				TransJobs.AddConfiguration("TestRefused", mailbox.Url);
				Guid outbound = TransJobs.AddOutbound("TestRefused", "<Message>2</Message>");

				Exception error = Assert.ThrowsAny<Exception>(() => JobRun.Start(typeof(DralanoVaultSenderJob)));

				Assert.Contains("Transmission to Corepoint mailbox failed", error.Message);
				Assert.Equal(TransmissionError, Convert.ToInt32(Outbound("Status", outbound)));
				Assert.Contains("Transmission to Corepoint mailbox failed", (string)Outbound("LastError", outbound));
				Assert.True((DateTime)Outbound("NextSendAttempt", outbound) > DateTime.Now.AddSeconds(30));

				// The first retry waits a minute: a second run sends nothing.
				JobRun.Start(typeof(DralanoVaultSenderJob));
				Assert.Single(mailbox.Requests);
			}
		}

		[Fact]
		public void AFailedMatrixcareSendKeepsTheTransactionTypeItSendsAgain()
		{
			TransJobs.AddConfiguration("TestMatrixcare", null, "CLIENT1", ", CorepointSenderAQN", "cyviRix.Framework.InterfaceEngine.Transmission.Matrixcare, InterfaceEngine");
			Guid outbound = TransJobs.AddOutbound("TestMatrixcare", "A");

			// No active Matrixcare partner: the send fails.
			Assert.ThrowsAny<Exception>(() => JobRun.Start(typeof(DralanoVaultSenderJob)));

			Assert.Equal(TransmissionError, Convert.ToInt32(Outbound("Status", outbound)));
			Assert.Equal("A", Outbound("RawMessage", outbound));
		}

		[Fact]
		public void CreatesTheMailboxOfAnActivePartnerFirst()
		{
			using (PartnerServer mailbox = new PartnerServer(r => Tuple.Create(200,
				r.Path == "/CreateMailbox" ? "<Mailbox><ClientID>NEWCLIENT</ClientID><MachineID>NEWMACHINE</MachineID></Mailbox>" : "")))
			{
				Guid partner = Guid.NewGuid();
				Engine.Sql("INSERT INTO ListIntegrationPartner (IntegrationPartnerUid, Name, Inactive) VALUES (@p0, 'Test partner', 0)", partner);
				try
				{
					Guid configuration = TransJobs.AddConfiguration("TestMailbox", mailbox.Url, null, ", IntegrationPartnerUid", partner);
					TransJobs.AddOutbound("TestMailbox", "<Message>3</Message>");

					JobRun.Start(typeof(DralanoVaultSenderJob));

					Assert.Equal(new[] { "/CreateMailbox", "/Send" }, mailbox.Requests.Select(r => r.Path).ToArray());
					Assert.Contains("<TransmissionType>TestMailbox</TransmissionType>", mailbox.Requests[0].Body);
					Assert.Equal("NEWCLIENT", mailbox.Requests[1].Headers["ClientID"]);
					Assert.Equal("NEWMACHINE", Engine.Scalar("SELECT CorepointMachineID FROM TransmissionConfiguration WHERE TransmissionConfigurationUid = @p0", configuration));
					Assert.Equal(1, Convert.ToInt32(Engine.Scalar("SELECT IntegerValue FROM ListProductParameter WHERE ParameterName = 'CreateCorepointMailboxAttempt' AND GuidValue = @p0", configuration)));
				}
				finally
				{
					Engine.Sql("DELETE FROM ListIntegrationPartner WHERE IntegrationPartnerUid = @p0", partner);
				}
			}
		}

		[Fact]
		public void MessageQueuedWithoutTextIsGeneratedByTheDataExporter()
		{
			using (PartnerServer mailbox = new PartnerServer(r => Tuple.Create(200, "")))
			{
				TransJobs.AddConfiguration("TestExport", mailbox.Url);
				Guid outbound = TransJobs.AddOutbound("TestExport", null);
				Guid appointment = Guid.NewGuid();
				Engine.Sql("UPDATE TransmissionOutbound SET ForeignObjectUid = @p1, Description = 'Document request' WHERE TransmissionOutboundUid = @p0", outbound, appointment);

				JobRun.Start(typeof(DralanoVaultSenderJob));

				string sent = Assert.Single(mailbox.Requests).Body;
				Assert.Contains("<ForeignObjectUid>" + appointment + "</ForeignObjectUid>", sent);
				Assert.Contains("<Description>Document request</Description>", sent);
				Assert.Equal(sent, Outbound("RawMessage", outbound));
			}
		}

		[Fact]
		public void ERxSenderSendsOnlyTheTypesOfItsParameters()
		{
			using (PartnerServer mailbox = new PartnerServer(r => Tuple.Create(200, "")))
			{
				TransJobs.AddConfiguration("TestErx", mailbox.Url, "CLIENT1", ", AutoSend", false);
				TransJobs.AddConfiguration("TestOther", mailbox.Url, "CLIENT1", ", AutoSend", false);
				Guid erx = TransJobs.AddOutbound("TestErx", "<Rx/>");
				Guid other = TransJobs.AddOutbound("TestOther", "<Other/>");

				JobRun.Start(typeof(ERxCorepointSenderJob), "<Params><TransmissionType>TestErx</TransmissionType></Params>");

				Assert.Equal("<Rx/>", Assert.Single(mailbox.Requests).Body);
				Assert.Equal(Transmitted, Convert.ToInt32(Outbound("Status", erx)));
				Assert.Equal(0, Convert.ToInt32(Outbound("Status", other)));
			}
		}
	}
}
