using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Phone (business object, written from its callers).
	/// </summary>
	public class PhoneBase : GeneralObject
	{
		public string PhoneNumber { get { return Get<string>(); } set { Set(value); } }
		public bool IsComplete { get { return Get<bool>(); } set { Set(value); } }
		public string PhoneType { get { return Get<string>(); } set { Set(value); } }
		public Guid PhoneTypeUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class Phone : PhoneBase
	{
		/// <summary>Sets the phone's type (uid and name); null clears it.</summary>
		public void SetPhoneType(ListPhoneType phoneType)
		{
			PhoneTypeUid = phoneType == null ? Guid.Empty : phoneType.PhoneTypeUid;
			PhoneType = phoneType == null ? null : phoneType.Name;
		}

		public void SetPhoneType(ObjectContext objectContext, Guid phoneTypeUid)
		{
			SetPhoneType(new ListPhoneTypeFactory(objectContext).FindObject(phoneTypeUid));
		}

		/// <summary>Sets the active phone type of that name or external id; none found clears the type.</summary>
		public void SetPhoneType(ObjectContext objectContext, string phoneType)
		{
			SetPhoneType(new ListPhoneTypeFactory(objectContext).FindFirst("(Name = {0} OR ExternalID = {0}) AND Inactive = 0", phoneType));
		}
	}

	public class PhoneFactory : ObjectFactoryView<Phone>
	{
		public PhoneFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
