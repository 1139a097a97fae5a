using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// SecurityUserGroup (business object, written from its callers).
	/// </summary>
	public class SecurityUserGroup : GeneralObject
	{
		public Guid SecurityUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ObjectName { get { return Get<string>(); } set { Set(value); } }
		public Guid ObjectUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid UserGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// The permission is stored as a plain int and wrapped in a new SecurityMask on every read.
		/// Changing a returned mask leaves the stored value alone until the mask is assigned back.
		/// </summary>
		public SecurityMask Permission { get { return new SecurityMask(Get<int>()); } set { Set(value.Value); } }
	}

	public class SecurityUserGroupFactory : ObjectFactoryView<SecurityUserGroup>
	{
		public SecurityUserGroupFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
