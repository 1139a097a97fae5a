using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// InsurancePlan (business object, written from its callers).
	/// </summary>
	public class InsurancePlan : GeneralObject
	{
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// InsuranceCarrier and InsuranceCarrierUid are separate accessors, and nothing here copies
		/// between them.
		/// </summary>
		public InsuranceCarrier InsuranceCarrier { get { return GetRelated<InsuranceCarrier>(); } set { SetRelated(value); } }
		public Guid InsuranceCarrierUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid InsurancePlanUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public bool NoNetwork { get { return Get<bool>(); } set { Set(value); } }
		public Guid PayerTypologySourceUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Each Use* flag is an independent bool; this class does not link them to one another or
		/// read InsuranceCarrier.
		/// </summary>
		public bool UseCarrierAmountAllowedFeeSchedule { get { return Get<bool>(); } set { Set(value); } }
		public bool UseCarrierCodeValidation { get { return Get<bool>(); } set { Set(value); } }
		public bool UseCarrierElectronicClaimFormat { get { return Get<bool>(); } set { Set(value); } }
		public bool UseCarrierFeeSchedule { get { return Get<bool>(); } set { Set(value); } }
		public bool UseCarrierPaperClaimFormat { get { return Get<bool>(); } set { Set(value); } }
		public bool UseInsuranceCarrierAccountType { get { return Get<bool>(); } set { Set(value); } }
		public bool UserCarrierReferralRequired { get { return Get<bool>(); } set { Set(value); } }

		public static class Fields
		{
			/// <summary>
			/// Same text as the PayerTypologySourceUid property name; the two are not tied, so a
			/// rename must edit both.
			/// </summary>
			public const string PayerTypologySourceUid = "PayerTypologySourceUid";
		}
	}

	public class InsurancePlanFactory : ObjectFactoryView<InsurancePlan>
	{
		public InsurancePlanFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
