using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// VisitProcedureDiagnosis (business object, written from its callers).
	/// </summary>
	public class VisitProcedureDiagnosis : GeneralObject
	{
		/// <summary>
		/// Nothing in this class keeps DisplayOrder unique, so sorting by it alone can leave ties
		/// in an arbitrary order.
		/// </summary>
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public VisitDiagnosis VisitDiagnosis { get { return GetRelated<VisitDiagnosis>(); } set { SetRelated(value); } }
		public Guid VisitDiagnosisUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitProcedureDiagnosisUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class VisitProcedureDiagnosisFactory : ObjectFactoryView<VisitProcedureDiagnosis>
	{
		public VisitProcedureDiagnosisFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
