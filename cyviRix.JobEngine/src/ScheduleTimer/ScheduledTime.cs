/*
 * Computes when a scheduled job next runs from an interval kind and a comma-separated parameter
 * string whose fields depend on that kind. The constructor computes the first run time. The
 * parameterless SetNextRunTime recomputes it as a repeat, which always moves past the current
 * slot.
 */
using System;

namespace cyviRix.JobEngine.ScheduleTimer
{
	[Serializable]
	public class ScheduledTime: IScheduledItem
	{

		private EventTimeInterval	timeInterval;
		private DateTime			_StartTime;
		private DateTime			nextRunTime;
		private string              jobRepeatInterval;

		public						ScheduledTime(string	enumName,
												  string	jobRepeatInterval,
			                                      bool      runImmediately)
							:this(DateTime.MinValue, enumName, jobRepeatInterval, runImmediately)
		{
		}

		public						ScheduledTime(DateTime	StartTime,
												  string	enumName,
												  string	jobRepeatInterval,
		                                          bool      runImmediately)
		{
			this._StartTime		= StartTime;
			this.timeInterval	= (EventTimeInterval) Enum.Parse(typeof(EventTimeInterval), enumName, true);
			this.jobRepeatInterval	= jobRepeatInterval;
            SetNextRunTime(true, runImmediately);
		}



		public DateTime NextRunTime()
		{
			return nextRunTime;
		}

		public EventTimeInterval TimeInterval()
		{
			return timeInterval;
		}

		/// <summary>
		/// Null or empty text gives 0; any other text must parse as an integer, or int.Parse
		/// throws.
		/// </summary>
		private int StrToInt(String valueString)
		{
			if ((valueString == null) || (valueString.Length == 0))
				return (0);
			return (int.Parse(valueString.Trim()));
		}

		public void SetNextRunTime()
		{
			this.SetNextRunTime(false, false);
		}

		public void SetNextRunTime(bool firstTime, bool runImmediately)
		{
			string[]	Parms;
			
			Parms						= jobRepeatInterval.Split(',');
			DateTime	now				= DateTime.Now;
			now							= new DateTime(now.Year,now.Month,now.Day,now.Hour,now.Minute,now.Second);

            // runImmediately ignores the interval and schedules the run for the current second.
            if ( runImmediately )
            {
                this.nextRunTime        = now;
                return;
            }

			switch (timeInterval)
			{
				case EventTimeInterval.Seconds:
					int seconds;
					seconds = StrToInt(Parms[0]);
					// The first run gets an extra random 0 to 5 seconds.
					if (firstTime)
					{
						Random	r	= new Random();
						now = now.AddSeconds(r.Next(6));
					}
					nextRunTime = now.AddSeconds(seconds);
					break;

				case EventTimeInterval.Minutes:
					int minutes;
					if (firstTime)
					{
						Random	r	= new Random();
						now = now.AddSeconds(r.Next(6));
					}
					minutes = StrToInt(Parms[0]);
					nextRunTime = now.AddMinutes(minutes);
					break;

				case EventTimeInterval.Hourly:
					// Parms[0] is the minute past the hour. Example: "15" at 10:20 on a first run
					// gives 10:15, which has passed, so the result is 11:15; on repeats an hour is
					// always added.
					nextRunTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, StrToInt(Parms[0]), 0, 0);
					if ((nextRunTime <= now) || (!firstTime))
						nextRunTime = nextRunTime.AddMinutes(60.0);
					break;

				case EventTimeInterval.Daily:
					// Parms holds the hour, the minute and a weekdays-only flag. Example: "8,0,1"
					// at 9:00 on a Friday gives Friday 8:00, which has passed, so Saturday 8:00,
					// and the flag then moves it to Monday 8:00.
					nextRunTime = new DateTime(now.Year, now.Month, now.Day, StrToInt(Parms[0]), StrToInt(Parms[1]), 0, 0);
					if ( (nextRunTime <= now) || (!firstTime) )
						nextRunTime = nextRunTime.AddDays(1);
					if ( StrToInt( Parms[2] ) == 1 )
					{
						if (nextRunTime.DayOfWeek == DayOfWeek.Saturday)
							nextRunTime = nextRunTime.AddDays(2);
						else if (nextRunTime.DayOfWeek == DayOfWeek.Sunday)
							nextRunTime = nextRunTime.AddDays(1);
					}
					break;

				case EventTimeInterval.Weekly:
					bool	hit;
					int		firstDay;
					// Parms holds the hour, the minute, then flags for Sunday through Saturday at
					// indexes 2 to 8, hence the day number plus 2. The scan adds a day for each
					// unset flag up to Saturday, then wraps from Sunday. Example:
					// "9,30,0,1,0,0,0,0,0" at 10:00 on a Wednesday steps past Thursday, Friday,
					// Saturday and Sunday and lands on Monday 9:30.
					nextRunTime = new DateTime(now.Year, now.Month, now.Day, StrToInt(Parms[0]), StrToInt(Parms[1]), 0, 0);
					if ((nextRunTime <= now) || (!firstTime))
						 nextRunTime = nextRunTime.AddDays(1);
					hit	= false;
					firstDay = (int)nextRunTime.DayOfWeek + 2;
					int	i;
					for (i=firstDay; i<Parms.Length; i++)
					{
						if ( StrToInt( Parms[i] ) == 1 )
						{ 
							hit = true;
							break;
						}
						nextRunTime = nextRunTime.AddDays(1);
					}
					if (!hit)
					{
						for (i=2; i<firstDay; i++)
						{
							if ( StrToInt( Parms[i] ) == 1 )
							{ 
								hit = true;
								break;
							}
							nextRunTime = nextRunTime.AddDays(1);
						}
					}
					break;

				case EventTimeInterval.Monthly:
					int		daysInMonth;
					// Parms holds the day, hour and minute. A day past the month's end is clamped,
					// so day 31 in a 30-day month runs on the 30th, and the clamp is redone for
					// the following month.
					daysInMonth = DateTime.DaysInMonth(now.Year, now.Month);
					if (StrToInt(Parms[0]) < daysInMonth)
						daysInMonth = StrToInt(Parms[0]);
					nextRunTime = new DateTime(now.Year, now.Month, daysInMonth, StrToInt(Parms[1]), StrToInt(Parms[2]), 0, 0);
					if ((nextRunTime <= now) || (!firstTime))
					{
						nextRunTime = nextRunTime.AddMonths(1);
						daysInMonth = DateTime.DaysInMonth(nextRunTime.Year, nextRunTime.Month);
						if (StrToInt(Parms[0]) < daysInMonth)
							daysInMonth = StrToInt(Parms[0]);
						nextRunTime = new DateTime(nextRunTime.Year, nextRunTime.Month, daysInMonth, nextRunTime.Hour, nextRunTime.Minute, 0, 0);
					}
					break;

				case EventTimeInterval.RunOnce:
					// Uses the given start time, which is DateTime.MinValue when the object was
					// built without one.
					nextRunTime = this._StartTime;
					break;

				default:
					throw(new Exception("Invalid base specified for timer."));
			}
		}
	}
}
