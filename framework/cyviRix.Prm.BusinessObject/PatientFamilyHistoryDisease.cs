using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PatientFamilyHistoryDisease (business object, written from its callers).
	/// </summary>
	public class PatientFamilyHistoryDisease : GeneralObject
	{
		/// <summary>
		/// ActiveDate and RecordDateTime use NeoDate, not DateTime.
		/// </summary>
		public NeoDate ActiveDate { get { return Get<NeoDate>(); } set { Set(value); } }
		public Guid DiseaseUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// The parent entry, also held as PatientFamilyHistoryUid below. A disease row belongs to a
		/// single family history entry.
		/// </summary>
		public PatientFamilyHistory PatientFamilyHistory { get { return GetRelated<PatientFamilyHistory>(); } set { SetRelated(value); } }
		public Guid PatientFamilyHistoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public NeoDate RecordDateTime { get { return Get<NeoDate>(); } set { Set(value); } }
	}

	public class PatientFamilyHistoryDiseaseFactory : ObjectFactoryView<PatientFamilyHistoryDisease>
	{
		public PatientFamilyHistoryDiseaseFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
