/*
 * Runs as a long-lived service task that checks this server against the database, loads job
 * schedules into a timer and launches each due job on a pool thread. Start picks the DBContext,
 * validates the engine, creates the ReportTimer with JobTimer_Elapsed as its handler, writes a
 * history row and loads every schedule. It then loops once a second, revalidating and reloading
 * schedules about every minute until Cancel is set. Elapsed events either call StartScheduledJob,
 * which queues startMethod on the ThreadPool, or park the entry in jobPendingQueue for
 * ProcessJobPendingQueued to retry. runningJobs maps each schedule uid to its RunningJobInfo and
 * is shared by timer callbacks, pool threads and the GetRunningJobs readers, while a static map
 * holds engine state per DBContext.
 */
using ApplicationServer.Interfaces.Jobs;
using cyviRix.Framework;
using cyviRix.Framework.Context;
using cyviRix.Framework.CustomAttributes;
using cyviRix.Framework.Exceptions;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.Service;
using cyviRix.Framework.Util;
using cyviRix.Prm.BusinessObject;
using cyviRix.JobEngine.ScheduleTimer;
using Neo;
using Neo.Core;
using Neo.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace cyviRix.JobEngine.Jobs
{
    [DependencyInjectionPersistentServiceTask]
    public class JobScheduler : IServiceTask
    {
        protected static readonly log4net.ILog logger = cyviRix.Framework.Util.Logging.MyLogger;

		 private readonly ICompositionRootFactory _compositionRootFactory;
		 private readonly IJobInstanceCreator _jobInstanceCreator;
      /// <summary>
      /// Only the two collections are created here. DBContext, reportTimer and myInstance are set
      /// in Start and ValidateJobEngine, so the scheduling, timer and job methods need Start to
      /// have run first.
      /// </summary>
      public JobScheduler(ICompositionRootFactory compositionRootFactory, IJobInstanceCreator jobInstanceCreator)
      {
			_compositionRootFactory = compositionRootFactory;
			_jobInstanceCreator = jobInstanceCreator;
         runningJobs = new Dictionary<Guid, RunningJobInfo>();
         jobPendingQueue = new List<RunningJobInfo>();
      }

      #region Job Engine State
      /// <summary>
      /// Start sets Starting, ValidateJobEngine sets Running or Disabled, and the finally block of
      /// Start sets Stopped; Unknown is only returned by JobEngineCheck for a context that no
      /// instance has registered.
      /// </summary>
      public enum JobEngineState
      {
         Starting,
         Running,
         Disabled,
         Unknown,
         Stopped
      }
      /// <summary>
      /// Static, so every JobScheduler instance shares this one map, keyed by IDBContext with the
      /// dictionary's default comparer; entries are overwritten but never removed.
      /// </summary>
      private static Dictionary<IDBContext, JobEngineState> RunningJobEngineList = new Dictionary<IDBContext, JobEngineState>();

      public Guid JobEngineID { get; set; }
      public DBContext DBContext { get; private set; }

      /// <summary>
      /// Inserts or overwrites the state under the same lock that JobEngineCheck takes, so a reader
      /// never sees the map mid-update.
      /// </summary>
      private static void UpdateJobEngineState(IDBContext dbContext, JobEngineState newState)
      {
         lock (RunningJobEngineList)
         {
            if (RunningJobEngineList.ContainsKey(dbContext))
            {
               RunningJobEngineList[dbContext] = newState;
            }
            else
            {
               RunningJobEngineList.Add(dbContext, newState);
            }
         }
      }

      public static JobEngineState JobEngineCheck(IDBContext dbContext)
      {
         lock (RunningJobEngineList)
         {
            if (RunningJobEngineList.ContainsKey(dbContext))
            {
               return RunningJobEngineList[dbContext];
            }
            else
            {
               return JobEngineState.Unknown;
            }
         }
      }

      /// <summary>
      /// Uses only the first row of the first table returned by RegistrationLoadSettings; when
      /// there is no table or no row, the RegistrationInfo comes back with its default values. The
      /// dataset is disposed in the finally block even when reading a column throws.
      /// </summary>
      public static ApplicationServer.Interfaces.RegistrationInfo GetRegistrationInfoForJobs(ObjectContext objectContext)
      {
         ApplicationServer.Interfaces.RegistrationInfo regInfo = new ApplicationServer.Interfaces.RegistrationInfo();
         DataSet ds = null;
         try
         {
            ds = objectContext.DbDataStore.FetchDataSet("RegistrationLoadSettings");
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
               regInfo.URL = ds.Tables[0].Rows[0]["RegistrationURL"].ToString();
               regInfo.CustomerName = ds.Tables[0].Rows[0]["CustomerName"].ToString();
               regInfo.CustomerNumber = ds.Tables[0].Rows[0]["CustomerNumber"].ToString();
               // new Guid throws FormatException when the text is not a GUID, for example the
               // empty string that ToString gives for a DBNull column.
               regInfo.CustomerUid = new Guid(ds.Tables[0].Rows[0]["CustomerUid"].ToString());
               regInfo.CustomerLicense = ds.Tables[0].Rows[0]["CustomerLicense"].ToString();
               // TestLicense is true only when the column text is exactly "1"; any other value,
               // including "true", gives false.
               regInfo.TestLicense = ds.Tables[0].Rows[0]["TestLicense"].ToString() == "1";
               regInfo.ReplicationMode = Convert.ToInt32(ds.Tables[0].Rows[0]["ReplicationMode"]);

               // An empty URL falls back to the product resource string and is logged as a
               // warning; an empty customer name falls back to the machine name.
               if (string.IsNullOrEmpty(regInfo.URL))
               {
                  regInfo.URL = ResourceLoader.GetProductString("LicenseServer");
                  cyviRix.Framework.Util.Logging.MyLogger.Warn("Registration URL is from ProductResouces: " + regInfo.URL);
               }
               if (string.IsNullOrEmpty(regInfo.CustomerName))
               {
                  regInfo.CustomerName = System.Environment.MachineName;
               }
            }
         }
         finally
         {
            if (ds != null)
            {
               ds.Dispose();
               ds = null;
            }
         }
         return regInfo;
      }


      #endregion

      #region Running Jobs
      /// <summary>
      /// Returned by StatusMessage; Start sets it once the engine runs and again when it stops.
      /// </summary>
      protected string _statusMsg = string.Empty;

      /// <summary>
      /// Runs the checks in order: this assembly's version against the VersionPRM build, then the
      /// business object assembly against the same build, then the single JobEngine row in
      /// ListAppServer against this instance. Each of these runs only when the previous ones
      /// passed, and the ListAppServer row is written only when all three pass. The replication
      /// check runs in every case and can still fail the engine. On failure it records a failed
      /// scheduler history row. Start calls this once at startup and again on each reload in its
      /// loop.
      /// </summary>
      private bool ValidateJobEngine()
      {
         bool valid = true;
         string msg = "";
         
         using (ObjectContext objectContext = DBContext.GetObjectContext(GetType().ToString()))
         {
            ServerRuntimeContext serverContext = ServerRuntimeContext.CurrentRuntimeContext;
            // Without a server runtime context there is no server name or port to build the
            // instance key from, so this throws instead of returning false.
            if (serverContext == null)
            {
               throw new ApplicationException("Failed to get server runtime context. Are you calling this from the client?");
            }
            //Check for correct version
            myInstance = string.Format("{0}:{1}::{2}::{3}",
                serverContext.Server, serverContext.Port,
                DBContext.Server, DBContext.Database);

            // myInstance has the form server:port::dbserver::database; for host A on port 9000
            // with database C on server B it is A:9000::B::C. It is compared case-insensitively
            // with the same four fields of the ListAppServer row.
            string productVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            Neo.Database.DbObjectContextCommand cmd = new Neo.Database.DbObjectContextCommand("SELECT PRMBuild FROM VersionPRM WHERE Status = 0");
            string versionBuild = objectContext.ExecuteScalar(cmd) as string;
            // A version mismatch only marks the engine invalid and keeps the message; nothing is
            // thrown, and the failure is written to history further down.
            if (!VersionCheck.CompareVersions(versionBuild, productVersion, false, true))
            {
               msg += "The job engine was not allowed to start." + Environment.NewLine + " The expected version differs between this machine and the server.  The job engine instance " + myInstance + " is version " + productVersion + " - the expected version is " + versionBuild;
               valid = false;
            }
            if (valid)
            {
               // The business object assembly version is read through the server runtime context
               // and checked against the same database build as this assembly.
               string bo_ProductVersion = serverContext.GetAssemblyVersion("cyviRix.Prm.BusinessObject.dll");
               if (!VersionCheck.CompareVersions(versionBuild, bo_ProductVersion, false, true))
               {
                  msg = "The job engine was not allowed to start." + Environment.NewLine + " The expected Business Object version differs between this machine and the server.  The job engine instance " + myInstance + " Business Object is version " + bo_ProductVersion + " - the expected version is " + versionBuild;
                  valid = false;
               }
            }
            if (valid)
            {
               //Check for correct Job engine instance
               ListAppServerFactory factory = new ListAppServerFactory(objectContext);
               // Only the first ListAppServer row of type JobEngine is considered, so one
               // registered engine instance per database is enforced here.
               ListAppServer LAS = factory.FindFirst("Type = {0}", "JobEngine");
               if (LAS != null)
               {
                  string dbInstance = string.Format("{0}:{1}::{2}::{3}", LAS.AppServerName, LAS.Port, LAS.DBServerName, LAS.DBName);
                  // When another instance is already registered, this one is refused and the row
                  // is left unchanged.
                  if (string.Compare(myInstance, dbInstance, true) != 0)
                  {
                     msg = "A duplicate job engine was not allowed to start." + Environment.NewLine + " The job engine instance in the database: " + dbInstance + " does not match this instance: " + myInstance;
                     valid = false;
                  }
               }
               else
               {
                  // When no JobEngine row exists, this engine registers itself by creating the
                  // row, which the SaveChanges below stores.
                  LAS = factory.CreateObject();
                  LAS.Type = "JobEngine";
               }
               if (valid)
               {
                  // The registration is refreshed on every successful validation, so
                  // LastConnectedDate advances each time Start's loop revalidates, roughly once a
                  // minute.
                  LAS.AppServerName = serverContext.Server;
                  LAS.Port = serverContext.Port;
                  LAS.DBServerName = DBContext.Server;
                  LAS.DBName = DBContext.Database;
                  LAS.AppServiceName = ServerRuntimeContext.CurrentRuntimeContext.ServiceName; 
                  LAS.InstallPath = AppDomain.CurrentDomain.BaseDirectory;
                  LAS.Version = productVersion;

                  LAS.LastConnectedDate = DateTime.Now;
                  objectContext.SaveChanges();

                  // The earlier check passed, but when this extension comparison still reports a
                  // difference, the VersionPRM build is rewritten to this assembly's version.
                  if (versionBuild.CompareVersions(productVersion) != 0)
                  {
                     cmd = new Neo.Database.DbObjectContextCommand("UPDATE VersionPRM SET PRMBuild='" + productVersion + "' WHERE Status = 0");
                     objectContext.ExecuteScalar(cmd);
                  }
               }
            }

            //Check for valid license
            var regInfo = GetRegistrationInfoForJobs(objectContext);

            //Check for valid replication if a cache database
            //If this is a cache database and the PRM Server instance is the same as the master database instance, we have not been initially replicated
            if (regInfo.ReplicationMode == 0 && ServerRuntimeContext.CurrentRuntimeContext.ReplicationClients.Count > 0 &&
               ServerRuntimeContext.CurrentRuntimeContext.ReplicationClients[0].Server.PrmDatabase.Database == PRMServerContext.CurrentMaster.PrmDatabase.Database)
            {
               // Only the first replication client is compared with the current master. This check
               // runs even when an earlier check failed, and its message then replaces the earlier
               // one, so the history row holds the last failing check's text.
               msg = "The job engine was not allowed to start." + Environment.NewLine + " The database is a cache database, but initial replication has not completed.";
               valid = false;
            }

            //Update history and state
            if (!valid)
            {
               objectContext.Clear();
               logger.Error(msg);
	            Logging.MyAppLogger.Error(msg);
               // The failure is recorded under the scheduler's own schedule uid with Status 1 and
               // NeedNotification 1, the same values StartScheduledJob uses for a failed launch.
               JobHistoryFactory historyFactory = new JobHistoryFactory(objectContext);
               JobHistory history = historyFactory.CreateObject();
               history.JobScheduleUid = SystemGuid.JobScheduler;
               history.DateStarted = DateTime.Now;
               history.DateEnded = DateTime.Now;
               history.Status = 1;
               history.NeedNotification = 1;
               history.JobInfo = msg;
               objectContext.SaveChanges();
            }
            // The state is written whether or not validation passed; Start's finally later
            // overwrites it with Stopped.
            UpdateJobEngineState(DBContext, valid ? JobEngineState.Running : JobEngineState.Disabled);
         }
         return valid;
      }

      private void UpdateJobList(bool getAllJobs)
      {
         using (var objectContext = DBContext.GetObjectContext(GetType().ToString()))
         {
            object updateLock = new object();
            lock(updateLock)
            {
               IEntityObjectList<JobSchedule> jobScheduleList;
               if (getAllJobs)
               {
                  if (logger.IsDebugEnabled)
                  {
                     logger.Debug("Starting Job to Get All Scheduled Jobs at: " + DateTime.Now.ToString() + ServerDatabaseName());
                  }
                  jobScheduleList = (IEntityObjectList<JobSchedule>)objectContext.FetchEntityList("LoadJobSchedules", "@AllJobs", 1);
               }
               else
               {
                  if (logger.IsDebugEnabled)
                  {
                     logger.Debug("Starting Job Update Scheduled Jobs at: " + DateTime.Now.ToString() + ServerDatabaseName());
                  }
                  jobScheduleList = (IEntityObjectList<JobSchedule>)objectContext.FetchEntityList("LoadJobSchedules", "@AllJobs", 0);
               }
               // On an empty result nothing is rescheduled and the pending queue is not retried
               // here. Otherwise the timer is stopped while entries are removed and re-added and
               // is restarted afterwards, and the queue is then retried because reschedulingJobs
               // may have queued events meanwhile.
               if (jobScheduleList.Count > 0)
               {
                  reportTimer.Stop();
                  AssignJobsToJobTime(objectContext, jobScheduleList);
                  reportTimer.Start();
                  ProcessJobPendingQueued(Guid.Empty);
               }
            }
         }
      }

      /// <summary>
      /// While reschedulingJobs is true, JobTimer_Elapsed queues events instead of starting jobs.
      /// Exceptions are logged with the name of the last schedule processed and are not rethrown,
      /// and the flag is reset in finally so an error cannot leave events queued for good.
      /// </summary>
      private void AssignJobsToJobTime(ObjectContext context, IEntityObjectList<JobSchedule> jobScheduleList)
      {
         string jobName = "";
         try
         {
            reschedulingJobs = true;
            lock (runningJobs)
            {
               foreach (JobSchedule obj in jobScheduleList)
               {
                  //If this row is the job scheduling job, then just add it and assume it does not change
                  if (obj.JobScheduleUid == SystemGuid.JobScheduler)
                  {
                     // The scheduler's own row is added once and never replaced; JobStarted is
                     // called on it, and GetRunningJobs uses its RunStart to show the engine's
                     // running time.
                     if (!runningJobs.ContainsKey(obj.JobScheduleUid))
                     {
                        RunningJobInfo jobInfo = new RunningJobInfo(obj);
                        jobInfo.JobStarted();
                        runningJobs[obj.JobScheduleUid] = jobInfo;
                     }
                     continue;
                  }

                  jobName = obj.Name;
                  if (obj.Inactive || obj.Job.Inactive || obj.JobScheduleTimeBase == null)
                  {
                     // An inactive schedule, an inactive job or a missing time base all drop the
                     // entry from the map and the timer, but an error is logged only when the
                     // schedule is active while its job is not.
                     if (!obj.Inactive && obj.Job.Inactive)
                     {
                        logger.Error("Jobschedule '" + obj.Name + "' is active, but the job is not.");
                     }
                     if (runningJobs.ContainsKey(obj.JobScheduleUid))
                     {
                        lock (runningJobs)
                        {
                           runningJobs.Remove(obj.JobScheduleUid);
                        }
                        reportTimer.RemoveJob(obj.JobScheduleUid);
                     }
                  }
                  else
                  {
                     if (runningJobs.ContainsKey(obj.JobScheduleUid))
                     {
                        var runningJob = runningJobs[obj.JobScheduleUid];
                        // A schedule that is running keeps its current entry and timer event.
                        // Because of the continue, its JobRestart and RunImmediately flags are not
                        // cleared and are handled on a later reload.
                        if (runningJob.IsRunning)
                        {
                           continue;
                        }
                        lock (runningJobs)
                        {
                           runningJobs.Remove(obj.JobScheduleUid);
                        }
                        reportTimer.RemoveJob(obj.JobScheduleUid);
                     }
                     // A run-once entry is always put in the map, but it gets a timer event only
                     // when its start lies in the future or RunImmediately is set. A past start
                     // without RunImmediately stays listed and never fires.
                     if (obj.JobScheduleTimeBaseUid == SystemGuid.JobTimeIntervalRunOnce)
                     {
                        RunningJobInfo runOnceJobInfo = new RunningJobInfo(obj);
                        runningJobs[obj.JobScheduleUid] = runOnceJobInfo;
                        if (runOnceJobInfo.StartDateTime > DateTime.Now || runOnceJobInfo.RunImmediately)
                        {
                           ScheduledTime runOnce = new ScheduledTime(runOnceJobInfo.StartDateTime, runOnceJobInfo.RepeatIntervalUnits, runOnceJobInfo.RepeatInterval, runOnceJobInfo.RunImmediately);
                           reportTimer.AddAsyncReportEvent(runOnce, runOnceJobInfo.JobScheduleUid);
                           if (logger.IsDebugEnabled)
                           {
                              logger.Debug("Putting the job " + runOnceJobInfo.Name + " in the job event queue RunOnce to run: " + runOnceJobInfo.StartDateTime.ToString());
                           }
                        }
                     }
                     else
                     {
                        RunningJobInfo jobInfo = new RunningJobInfo(obj);
                        runningJobs[obj.JobScheduleUid] = jobInfo;

                        ScheduledTime scheduledTime = new ScheduledTime(jobInfo.StartDateTime, jobInfo.RepeatIntervalUnits, jobInfo.RepeatInterval, jobInfo.RunImmediately);
                        reportTimer.AddAsyncReportEvent(scheduledTime, jobInfo.JobScheduleUid);

                        if (logger.IsDebugEnabled)
                        {
                           logger.Debug("Putting the job " + jobInfo.Name + " in the job event queue " + jobInfo.RepeatIntervalUnits + " with interval " + jobInfo.RepeatInterval);
                        }
                     }
                  }

                  // The flags are cleared on the entity after RunningJobInfo was built from it, so
                  // the timer entry keeps the requested value while the database copy is reset by
                  // the SaveChanges below. A RunImmediately request therefore acts only once.
                  if (obj.JobRestart)
                  {
                     obj.JobRestart = false;
                  }

                  if (obj.RunImmediately)
                  {
                     obj.RunImmediately = false;
                  }
               }
            }
            // A single save after the loop stores all the cleared flags.
            context.SaveChanges();
         }
         catch (Exception ex)
         {
            Logging.LogException(logger, "Recover Job Engine Scheduler error (" + ServerDatabaseName() + " JobSchedule: " + jobName + " )", ex);
         }
         finally
         {
            reschedulingJobs = false;
         }
      }

      /// <summary>
      /// For database server S and database D this gives " on S - D", which is appended to log and
      /// error messages.
      /// </summary>
      private string ServerDatabaseName()
      {
         return " on " + DBContext.Server + " - " + DBContext.Database;
      }

      /// <summary>
      /// Uid of the engine's own history row, created in Start and closed with DateEnded when the
      /// loop ends.
      /// </summary>
      private Guid jobHistoryUid = Guid.Empty;
      /// <summary>
      /// Entries waiting to start. Every access locks on the list itself.
      /// </summary>
      protected List<RunningJobInfo> jobPendingQueue;

      ReportTimer reportTimer;
      Dictionary<Guid, RunningJobInfo> runningJobs;

      /// <summary>
      /// Set only while AssignJobsToJobTime runs; read without a lock by JobTimer_Elapsed.
      /// </summary>
      bool reschedulingJobs = false;

      string myInstance;

      /// <summary>
      /// The Dictionary indexer throws KeyNotFoundException if the schedule is not in runningJobs
      /// when its event fires. After the event is handled, the whole pending queue is retried, so
      /// each timer tick also gives earlier queued jobs a chance to start.
      /// </summary>
      private void JobTimer_Elapsed(object sender, ReportEventArgs rea)
      {
         if (_cancel)
            return;

         var runningJob = runningJobs[rea.ScheduledJobsUid];

         if (reschedulingJobs)
         {
            lock (jobPendingQueue)
            {
               runningJob.JobRunningStatus = RunningJobInfo.JobRunningStatusEnum.Queued;
               jobPendingQueue.Add(runningJob);
            }
            if (logger.IsDebugEnabled)
            {
               logger.Debug("JobTimer Event: " + rea.ScheduledJobsUid.ToString() + " job name: " + runningJob.Name + " at: " + rea.EventTime.ToString() + ServerDatabaseName() + " putting in queue to run later");
            }
            return;
         }

         if (runningJob.IsRunning)
         {
            if (logger.IsDebugEnabled)
            {
               logger.Debug("JobTimer Event: " + rea.ScheduledJobsUid.ToString() + " job name: " + runningJob.Name + " at: " + rea.EventTime.ToString() + ServerDatabaseName() + " is already running so not starting again");
            }
         }
         else
         {
            runningJob.JobRunningStatus = RunningJobInfo.JobRunningStatusEnum.Starting;
            //If not running now, then check for other jobs running
            bool skipForJobRunning = false;
            foreach (RunningJobInfo rs in runningJobs.Values)
            {
               // Two schedules of the same job never run at once. If schedules A and B both point
               // to job J and A is running when B fires, B is queued until J has no other schedule
               // with status Running. This check uses IsRunning, while the retry in
               // CheckForRunningJobs checks for status Running.
               if (runningJob.JobScheduleUid != rs.JobScheduleUid && runningJob.JobUid == rs.JobUid && rs.IsRunning)
               {
                  skipForJobRunning = true; ;
                  break;
               }
            }
            if (!skipForJobRunning)
            {
               if (logger.IsDebugEnabled)
               {
                  logger.Debug("JobTimer Event: " + rea.ScheduledJobsUid.ToString() + " job name: " + runningJob.Name + " at: " + rea.EventTime.ToString() + ServerDatabaseName() + " starting");
               }
               StartScheduledJob(runningJob);
            }
            else
            {
               if (logger.IsDebugEnabled)
               {
                  logger.Debug("JobTimer Event: " + rea.ScheduledJobsUid.ToString() + " job name: " + runningJob.Name + " at: " + rea.EventTime.ToString() + ServerDatabaseName() + " putting in queue to run later");
               }
               lock (jobPendingQueue)
               {
                  runningJob.JobRunningStatus = RunningJobInfo.JobRunningStatusEnum.Queued;
                  jobPendingQueue.Add(runningJob);
               }
            }
         }

         ProcessJobPendingQueued(Guid.Empty);
      }

      /// <summary>
      /// Guid.Empty retries every queued entry; any other value retries only the entries of that
      /// job. Started entries are collected and removed after the foreach, because removing from a
      /// List while enumerating it throws InvalidOperationException. An entry is removed once
      /// passed to StartScheduledJob, even if that call returns early or fails.
      /// </summary>
      protected void ProcessJobPendingQueued(Guid jobUid)
      {
         ArrayList jobQueueRemove = new ArrayList();
         lock (jobPendingQueue)
         {
            foreach (RunningJobInfo job in jobPendingQueue)
            {
               if (jobUid == Guid.Empty || jobUid == job.JobUid)
               {
                  if (!CheckForRunningJobs(job.JobScheduleUid, job.JobUid))
                  {
                     jobQueueRemove.Add(job);
                     StartScheduledJob(job);
                  }
               }
            }

            for (int i = 0; i < jobQueueRemove.Count; i++)
            {
               jobPendingQueue.Remove((RunningJobInfo)jobQueueRemove[i]);
            }
         }
      }

      /// <summary>
      /// The caller's own schedule is excluded, so an entry never blocks itself; only other
      /// schedules of the same job count.
      /// </summary>
      protected bool CheckForRunningJobs(Guid jobScheduleUid, Guid jobUid)
      {
         lock (runningJobs)
         {
            foreach (RunningJobInfo rji in runningJobs.Values)
            {
               //must be a job that is running
               //it does not guarantee the actual job is running - it could have faulted or died
               if (jobScheduleUid != rji.JobScheduleUid && jobUid == rji.JobUid && rji.JobRunningStatus == RunningJobInfo.JobRunningStatusEnum.Running)
               {
                  return true;
               }
            }
         }

         return false;
      }

		/// <summary>
		/// Returns without doing anything when CanJobBeStarted is false. Otherwise it builds the
		/// job instance from JobAQN, wraps it in an AsyncTask keyed by the entry's ID and registers
		/// it. When registration is refused, the entry is completed with a message instead of being
		/// run. Any exception records a failed history row, notifies people, completes the entry as
		/// failed and ends the task.
		/// </summary>
		private void StartScheduledJob(RunningJobInfo runningJobInfo)
		{
			var serviceTaskManager = new ServiceTaskManager();
			try
			{
				if (runningJobInfo.CanJobBeStarted() == false)
				{
					return;
				}

				var jobInstance = _jobInstanceCreator.CreateJobInstance(runningJobInfo.JobAQN);

				// MethodParms is passed as the single element of the parameter array, and
				// DBContext as the only context.
				AsyncTask task = new AsyncTask(runningJobInfo.ID, jobInstance, new object[] { runningJobInfo.MethodParms }, new IContext[] { DBContext })
				{
					JobEngineID = JobEngineID,
					JobScheduleName = runningJobInfo.Name
				};

				//if this task was not started
				if (ServiceTaskManager.BeginTaskwithCheck(task) == false)
				{
					// The second argument is true here and in startMethod after a run that did not
					// fail; it is false on the exception path below.
					runningJobInfo.JobCompleted(string.Concat("The job ", runningJobInfo.Name,
						   " was not started because a previous instance is still active."), true);

					return;

				}
				var parameters = new object[] { jobInstance, runningJobInfo };
				// startMethod casts the array by position, so the instance must stay first and the
				// RunningJobInfo second.
				ThreadPool.QueueUserWorkItem(startMethod, parameters);
			}
			catch (Exception ex)
			{
				//log exception so that remoting users can get some indication of what has happened
				using (ObjectContext objectContext = DBContext.GetObjectContext("JobException"))
				{
					string errorMessage;

					JobHistoryFactory historyFactory = new JobHistoryFactory(objectContext);
					JobHistory history = historyFactory.CreateObject();
					history.JobScheduleUid = runningJobInfo.JobScheduleUid;
					history.DateStarted = DateTime.Now;
					history.Status = 1; //Fail - send notice
					history.NeedNotification = 1;
					history.JobInfo = "Exception thrown by Job: ";
					//get name of job
					history.JobInfo += runningJobInfo.Name;
					history.JobInfo += " Message: ";
					history.JobInfo += ErrorMessage.FullErrorMessage(ex);

					Logging.LogException(logger, "Exception thrown by Job \"" + runningJobInfo.Name + "\"" + ServerDatabaseName() + "\n{0}", ex);

					errorMessage = "Exception thrown by Scheduled Job: \"" + history.JobSchedule.Name + "\" at " + history.DateStarted.ToString("MM-dd-yyyy @ hh:mm:ss") + ".\nMessage: " + ErrorMessage.FullErrorMessage(ex);

					JobNotificationPerson jn = new JobNotificationPerson();

					jn.JobNotifyPerson(history, errorMessage, true);

					objectContext.SaveChanges();

					Logging.LogException(logger, "Failed to create the job schedule " + runningJobInfo.Name, ex);
					runningJobInfo.JobCompleted(errorMessage, false);
				}
				// The task registered by BeginTaskwithCheck is ended, so a
				// failed launch does not block later runs of this schedule.
				TaskManager.EndTask(runningJobInfo.ID);
			}
		}

      /// <summary>
      /// Runs on a pool thread with its own object context, opened with NoAudit. A history row with
      /// Status 0 is saved before the job starts, so it exists and is visible while the job runs.
      /// After StartJob the row's message, status and DateEnded are set and people are notified
      /// according to the schedule type and the outcome. The outer finally always ends the task and
      /// completes the entry.
      /// </summary>
      private void startMethod(object args)
      {
         RunningJobInfo runningJobInfo = null;
         string curThreadName = Thread.CurrentThread.Name;
         string emailMessage = string.Empty;
         // This default stays when an exception escapes before StartJob returns or fails. For
         // example, a failure while saving the first history row leaves notifyPeoples false, so
         // JobCompleted gets this text with true.
         string errorMessage = "The job was in the running state upon exit. Setting to not-running";
         bool notifyPeoples = false;
         using (var objectContext = DBContext.GetObjectContext("RunningJob"))
         {
            objectContext.NoAudit();
            try
            {
               object[] parms = (object[])args;
               var jobInstance = (IJobInstance)parms[0];
               runningJobInfo = (RunningJobInfo)parms[1];

					try
					{
						Thread.CurrentThread.Name = jobInstance.GetType().FullName;
					}
					catch (InvalidOperationException)
					{
						// A pool thread an earlier job already named keeps that name.
					}

               if (logger.IsDebugEnabled)
               {
                  logger.Debug("Starting Job " + runningJobInfo.Name + " at: " + DateTime.Now.ToString() + ServerDatabaseName());
                  logger.Debug("JobScheduleUid: " + runningJobInfo.JobScheduleUid.ToString() + ServerDatabaseName());
               }

               //create history record to indicate it's running
               JobHistoryFactory historyFactory = new JobHistoryFactory(objectContext);
               JobHistory history = historyFactory.CreateObject();
               history.JobScheduleUid = runningJobInfo.JobScheduleUid;
               history.DateStarted = DateTime.Now;
               history.Status = 0; //Pass - running
               history.NeedNotification = 0;
               // This first save stores the running row, which then has the JobHistoryUid that the
               // finally block reloads by.
               objectContext.SaveChanges();

               try
               {
                  // The job receives the history row and may write to JobInfo, which is why the
                  // outcome text is appended with += rather than assigned.
                  jobInstance.StartJob(history, DBContext, runningJobInfo.MethodParms);

                  history.JobInfo += string.IsNullOrWhiteSpace(jobInstance.StatusMessage) ? "Success" : jobInstance.StatusMessage;
                  errorMessage = "Success";

                  emailMessage = "Scheduled Job: \"" + history.JobSchedule.Name + "\" started at " + history.DateStarted.ToString("MM-dd-yyyy @ hh:mm:ss") + " and completed at " + DateTime.Now.ToString("MM-dd-yyyy @ hh:mm:ss") + ".";
               }
               catch (Exception exJob)
               {
                  try
                  {
                     errorMessage = "Failed: " + ErrorMessage.FullErrorMessage(exJob);
                     notifyPeoples = true;
                     objectContext.SaveChanges();
                     history.JobInfo += "Exception thrown by Job: ";
                     //get name of job
                     history.JobInfo += runningJobInfo.Name;
                     history.JobInfo += " Message: ";
                     history.JobInfo += ErrorMessage.FullErrorMessage(exJob);
                     history.Status = 1; //Fail - send notice
                     // The exception is logged unless ExceptionHandler finds a DeveloperException
                     // or a ColumnMismatchException in it. The history row and the notification
                     // still record every failure.
                     if (!(ExceptionHandler.GetExceptionOfType(exJob, typeof(DeveloperException)) != null ||
                        ExceptionHandler.GetExceptionOfType(exJob, typeof(ColumnMismatchException)) != null))
                     {
                        Logging.LogException(logger, "Exception thrown by Job \"" + runningJobInfo.Name + "\"" + ServerDatabaseName() + "\r\n{0}", exJob);
                     }
                     emailMessage = "Exception thrown by Scheduled Job: \"" + history.JobSchedule.Name + "\" at " + history.DateStarted.ToString("MM-dd-yyyy @ hh:mm:ss") + ".\r\nMessage: " + ErrorMessage.FullErrorMessage(exJob);

                  }
                  catch
                  {
                     // A failure while recording the job's exception only replaces the email text;
                     // errorMessage and notifyPeoples keep whatever was set before it.
                     emailMessage = "An exception occurred while handling an exception thrown by a scheduled job.";
                  }
               }
               finally
               {
                  // Hourly, minute and second schedules notify only on failure; every other
                  // schedule notifies on each run. For example, a successful hourly run sends
                  // nothing, while a successful daily run notifies with notifyPeoples false.
                  if (!(runningJobInfo.JobScheduleTimeBaseUid == SystemGuid.JobTimeIntervalHourly || runningJobInfo.JobScheduleTimeBaseUid == SystemGuid.JobTimeIntervalMinutes || runningJobInfo.JobScheduleTimeBaseUid == SystemGuid.JobTimeIntervalSeconds) || notifyPeoples)
                  { 
                     JobNotificationPerson jn = new JobNotificationPerson();
                     jn.JobNotifyPerson(history, emailMessage, notifyPeoples);
                  }
                  //reload
                  history = historyFactory.FindUnique("JobHistoryUid = {0}", history.JobHistoryUid);
                  history.DateEnded = DateTime.Now;
                  //set it to not running
                  objectContext.SaveChanges();
                  // A finished run-once entry is removed from the map and the timer, with the
                  // timer stopped around the removal as in UpdateJobList.
                  if (runningJobInfo.JobScheduleTimeBaseUid == SystemGuid.JobTimeIntervalRunOnce)
                  {
                     reportTimer.Stop();
                     lock (runningJobs)
                     {
                        runningJobs.Remove(runningJobInfo.JobScheduleUid);
                     }
                     reportTimer.RemoveJob(runningJobInfo.JobScheduleUid);
                     reportTimer.Start();
                     if (logger.IsDebugEnabled)
                     {
                        logger.Debug("Removing the job " + runningJobInfo.Name + " from the RunOnce event queue.");
                     }
                  }
               }
            }
            catch (Exception e)
            {
               // Errors are logged and not rethrown, because an unhandled exception in a
               // ThreadPool work item would end the process.
               Logging.LogException(logger, "Error" + ServerDatabaseName() + ": {0} \n {1}", e);
            }
            finally
            {
               // runningJobInfo is null only when the arguments could not be unpacked, and then
               // there is no task to end.
               if (runningJobInfo != null)
               {
                  if (logger.IsDebugEnabled)
                  {
                     logger.Debug("Finished Job " + runningJobInfo.Name + " at: " + DateTime.Now.ToString() + ServerDatabaseName());
                  }
                  // Ending the task lets BeginTaskwithCheck accept the next run of this schedule;
                  // the second argument of JobCompleted is true unless the job failed.
                  TaskManager.EndTask(runningJobInfo.ID);
                  runningJobInfo.JobCompleted(errorMessage, !notifyPeoples);
               }
            }
         }
      }

      #endregion

      #region Task Methods

      /// <summary>
      /// Blocks the calling thread until Cancel is set or an error that cannot be retried occurs.
      /// Only the first DBContext found in contexts is used, and it is required.
      /// </summary>
      public virtual object Start(object[] parameters, IContext[] contexts)
      {
         try
         {

            DBContext = null;
            foreach (IContext context in contexts)
            {
               if (context is DBContext)
               {
                  DBContext = (DBContext)context;
                  break;
               }
            }
            if (DBContext == null)
            {
               throw new Exception("Job Scheduler started without DBContext");
            }

            //Mark as starting
            UpdateJobEngineState(DBContext, JobEngineState.Starting);

            // On failed validation this returns null before any timer exists, and the finally
            // block still runs, so the Disabled state set by validation is replaced with Stopped.
            if (!ValidateJobEngine())
               return null;

            if (logger.IsDebugEnabled)
            {
               logger.Debug("Job engine started at " + DateTime.Now.ToString() + ServerDatabaseName() + ".");
            }

            // The timer is created only after validation passes, which is why the shutdown paths
            // check reportTimer for null.
            reportTimer = new ReportTimer();
            reportTimer.Elapsed += JobTimer_Elapsed;

            _statusMsg = "Job Engine is running on: " + myInstance;

            //Create job history row that says job is running
            using (ObjectContext objectContext = DBContext.GetObjectContext(GetType().ToString()))
            {
               JobHistoryFactory historyFactory = new JobHistoryFactory(objectContext);
               JobHistory history = historyFactory.CreateObject();
               history.JobScheduleUid = SystemGuid.JobScheduler;
               history.DateStarted = DateTime.Now;
               history.Status = 0; 
               history.NeedNotification = 0;
               history.JobInfo = _statusMsg;
               objectContext.SaveChanges();
               // The uid is kept so the shutdown code below can find this row and close it.
               jobHistoryUid = history.JobHistoryUid;
            }

            UpdateJobList(true);

            // i counts the one-second sleeps; when it reaches 60, roughly a minute plus processing
            // time, the engine revalidates and reloads changed schedules.
            int i = 0;
            while (!_cancel)
            {
               if (i >= 60) //every minute reload all schedules

               {
                  try
                  {
				            // A failed revalidation sets _cancel, and continue then exits the loop
				            // into the normal shutdown path below.
				            if (!ValidateJobEngine())
				            {
					            _cancel = true;
					            continue;
				            }

                     // i is reset only after validation passes. After a retryable exception it
                     // stays at 60 or above, so the next pass retries right after the 10-second
                     // sleep.
                     i = 0;

                     UpdateJobList(false);
                  }
                  catch(Exception e)
                  {
                     // For an exception that is not retryable, the timer is stopped and cleared
                     // before rethrowing. The closing history row below is then not written, but
                     // the finally block still sets Stopped.
                     if (RetryableSqlExceptionMapper.IsRetryableException(e))
                     {
                        Thread.Sleep(10000); //Sleep 10 seconds
                        continue;
                     }
                     else
                     {
                        if (reportTimer != null)
                        {
                           //Stop job engine.
                           _cancel = true;
                           reportTimer.Stop();
                           reportTimer.ClearJobs();
                        }
                        throw;
                     }
                  }
               }

               Thread.Sleep(1000);
               i += 1;
            }

            // The normal shutdown path: no more timer events fire, and the registered jobs are
            // cleared.
            if (reportTimer != null)
            {
               reportTimer.Stop();
               reportTimer.ClearJobs();
            }

            _statusMsg = "Job engine has been stopped on: " + myInstance;

            if (logger.IsDebugEnabled)
            {
               logger.Debug("Job engine stopped at " + DateTime.Now.ToString() + ServerDatabaseName() + ".");
            }

            //Create job history row that says job has stopped
            using (ObjectContext objectContext = DBContext.GetObjectContext(GetType().ToString()))
            {
               JobHistoryFactory historyFactory = new JobHistoryFactory(objectContext);
               // The engine's history row created at startup is reloaded by its uid and closed
               // with the stop message.
               JobHistory history = historyFactory.FindUnique("JobHistoryUid = {0}", jobHistoryUid);
               history.JobInfo = _statusMsg;
               history.DateEnded = DateTime.Now;
               objectContext.SaveChanges();
            }
         }
         catch (Exception)
         {
            throw;
         }
         finally
         {
            // Runs on every exit, including a failed validation and a rethrown exception, so after
            // Start returns JobEngineCheck reports Stopped.
            UpdateJobEngineState(DBContext, JobEngineState.Stopped);
         }

         return null;
      }

      /// <summary>
      /// Setting this true ends Start's loop within about a second, and JobTimer_Elapsed then
      /// ignores timer events. Jobs already running on pool threads are not stopped by it.
      /// </summary>
      public virtual bool Cancel
      {
         get { return _cancel; }
         set { _cancel = value; }
      }
      public virtual string StatusMessage
      {
         get { return _statusMsg; }
      }
      public virtual int StatusPercentComplete
      {
         get { return _percentCompleted; }
      }

      protected bool _cancel;
      protected int _percentCompleted;

		#endregion


		/// <summary>
		/// Builds one row per runningJobs entry, with dates formatted as MM/dd/yyyy hh:mm:ss. The
		/// scheduler's own row is inserted at index 0 so it always comes first.
		/// </summary>
		public DataTable GetRunningJobs()
      {

         DataTable dtResult = new DataTable("RunningJobs");
         dtResult.Columns.Add("ID", typeof(string));
         dtResult.Columns.Add("Name", typeof(string));
         dtResult.Columns.Add("JobRunningStatus", typeof(string));
         dtResult.Columns.Add("RunStarted", typeof(string));
         dtResult.Columns.Add("LastStart", typeof(string));
         dtResult.Columns.Add("LastDuration", typeof(string));
         dtResult.Columns.Add("LastStatus", typeof(string));
         dtResult.Columns.Add("LastRunSuccess", typeof(string));
         dtResult.Columns.Add("Frequency", typeof(string));
         dtResult.Columns.Add("RunCount", typeof(int));
         dtResult.Columns.Add("FailCount", typeof(int));

         foreach (Guid name in runningJobs.Keys)
         {
            DataRow dr = dtResult.NewRow();
            dr["ID"] = name.ToString();
            RunningJobInfo jobInfo = (RunningJobInfo)runningJobs[name];
            dr["Name"] = jobInfo.Name;
            dr["JobRunningStatus"] = jobInfo.JobRunningStatus.ToString();
            // RunStarted is filled only while the entry is running; otherwise it is left empty.
            dr["RunStarted"] = jobInfo.IsRunning ? jobInfo.RunStart.ToString("MM/dd/yyyy hh:mm:ss") : "";
            dr["Frequency"] = jobInfo.RunningInterval;
            dr["RunCount"] = jobInfo.RunCount;
            dr["FailCount"] = jobInfo.FailCount;

            // A LastRunStart of DateTime.MinValue means the entry has never run. The scheduler's
            // own row in that case shows the time since its RunStart as LastDuration and a blank
            // Frequency.
            if (jobInfo.LastRunStart > DateTime.MinValue)
            {
               dr["LastStart"] = jobInfo.LastRunStart.ToString("MM/dd/yyyy hh:mm:ss");
               dr["LastDuration"] = PrmDateTimeUtil.GetDurationToString(jobInfo.LastRunDuration);
               dr["LastStatus"] = jobInfo.LastRunStatus;
               dr["LastRunSuccess"] = jobInfo.LastRunSuccess ? "True" : "False";
            }
            else if (name == SystemGuid.JobScheduler)
            {
               //The job scheduler itself is special - add some properties
               dr["LastDuration"] = PrmDateTimeUtil.GetDurationToString(DateTime.Now.Subtract(jobInfo.RunStart));
               dr["Frequency"] = "";
            }
            else
            {
               dr["LastStatus"] = "Has not run yet";
            }

            //check name first.
            if (name == SystemGuid.JobScheduler)
            {
               dtResult.Rows.InsertAt(dr, 0);
            }
            else
            {
               dtResult.Rows.Add(dr);
            }
         }
         return dtResult;
      }

      /// <summary>
      /// Returns false as soon as any entry's last run was not successful, and true for an empty
      /// map. The scheduler's own entry is included in the check.
      /// </summary>
      public bool GetRunningJobsSuccess()
      {
         foreach (Guid name in runningJobs.Keys)
         {
            RunningJobInfo jobInfo = (RunningJobInfo)runningJobs[name];
            if (!jobInfo.LastRunSuccess)
            {
               return false;
            }
         }
         return true;
      }
    }
}
