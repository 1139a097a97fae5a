using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListChargeTicketDiagnosis (business object, written from its callers).
	/// </summary>
	public class ListChargeTicketDiagnosis : GeneralObject
	{
		/// <summary>
		/// No setter, so this property cannot replace the list reference.
		/// </summary>
		public IEntityObjectList<RelChargeTicketCategoryDiagnosis> RelChargeTicketCategoryDiagnosisChargeTicketDiagnosis { get { return GetRelatedList<RelChargeTicketCategoryDiagnosis>(); } }
	}

	public class ListChargeTicketDiagnosisFactory : ObjectFactoryView<ListChargeTicketDiagnosis>
	{
		public ListChargeTicketDiagnosisFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
