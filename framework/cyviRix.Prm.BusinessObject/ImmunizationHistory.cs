using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ImmunizationHistory (business object, written from its callers).
	/// </summary>
	public class ImmunizationHistory : GeneralObject
	{
		public DateTime AdministeredDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public string CyvirixAccessionNumber { get { return Get<string>(); } set { Set(value); } }
		public DateTime DateOnVIS { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime DateVISGiven { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// NeoDate, unlike the DateTime fields above, so values do not assign between them without
		/// conversion.
		/// </summary>
		public NeoDate ExpirationDate { get { return Get<NeoDate>(); } set { Set(value); } }
		public Guid ImmunizationHistoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListImmzHistorySource ImmzHistorySource { get { return GetRelated<ListImmzHistorySource>(); } set { SetRelated(value); } }
		/// <summary>
		/// Separate from PatientRefused; this class does not keep the flag and this key in step.
		/// </summary>
		public Guid ImmzRefusalUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid LastModifiedByUid { get { return Get<Guid>(); } set { Set(value); } }
		public Patient Patient { get { return GetRelated<Patient>(); } set { SetRelated(value); } }
		public bool PatientRefused { get { return Get<bool>(); } set { Set(value); } }
		/// <summary>
		/// TypeofVaccine and TypeofVaccineUid are independent accessors; nothing in this class
		/// copies one into the other.
		/// </summary>
		public ListTypeofVaccine TypeofVaccine { get { return GetRelated<ListTypeofVaccine>(); } set { SetRelated(value); } }
		public Guid TypeofVaccineUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListVFCEligibility VFCEligibility { get { return GetRelated<ListVFCEligibility>(); } set { SetRelated(value); } }
		/// <summary>
		/// Stored as text, not a number, so arithmetic on a dose needs parsing first.
		/// </summary>
		public string VaccineDose { get { return Get<string>(); } set { Set(value); } }
		public ListVaccineFundingSource VaccineFundingSource { get { return GetRelated<ListVaccineFundingSource>(); } set { SetRelated(value); } }
		public string VaccineLotNo { get { return Get<string>(); } set { Set(value); } }
		public ListVaccineMfr VaccineMfr { get { return GetRelated<ListVaccineMfr>(); } set { SetRelated(value); } }
		public ListVaccineRoute VaccineRoute { get { return GetRelated<ListVaccineRoute>(); } set { SetRelated(value); } }
		public ListVaccineSite VaccineSite { get { return GetRelated<ListVaccineSite>(); } set { SetRelated(value); } }
		public Guid VaccineUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ImmunizationHistoryFactory : ObjectFactoryView<ImmunizationHistory>
	{
		public ImmunizationHistoryFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
