using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// A schedule's kind of interval; EnumName names the timer's EventTimeInterval (business object, written from its callers).
	/// </summary>
	public class JobScheduleTimeBase : GeneralObject
	{
		public Guid JobScheduleTimeBaseUid { get { return Get<Guid>(); } set { Set(value); } }
		public string EnumName { get { return Get<string>(); } set { Set(value); } }
	}

	public class JobScheduleTimeBaseFactory : ObjectFactoryView<JobScheduleTimeBase>
	{
		public JobScheduleTimeBaseFactory(ObjectContext context) : base(context)
		{
		}
	}
}
