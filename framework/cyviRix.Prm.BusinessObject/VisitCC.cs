using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// VisitCC (business object, written from its callers).
	/// </summary>
	public class VisitCC : GeneralObject
	{
		public string Description { get { return Get<string>(); } set { Set(value); } }
	}

	public class VisitCCFactory : ObjectFactoryView<VisitCC>
	{
		public VisitCCFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
