/*
 * Holds the run state of one scheduled job: settings copied from its JobSchedule at construction,
 * plus a run history that builds up afterwards. CanJobBeStarted either disables the job or marks
 * it Running and stamps RunStart. JobCompleted then derives the duration from that stamp and
 * updates the success flag and the run and failure counters. Within this class the status only
 * moves to Running, Completed or Disabled; any other value comes through the public setter.
 */
using cyviRix.Prm.BusinessObject;
using System;

namespace cyviRix.JobEngine.Jobs
{
    public class RunningJobInfo
    {
        public enum JobRunningStatusEnum
        {
            Waiting,
            Queued,
            Starting,
            Running,
            Completed,
            Disabled,
        }        

        public RunningJobInfo(JobSchedule jobSchedule)
        {
            Name = jobSchedule.Name;
            JobScheduleUid = jobSchedule.JobScheduleUid;
            JobUid = jobSchedule.JobUid;
            StartDateTime = jobSchedule.JobRepeatFrom;
            RepeatInterval = jobSchedule.JobRepeatInterval;
            RepeatIntervalUnits = jobSchedule.JobScheduleTimeBase.EnumName;
            RunImmediately = jobSchedule.RunImmediately;
            JobAQN = jobSchedule.Job.AssemblyQualifiedName;
            MethodParms = jobSchedule.MethodParams;
            JobScheduleTimeBaseUid = jobSchedule.JobScheduleTimeBaseUid;
            // Each instance gets a fresh ID, so two infos built from one schedule share
            // JobScheduleUid but not ID.
            ID = Guid.NewGuid();
            MAXFailCount = jobSchedule.JobSuccessHistoryDepth;
        }

        public Guid ID { get; private set; }
        public string Name { get; private set; }
        public Guid JobScheduleUid { get; private set; }
        public Guid JobUid { get; private set; }
        public DateTime StartDateTime { get; private set; }
        public string RepeatInterval { get; private set; }
        public string RepeatIntervalUnits { get; private set; }
        public bool RunImmediately { get; private set; }
        public string JobAQN { get; private set; }
        public string MethodParms { get; private set; }
        public Guid JobScheduleTimeBaseUid { get; private set; }
        public DateTime RunStart { get; private set; }
        public DateTime LastRunStart { get; private set; }
        public TimeSpan LastRunDuration { get; set; }
        public string LastRunStatus { get; private set; }
        public bool LastRunSuccess { get; private set; }
        public JobRunningStatusEnum JobRunningStatus { get; set; }
        public int RunCount { get; private set; }
        public int FailCount { get; private set; }
        public int MAXFailCount { get; set; }

        public bool IsRunning
        {
            get
            {
                // Queued and Starting count as running, not only Running itself.
                if (JobRunningStatus == JobRunningStatusEnum.Queued 
                    || JobRunningStatus == JobRunningStatusEnum.Running 
                    || JobRunningStatus == JobRunningStatusEnum.Starting)
                    return true;
                return false;
            }
        }
        public string RunningInterval
        {
            get
            {
                // An interval of exactly "1" drops a trailing s from the unit: "1" with "Minutes"
                // gives "1 Minute", while "5" gives "5 Minutes".
                return string.Format("{0} {1}", 
                    RepeatInterval,
                    RepeatInterval == "1" 
                        ? (RepeatIntervalUnits.EndsWith("s") ? RepeatIntervalUnits.Substring(0, RepeatIntervalUnits.Length - 1) : RepeatIntervalUnits) 
                        : RepeatIntervalUnits);
            }
        }

        public void JobStarted()
        {
            RunStart = DateTime.Now;
            JobRunningStatus = JobRunningStatusEnum.Running;
        }

        /// <summary>
        /// Not a pure check: a true result has already marked the job Running.
        /// </summary>
        public bool CanJobBeStarted()
        {
            if (JobRunningStatus == JobRunningStatusEnum.Disabled)
                return false;

            // FailCount resets on any success, so it equals RunCount only while no run has ever
            // succeeded; with MAXFailCount 3, four failed runs out of four disable the job on the
            // next call.
            if (FailCount > MAXFailCount && FailCount == RunCount)
            {
                JobRunningStatus = JobRunningStatusEnum.Disabled;
                LastRunStatus = "Job has exceeded MAX Fail Count and has been disabled.";
                return false;
            }

            JobStarted();
            return true;
        }

        public void JobCompleted(string status, bool success)
        {
            // The duration runs from the RunStart stamped by JobStarted.
            LastRunStart = RunStart;
            LastRunDuration = DateTime.Now.Subtract(LastRunStart);
            JobRunningStatus = JobRunningStatusEnum.Completed;
            LastRunStatus = status;
            LastRunSuccess = success;
            // The immediate-run request is cleared after the first completed run.
            RunImmediately = false;
            RunCount++;
            FailCount = success ? 0 : FailCount + 1;
        }

    }

}
