using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// AR_LedgerDetail (business object, written from its callers).
	/// </summary>
	public class AR_LedgerDetail : GeneralObject
	{

	}

	public class AR_LedgerDetailFactory : ObjectFactoryView<AR_LedgerDetail>
	{
		public AR_LedgerDetailFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
