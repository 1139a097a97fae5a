using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewPatientCareManagementReviewAcceptedWithNoSuperbill (business object, written from its callers).
	/// </summary>
	[EntityKey("PatientCareManagementReviewUid")]
	public class ViewPatientCareManagementReviewAcceptedWithNoSuperbill : GeneralObject
	{
		public int ApprovedMinutes { get { return Get<int>(); } set { Set(value); } }
		/// <summary>
		/// IsCOCM, IsComplex and IsGeneral are separate flags; nothing here makes them mutually
		/// exclusive.
		/// </summary>
		public bool IsCOCM { get { return Get<bool>(); } set { Set(value); } }
		public bool IsComplex { get { return Get<bool>(); } set { Set(value); } }
		public bool IsGeneral { get { return Get<bool>(); } set { Set(value); } }
		/// <summary>
		/// LogMonth is held as a string, not a date, so sorting or comparing it follows text order,
		/// not calendar order.
		/// </summary>
		public string LogMonth { get { return Get<string>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public string CareType { get { return Get<string>(); } set { Set(value); } }
		public Guid CareTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientCareManagementReviewUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ViewPatientCareManagementReviewAcceptedWithNoSuperbillFactory : ObjectFactoryView<ViewPatientCareManagementReviewAcceptedWithNoSuperbill>
	{
		public ViewPatientCareManagementReviewAcceptedWithNoSuperbillFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
