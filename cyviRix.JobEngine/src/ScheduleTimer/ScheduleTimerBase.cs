/*
 * Runs registered timer jobs from a repeating one-second timer. Each tick walks a snapshot of the
 * job list and lets each job decide whether it is due. Any exception is reported through the Error
 * event and the tick carries on with the next job. The syncPoint field serialises the tick handler
 * with Start and Stop: 0 is idle, 1 means a tick is running, and -1 means Start or Stop holds it.
 */
using System;
using System.Threading;

namespace cyviRix.JobEngine.ScheduleTimer
{
	public class ScheduleTimerBase
	{
		private	System.Timers.Timer			timer;
		private TimerJobList				timerJobList;
		private int							syncPoint;

		public	event	ExceptionEventHandler	Error;

		public ScheduleTimerBase()
		{
			timerJobList	= new TimerJobList();
			timer			= new System.Timers.Timer();
			timer.AutoReset = true;
			timer.Interval	= 1000.0;
			timer.Elapsed	+= new System.Timers.ElapsedEventHandler(timer_Elapsed);
		}

		#region Started
		/// <summary>
		/// Values in Params are matched to the delegate's parameters by position. A uid already in
		/// the list makes the dictionary Add throw ArgumentException.
		/// </summary>
		public TimerJob AddJob(Guid ScheduledJobsUid, IScheduledItem Schedule, Delegate f, params object[] Params)
		{
			TimerJob job = new TimerJob(Schedule, new DelegateMethodCall(f, Params));
			timerJobList.Add(ScheduledJobsUid, job);
			return job;
		}

		public TimerJob	AddAsyncJob(Guid ScheduledJobsUid, IScheduledItem Schedule, Delegate f, params object[] Params)
		{
			TimerJob job	 = new TimerJob(Schedule, new DelegateMethodCall(f, Params));
			// Differs from AddJob only by clearing SyncronizedEvent on the job.
			job.SyncronizedEvent=false;
			timerJobList.Add(ScheduledJobsUid, job);
			return job;
		}
		#endregion
		#region Removed
		public	TimerJobList	JobList
		{
			get
			{
				return this.timerJobList;
			}
		}

		public void AddJob(Guid ScheduledJobsUid, TimerJob timeJob)
		{
			timerJobList.Add(ScheduledJobsUid, timeJob);
		}

		public void RemoveJob(Guid ScheduledJobsUid)
		{
			this.timerJobList.Remove(ScheduledJobsUid);
		}

		public void ClearJobs()
		{
			this.timerJobList.Clear();
		}
		#endregion

		/// <summary>
		/// Starts the timer events executing.
		/// </summary>
		public void Start()
		{
			while ( Interlocked.CompareExchange(ref syncPoint, -1, 0)!=0 )
			{
				Thread.Sleep(0);
			}
			Interlocked.Exchange(ref syncPoint, 0);
			timer.Start();
		}

		/// <summary>
		/// Stops the timer events from executing.
		/// </summary>
		public void Stop()
		{
			// The timer is stopped first, then the loop waits for any tick already in progress to
			// finish.
			timer.Stop();

			while ( Interlocked.CompareExchange(ref syncPoint, -1, 0)!=0 )
			{
				Thread.Sleep(0);
			}
			Interlocked.Exchange(ref syncPoint, 0);
		}

		#region Private Member Functions

		private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// A tick that arrives while another tick runs, or while Start or Stop holds the flag,
			// is skipped rather than queued, so ticks never overlap.
			if ( Interlocked.CompareExchange(ref syncPoint, 1, 0) == 0 )
			{
				try
				{
					
					if ( timerJobList == null )
					{
						return;
					}
					
					foreach ( TimerJob job in timerJobList.Jobs )
					{
						try
						{
							if ( job.Execute(this, e.SignalTime, Error) )
							{
								// If we need to run a new async process wait 333ms before runing another
								Thread.Sleep(333);
							}
						}
						catch ( Exception ee )
						{
							OnError(DateTime.Now, ee);
						}
					}
				}
				catch (Exception err)
				{
					OnError(DateTime.Now, err);
				}
				finally
				{
					Interlocked.Exchange(ref syncPoint, 0);
				}
			}
		}

		

		private void		OnError(DateTime eventTime, Exception e)
		{
			if ( this.Error == null )
			{
				return;
			}

			this.Error(this, new ExceptionEventArgs(eventTime, e));
			return;
		}
		#endregion
	}
}
