using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListMisc (business object, written from its callers).
	/// </summary>
	public class ListMisc : GeneralObject
	{
		public string Val { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListMiscFactory : ObjectFactoryView<ListMisc>
	{
		public ListMiscFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
