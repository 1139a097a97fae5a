using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ObservationValue (business object, written from its callers).
	/// </summary>
	public class ObservationValueBase : GeneralObject
	{
		public string AbnormalFlagCode { get { return Get<string>(); } set { Set(value); } }
		public DateTime ApproveDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// Nullable form: a missing value stays null instead of becoming a default date, unlike
		/// ApproveDate.
		/// </summary>
		public DateTime? ApproveDateNull { get { return Get<DateTime?>(); } set { Set(value); } }
		public string ApproveProvider { get { return Get<string>(); } set { Set(value); } }
		public Guid ApproveProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime DateTimeValue { get { return Get<DateTime>(); } set { Set(value); } }
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public ListLaboratory Laboratory { get { return GetRelated<ListLaboratory>(); } set { SetRelated(value); } }
		public Guid LaboratoryLocationUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid LaboratoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string MeasurementUnits { get { return Get<string>(); } set { Set(value); } }
		public string MetricValue1 { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// MetricValue1Null and MetricValue2Null are strings, like MetricValue1 and MetricValue2,
		/// not nullable types.
		/// </summary>
		public string MetricValue1Null { get { return Get<string>(); } set { Set(value); } }
		public string MetricValue2 { get { return Get<string>(); } set { Set(value); } }
		public string MetricValue2Null { get { return Get<string>(); } set { Set(value); } }
		public string Modifier1Name { get { return Get<string>(); } set { Set(value); } }
		public string Modifier2Name { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		public ListObservationItem ObservationItem { get { return GetRelated<ListObservationItem>(); } set { SetRelated(value); } }
		public Guid ObservationItemUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Parent order. ObservationOrderUid holds the same link as a uid.
		/// </summary>
		public ObservationOrder ObservationOrder { get { return GetRelated<ObservationOrder>(); } set { SetRelated(value); } }
		public Guid ObservationOrderUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ObservationValue { get { return Get<string>(); } set { Set(value); } }
		public Guid ObservationValueUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ReferenceRange { get { return Get<string>(); } set { Set(value); } }
		public string ResultStatusCode { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// An int, like ObservationOrder.ResultStatusID.
		/// </summary>
		public int ResultStatusID { get { return Get<int>(); } set { Set(value); } }
		/// <summary>
		/// StringMin and StringMax are text, so ordinal comparison orders them by characters: "10"
		/// sorts before "9".
		/// </summary>
		public string StringMax { get { return Get<string>(); } set { Set(value); } }
		public string StringMin { get { return Get<string>(); } set { Set(value); } }
		public Visit Visit { get { return GetRelated<Visit>(); } set { SetRelated(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	/// <summary>
	/// Empty on purpose: all members live on the base, and the factory works with this derived
	/// type.
	/// </summary>
	public class ObservationValue : ObservationValueBase
	{

	}

	public class ObservationValueFactory : ObjectFactoryView<ObservationValue>
	{
		public ObservationValueFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
