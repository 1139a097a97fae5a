using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Provider (business object, written from its callers).
	/// </summary>
	public class Provider : GeneralObject
	{
		public Guid ClinicCenterUid { get { return Get<Guid>(); } set { Set(value); } }
		public string DefaultReviewer { get { return Get<string>(); } set { Set(value); } }
		public Guid DefaultReviewerUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
		public bool IsBillingProvider { get { return Get<bool>(); } set { Set(value); } }
		public Person Person { get { return GetRelated<Person>(); } set { SetRelated(value); } }
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid RxReportRdlUid { get { return Get<Guid>(); } set { Set(value); } }
		public Address address { get { return GetRelated<Address>(); } set { SetRelated(value); } }
		public string clinic { get { return Get<string>(); } set { Set(value); } }
		public string firstName { get { return Get<string>(); } set { Set(value); } }
		public string lastName { get { return Get<string>(); } set { Set(value); } }
		public string phone { get { return Get<string>(); } set { Set(value); } }
		public string providerId { get { return Get<string>(); } set { Set(value); } }
	}

	public class ProviderFactory : ObjectFactoryView<Provider>
	{
		public ProviderFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
