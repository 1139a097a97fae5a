using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// AR_Transaction (business object, written from its callers).
	/// </summary>
	public class AR_Transaction : GeneralObject
	{
		public string Notes { get { return Get<string>(); } set { Set(value); } }
	}

	public class AR_TransactionFactory : ObjectFactoryView<AR_Transaction>
	{
		public AR_TransactionFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
