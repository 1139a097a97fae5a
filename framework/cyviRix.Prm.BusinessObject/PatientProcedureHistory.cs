using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PatientProcedureHistory (business object, written from its callers).
	/// </summary>
	public class PatientProcedureHistory : GeneralObject
	{
		public DateTime ActiveDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// Code and TermName are stored as text alongside ProcedureUid and ProcedureHistoryTermUid,
		/// so they can be read without loading either.
		/// </summary>
		public string Code { get { return Get<string>(); } set { Set(value); } }
		public Guid GroupingUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid HistoryGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Nullable, unlike ActiveDate, so null can mean the row has no inactive date.
		/// </summary>
		public DateTime? InactiveDate { get { return Get<DateTime?>(); } set { Set(value); } }
		/// <summary>
		/// A stored flag, not derived here from ActiveDate or InactiveDate, so it changes only when
		/// set explicitly.
		/// </summary>
		public bool IsCurrentHistoryRow { get { return Get<bool>(); } set { Set(value); } }
		public Guid PatientProcedureHistoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime PerformDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// When the procedure was performed is held twice: in PerformDate and in the related
		/// PerformTimeFrame.
		/// </summary>
		public TimeFrame PerformTimeFrame { get { return GetRelated<TimeFrame>(); } set { SetRelated(value); } }
		public Guid ProcedureHistoryTermUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
		public string TermName { get { return Get<string>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid LastModifiedByUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
	}

	public class PatientProcedureHistoryFactory : ObjectFactoryView<PatientProcedureHistory>
	{
		public PatientProcedureHistoryFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
