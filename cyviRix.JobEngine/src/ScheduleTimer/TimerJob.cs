using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;

namespace cyviRix.JobEngine.ScheduleTimer
{
	/// <summary>
	/// One scheduled item and the method it calls. Execute fires the method when the signal time has
	/// reached the item's next run time, then moves the item on; a RunOnce item fires once.
	/// </summary>
	public class TimerJob
	{
		public	IScheduledItem	Schedule;
		public	IMethodCall		Method;
		public	bool			SyncronizedEvent	= true;
		public	bool			Enabled				= true;

		public TimerJob(IScheduledItem schedule, IMethodCall method)
		{
			Schedule	= schedule;
			Method		= method;
		}

		/// <summary>
		/// Returns true when the method was started. The event time is handed to the method through
		/// the setter chain after the values given when the job was added.
		/// </summary>
		public bool Execute(object sender, DateTime signalTime, ExceptionEventHandler error)
		{
			if ( !Enabled || signalTime < Schedule.NextRunTime() )
			{
				return false;
			}

			DateTime eventTime = Schedule.NextRunTime();
			if ( Schedule.TimeInterval() == EventTimeInterval.RunOnce )
			{
				Enabled = false;
			}
			else
			{
				Schedule.SetNextRunTime();
			}

			IParameterSetter time = new OrderParameterSetter(eventTime);
			if ( SyncronizedEvent )
			{
				Method.Execute(time);
			}
			else
			{
				Method.BeginExecute(time, new AsyncCallback(Completed), new object[] { sender, error });
			}
			return true;
		}

		private static void Completed(IAsyncResult ar)
		{
			AsyncResult call		= (AsyncResult)ar;
			object[] state			= (object[])ar.AsyncState;
			try
			{
				call.AsyncDelegate.GetType().GetMethod("EndInvoke").Invoke(call.AsyncDelegate, new object[] { ar });
			}
			catch ( TargetInvocationException e )
			{
				ExceptionEventHandler error = (ExceptionEventHandler)state[1];
				if ( error != null )
				{
					error(state[0], new ExceptionEventArgs(DateTime.Now, e.InnerException));
				}
			}
		}
	}
}
