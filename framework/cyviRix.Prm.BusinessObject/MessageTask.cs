using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// The task part of a message, keyed by its MessageUid (business object, written from its callers).
	/// </summary>
	public class MessageTask : GeneralObject
	{
		public Message Message { get { return GetRelated<Message>(); } set { SetRelated(value); } }
		public string Note { get { return Get<string>(); } set { Set(value); } }
		public Guid CPOProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime CPODate { get { return Get<DateTime>(); } set { Set(value); } }
		public bool CPOApproved { get { return Get<bool>(); } set { Set(value); } }
		public int CPOMinutes { get { return Get<int>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
	}

	public class MessageTaskFactory : ObjectFactoryView<MessageTask>
	{
		public MessageTaskFactory(ObjectContext context) : base(context)
		{
		}
	}
}
