using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelHL7PartnerPatientConsent (business object, written from its callers).
	/// </summary>
	public class RelHL7PartnerPatientConsent : GeneralObject
	{
		public Guid RelHL7PartnerPatientConsentUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Person.HasConsented matches on IntegrationPartnerUid and IsConsented only; HL7PartnerUid
		/// plays no part in that check.
		/// </summary>
		public Guid IntegrationPartnerUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid HL7PartnerUid { get { return Get<Guid>(); } set { Set(value); } }
		public bool IsConsented { get { return Get<bool>(); } set { Set(value); } }
	}

	public class RelHL7PartnerPatientConsentFactory : ObjectFactoryView<RelHL7PartnerPatientConsent>
	{
		public RelHL7PartnerPatientConsentFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
