/*
 * Builds a task message about a job run and addresses it to the users and groups configured for
 * that job. The public entry rejects an empty note. SendNotification then checks the job's success
 * and failure flags against the outcome, creates the message and its task note, and adds one
 * recipient per notification row. Both methods catch and log every exception, so a notification
 * problem never reaches the caller.
 */
using System;
using Neo.Core;
using log4net;
using Neo.Framework;

using cyviRix.Framework.Util;

using cyviRix.Prm.BusinessObject;
using System.Data.SqlClient;
using System.Diagnostics;


namespace cyviRix.JobEngine.Jobs
{
	public class	JobNotificationPerson
	{
		protected static readonly ILog	logger = Logging.MyLogger;

		public	JobNotificationPerson()
		{
			
		}

        public void JobNotifyPerson(JobHistory jobHistory, string taskNote, bool jobFailed)
        {
            try
            {
                // A null or empty note is logged as an error and nothing is sent.
                if (string.IsNullOrEmpty(taskNote))
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.Error("Job engine try to send an empty message task note at: " + DateTime.Now.ToString());
                    }
                    return;
                }
                if (logger.IsDebugEnabled)
                {
                    logger.Debug(taskNote + " at: " + DateTime.Now.ToString());
                }
                SendNotification(jobHistory, taskNote, jobFailed);
            }
            catch (Exception e)
            {
                Logging.LogException(logger, "Exception while notifying users {0}\n{1}", e);
            }
        }

        private void SendNotification(JobHistory jobHistory, string taskNote, bool jobFailed)
        {
            try
            {
                ListJobFactory factory = new ListJobFactory(jobHistory.Context);
                ListJob lj = factory.FindFirst("JobUid = {0}", jobHistory.JobSchedule.JobUid);
                // Example: a failed run is announced only when NotifyOnFailure is set and a
                // successful one only when NotifyOnSuccess is set; with neither flag set no
                // message is built.
                if ((lj.NotifyOnSuccess && !jobFailed) || (lj.NotifyOnFailure && jobFailed == true))
                {
                    JobNotificationFactory fjn = new JobNotificationFactory(jobHistory.Context);
                    IEntityObjectList<JobNotification> jns = fjn.Find("JobUid = {0}", jobHistory.JobSchedule.JobUid);
                    // No message is created when the job has no notification rows.
                    if (jns.Count > 0)
                    {
                        MessageFactory fm = new MessageFactory(jobHistory.Context);
                        Message m = fm.CreateObject();
                        m.MessageTypeUid = SystemGuid.TaskMessageType;
                        m.MessageSubTypeUid = SystemGuid.JobEngineSubMessageType;

                        MessageTaskFactory fmt = new MessageTaskFactory(m.Context);
                        // The task is created against the new message's uid, which ties the note
                        // to that message.
                        MessageTask mt = fmt.CreateObject(m.MessageUid);
                        mt.Note = taskNote;

                        MessageUserFactory fmu = new MessageUserFactory(jobHistory.Context);
                        foreach (JobNotification jn in jns)
                        {
                            // Rows naming neither a user nor a group are skipped; when both are
                            // set, the user is used and the group is ignored.
                            if (jn.MemberUser != null || jn.MemberUserGroup != null)
                            {
                                MessageUser mu = fmu.CreateObject();
                                mu.MessageUid = m.MessageUid;
                                if (jn.MemberUser != null)
                                {
                                    mu.UserUid = jn.MemberUserUid;
                                }
                                else
                                {
                                    mu.UserGroupUid = jn.MemberUserGroupUid;
                                }

                                m.MessageUserMessage.Add(mu);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogException(logger, "Exception while notifying users {0}\n{1}", e);
            }

        }
	}
}
