using System;
using Neo.Core;
using Neo.Framework;
using System.Collections.Generic;
using System.Linq;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// AccountPeriod (business object, written from its callers).
	/// </summary>
	public class AccountPeriod : GeneralObject
	{
		/// <summary>
		/// This list is not sorted here. GetOrderedInsuranceList applies DisplayOrder.
		/// </summary>
		public IEntityObjectList<AccountInsurance> AccountInsuranceAccountPeriod { get { return GetRelatedList<AccountInsurance>(); } }
		public Guid AccountPeriodUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListAccountType AccountType { get { return GetRelated<ListAccountType>(); } set { SetRelated(value); } }
		public NeoDate EffectiveDate { get { return Get<NeoDate>(); } set { Set(value); } }
		public NeoDate ExpirationDate { get { return Get<NeoDate>(); } set { Set(value); } }

		/// <summary>The period's insurances in billing order (DisplayOrder: primary first).</summary>
		public IEnumerable<AccountInsurance> GetOrderedInsuranceList()
		{
			// ToList returns a snapshot, so later changes to the related list do not show in the
			// result. A period with no insurances yields an empty list. DisplayOrders 2, 1, 3 come
			// back as 1, 2, 3.
			return AccountInsuranceAccountPeriod.OrderBy(i => i.DisplayOrder).ToList();
		}
	}

	public class AccountPeriodFactory : ObjectFactoryView<AccountPeriod>
	{
		public AccountPeriodFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
