using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// AR_Ledger (business object, written from its callers).
	/// </summary>
	public class AR_Ledger : GeneralObject
	{

	}

	public class AR_LedgerFactory : ObjectFactoryView<AR_Ledger>
	{
		public AR_LedgerFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
