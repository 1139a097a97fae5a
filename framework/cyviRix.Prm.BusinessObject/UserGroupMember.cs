using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// UserGroupMember (business object, written from its callers).
	/// </summary>
	public class UserGroupMember : GeneralObject
	{
		public Guid MemberUserUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class UserGroupMemberFactory : ObjectFactoryView<UserGroupMember>
	{
		public UserGroupMemberFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
