using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListIntegrationPartner (business object, written from its callers).
	/// </summary>
	public class ListIntegrationPartner : GeneralObject
	{
		/// <summary>
		/// Raw XML text; this object does not parse or validate it when it is set.
		/// </summary>
		public string AdditionalOutboundXML { get { return Get<string>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// TestMode and Inactive are independent flags, so a partner can have both set at once.
		/// </summary>
		public bool TestMode { get { return Get<bool>(); } set { Set(value); } }
		public Guid IntegrationPartnerUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListIntegrationPartnerFactory : ObjectFactoryView<ListIntegrationPartner>
	{
		public ListIntegrationPartnerFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
