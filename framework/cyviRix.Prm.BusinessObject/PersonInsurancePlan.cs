using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PersonInsurancePlan (business object, written from its callers).
	/// </summary>
	public class PersonInsurancePlan : GeneralObject
	{
		public Guid CorporationUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// EffectiveDate and ExpirationDate are non-nullable. Unlike PersonEmployer, there is no
		/// null to mark an open-ended plan.
		/// </summary>
		public DateTime EffectiveDate { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime ExpirationDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// The plan and the person are each kept as a related object and as a uid. CorporationUid
		/// has no related object.
		/// </summary>
		public InsurancePlan InsurancePlan { get { return GetRelated<InsurancePlan>(); } set { SetRelated(value); } }
		public Guid InsurancePlanUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Person Person { get { return GetRelated<Person>(); } set { SetRelated(value); } }
		public Guid PersonInsurancePlanUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
		public string PlanGroupID { get { return Get<string>(); } set { Set(value); } }
		public string PlanMemberID { get { return Get<string>(); } set { Set(value); } }
	}

	public class PersonInsurancePlanFactory : ObjectFactoryView<PersonInsurancePlan>
	{
		public PersonInsurancePlanFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
