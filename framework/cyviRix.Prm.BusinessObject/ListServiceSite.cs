using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListServiceSite (business object, written from its callers).
	/// </summary>
	public class ListServiceSite : GeneralObject
	{
		/// <summary>
		/// A related Address object set by instance, whereas FinancialCenterUid and
		/// ServiceSiteTypeUid below are bare Guid links.
		/// </summary>
		public Address Address { get { return GetRelated<Address>(); } set { SetRelated(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public Guid FinancialCenterUid { get { return Get<Guid>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
		/// <summary>
		/// InternalSite and Inactive are independent flags; one does not imply the other.
		/// </summary>
		public bool InternalSite { get { return Get<bool>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid ServiceSiteTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ServiceSiteUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListServiceSiteFactory : ObjectFactoryView<ListServiceSite>
	{
		public ListServiceSiteFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
