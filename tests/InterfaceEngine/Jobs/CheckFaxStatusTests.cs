using System;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Neo.Core;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Jobs
{
	/// <summary>The fax transmitter of a test fax server row: counts the status checks it is asked for.</summary>
	public class RecordingFax : IInterfaceFax
	{
		public static int Checks;

		public void SendRxFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext) { }

		public void SendDocumentFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext) { }

		public void CheckFaxStatus(IDBContext dbContext, ObjectContext objectContext)
		{
			Checks++;
		}
	}

	[Collection("Database")]
	public class CheckFaxStatusTests
	{
		private static void FaxServer(string aqn)
		{
			Engine.Sql("DELETE FROM ListFaxServer; DELETE FROM ErrorReport; DELETE FROM JobHistory;" +
				" INSERT INTO ListFaxServer (FaxServerUid, AQN, Inactive) VALUES (UUID(), @p0, 0)", aqn);
		}

		[Fact]
		public void AsksTheActiveFaxServersTransmitterForTheStatuses()
		{
			FaxServer(typeof(RecordingFax).FullName + ", " + typeof(RecordingFax).Assembly.GetName().Name);
			RecordingFax.Checks = 0;

			JobHistory run = JobRun.Run(JobRun.CheckFaxStatus);

			Assert.Equal(1, RecordingFax.Checks);
			Assert.Equal(0, run.Status);
		}

		[Fact]
		public void ATransmitterThatIsNoFaxIsReportedOnTheFaxSchedule()
		{
			FaxServer(typeof(object).AssemblyQualifiedName);

			JobRun.Run(JobRun.CheckFaxStatus);

			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM ErrorReport WHERE Message LIKE 'CheckFaxStatus failed%'"));
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0 AND Status = @p1 AND JobInfo LIKE '%failed.'",
				JobRun.CheckFaxStatus, (short)JobHistoryStatus.Error));
		}
	}
}
