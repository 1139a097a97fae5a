using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListLOINC (business object, written from its callers).
	/// </summary>
	public class ListLOINC : GeneralObject
	{
		/// <summary>
		/// COMPONENT keeps its upper-case name; Name is a separate property and is not derived from
		/// it.
		/// </summary>
		public string COMPONENT { get { return Get<string>(); } set { Set(value); } }
		public Guid LOINCUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListLOINCFactory : ObjectFactoryView<ListLOINC>
	{
		public ListLOINCFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
