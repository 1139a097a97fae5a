using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MedicationSIG (business object, written from its callers).
	/// </summary>
	public class MedicationSIG : GeneralObject
	{
		public DateTime CreatedDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public Guid DiscontinueReasonUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime DiscontinueRecordDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// The FDB_ codes, RXNORMCode and Strength are strings, so codes keep leading zeros and
		/// strength stays as entered.
		/// </summary>
		public string FDB_CLASSID { get { return Get<string>(); } set { Set(value); } }
		public string FDB_GCN_SEQNO { get { return Get<string>(); } set { Set(value); } }
		public string FDB_HIC_SEQN { get { return Get<string>(); } set { Set(value); } }
		public string FDB_MEDID { get { return Get<string>(); } set { Set(value); } }
		public string FDB_MNID { get { return Get<string>(); } set { Set(value); } }
		public string FullTextSIG { get { return Get<string>(); } set { Set(value); } }
		public bool IsAdministered { get { return Get<bool>(); } set { Set(value); } }
		/// <summary>
		/// Row uid. ProviderUid and the other Uid fields are plain ids with no related object
		/// behind them here.
		/// </summary>
		public Guid MedicationSIGUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public DateTime OverallStartDate { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime OverallStopDate { get { return Get<DateTime>(); } set { Set(value); } }
		public Guid ProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public string RXNORMCode { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Child SIGDetail rows of this SIG, read as a related list.
		/// </summary>
		public IEntityObjectList<SIGDetail> SIGDetailMedicationSIG { get { return GetRelatedList<SIGDetail>(); } }
		public Guid SIGQuantityUnitOfMeasureUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ScheduleEPCS { get { return Get<string>(); } set { Set(value); } }
		public string Strength { get { return Get<string>(); } set { Set(value); } }
		public string StrengthUnits { get { return Get<string>(); } set { Set(value); } }

		public static class Fields
		{
			/// <summary>
			/// Kept equal to the property name RXNORMCode, casing included.
			/// </summary>
			public const string RXNORMCode = "RXNORMCode";
		}
	}

	public class MedicationSIGFactory : ObjectFactoryView<MedicationSIG>
	{
		public MedicationSIGFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
