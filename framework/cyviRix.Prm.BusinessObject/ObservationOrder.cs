using System;
using Neo.Core;
using Neo.Framework;
using cyviRix.Framework.Types;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ObservationOrder (business object, written from its callers).
	/// </summary>
	public class ObservationOrder : GeneralObject
	{
		/// <summary>
		/// AbnormalFlag (enum) and AbnormalFlagCode (string) are held as separate properties.
		/// </summary>
		public AbnormalFlagEnum AbnormalFlag { get { return Get<AbnormalFlagEnum>(); } set { Set(value); } }
		public string AbnormalFlagCode { get { return Get<string>(); } set { Set(value); } }
		public ListAttachmentType AttachmentType { get { return GetRelated<ListAttachmentType>(); } set { SetRelated(value); } }
		public Guid AttachmentTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public string CyvirixAccessionNumber { get { return Get<string>(); } set { Set(value); } }
		public bool ElectronicResult { get { return Get<bool>(); } set { Set(value); } }
		/// <summary>
		/// Nullable column: null reads as default(PrmDateTime), and a PrmDateTime without HasValue
		/// is written back as null.
		/// </summary>
		public PrmDateTime ExtractDateTime { get { DateTime? value = Get<DateTime?>(); return value.HasValue ? new PrmDateTime(value.Value) : default(PrmDateTime); } set { Set(value.HasValue ? (DateTime?)value.Value : null); } }
		public string LabAccessionNumber { get { return Get<string>(); } set { Set(value); } }
		public ListLaboratory Laboratory { get { return GetRelated<ListLaboratory>(); } set { SetRelated(value); } }
		public ListLaboratoryOrder LaboratoryOrder { get { return GetRelated<ListLaboratoryOrder>(); } set { SetRelated(value); } }
		public Guid LaboratoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		public ListObservation Observation { get { return GetRelated<ListObservation>(); } set { SetRelated(value); } }
		public Guid ObservationOrderUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ObservationUid { get { return Get<Guid>(); } set { Set(value); } }
		public IEntityObjectList<ObservationValue> ObservationValueObservationOrder { get { return GetRelatedList<ObservationValue>(); } }
		/// <summary>
		/// OrderDate is a NeoDate, while the OrderDateTime beside it goes through the PrmDateTime
		/// conversion.
		/// </summary>
		public NeoDate OrderDate { get { return Get<NeoDate>(); } set { Set(value); } }
		public PrmDateTime OrderDateTime { get { DateTime? value = Get<DateTime?>(); return value.HasValue ? new PrmDateTime(value.Value) : default(PrmDateTime); } set { Set(value.HasValue ? (DateTime?)value.Value : null); } }
		public Provider OrderProvider { get { return GetRelated<Provider>(); } set { SetRelated(value); } }
		public Guid OrderProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public PrmDateTime ReceiveDateTime { get { DateTime? value = Get<DateTime?>(); return value.HasValue ? new PrmDateTime(value.Value) : default(PrmDateTime); } set { Set(value.HasValue ? (DateTime?)value.Value : null); } }
		/// <summary>
		/// ResultDate is a plain DateTime, and ResultDateTime is the nullable PrmDateTime form.
		/// </summary>
		public DateTime ResultDate { get { return Get<DateTime>(); } set { Set(value); } }
		public PrmDateTime ResultDateTime { get { DateTime? value = Get<DateTime?>(); return value.HasValue ? new PrmDateTime(value.Value) : default(PrmDateTime); } set { Set(value.HasValue ? (DateTime?)value.Value : null); } }
		public string ResultStatusCode { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Stored as an int. Compare with (int)ResultStatusIDs values.
		/// </summary>
		public int ResultStatusID { get { return Get<int>(); } set { Set(value); } }
		public string Technician { get { return Get<string>(); } set { Set(value); } }
		public string TrackingNum { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// UrgentTypeID is a bare int with no enum here.
		/// </summary>
		public int UrgentTypeID { get { return Get<int>(); } set { Set(value); } }
		public Visit Visit { get { return GetRelated<Visit>(); } set { SetRelated(value); } }
		public VisitProcedure VisitProcedure { get { return GetRelated<VisitProcedure>(); } set { SetRelated(value); } }
		public Guid VisitProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }

		public enum AbnormalFlagEnum
		{
			/// <summary>
			/// 0 is the enum's default, so default(AbnormalFlagEnum) is Unknow.
			/// </summary>
			Unknow = 0,
			Normal = 1,
			Abnormal = 2,
			Critical = 3,
			Alert = 4
		}
		public enum ResultStatusIDs
		{
			/// <summary>
			/// No member has the value 0, so a ResultStatusID of zero matches no name.
			/// </summary>
			Ordered = 1,
			/// <summary>
			/// Sent and InProcess share the value 2. An int of 2 converts to both, and ToString
			/// shows only one name.
			/// </summary>
			Sent = 2,
			InProcess = 2,
			Preliminary = 3,
			Incomplete = 4,
			OrderReceived = 5,
			Performed = 6,
			Final = 7,
			Amended = 8,
			NeedReview = 9,
			Reviewed = 10,
			Cancelled = 11
		}
	}

	public class ObservationOrderFactory : ObjectFactoryView<ObservationOrder>
	{
		public ObservationOrderFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
