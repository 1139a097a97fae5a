using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PatientFamilyHistory (business object, written from its callers).
	/// </summary>
	public class PatientFamilyHistory : GeneralObject
	{
		/// <summary>
		/// ActiveDate and RecordDateTime are NeoDate, but LastModifiedDate is a plain DateTime.
		/// Keep each type when copying values across.
		/// </summary>
		public NeoDate ActiveDate { get { return Get<NeoDate>(); } set { Set(value); } }
		public Guid HxRelationshipUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// The diseases for this entry are PatientFamilyHistoryDisease rows that carry this uid.
		/// This class holds no list of them.
		/// </summary>
		public Guid PatientFamilyHistoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public NeoDate RecordDateTime { get { return Get<NeoDate>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class PatientFamilyHistoryFactory : ObjectFactoryView<PatientFamilyHistory>
	{
		public PatientFamilyHistoryFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
