/*
 * Carries an exception and the time it was reported, as raised through the schedule timer's Error
 * event.
 */
using System;

namespace cyviRix.JobEngine.ScheduleTimer
{
	public class ExceptionEventArgs : EventArgs
	{
		public	DateTime		EventTime;
		public	Exception		Error;

		public ExceptionEventArgs(DateTime eventTime, System.Exception e)
		{
			EventTime		= eventTime;
			Error			= e;
		}
	}
}
