using System;
using Neo.Core;
using Neo.Framework;
using System.Linq;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Account (business object, written from its callers).
	/// </summary>
	public class Account : GeneralObject
	{
		public IEntityObjectList<AccountPeriod> AccountPeriodAccount { get { return GetRelatedList<AccountPeriod>(); } }
		public AccountResponsibleParty AccountResponsibleParty { get { return GetRelated<AccountResponsibleParty>(); } set { SetRelated(value); } }
		public Guid AccountResponsiblePartyUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid AccountUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListRelationship ResponsiblePartyRelationship { get { return GetRelated<ListRelationship>(); } set { SetRelated(value); } }
		public Guid ResponsiblePartyRelationshipUid { get { return Get<Guid>(); } set { Set(value); } }
		public Person Person { get { return GetRelated<Person>(); } set { SetRelated(value); } }
		public bool IsMain { get { return Get<bool>(); } set { Set(value); } }

		/// <summary>The account period in effect on the date (effective on or before it, not expired before it), else null.</summary>
		public AccountPeriod GetAccountPeriod(DateTime date)
		{
			// A missing effective date means the period has always applied, and a missing
			// expiration means it never ends. Both bounds are inclusive. The full DateTime is
			// compared, so a period effective at 09:00 does not cover 08:00 the same day. If
			// several periods match, the first in list order wins.
			return AccountPeriodAccount.FirstOrDefault(p =>
				(!p.EffectiveDate.HasValue || p.EffectiveDate.DateTime <= date) && (!p.ExpirationDate.HasValue || p.ExpirationDate.DateTime >= date));
		}
	}

	public class AccountFactory : ObjectFactoryView<Account>
	{
		public AccountFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
