using System;
using System.Linq;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Visit (business object, written from its callers).
	/// </summary>
	public class Visit : GeneralObject
	{
		public Account Account { get { return GetRelated<Account>(); } set { SetRelated(value); } }
		public AccountPeriod AccountPeriod { get { return GetRelated<AccountPeriod>(); } set { SetRelated(value); } }
		public Guid AccountUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid AppointmentUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListClinicalNoteType ClinicalNoteType { get { return GetRelated<ListClinicalNoteType>(); } set { SetRelated(value); } }
		public Guid ClinicalNoteTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public int CosignStatusID { get { return Get<int>(); } set { Set(value); } }
		public DateTime DefaultEndTime { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime DefaultStartTime { get { return Get<DateTime>(); } set { Set(value); } }
		public Guid FinancialCenterUid { get { return Get<Guid>(); } set { Set(value); } }
		public bool IsCompleted { get { return Get<bool>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public Patient Patient { get { return GetRelated<Patient>(); } set { SetRelated(value); } }
		public Guid PatientCaseUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// PersonUid and PatientUid are separate fields; this class does not derive one from the
		/// other.
		/// </summary>
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
		public Provider Provider { get { return GetRelated<Provider>(); } set { SetRelated(value); } }
		public Guid ProviderCareTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ReferredByProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Provider and RenderingProvider are both Provider objects, each with its own uid field;
		/// set the one that matches the role.
		/// </summary>
		public Provider RenderingProvider { get { return GetRelated<Provider>(); } set { SetRelated(value); } }
		public Guid RenderingProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListServiceSite ServiceSite { get { return GetRelated<ListServiceSite>(); } set { SetRelated(value); } }
		public Guid ServiceSiteUid { get { return Get<Guid>(); } set { Set(value); } }
		public bool SuperbillRequired { get { return Get<bool>(); } set { Set(value); } }
		/// <summary>
		/// Reads the first related VisitComplexity, or null. The setter only stamps this visit's
		/// VisitUid onto the given object and never stores it; a null value throws
		/// NullReferenceException.
		/// </summary>
		public VisitComplexity VisitComplexityVisit { get { return GetRelatedList<VisitComplexity>().FirstOrDefault(); } set { value.VisitUid = VisitUid; } }
		public NeoDate VisitDate { get { return Get<NeoDate>(); } set { Set(value); } }
		/// <summary>
		/// There is no setter, so procedures are changed through the returned list rather than by
		/// replacing it.
		/// </summary>
		public IEntityObjectList<VisitProcedure> VisitProcedureVisit { get { return GetRelatedList<VisitProcedure>(); } }
		public Guid VisitTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class VisitFactory : ObjectFactoryView<Visit>
	{
		public VisitFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
