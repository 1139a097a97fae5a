using System;
using System.Threading;
using System.Threading.Tasks;
using cyviRix.Framework.Context;
using cyviRix.Framework.Interfaces;
using cyviRix.FrameworkBO.Util.DependencyResolver;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;
using MySqlConnector;

namespace cyviRix.Tests.JobEngine
{
	/// <summary>
	/// Runs the job engine as host/Program.cs joins it, against the database of the CYVIRIX_DB_* variables, and reads and
	/// writes that database's rows.
	/// </summary>
	internal static class Engine
	{
		public static readonly Guid JobExampleJob = new Guid("17BCB95E-8AB2-4D31-9462-E4C1FF49B982");
		public static readonly Guid JobExampleSchedule = new Guid("5484A3F5-1C00-4DA2-B9AC-804C658903C5");
		public static readonly string Build = typeof(JobScheduler).Assembly.GetName().Version.ToString();

		/// <summary>
		/// Removes the rows of earlier tests (jobs and schedules named "Test ...", the engine's history, instance row and
		/// notifications) and leaves every schedule but the engine's own inactive, with the build the engine expects.
		/// </summary>
		public static void Reset()
		{
			Sql("DELETE FROM JobHistory; DELETE FROM ListAppServer;" +
				" DELETE FROM MessageTask WHERE MessageUid IN (SELECT MessageUid FROM Message WHERE MessageSubTypeUid = @p0);" +
				" DELETE FROM MessageUser WHERE MessageUid IN (SELECT MessageUid FROM Message WHERE MessageSubTypeUid = @p0);" +
				" DELETE FROM Message WHERE MessageSubTypeUid = @p0;" +
				" DELETE FROM JobNotification WHERE JobUid IN (SELECT JobUid FROM Job WHERE Name LIKE 'Test %');" +
				" DELETE FROM ListJob WHERE JobUid IN (SELECT JobUid FROM Job WHERE Name LIKE 'Test %');" +
				" DELETE FROM JobSchedule WHERE Name LIKE 'Test %'; DELETE FROM Job WHERE Name LIKE 'Test %';" +
				" UPDATE JobSchedule SET Inactive = 1 WHERE JobScheduleUid <> @p1; UPDATE VersionPRM SET PRMBuild = @p2 WHERE Status = 0",
				SystemGuid.JobEngineSubMessageType, SystemGuid.JobScheduler, Build);
		}

		public static Guid AddJob(Type jobClass, bool inactive = false)
		{
			Guid jobUid = Guid.NewGuid();
			Sql("INSERT INTO Job (JobUid, Name, AssemblyQualifiedName, Inactive) VALUES (@p0, @p1, @p2, @p3)",
				jobUid, "Test " + jobClass.Name, jobClass.FullName + ", " + jobClass.Assembly.GetName().Name, inactive);
			return jobUid;
		}

		/// <summary>
		/// A schedule that starts now (RunImmediately) unless a start time is given.
		/// </summary>
		public static Guid AddSchedule(Guid jobUid, Guid timeBaseUid, string interval, DateTime? startAt = null, bool inactive = false, string methodParams = null)
		{
			Guid scheduleUid = Guid.NewGuid();
			Sql("INSERT INTO JobSchedule (JobScheduleUid, Name, JobUid, JobScheduleTimeBaseUid, JobRepeatFrom, JobRepeatInterval, RunImmediately, Inactive, MethodParams)" +
				" VALUES (@p0, 'Test schedule', @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
				scheduleUid, jobUid, timeBaseUid, startAt ?? DateTime.Now, interval, startAt == null, inactive, methodParams);
			return scheduleUid;
		}

		/// <summary>
		/// Starts the engine, stops it (Cancel) after the given time or when it ends by itself, and waits for the jobs it
		/// started to finish.
		/// </summary>
		public static void Run(double seconds)
		{
			DBContext dbContext = Database();
			using (CompositionRootFactory rootFactory = new CompositionRootFactory())
			{
				JobScheduler scheduler = new JobScheduler(rootFactory, new JobInstanceCreator(rootFactory.CreateJobCompositionRoot(dbContext)));
				Task engine = Task.Factory.StartNew(() => scheduler.Start(new object[0], new IContext[] { dbContext }), TaskCreationOptions.LongRunning);
				engine.Wait(TimeSpan.FromSeconds(seconds));
				scheduler.Cancel = true;
				engine.Wait();
				for (int i = 0; i < 100 && Convert.ToInt32(Scalar("SELECT COUNT(*) FROM JobHistory WHERE DateEnded IS NULL")) > 0; i++)
				{
					Thread.Sleep(100);
				}
			}
		}

		/// <summary>The database, made the server's as host/Program.cs does.</summary>
		public static DBContext Database()
		{
			DBContext dbContext = DBContext.FromSettings();
			ServerRuntimeContext.CurrentRuntimeContext = new ServerRuntimeContext(Environment.MachineName, 8090, "cyviRix tests");
			PRMServerContext.CurrentMaster = new PRMServerContext(Environment.MachineName, 8090, dbContext);
			return dbContext;
		}

		public static void Sql(string sql, params object[] values)
		{
			using (MySqlConnection connection = Open())
			{
				Command(connection, sql, values).ExecuteNonQuery();
			}
		}

		public static object Scalar(string sql, params object[] values)
		{
			using (MySqlConnection connection = Open())
			{
				return Command(connection, sql, values).ExecuteScalar();
			}
		}

		public static long Count(string sql, params object[] values)
		{
			return Convert.ToInt64(Scalar(sql, values));
		}

		private static MySqlConnection Open()
		{
			MySqlConnection connection = new MySqlConnection(DBContext.FromSettings().ConnectString);
			connection.Open();
			return connection;
		}

		private static MySqlCommand Command(MySqlConnection connection, string sql, object[] values)
		{
			MySqlCommand command = new MySqlCommand(sql, connection);
			for (int i = 0; i < values.Length; i++)
			{
				command.Parameters.AddWithValue("@p" + i, values[i] is Guid ? values[i].ToString() : values[i]);
			}
			return command;
		}
	}
}
