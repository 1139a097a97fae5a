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
    /// Job that sends the queued faxes not yet submitted through the transmitter of their fax server (the first active
    /// one when the fax names none), and the failure reporting of the fax jobs (lost class, written from CheckFaxStatus).
    /// </summary>
    public class SendFax : JobBase
    {
        public override void StartJob(JobHistory eo
                        , IDBContext dbContext
                        , string sParams)
        {
            if (logger.IsInfoEnabled)
                logger.Info("Starting SendFax Job");

            using (ObjectContext db = dbContext.GetObjectContext("SendFax", true, null))
            {
                ListFaxServerFactory listFaxServerFactory = new ListFaxServerFactory(db);
                foreach (FaxQueue fq in new FaxQueueFactory(db).Find("Submitted={0} and StatusID={1}", false, -1))
                {
                    try
                    {
                        ListFaxServer fs = fq.FaxServerUid != Guid.Empty ? listFaxServerFactory.FindObject(fq.FaxServerUid) : listFaxServerFactory.FindFirst("Inactive = {0}", false);
                        IInterfaceFax fax = CheckFaxStatus.CreateTransmitter(fs);
                        if (fq.FaxType == "Rx")
                            fax.SendRxFax(fq, dbContext, db);
                        else
                            fax.SendDocumentFax(fq, dbContext, db);
                        // The transmitters save only a successful send; their error paths leave it to the caller.
                        db.SaveChanges(true);
                    }
                    catch (Exception ex)
                    {
                        LogException(dbContext, "SendFax", eo.JobScheduleUid, ex, logger);
                        using (ObjectContext bdContext = dbContext.GetObjectContext("SendFax - Failed", true, null))
                        {
                            JobSchedule job = new JobScheduleFactory(bdContext).FindObject(eo.JobScheduleUid);
                            JobFailureNotification(dbContext, job, logger);
                            bdContext.SaveChanges(true);
                        }
                    }
                }
            }

            if (logger.IsInfoEnabled)
                logger.Info("Finished SendFax");
        }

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
