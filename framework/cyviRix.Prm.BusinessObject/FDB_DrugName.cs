using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// FDB_DrugName (business object, written from its callers).
	/// </summary>
	public class FDB_DrugName : GeneralObject
	{
		public string Name { get { return Get<string>(); } set { Set(value); } }

		public static class Fields
		{
			/// <summary>
			/// This names the mnid field as text for lookups by name. The class itself has no mnid
			/// property.
			/// </summary>
			public const string mnid = "mnid";
		}
	}

	public class FDB_DrugNameFactory : ObjectFactoryView<FDB_DrugName>
	{
		public FDB_DrugNameFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
