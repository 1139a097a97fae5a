using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Address (business object, written from its callers).
	/// </summary>
	public class AddressBase : GeneralObject
	{
		public string Address1 { get { return Get<string>(); } set { Set(value); } }
		public string Address2 { get { return Get<string>(); } set { Set(value); } }
		public string City { get { return Get<string>(); } set { Set(value); } }
		public string Country { get { return Get<string>(); } set { Set(value); } }
		public string State { get { return Get<string>(); } set { Set(value); } }
		public string Zip { get { return Get<string>(); } set { Set(value); } }
		public string FullAddress { get { return Get<string>(); } set { Set(value); } }
	}

	public class Address : AddressBase
	{

	}

	public class AddressFactory : ObjectFactoryView<Address>
	{
		public AddressFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
