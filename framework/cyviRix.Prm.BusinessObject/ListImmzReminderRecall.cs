using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListImmzReminderRecall (business object, written from its callers).
	/// </summary>
	public class ListImmzReminderRecall : GeneralObject
	{
		public string Code { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Code and ExternalID are separate strings; unlike most list types here, this one has no
		/// Guid key of its own.
		/// </summary>
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListImmzReminderRecallFactory : ObjectFactoryView<ListImmzReminderRecall>
	{
		public ListImmzReminderRecallFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
