using System;
using Neo.Core;
using Neo.Framework;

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
	}

	public class AccountFactory : ObjectFactoryView<Account>
	{
		public AccountFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
