/*
 * Event data carrying only the time of a scheduled event.
 */
using System;

namespace cyviRix.JobEngine.ScheduleTimer
{
	public class ScheduledEventArgs: System.EventArgs
	{
		public	DateTime	EventTime;
		public				ScheduledEventArgs(DateTime eventTime)
		{
			EventTime		= eventTime;
		}
	}
}
