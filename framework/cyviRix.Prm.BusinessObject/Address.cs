using System;
using Neo.Core;
using Neo.Framework;
using System.Linq;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Address (business object, written from its callers).
	/// </summary>
	public class AddressBase : GeneralObject
	{
		protected AddressBase()
		{
		}

		/// <summary>
		/// Address's owner constructor uses this overload, so the new address is created in the
		/// owner's context.
		/// </summary>
		protected AddressBase(ObjectContext context) : base(context)
		{
		}

		public string Address1 { get { return Get<string>(); } set { Set(value); } }
		public string Address2 { get { return Get<string>(); } set { Set(value); } }
		public string City { get { return Get<string>(); } set { Set(value); } }
		public string Country { get { return Get<string>(); } set { Set(value); } }
		public string State { get { return Get<string>(); } set { Set(value); } }
		public string Zip { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Non-blank parts are joined with ", " in this order, and all-blank gives null rather than
		/// "". For example, "1 Main St", "", "Springfield", "IL", "62701" and null give "1 Main St,
		/// Springfield, IL, 62701".
		/// </summary>
		public string FullAddress { get { string text = string.Join(", ", new[] { Address1, Address2, City, State, Zip, Country }.Where(s => !string.IsNullOrWhiteSpace(s))); return text.Length == 0 ? null : text; } }
	}

	/// <summary>
	/// The owner constructor casts owner to GeneralObject, so any other IEntityObject throws
	/// InvalidCastException.
	/// </summary>
	public class Address : AddressBase
	{
		public Address()
		{
		}

		/// <summary>A new address in the owner's context, set as the owner's address property (Person.Address1 ...).</summary>
		public Address(IEntityObject owner, string propertyName) : base(((GeneralObject)owner).Context)
		{
			((GeneralObject)owner).SetProperty(propertyName, this);
		}
	}

	public class AddressFactory : ObjectFactoryView<Address>
	{
		public AddressFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
