using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// A user of the product, a Person who signs in with Login (business object, written from its callers).
	/// </summary>
	public class UserPRMBase : GeneralObject
	{
		/// <summary>
		/// The Settings property's name as a string; it must stay equal to the property's
		/// identifier.
		/// </summary>
		public const string SettingsProperty = "Settings";

		public Guid UserPRMUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
		public Person Person { get { return GetRelated<Person>(); } set { SetRelated(value); } }
		public string Login { get { return Get<string>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public Guid UserSettingUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Settings { get { return Get<string>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
	}

	/// <summary>
	/// UserPRM adds nothing to UserPRMBase. The factory builds UserPRM, so members on the base are
	/// what callers see.
	/// </summary>
	public class UserPRM : UserPRMBase
	{
	}

	public class UserPRMFactory : ObjectFactoryView<UserPRM>
	{
		public UserPRMFactory(ObjectContext context) : base(context)
		{
		}
	}
}
