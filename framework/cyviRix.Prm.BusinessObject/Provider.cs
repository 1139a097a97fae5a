using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Provider (business object, written from its callers).
	/// </summary>
	[EntityKey("PersonUid")]
	public class Provider : GeneralObject
	{
		public Guid ClinicCenterUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Points to another Provider, and is also held as DefaultReviewerUid.
		/// </summary>
		public Provider DefaultReviewer { get { return GetRelated<Provider>(); } set { SetRelated(value); } }
		public Guid DefaultReviewerUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
		public bool IsBillingProvider { get { return Get<bool>(); } set { Set(value); } }
		public Person Person { get { return GetRelated<Person>(); } set { SetRelated(value); } }
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid RxReportRdlUid { get { return Get<Guid>(); } set { Set(value); } }
		public string UPIN { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Mapped to the PersonUid column, which is also the entity key. ProviderUid and PersonUid
		/// therefore read the same value, and a provider's key is its person's uid.
		/// </summary>
		[EntityColumn("PersonUid")]
		public Guid ProviderUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ProviderFactory : ObjectFactoryView<Provider>
	{
		public ProviderFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
