using System;
using System.Collections.Generic;

namespace cyviRix.JobEngine.ScheduleTimer
{
	/// <summary>
	/// Jobs keyed by uid. Add, Remove, Clear and Jobs lock the dictionary, while Contains reads
	/// it without the lock.
	/// </summary>
	public class TimerJobList
	{
		private		Dictionary<Guid, TimerJob>	_List;

		public					TimerJobList()
		{
			_List			= new Dictionary<Guid, TimerJob>();
		}

		public				void			Add(Guid ScheduledJobsUid, TimerJob Event)
		{
			lock (_List)
			{
				// A uid already present throws ArgumentException.
				_List.Add(ScheduledJobsUid, Event);
			}
		}

		public				void			Clear()
		{
			lock (_List)
			{
				_List.Clear();
			}
		}

		public				void			Remove(Guid ScheduledJobsUid)
		{
			lock (_List)
			{
				_List.Remove(ScheduledJobsUid);
			}
		}

		public				bool			Contains(Guid ScheduledJobsUid)
		{
			return _List.ContainsKey(ScheduledJobsUid);
		}

		public				ICollection<TimerJob>	Jobs
		{
			get
			{
				// Returns a copy of the dictionary's values taken under the lock.
				lock (_List)
				{
					return new List<TimerJob>(_List.Values);
				}
			}
		}
	}

   
}
