using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Whether a job's runs are notified on success and on failure (business object, written from its callers).
	/// </summary>
	public class ListJob : GeneralObject
	{
		public Guid JobUid { get { return Get<Guid>(); } set { Set(value); } }
		public bool NotifyOnSuccess { get { return Get<bool>(); } set { Set(value); } }
		public bool NotifyOnFailure { get { return Get<bool>(); } set { Set(value); } }
	}

	public class ListJobFactory : ObjectFactoryView<ListJob>
	{
		public ListJobFactory(ObjectContext context) : base(context)
		{
		}
	}
}
