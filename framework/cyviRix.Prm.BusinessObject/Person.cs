using System;
using System.Linq;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Person (business object, written from its callers).
	/// </summary>
	public class PersonBase : GeneralObject
	{
		/// <summary>
		/// Same text as PropertyNames.PersonUid below; change both together.
		/// </summary>
		public const string PersonUidProperty = "PersonUid";

		public IEntityObjectList<Account> AccountPerson { get { return GetRelatedList<Account>(); } }
		/// <summary>
		/// Reading Address1 when no address is related creates a new Address in Context and links
		/// it. Even a read-only pass adds objects.
		/// </summary>
		public Address Address1 { get { return GetRelated<Address>() ?? (Address1 = new AddressFactory(Context).CreateObject()); } set { SetRelated(value); } }
		public Address Address2 { get { return GetRelated<Address>() ?? (Address2 = new AddressFactory(Context).CreateObject()); } set { SetRelated(value); } }
		public string AkaFirstName { get { return Get<string>(); } set { Set(value); } }
		public string AkaLastName { get { return Get<string>(); } set { Set(value); } }
		public DateTime BirthTime { get { return Get<DateTime>(); } set { Set(value); } }
		public NeoDate Birthdate { get { return Get<NeoDate>(); } set { Set(value); } }
		public NeoDate Deathdate { get { return Get<NeoDate>(); } set { Set(value); } }
		public string DriverLicenseNumber { get { return Get<string>(); } set { Set(value); } }
		public string Email1 { get { return Get<string>(); } set { Set(value); } }
		public string FirstName { get { return Get<string>(); } set { Set(value); } }
		public string FullName { get { return Get<string>(); } set { Set(value); } }
		public ListGender Gender { get { return GetRelated<ListGender>(); } set { SetRelated(value); } }
		public bool Hispanic { get { return Get<bool>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
		public bool IsPediatric { get { return Get<bool>(); } set { Set(value); } }
		public ListLanguage Language { get { return GetRelated<ListLanguage>(); } set { SetRelated(value); } }
		public Guid LanguageUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string LastName { get { return Get<string>(); } set { Set(value); } }
		public Account MainAccount { get { return GetRelated<Account>(); } set { SetRelated(value); } }
		public ListMaritalStatus MaritalStatus { get { return GetRelated<ListMaritalStatus>(); } set { SetRelated(value); } }
		public string MiddleName { get { return Get<string>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Returns the first related Patient, or null when there is none. If several exist, which
		/// one comes back follows the list order.
		/// </summary>
		public Patient PatientPerson { get { return GetRelatedList<Patient>().FirstOrDefault(); } }
		public IEntityObjectList<PersonContact> PersonContactPerson { get { return GetRelatedList<PersonContact>(); } }
		public IEntityObjectList<PersonEmployer> PersonEmployerPerson { get { return GetRelatedList<PersonEmployer>(); } }
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Phone1 to Phone4 work like the addresses: reading one with nothing related creates and
		/// links a new Phone in Context.
		/// </summary>
		public Phone Phone1 { get { return GetRelated<Phone>() ?? (Phone1 = new PhoneFactory(Context).CreateObject()); } set { SetRelated(value); } }
		public Phone Phone2 { get { return GetRelated<Phone>() ?? (Phone2 = new PhoneFactory(Context).CreateObject()); } set { SetRelated(value); } }
		public Phone Phone3 { get { return GetRelated<Phone>() ?? (Phone3 = new PhoneFactory(Context).CreateObject()); } set { SetRelated(value); } }
		public Phone Phone4 { get { return GetRelated<Phone>() ?? (Phone4 = new PhoneFactory(Context).CreateObject()); } set { SetRelated(value); } }
		public string Prefix { get { return Get<string>(); } set { Set(value); } }
		public ListEthnicity PrimaryEthnicity { get { return GetRelated<ListEthnicity>(); } set { SetRelated(value); } }
		public ListRace PrimaryRace { get { return GetRelated<ListRace>(); } set { SetRelated(value); } }
		public IEntityObjectList<RelPersonEthnicity> RelPersonEthnicityPerson { get { return GetRelatedList<RelPersonEthnicity>(); } }
		public IEntityObjectList<RelPersonRace> RelPersonRacePerson { get { return GetRelatedList<RelPersonRace>(); } }
		public string SocialSecurityNumber { get { return Get<string>(); } set { Set(value); } }
		public string Suffix { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Same first-or-null rule as PatientPerson, applied here to UserPRM and below to Provider.
		/// </summary>
		public UserPRM UserPRMPerson { get { return GetRelatedList<UserPRM>().FirstOrDefault(); } }
		public Provider ProviderPerson { get { return GetRelatedList<Provider>().FirstOrDefault(); } }

		public static class PropertyNames
		{
			public const string PersonUid = "PersonUid";
		}
	}

	public class Person : PersonBase
	{
		/// <summary>The person's employer on the date: the employment whose start/end dates include it (open ends count), else null.</summary>
		public PersonEmployer GetEmployer(DateTime date)
		{
			// Both bounds are inclusive and a null bound is open. Example: start 2020-01-01 with
			// no end matches 2023-05-01 but not 2019-12-31. When ranges overlap, the first match
			// in list order wins.
			return PersonEmployerPerson.FirstOrDefault(e =>
				(e.StartDateNull == null || e.StartDateNull.Value <= date) && (e.EndDateNull == null || e.EndDateNull.Value >= date));
		}

		/// <summary>True when the patient has consented to sharing with the integration partner (an active, not revoked consent row).</summary>
		public bool HasConsented(ListIntegrationPartner integrationPartner)
		{
			// A null partner returns false without querying. The lookup matches PersonUid against
			// PatientUid and checks only IsConsented, so any such row counts.
			return integrationPartner != null && new RelHL7PartnerPatientConsentFactory(Context).FindFirst(
				"PatientUid = {0} AND IntegrationPartnerUid = {1} AND IsConsented = 1", PersonUid, integrationPartner.IntegrationPartnerUid) != null;
		}
	}

	public class PersonFactory : ObjectFactoryView<Person>
	{
		public PersonFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
