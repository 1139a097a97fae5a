using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListImmzHistorySource (business object, written from its callers).
	/// </summary>
	public class ListImmzHistorySource : GeneralObject
	{
		public Guid ImmzHistorySourceUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Code is a plain string with no format or uniqueness rule enforced on this object.
		/// </summary>
		public string Code { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListImmzHistorySourceFactory : ObjectFactoryView<ListImmzHistorySource>
	{
		public ListImmzHistorySourceFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
