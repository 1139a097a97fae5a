using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// A user or user group told about a job's runs (business object, written from its callers).
	/// </summary>
	public class JobNotification : GeneralObject
	{
		public Guid JobUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid MemberUserUid { get { return Get<Guid>(); } set { Set(value); } }
		public UserPRM MemberUser { get { return GetRelated<UserPRM>(); } set { SetRelated(value); } }
		public Guid MemberUserGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListUserGroup MemberUserGroup { get { return GetRelated<ListUserGroup>(); } set { SetRelated(value); } }
	}

	public class JobNotificationFactory : ObjectFactoryView<JobNotification>
	{
		public JobNotificationFactory(ObjectContext context) : base(context)
		{
		}
	}
}
