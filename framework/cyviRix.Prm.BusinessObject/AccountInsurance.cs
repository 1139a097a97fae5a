using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// AccountInsurance (business object, written from its callers).
	/// </summary>
	public class AccountInsurance : GeneralObject
	{
		/// <summary>
		/// Each insurance belongs to one AccountPeriod; the period lists its insurances through
		/// AccountPeriod.AccountInsuranceAccountPeriod.
		/// </summary>
		public AccountPeriod AccountPeriod { get { return GetRelated<AccountPeriod>(); } set { SetRelated(value); } }
		public Guid AccountPeriodUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// This is the sort key for AccountPeriod.GetOrderedInsuranceList. Lower values come first,
		/// and ties keep the related list's order because OrderBy is stable.
		/// </summary>
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public PersonInsurancePlan PersonInsurancePlan { get { return GetRelated<PersonInsurancePlan>(); } set { SetRelated(value); } }
		public Guid PersonInsurancePlanUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListRelationship Relationship { get { return GetRelated<ListRelationship>(); } set { SetRelated(value); } }
		public Guid RelationshipUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class AccountInsuranceFactory : ObjectFactoryView<AccountInsurance>
	{
		public AccountInsuranceFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
