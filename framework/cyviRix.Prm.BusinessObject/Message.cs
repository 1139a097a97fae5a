using System;
using System.Linq;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// A message to users (a task, an alert ...), addressed through its MessageUser rows (business object, written from its callers).
	/// </summary>
	public class Message : GeneralObject
	{
		public Guid MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Type, subtype, urgency and person each exist both as a Uid and as a related object
		/// below.
		/// </summary>
		public Guid MessageTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid MessageSubTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid MessageUrgencyUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Header { get { return Get<string>(); } set { Set(value); } }
		public DateTime CreatedDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime DateCompleted { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public IEntityObjectList<MessageUser> MessageUserMessage { get { return GetRelatedList<MessageUser>(); } }
		public DateTime CreatedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public ListMessageType MessageType { get { return GetRelated<ListMessageType>(); } set { SetRelated(value); } }
		public ListMessageSubType MessageSubType { get { return GetRelated<ListMessageSubType>(); } set { SetRelated(value); } }
		public ListMessageUrgency MessageUrgency { get { return GetRelated<ListMessageUrgency>(); } set { SetRelated(value); } }
		public Person Person { get { return GetRelated<Person>(); } set { SetRelated(value); } }
		/// <summary>
		/// MessageHL7 is keyed by MessageUid, so there is at most one row. The result is null when
		/// none exists.
		/// </summary>
		public MessageHL7 MessageHL7Message { get { return GetRelatedList<MessageHL7>().FirstOrDefault(); } }
	}

	public class MessageFactory : ObjectFactoryView<Message>
	{
		public MessageFactory(ObjectContext context) : base(context)
		{
		}
	}
}
