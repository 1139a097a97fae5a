using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Corporation (business object, written from its callers).
	/// </summary>
	public class Corporation : GeneralObject
	{
		/// <summary>
		/// This never returns null. A missing address is created in this context and linked on
		/// first read, so merely reading it adds a related object.
		/// </summary>
		public Address Address { get { return GetRelated<Address>() ?? (Address = new AddressFactory(Context).CreateObject()); } set { SetRelated(value); } }
		public Guid CorporationUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Phone1 and Phone2 follow the same create-on-read rule as Address, each on its own.
		/// </summary>
		public Phone Phone1 { get { return GetRelated<Phone>() ?? (Phone1 = new PhoneFactory(Context).CreateObject()); } set { SetRelated(value); } }
		public Phone Phone2 { get { return GetRelated<Phone>() ?? (Phone2 = new PhoneFactory(Context).CreateObject()); } set { SetRelated(value); } }
	}

	public class CorporationFactory : ObjectFactoryView<Corporation>
	{
		public CorporationFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
