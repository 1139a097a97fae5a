using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// SMSReplyHistory (business object, written from SMSReplyHistoryRepository): a patient's SMS reply as received.
	/// </summary>
	public class SMSReplyHistory : GeneralObject
	{
		public Guid SMSReplyHistoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ReplyXml { get { return Get<string>(); } set { Set(value); } }
		public DateTime CreatedDate { get { return Get<DateTime>(); } set { Set(value); } }
	}

	public class SMSReplyHistoryFactory : ObjectFactoryView<SMSReplyHistory>
	{
		public SMSReplyHistoryFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
