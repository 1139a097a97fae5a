using System;
using cyviRix.Framework.InterfaceEngine.DralanoVault;
using cyviRix.Framework.InterfaceEngine.DralanoVault.CustomClasses;
using cyviRix.Tests.InterfaceEngine.Trans;
using cyviRix.Tests.JobEngine;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Residual
{
	/// <summary>
	/// Patients' SMS replies downloaded from the Corepoint mailbox by the downloader job, processed by the texting
	/// download processor that the composition root builds with the SMS reply services.
	/// </summary>
	[Collection("Database")]
	public class SMSReplyTests : IDisposable
	{
		private const string Reply = "<SMSReply><From>5551234</From><Body>YES</Body></SMSReply>";

		public SMSReplyTests()
		{
			TransJobs.Reset();
			Engine.Sql("DELETE FROM SMSReplyHistory");
		}

		public void Dispose()
		{
			TransJobs.Reset();
		}

		[Theory]
		[InlineData(Reply, true)]
		[InlineData("YES", false)]
		public void ADownloadedReplyIsRecordedInTheHistory(string reply, bool recorded)
		{
			using (PartnerServer mailbox = TransJobs.Mailbox("reply.xml", reply))
			{
				TransJobs.AddConfiguration("TestSMS", mailbox.Url, "CLIENT1", ", AutoDownload, AutoProcessDownloads, CorepointDownloadProcessorAQN", true, true,
					typeof(TextingSMSCorepointDownloadProcessor).FullName + ", InterfaceEngine");

				// A reply that is no XML fails its download, and the run reports it.
				Exception failure = Record.Exception(() => JobRun.Start(typeof(DralanoVaultDownloaderJob)));

				Assert.Equal(recorded, failure == null);
				Assert.Equal(recorded ? Reply : null, Engine.Scalar("SELECT ReplyXml FROM SMSReplyHistory"));
				Assert.Equal(recorded ? 0 : 1, Convert.ToInt32(Engine.Scalar("SELECT IsError FROM TransmissionData WHERE TransmissionType = 'TestSMS' AND MessageProcessed = 1")));
			}
		}
	}
}
