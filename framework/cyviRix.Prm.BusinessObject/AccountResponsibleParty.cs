using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// AccountResponsibleParty (business object, written from its callers).
	/// </summary>
	public class AccountResponsibleParty : GeneralObject
	{
		public Guid AccountResponsiblePartyUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Only Person has a matching Uid property here. Corporation is reached through the
		/// relation alone.
		/// </summary>
		public Corporation Corporation { get { return GetRelated<Corporation>(); } set { SetRelated(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public Person Person { get { return GetRelated<Person>(); } set { SetRelated(value); } }
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	/// <summary>
	/// Deposit.ResponsibleParty points to rows of this type.
	/// </summary>
	public class AccountResponsiblePartyFactory : ObjectFactoryView<AccountResponsibleParty>
	{
		public AccountResponsiblePartyFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
