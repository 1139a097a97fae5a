using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using cyviRix.Framework.Context;
using ApplicationServer.Interfaces.Jobs;
using cyviRix.FrameworkBO.Util.DependencyResolver;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Neo.Core;

namespace cyviRix.Tests.InterfaceEngine.Jobs
{
	/// <summary>
	/// Runs a job of db/30_jobs.sql as the engine's run of one schedule does: the instance from the Job row's
	/// AssemblyQualifiedName (JobInstanceCreator), a JobHistory row of the schedule, StartJob with the schedule's
	/// MethodParams; a job's exception fails the run. Also a small HTTP server for the partner services the jobs call.
	/// </summary>
	internal static class JobRun
	{
		public static readonly Guid AdvancedMDListener = new Guid("4F029EF2-7FCE-45A0-BF9C-E4EB45AD6309");
		public static readonly Guid AdvancedMDLookUpDataListener = new Guid("FEC37DFE-7B22-459F-B2C3-1351B8E6DBD8");
		public static readonly Guid CheckFaxStatus = new Guid("0367D315-3D79-4A2E-981F-CAD47937E1ED");
		public static readonly Guid DiagnosisDescriptionLookup = new Guid("52DE14D5-7822-4D48-9ABF-C500200CB478");
		public static readonly Guid ERAMessageProcessor = new Guid("3A781514-5D6E-4376-88EF-F7B86E1FBD44");
		public static readonly Guid CareManagementSuperbills = new Guid("A5D00568-4CAC-438B-B0D9-1F856BE9815E");

		public static DBContext Database()
		{
			DBContext dbContext = DBContext.FromSettings();
			ServerRuntimeContext.CurrentRuntimeContext = new ServerRuntimeContext(Environment.MachineName, 8090, "cyviRix interface engine tests");
			PRMServerContext.CurrentMaster = new PRMServerContext(Environment.MachineName, 8090, dbContext);
			return dbContext;
		}

		/// <summary>Runs the schedule's job (with these MethodParams when given) and returns its history row: Status, JobInfo.</summary>
		public static JobHistory Run(Guid scheduleUid, string methodParams = null)
		{
			if (methodParams != null)
			{
				Engine.Sql("UPDATE JobSchedule SET MethodParams = @p0 WHERE JobScheduleUid = @p1", methodParams, scheduleUid);
			}
			DBContext dbContext = Database();
			using (CompositionRootFactory rootFactory = new CompositionRootFactory())
			using (ObjectContext objectContext = dbContext.GetObjectContext("RunningJob"))
			{
				JobSchedule schedule = new JobScheduleFactory(objectContext).FindObject(scheduleUid);
				IJobInstance job = new JobInstanceCreator(rootFactory.CreateJobCompositionRoot(dbContext)).CreateJobInstance(schedule.Job.AssemblyQualifiedName);
				JobHistory history = new JobHistoryFactory(objectContext).CreateObject();
				history.JobScheduleUid = scheduleUid;
				history.DateStarted = DateTime.Now;
				objectContext.SaveChanges();
				try
				{
					job.StartJob(history, dbContext, schedule.MethodParams);
				}
				catch (Exception e)
				{
					history.Status = 1;
					history.JobInfo += e.GetType().Name + ": " + e.Message;
				}
				history.DateEnded = DateTime.Now;
				objectContext.SaveChanges();
				return history;
			}
		}

		public static long Count(string sql, params object[] values)
		{
			return Convert.ToInt64(Engine.Scalar(sql, values));
		}

		/// <summary>
		/// Answers each request on a free local port with respond(path, body) until disposed; the URL ends with '/'.
		/// </summary>
		public sealed class Server : IDisposable
		{
			private readonly HttpListener listener = new HttpListener();
			private readonly Thread thread;
			public readonly string Url;
			public readonly StringBuilder Requests = new StringBuilder();

			public Server(Func<string, string, string> respond)
			{
				int port = new Random().Next(20000, 40000);
				Url = "http://127.0.0.1:" + port + "/";
				listener.Prefixes.Add(Url);
				listener.Start();
				thread = new Thread(() =>
				{
					while (listener.IsListening)
					{
						HttpListenerContext context;
						try { context = listener.GetContext(); } catch (Exception) { return; }
						string body = new StreamReader(context.Request.InputStream).ReadToEnd();
						lock (Requests) Requests.AppendLine(context.Request.Url.AbsolutePath + " " + context.Request.Headers["Cookie"] + " " + body);
						byte[] reply = Encoding.UTF8.GetBytes(respond(context.Request.Url.AbsolutePath, body));
						context.Response.ContentType = "text/xml; charset=utf-8";
						context.Response.OutputStream.Write(reply, 0, reply.Length);
						context.Response.Close();
					}
				}) { IsBackground = true };
				thread.Start();
			}

			public void Dispose()
			{
				listener.Stop();
				listener.Close();
			}
		}
	}
}
