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

	}

	public class RelHL7PartnerPatientConsentFactory : ObjectFactoryView<RelHL7PartnerPatientConsent>
	{
		public RelHL7PartnerPatientConsentFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
