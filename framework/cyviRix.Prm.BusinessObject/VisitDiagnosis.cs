using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// VisitDiagnosis (business object, written from its callers).
	/// </summary>
	public class VisitDiagnosis : GeneralObject
	{
		/// <summary>
		/// Code and Name sit beside the related Diagnosis; nothing in this class copies them from
		/// it, unlike VisitProcedure.SetProcedure.
		/// </summary>
		public string Code { get { return Get<string>(); } set { Set(value); } }
		public ListDiagnosis Diagnosis { get { return GetRelated<ListDiagnosis>(); } set { SetRelated(value); } }
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid VisitDiagnosisUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class VisitDiagnosisFactory : ObjectFactoryView<VisitDiagnosis>
	{
		public VisitDiagnosisFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
