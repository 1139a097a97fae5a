using System;
using System.Collections.Generic;
using cyviRix.Prm.BusinessObject;
using Xunit;

namespace cyviRix.Tests.JobEngine
{
	/// <summary>
	/// The job engine as the host runs it, against the database: schedules fire, history and notifications are written,
	/// and the engine refuses to start where it must.
	/// </summary>
	[Collection("Database")]
	public class JobSchedulerTests
	{
		public JobSchedulerTests()
		{
			// xUnit builds a new instance for each test, so the reset runs before every test.
			Engine.Reset();
		}

		[Fact]
		public void SampleScheduleRunsJobExampleEveryFewSeconds()
		{
			Engine.Sql("UPDATE JobSchedule SET Inactive = 0, RunImmediately = 1 WHERE JobScheduleUid = @p0", Engine.JobExampleSchedule);

			Engine.Run(7.5);

			// The run window should fit at least two successful runs of the sample job.
			Assert.True(Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0 AND Status = 0 AND JobInfo = 'Success'", Engine.JobExampleSchedule) >= 2);
			Assert.Equal(0L, Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0 AND Status <> 0", Engine.JobExampleSchedule));
			// RunImmediately is one-shot; the engine has claimed the database and closed its own history row.
			Assert.Equal(0L, Engine.Count("SELECT COUNT(*) FROM JobSchedule WHERE JobScheduleUid = @p0 AND RunImmediately = 1", Engine.JobExampleSchedule));
			// A started engine registers itself in ListAppServer under this machine's name.
			Assert.Equal(Environment.MachineName, Engine.Scalar("SELECT AppServerName FROM ListAppServer WHERE Type = 'JobEngine'"));
			// The stop is recorded under the scheduler's own schedule uid, not the job's.
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0 AND JobInfo LIKE 'Job engine has been stopped on:%'", SystemGuid.JobScheduler));
		}

		[Fact]
		public void RunOnceScheduleFiresOnce()
		{
			// The run-once schedule starts two seconds from now, inside the run window, and must
			// produce exactly one history row.
			Guid schedule = Engine.AddSchedule(Engine.JobExampleJob, SystemGuid.JobTimeIntervalRunOnce, "", DateTime.Now.AddSeconds(2));

			Engine.Run(6);

			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0 AND Status = 0", schedule));
		}

		[Fact]
		public void FailingJobWritesFailureAndTellsTheNotificationPersons()
		{
			Guid job = Engine.AddJob(typeof(FailingJob));
			Guid user = Guid.NewGuid(), group = Guid.NewGuid();
			// A single user and a single group both subscribe to the job's failures.
			// NotifyOnSuccess is off.
			Engine.Sql("INSERT INTO UserPRM (UserPRMUid) VALUES (@p0); INSERT INTO ListUserGroup (ListUserGroupUid) VALUES (@p1);" +
				" INSERT INTO ListJob (ListJobUid, JobUid, NotifyOnSuccess, NotifyOnFailure) VALUES (UUID(), @p2, 0, 1);" +
				" INSERT INTO JobNotification (JobNotificationUid, JobUid, MemberUserUid) VALUES (UUID(), @p2, @p0);" +
				" INSERT INTO JobNotification (JobNotificationUid, JobUid, MemberUserGroupUid) VALUES (UUID(), @p2, @p1)", user, group, job);
			// With a 60-second interval, only one run fits in the window.
			Guid schedule = Engine.AddSchedule(job, SystemGuid.JobTimeIntervalSeconds, "60");

			Engine.Run(3);

			// JobInfo carries the schedule name and then the exception's message.
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0 AND Status = 1 AND JobInfo LIKE @p1",
				schedule, "Exception thrown by Job: Test schedule Message: " + FailingJob.Failure + "%"));
			object message = Engine.Scalar("SELECT MessageUid FROM Message WHERE MessageTypeUid = @p0 AND MessageSubTypeUid = @p1",
				SystemGuid.TaskMessageType, SystemGuid.JobEngineSubMessageType);
			Assert.NotNull(message);
			Assert.Contains(FailingJob.Failure, (string)Engine.Scalar("SELECT Note FROM MessageTask WHERE MessageUid = @p0", message));
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM MessageUser WHERE MessageUid = @p0 AND UserUid = @p1", message, user));
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM MessageUser WHERE MessageUid = @p0 AND UserGroupUid = @p1", message, group));
		}

		[Fact]
		public void TwoSchedulesOfOneJobNeverRunAtTheSameTime()
		{
			Guid job = Engine.AddJob(typeof(SlowJob));
			Guid first = Engine.AddSchedule(job, SystemGuid.JobTimeIntervalSeconds, "1");
			Guid second = Engine.AddSchedule(job, SystemGuid.JobTimeIntervalSeconds, "1");

			Engine.Run(6);

			Assert.True(Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0", first) > 0);
			Assert.True(Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0", second) > 0);
			// Two history rows overlap when each one starts before the other ends. Zero such pairs
			// means the runs were serialized.
			Assert.Equal(0L, Engine.Count("SELECT COUNT(*) FROM JobHistory a JOIN JobHistory b ON a.JobScheduleUid = @p0 AND b.JobScheduleUid = @p1" +
				" WHERE a.DateStarted < b.DateEnded AND b.DateStarted < a.DateEnded", first, second));
		}

		[Fact]
		public void InactiveScheduleOrJobIsDropped()
		{
			Guid inactiveSchedule = Engine.AddSchedule(Engine.JobExampleJob, SystemGuid.JobTimeIntervalSeconds, "1", inactive: true);
			// One schedule is inactive itself. The other is active but points to an inactive job.
			Guid inactiveJobSchedule = Engine.AddSchedule(Engine.AddJob(typeof(SlowJob), inactive: true), SystemGuid.JobTimeIntervalSeconds, "1");

			Engine.Run(3);

			Assert.Equal(0L, Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid IN (@p0, @p1)", inactiveSchedule, inactiveJobSchedule));
		}

		[Fact]
		public void DependencyInjectionJobIsBuiltByTheCompositionRoot()
		{
			Guid schedule = Engine.AddSchedule(Engine.AddJob(typeof(InjectedJob)), SystemGuid.JobTimeIntervalSeconds, "60",
				methodParams: "<Control Name='MaxRows' Value='5'/>");

			Engine.Run(3);

			Assert.Equal("<Control Name='MaxRows' Value='5'/>", InjectedJob.LastParams);
			// When CYVIRIX_DB_NAME is unset, the expected database is cyvirix_prm.
			Assert.Equal(Environment.GetEnvironmentVariable("CYVIRIX_DB_NAME") ?? "cyvirix_prm", InjectedJob.LastDatabase);
			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0 AND Status = 0", schedule));
		}

		[Fact]
		public void MismatchedBuildIsRefused()
		{
			// A build that differs from the running engine's makes it refuse to start. The message
			// quotes the database's build as the expected one.
			Engine.Sql("UPDATE VersionPRM SET PRMBuild = '10.9.0.0' WHERE Status = 0");
			Engine.Sql("UPDATE JobSchedule SET Inactive = 0, RunImmediately = 1 WHERE JobScheduleUid = @p0", Engine.JobExampleSchedule);

			Engine.Run(5);

			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0 AND Status = 1 AND NeedNotification = 1" +
				" AND JobInfo LIKE '%the expected version is 10.9.0.0'", SystemGuid.JobScheduler));
			Assert.Equal(0L, Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0", Engine.JobExampleSchedule));
			// A refused engine never registers itself.
			Assert.Equal(0L, Engine.Count("SELECT COUNT(*) FROM ListAppServer"));
		}

		[Fact]
		public void SecondInstanceIsRefused()
		{
			// Another engine is already registered. The refusal names it as
			// server:port::dbserver::dbname.
			Engine.Sql("INSERT INTO ListAppServer (ListAppServerUid, Type, AppServerName, Port, DBServerName, DBName) VALUES (UUID(), 'JobEngine', 'OTHERSERVER', 8090, '127.0.0.1', 'prm')");

			Engine.Run(5);

			Assert.Equal(1L, Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0 AND Status = 1" +
				" AND JobInfo LIKE 'A duplicate job engine was not allowed to start.%OTHERSERVER:8090::127.0.0.1::prm%'", SystemGuid.JobScheduler));
			Assert.Equal(0L, Engine.Count("SELECT COUNT(*) FROM JobHistory WHERE JobScheduleUid = @p0 AND Status = 0", SystemGuid.JobScheduler));
		}
	}
}
