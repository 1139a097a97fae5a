using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MessageNote (business object, written from its callers).
	/// </summary>
	public class MessageNote : GeneralObject
	{
		public DateTime CreatedDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// Unlike in MessageHL7, MessageUid is not the key here, so on its own it does not single
		/// out a note.
		/// </summary>
		public Guid MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Note { get { return Get<string>(); } set { Set(value); } }
	}

	public class MessageNoteFactory : ObjectFactoryView<MessageNote>
	{
		public MessageNoteFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
