using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// When and with which parameters a job runs (business object, written from its callers).
	/// </summary>
	public class JobSchedule : GeneralObject
	{
		public Guid JobScheduleUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid JobUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Job and JobUid are separate accessors, and nothing here copies between them.
		/// </summary>
		public Job Job { get { return GetRelated<Job>(); } set { SetRelated(value); } }
		public Guid JobScheduleTimeBaseUid { get { return Get<Guid>(); } set { Set(value); } }
		public JobScheduleTimeBase JobScheduleTimeBase { get { return GetRelated<JobScheduleTimeBase>(); } set { SetRelated(value); } }
		public DateTime JobRepeatFrom { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// Kept as text; this class neither parses nor validates the interval.
		/// </summary>
		public string JobRepeatInterval { get { return Get<string>(); } set { Set(value); } }
		public string MethodParams { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Plain int with no range check in this class, so zero and negative values are accepted.
		/// </summary>
		public int JobSuccessHistoryDepth { get { return Get<int>(); } set { Set(value); } }
		public bool RunImmediately { get { return Get<bool>(); } set { Set(value); } }
		public bool JobRestart { get { return Get<bool>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
	}

	public class JobScheduleFactory : ObjectFactoryView<JobSchedule>
	{
		public JobScheduleFactory(ObjectContext context) : base(context)
		{
		}
	}
}
