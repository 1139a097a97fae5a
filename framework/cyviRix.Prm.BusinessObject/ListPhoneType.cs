using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListPhoneType (business object, written from its callers).
	/// </summary>
	public class ListPhoneType : GeneralObject
	{
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid PhoneTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Inactive is a flag only; setting it changes no other property on this object.
		/// </summary>
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
	}

	/// <summary>
	/// Factory view for phone-type rows over the given ObjectContext.
	/// </summary>
	public class ListPhoneTypeFactory : ObjectFactoryView<ListPhoneType>
	{
		public ListPhoneTypeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
