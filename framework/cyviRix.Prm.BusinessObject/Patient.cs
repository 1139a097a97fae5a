using System;
using Neo.Core;
using Neo.Framework;
using System.Data;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Patient (business object, written from its callers).
	/// </summary>
	[EntityKey("PersonUid")]
	public class PatientBase : GeneralObject
	{
		public IEntityObjectList<Appointment> AppointmentPatient { get { return GetRelatedList<Appointment>(); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public IEntityObjectList<ImmunizationHistory> ImmunizationHistoryPatient { get { return GetRelatedList<ImmunizationHistory>(); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string MedicalRecordNumber { get { return Get<string>(); } set { Set(value); } }
		public ListPatientClass PatientClass { get { return GetRelated<ListPatientClass>(); } set { SetRelated(value); } }
		public IEntityObjectList<PatientHistory> PatientHistoryPatient { get { return GetRelatedList<PatientHistory>(); } }
		/// <summary>
		/// For a new (Added) patient with no Person yet, a Person is created with this PersonUid,
		/// so set PersonUid before the first read. Other rows get null when there is no Person.
		/// </summary>
		public Person Person { get { Person person = GetRelated<Person>(); if (person == null && RowState == DataRowState.Added) person = new PersonFactory(Context).CreateObject(PersonUid); return person; } set { SetRelated(value); } }
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
		public Provider Provider { get { return GetRelated<Provider>(); } set { SetRelated(value); } }
		public Guid ProviderUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListServiceSite ServiceSite { get { return GetRelated<ListServiceSite>(); } set { SetRelated(value); } }
		public string UserDefinedXml { get { return Get<string>(); } set { Set(value); } }
		public IEntityObjectList<Visit> VisitPatient { get { return GetRelatedList<Visit>(); } }
		/// <summary>
		/// A second name for the PersonUid column: PatientUid and PersonUid read and write the same
		/// value.
		/// </summary>
		[EntityColumn("PersonUid")]
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }

		/// <summary>
		/// Each constant must match the name of its property.
		/// </summary>
		public static class PropertyNames
		{
			public const string ExternalID = "ExternalID";
			public const string Inactive = "Inactive";
			public const string MedicalRecordNumber = "MedicalRecordNumber";
			public const string PersonUid = "PersonUid";
		}
	}

	/// <summary>
	/// Empty on purpose: the members and the EntityKey attribute live on PatientBase, and the
	/// factory uses this type.
	/// </summary>
	public class Patient : PatientBase
	{

	}

	public class PatientFactory : ObjectFactoryView<Patient>
	{
		public PatientFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
