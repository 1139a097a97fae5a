using System;
using cyviRix.Framework.Context;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.FrameworkBO.Util.DependencyResolver;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Neo.Core;

namespace cyviRix.Tests.InterfaceEngine
{
	/// <summary>
	/// Runs an interface-engine job as the engine does: the instance from JobInstanceCreator over a composition root with
	/// the interface engine's registry (host/Program.cs), then StartJob. Run does one run of a schedule of db/30_jobs.sql
	/// (the Job row's AssemblyQualifiedName, a JobHistory row, the schedule's MethodParams; a job's exception fails the run).
	/// </summary>
	internal static class JobRun
	{
		public static readonly Guid AdvancedMDListener = new Guid("4F029EF2-7FCE-45A0-BF9C-E4EB45AD6309");
		public static readonly Guid AdvancedMDLookUpDataListener = new Guid("FEC37DFE-7B22-459F-B2C3-1351B8E6DBD8");
		public static readonly Guid CheckFaxStatus = new Guid("0367D315-3D79-4A2E-981F-CAD47937E1ED");
		public static readonly Guid DiagnosisDescriptionLookup = new Guid("52DE14D5-7822-4D48-9ABF-C500200CB478");
		public static readonly Guid ERAMessageProcessor = new Guid("3A781514-5D6E-4376-88EF-F7B86E1FBD44");
		public static readonly Guid CareManagementSuperbills = new Guid("A5D00568-4CAC-438B-B0D9-1F856BE9815E");
		public static readonly Guid CircleLinkCCMGetBatchData = new Guid("5AD285F9-F33A-4BF8-B15F-E1521B134251");
		public static readonly Guid PersiviaCCMGetBatchData = new Guid("6971206A-66C3-4152-91E9-3690B96FAF1B");
		public static readonly Guid PointClickCareNightlyJob = new Guid("260625AB-06E5-423F-8999-D9AA2EE3ACF4");
		public static readonly Guid GenericSendDelimitedFile = new Guid("F544B4B2-2D77-4F17-9371-3BA9D74FBB52");
		public static readonly Guid SendFax = new Guid("B0A7C5E2-6F3D-4E8A-9C41-2D7E5F8A1B63");
		public static readonly Guid MessageTransmission = new Guid("82AAA981-FC37-4D09-814C-5AFBD1A99761");
		public static readonly Guid HL7PartnerListener = new Guid("8B388772-9787-4978-80E6-815F8AF2185B");
		public static readonly Guid ActXReceiveORUResults = new Guid("7605BDA2-395B-47EE-9B04-E0121FCFB083");

		/// <summary>Runs the schedule's job (with these MethodParams when given) and returns its history row: Status, JobInfo.</summary>
		public static JobHistory Run(Guid scheduleUid, string methodParams = null)
		{
			if (methodParams != null)
			{
				Engine.Sql("UPDATE JobSchedule SET MethodParams = @p0 WHERE JobScheduleUid = @p1", methodParams, scheduleUid);
			}
			DBContext dbContext = Engine.Database();
			using (ObjectContext objectContext = dbContext.GetObjectContext("RunningJob"))
			{
				JobSchedule schedule = new JobScheduleFactory(objectContext).FindObject(scheduleUid);
				JobHistory history = new JobHistoryFactory(objectContext).CreateObject();
				history.JobScheduleUid = scheduleUid;
				history.DateStarted = DateTime.Now;
				objectContext.SaveChanges();
				try
				{
					Start(dbContext, schedule.Job.AssemblyQualifiedName, history, schedule.MethodParams);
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

		/// <summary>Runs the job class once with a history row of the schedule that is not saved; its exceptions reach the caller.</summary>
		public static void Start(Type jobType, string methodParams = null, Guid? jobScheduleUid = null)
		{
			DBContext dbContext = Engine.Database();
			using (ObjectContext objectContext = dbContext.GetObjectContext("JobRun.Start", false))
			{
				JobHistory history = new JobHistoryFactory(objectContext).CreateObject();
				history.JobScheduleUid = jobScheduleUid ?? Guid.NewGuid();
				Start(dbContext, jobType.FullName + ", " + jobType.Assembly.GetName().Name, history, methodParams);
			}
		}

		/// <summary>One run of the interface engine's MessageProcessor: it consumes the received messages and generates the actions' ones.</summary>
		public static void RunMessageProcessor()
		{
			Start(typeof(MessageProcessor));
		}

		private static void Start(DBContext dbContext, string aqn, JobHistory history, string methodParams)
		{
			using (CompositionRootFactory rootFactory = new CompositionRootFactory(new InterfaceEngineRegistry()))
			{
				new JobInstanceCreator(rootFactory.CreateJobCompositionRoot(dbContext)).CreateJobInstance(aqn).StartJob(history, dbContext, methodParams);
			}
		}
	}
}
