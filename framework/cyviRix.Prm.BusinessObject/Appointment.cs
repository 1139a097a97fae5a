using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Appointment (business object, written from its callers).
	/// </summary>
	public class Appointment : GeneralObject
	{
		/// <summary>
		/// Account and Patient have related-object properties. The Guid-only fields below expose no
		/// related object, so callers look those up themselves.
		/// </summary>
		public Account Account { get { return GetRelated<Account>(); } set { SetRelated(value); } }
		public Guid AccountUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListAppointmentStatus AppointmentStatus { get { return GetRelated<ListAppointmentStatus>(); } set { SetRelated(value); } }
		public Guid AppointmentStatusUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListAppointmentType AppointmentType { get { return GetRelated<ListAppointmentType>(); } set { SetRelated(value); } }
		public Guid AppointmentUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListCalendar Calendar { get { return GetRelated<ListCalendar>(); } set { SetRelated(value); } }
		public DateTime DischargeDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime EndDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// FinancialCenterUid, PatientCaseUid, ReferredbyProviderUid and ServiceSiteUid are bare
		/// keys here.
		/// </summary>
		public Guid FinancialCenterUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// There is no PatientUid property in this class; the patient is reached only through this
		/// relation.
		/// </summary>
		public Patient Patient { get { return GetRelated<Patient>(); } set { SetRelated(value); } }
		public Guid PatientCaseUid { get { return Get<Guid>(); } set { Set(value); } }
		public Provider Provider { get { return GetRelated<Provider>(); } set { SetRelated(value); } }
		public Guid ProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Reason { get { return Get<string>(); } set { Set(value); } }
		public Guid ReferredbyProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ServiceSiteUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// StartDateTime, EndDateTime and DischargeDateTime are independent fields. This class sets
		/// no ordering between them.
		/// </summary>
		public DateTime StartDateTime { get { return Get<DateTime>(); } set { Set(value); } }
	}

	public class AppointmentFactory : ObjectFactoryView<Appointment>
	{
		public AppointmentFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
