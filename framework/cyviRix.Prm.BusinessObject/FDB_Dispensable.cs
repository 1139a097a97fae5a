using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// FDB_Dispensable (business object, written from its callers).
	/// </summary>
	public class FDB_Dispensable : GeneralObject
	{
		public string descdisplay { get { return Get<string>(); } set { Set(value); } }
	}

	public class FDB_DispensableFactory : ObjectFactoryView<FDB_Dispensable>
	{
		public FDB_DispensableFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
