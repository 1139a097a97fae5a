using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PatientHistory (business object, written from its callers).
	/// </summary>
	public class PatientHistory : GeneralObject
	{
		public NeoDate ActiveDate { get { return Get<NeoDate>(); } set { Set(value); } }
		public Guid ActiveStateUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// The group name and display order are stored on the row itself, so sorting by
		/// HistoryGroupDisplayOrder needs no group object.
		/// </summary>
		public int HistoryGroupDisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public string HistoryGroupName { get { return Get<string>(); } set { Set(value); } }
		public Guid HistoryGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// InactiveDate is a non-nullable DateTime, unlike the NeoDate ActiveDate, so "not
		/// inactive" cannot be stored as null here.
		/// </summary>
		public DateTime InactiveDate { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		public NeoDate OriginCreateTime { get { return Get<NeoDate>(); } set { Set(value); } }
		/// <summary>
		/// There is no setter. The list comes from the related PatientHistoryDetail rows, each of
		/// which points back through its PatientHistory property.
		/// </summary>
		public IEntityObjectList<PatientHistoryDetail> PatientHistoryDetailPatientHistory { get { return GetRelatedList<PatientHistoryDetail>(); } }
		public Guid PatientHistoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class PatientHistoryFactory : ObjectFactoryView<PatientHistory>
	{
		public PatientHistoryFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
