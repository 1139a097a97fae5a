using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// One run of a job schedule, Status 0 = success or running, 1 = failed (business object, written from its callers).
	/// </summary>
	public class JobHistory : GeneralObject
	{
		public Guid JobHistoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid JobScheduleUid { get { return Get<Guid>(); } set { Set(value); } }
		public JobSchedule JobSchedule { get { return GetRelated<JobSchedule>(); } set { SetRelated(value); } }
		public DateTime DateStarted { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime DateEnded { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// A short, not a bool: the summary's codes 0 and 1 fit, but so do other values.
		/// </summary>
		public short Status { get { return Get<short>(); } set { Set(value); } }
		/// <summary>
		/// Also a short rather than a bool; this class does not limit its range.
		/// </summary>
		public short NeedNotification { get { return Get<short>(); } set { Set(value); } }
		public string JobInfo { get { return Get<string>(); } set { Set(value); } }
	}

	public class JobHistoryFactory : ObjectFactoryView<JobHistory>
	{
		public JobHistoryFactory(ObjectContext context) : base(context)
		{
		}
	}
}
