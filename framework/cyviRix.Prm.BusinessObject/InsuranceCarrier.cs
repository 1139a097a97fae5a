using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// InsuranceCarrier (business object, written from its callers).
	/// </summary>
	public class InsuranceCarrier : GeneralObject
	{
		public Corporation Corporation { get { return GetRelated<Corporation>(); } set { SetRelated(value); } }
		public Guid CorporationUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }

		public static class Fields
		{
			/// <summary>
			/// Same text as the ExternalID property name; renaming one leaves the other unchanged.
			/// </summary>
			public const string ExternalID = "ExternalID";
		}
	}

	public class InsuranceCarrierFactory : ObjectFactoryView<InsuranceCarrier>
	{
		public InsuranceCarrierFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
