using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PatientProblemDiagnosisHistory (business object, written from its callers).
	/// </summary>
	public class PatientProblemDiagnosisHistory : GeneralObject
	{
		/// <summary>
		/// This class holds only plain uids, no related objects. PatientUid, DiseaseUid and
		/// VisitUid must be resolved through their own factories.
		/// </summary>
		public Guid PatientProblemDiagnosisHistoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid DiseaseUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime RecordDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// LastModifiedByUid and LastModifiedDate are separate fields, and neither setter touches
		/// the other.
		/// </summary>
		public Guid LastModifiedByUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
	}

	public class PatientProblemDiagnosisHistoryFactory : ObjectFactoryView<PatientProblemDiagnosisHistory>
	{
		public PatientProblemDiagnosisHistoryFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
