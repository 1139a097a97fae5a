using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelChargeTicketCategoryDiagnosis (business object, written from its callers).
	/// </summary>
	public class RelChargeTicketCategoryDiagnosis : GeneralObject
	{
		/// <summary>
		/// A read-only list of the diagnosis rows linked to this category. With no setter, the list
		/// itself cannot be replaced.
		/// </summary>
		public IEntityObjectList<RelChargeTicketDiagnosis> RelChargeTicketDiagnosisRelChargeTicketCategoryDiagnosis { get { return GetRelatedList<RelChargeTicketDiagnosis>(); } }
	}

	public class RelChargeTicketCategoryDiagnosisFactory : ObjectFactoryView<RelChargeTicketCategoryDiagnosis>
	{
		public RelChargeTicketCategoryDiagnosisFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
