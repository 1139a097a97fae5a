using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// A group of users (business object, written from its callers).
	/// </summary>
	public class ListUserGroup : GeneralObject
	{
		public Guid ListUserGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		[EntityColumn("ListUserGroupUid")]
		public Guid UserGroupUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListUserGroupFactory : ObjectFactoryView<ListUserGroup>
	{
		public ListUserGroupFactory(ObjectContext context) : base(context)
		{
		}
	}
}
