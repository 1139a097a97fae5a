/*
 * Event data pairing a time with a job uid; the constructor's jobTraceUid is stored as
 * ScheduledJobsUid.
 */
using System;

namespace cyviRix.JobEngine.ScheduleTimer
{
	public class ReportEventArgs: System.EventArgs
	{
		public	Guid		ScheduledJobsUid;
		public	DateTime	EventTime;

		public				ReportEventArgs(DateTime Time, Guid jobTraceUid)
		{
			EventTime = Time;
			ScheduledJobsUid = jobTraceUid;
		}
	}

}
