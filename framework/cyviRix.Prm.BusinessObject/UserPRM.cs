using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// A user of the product (business object, written from its callers).
	/// </summary>
	public class UserPRM : GeneralObject
	{
		public Guid UserPRMUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class UserPRMFactory : ObjectFactoryView<UserPRM>
	{
		public UserPRMFactory(ObjectContext context) : base(context)
		{
		}
	}
}
