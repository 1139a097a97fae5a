using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// AccountPeriod (business object, written from its callers).
	/// </summary>
	public class AccountPeriod : GeneralObject
	{
		public IEntityObjectList<AccountInsurance> AccountInsuranceAccountPeriod { get { return GetRelatedList<AccountInsurance>(); } }
		public Guid AccountPeriodUid { get { return Get<Guid>(); } set { Set(value); } }
		public string AccountType { get { return Get<string>(); } set { Set(value); } }
		public NeoDate EffectiveDate { get { return Get<NeoDate>(); } set { Set(value); } }
		public NeoDate ExpirationDate { get { return Get<NeoDate>(); } set { Set(value); } }
	}

	public class AccountPeriodFactory : ObjectFactoryView<AccountPeriod>
	{
		public AccountPeriodFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
