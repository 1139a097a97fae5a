using System;

namespace cyviRix.JobEngine.ScheduleTimer
{
	/// <summary>
	/// A schedule timer whose jobs all raise Elapsed with the uid they were added under and the time
	/// they were due.
	/// </summary>
	public class ReportTimer : ScheduleTimerBase
	{
		public	event	ReportEventHandler	Elapsed;

		private delegate void ReportDelegate(Guid scheduledJobsUid, DateTime eventTime);

		public TimerJob AddAsyncReportEvent(IScheduledItem schedule, Guid scheduledJobsUid)
		{
			return AddAsyncJob(scheduledJobsUid, schedule, new ReportDelegate(OnReport), scheduledJobsUid);
		}

		private void OnReport(Guid scheduledJobsUid, DateTime eventTime)
		{
			ReportEventHandler handler = Elapsed;
			if ( handler != null )
			{
				handler(this, new ReportEventArgs(eventTime, scheduledJobsUid));
			}
		}
	}
}
