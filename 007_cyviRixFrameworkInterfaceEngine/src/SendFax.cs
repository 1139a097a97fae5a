using System;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.Util;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;
using log4net;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// Failure reporting of the fax jobs (lost class; only its static helpers are called, written from CheckFaxStatus).
    /// </summary>
    public static class SendFax
    {
        /// <summary>
        /// Logs the failure and records it as an ErrorReport row.
        /// </summary>
        public static void LogException(IDBContext dbContext, string source, Guid jobScheduleUid, Exception ex, ILog logger)
        {
            string message = string.Format("{0} failed (JobScheduleUid = {1})", source, jobScheduleUid);
            Logging.LogException(logger, message, ex);
            using (ObjectContext oc = dbContext.GetObjectContext("SendFax.LogException", true))
            {
                ErrorReport report = new ErrorReportFactory(oc).CreateObject();
                report.ComputerName = Environment.MachineName;
                report.Message = message;
                report.Text = ex.ToString();
                report.Version = typeof(SendFax).Assembly.GetName().Version.ToString();
                oc.SaveChanges();
            }
        }

        /// <summary>
        /// Records a failed run of the schedule in its context and notifies the job's notification members; the
        /// caller saves that context.
        /// </summary>
        public static void JobFailureNotification(IDBContext dbContext, JobSchedule job, ILog logger)
        {
            if (job == null)
            {
                logger.Warn("No job schedule to notify of the fax job failure.");
                return;
            }
            JobHistory history = new JobHistoryFactory(job.Context).CreateObject();
            history.JobSchedule = job;
            history.DateStarted = history.DateEnded = DateTime.Now;
            history.Status = (short)JobHistoryStatus.Error;
            history.JobInfo = job.Name + " failed.";
            new JobNotificationPerson().JobNotifyPerson(history, history.JobInfo, true);
        }
    }
}
