using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// A user or user group a message is addressed to (business object, written from its callers).
	/// </summary>
	public class MessageUser : GeneralObject
	{
		public Guid MessageUserUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public Message Message { get { return GetRelated<Message>(); } set { SetRelated(value); } }
		public Guid UserUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid UserGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
	}

	public class MessageUserFactory : ObjectFactoryView<MessageUser>
	{
		public MessageUserFactory(ObjectContext context) : base(context)
		{
		}
	}
}
