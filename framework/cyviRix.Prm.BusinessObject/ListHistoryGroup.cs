using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListHistoryGroup (business object, written from its callers).
	/// </summary>
	public class ListHistoryGroup : GeneralObject
	{
		/// <summary>
		/// Ordering value; this class does not keep it unique.
		/// </summary>
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public Guid HistoryGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Plain string; this class does not resolve or check it.
		/// </summary>
		public string ResultsAQN { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListHistoryGroupFactory : ObjectFactoryView<ListHistoryGroup>
	{
		public ListHistoryGroupFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
