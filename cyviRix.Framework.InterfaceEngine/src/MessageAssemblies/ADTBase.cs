using System;
using System.Linq;
using System.Xml;
using Neo.Core;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	/// <summary>
	/// The base of the ADT processors (missing class, written from its subclasses ADT03, ADT04, ADTA23, DFT01, ...): the steps
	/// they share once the patient is known. Each step reads the fields the partner maps, so a segment that is not mapped or
	/// not in the message changes nothing. A step that fails logs the error on the message and returns false or its text.
	/// </summary>
	public abstract class ADTBase : ProcessorMessageBase
	{
		/// <summary>
		/// No processor sets it: an empty field keeps the stored value.
		/// </summary>
		protected bool _bDeleteEmptyFields = false;

		protected Guid ChooseRandomId(ObjectContext objectContext, string tablename, string keyfield)
		{
			return ChooseRandomId(objectContext, tablename, keyfield, null);
		}

		/// <summary>
		/// True, with the text, when a patient other than the given one (null for a new patient) has the External ID.
		/// </summary>
		protected bool CheckForDuplicateExternalId(ObjectContext objectContext, string externalId, Patient patient, out string errorMessage)
		{
			int count = new PatientFactory(objectContext).Find("ExternalID = {0}", externalId).Count(p => patient == null || p.PersonUid != patient.PersonUid);
			errorMessage = count == 0 ? "" : string.Format("{0} other patient(s) already have the External ID {1}", count, externalId);
			return count > 0;
		}

		protected void SetRelPersonRace(ObjectContext objectContext, Patient patient, ListRace race)
		{
			if (patient.Person.RelPersonRacePerson.Any(r => r.Race == race))
				return;
			RelPersonRace rel = new RelPersonRaceFactory(objectContext).CreateObject();
			rel.Person = patient.Person;
			rel.Race = race;
			rel.DisplayOrder = patient.Person.RelPersonRacePerson.Count;
			rel.LastModifiedDate = DateTime.UtcNow;
		}

		protected void SetRelPersonEthnicity(ObjectContext objectContext, Patient patient, ListEthnicity ethnicity)
		{
			if (patient.Person.RelPersonEthnicityPerson.Any(r => r.Ethnicity == ethnicity))
				return;
			RelPersonEthnicity rel = new RelPersonEthnicityFactory(objectContext).CreateObject();
			rel.Person = patient.Person;
			rel.Ethnicity = ethnicity;
			rel.DisplayOrder = patient.Person.RelPersonEthnicityPerson.Count;
			rel.LastModifiedDate = DateTime.UtcNow;
		}

		#region Segments
		/// <summary>
		/// The guarantor (GT1), when it has an External ID: the responsible party with that ID, or else one made from the GT1
		/// person, becomes the responsible party of the patient's main account with the mapped relationship ("other" when none).
		/// </summary>
		protected bool ProcessGT1(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			string externalId = MappedValue(xField, "GT1", "ExternalID", xMessage);
			if (externalId == "")
				return true;

			AccountResponsibleParty party = new AccountResponsiblePartyFactory(objectContext).FindFirst("ExternalID = {0}", externalId);
			if (party == null)
			{
				Person person = new PersonFactory(objectContext).CreateObject();
				person.LastName = MappedValue(xField, "GT1", "LastName", xMessage);
				SetField(person, "FirstName", MappedValue(xField, "GT1", "FirstName", xMessage), false);
				SetField(person, "MiddleName", MappedValue(xField, "GT1", "MiddleName", xMessage), false);
				string ssn = MappedValue(xField, "GT1", "SocialSecurityNumber", xMessage);
				CleanSSN(ref ssn);
				SetField(person, "SocialSecurityNumber", ssn, false);
				string birthdate = MappedValue(xField, "GT1", "Birthdate", xMessage);
				CleanBirthDate(ref birthdate);
				if (birthdate != "")
					person.Birthdate = Convert.ToDateTime(birthdate);
				string gender = MappedValue(xField, "GT1", "Gender.ANSICode", xMessage);
				if (gender != "" && (person.Gender = (ListGender)FindListItem(gender, new ListGenderFactory(objectContext), message.MessageType + message.MessageEvent, message, "Gender")) == null)
					return false;
				SetAddressField(objectContext, person, "Address1", GetAddress("GT1", "Address", xMessage, xField), false);
				SetPhone(person.Phone1, MappedValue(xField, "GT1", "Phone1.PhoneNumber", xMessage), SystemGuid.PhoneType_Home);
				SetPhone(person.Phone2, MappedValue(xField, "GT1", "Phone2.PhoneNumber", xMessage), SystemGuid.PhoneType_Work);
				person.LastModifiedDate = DateTime.UtcNow;

				party = new AccountResponsiblePartyFactory(objectContext).CreateObject();
				party.Person = person;
				party.ExternalID = externalId;
			}

			string relationshipName = MappedValue(xField, "GT1", "Relationship.Name", xMessage);
			ListRelationship relationship = relationshipName == ""
				? new ListRelationshipFactory(objectContext).FindFirst("Name LIKE 'other' AND Inactive = 0")
				: (ListRelationship)FindListItem(relationshipName, new ListRelationshipFactory(objectContext));
			if (relationship == null)
			{
				logErrors.LogErrorMessage(new HL7InterfaceException(50, relationshipName == "" ? "other" : relationshipName, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
				return false;
			}

			Account account = GetMainAccount(objectContext, patient);
			account.AccountResponsibleParty = party;
			account.ResponsiblePartyRelationship = relationship;
			return true;
		}

		/// <summary>
		/// Next of kin (NK1): each NK1's person becomes a contact of the patient, matched by name among its contacts or added,
		/// with the mapped phone and relationship.
		/// </summary>
		protected bool ProcessNK1(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			foreach (XmlNode nk1 in xMessage.SelectNodes("//NK1"))
			{
				string lastName = MappedValue(xField, "NK1", "PersonContact.Person.LastName", nk1);
				string firstName = MappedValue(xField, "NK1", "PersonContact.Person.FirstName", nk1);
				if (lastName == "")
					continue;

				string relationshipName = MappedValue(xField, "NK1", "PersonContact.Relationship.Name", nk1);
				ListRelationship relationship = (ListRelationship)FindListItem(relationshipName, new ListRelationshipFactory(objectContext), message.MessageType + message.MessageEvent, message, "Relationship");
				if (relationship == null && relationshipName != "")
					return false;

				PersonContact contact = patient.Person.PersonContactPerson.FirstOrDefault(c => c.ContactPerson != null && c.ContactPerson.LastName == lastName && c.ContactPerson.FirstName == firstName);
				if (contact == null)
				{
					contact = new PersonContactFactory(objectContext).CreateObject();
					patient.Person.PersonContactPerson.Add(contact);
					contact.ContactPerson = new PersonFactory(objectContext).CreateObject();
					contact.ContactPerson.LastName = lastName;
					SetField(contact.ContactPerson, "FirstName", firstName, false);
				}
				if (relationship != null)
					contact.Relationship = relationship;
				SetPhone(contact.ContactPerson.Phone1, MappedValue(xField, "NK1", "PersonContact.Person.Phone1.PhoneNumber", nk1), SystemGuid.PhoneType_Home);
			}
			return true;
		}

		/// <summary>
		/// The partner's own segments ZPD, ZAM and ZHH: their mapped Patient.X / Person.X fields.
		/// </summary>
		protected bool ProcessZPD(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			return SetMappedFields(objectContext, message, xField, xMessage, patient, "ZPD", null);
		}

		protected void ProcessZAM(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			SetMappedFields(objectContext, message, xField, xMessage, patient, "ZAM", null);
		}

		protected bool ProcessZHH(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			return SetMappedFields(objectContext, message, xField, xMessage, patient, "ZHH", null);
		}

		/// <summary>
		/// The patient notes the ZPD segment carries (mapped as Person.Notes).
		/// </summary>
		protected string ProcessZPDSegment(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			return MappedValue(xField, "ZPD", "Person.Notes", xMessage);
		}

		protected void ProcessBirthSex(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			SetMappedFields(objectContext, message, xField, xMessage, patient, null, "Person.BirthSex");
		}

		protected void ProcessGenderIdentity(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			SetMappedFields(objectContext, message, xField, xMessage, patient, null, "Person.GenderIdentity");
		}

		protected void ProcessSexualOrientation(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			SetMappedFields(objectContext, message, xField, xMessage, patient, null, "Person.SexualOrientation");
		}

		protected void ProcessPatientCase(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			SetMappedFields(objectContext, message, xField, xMessage, patient, null, "Patient.CaseNumber");
		}

		protected void ProcessReleaseSignedDate(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			SetMappedFields(objectContext, message, xField, xMessage, patient, null, "Patient.ReleaseSignedDate");
		}

		/// <summary>
		/// Every patient has a main account: it is made when missing. Returns an error text, "" when none.
		/// </summary>
		protected string ProcessAccount(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			GetMainAccount(objectContext, patient);
			return "";
		}
		#endregion Segments

		#region Lorvitix ER report
		/// <summary>
		/// A Lorvitix partner (option findMRN_LORVITIX) registering an emergency patient (patient class E).
		/// </summary>
		protected bool QualifiesForLorvitixErReport(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			return GetMessageOption(xField, "findMRN_LORVITIX") && MappedValue(xField, "PV1", "Patient.PatientClass.ANSICode", xMessage) == "E";
		}

		/// <summary>
		/// The ER report is an ED notification task to the patient's provider. Returns an error text, "" when none.
		/// </summary>
		protected string InsertForLorvitixErReport(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient)
		{
			ViewProvider provider = new ViewProviderFactory(objectContext).FindFirst("PersonUid = {0}", patient.ProviderUid);
			if (provider == null)
				return "ER report: patient " + patient.ExternalID + " has no provider to notify";
			NotificationMessage(objectContext, patient, provider, "ER visit: " + patient.Person.LastName + ", " + patient.Person.FirstName, "E");
			return "";
		}
		#endregion Lorvitix ER report

		#region Change tracking
		/// <summary>
		/// Writes a changed address of the patient to the interface engine log.
		/// </summary>
		protected void TrackAddressChange(ObjectContext objectContext, Patient patient, string oldAddress1, string oldAddress2)
		{
			string newAddress1 = patient.Person.Address1 == null ? null : patient.Person.Address1.FullAddress;
			string newAddress2 = patient.Person.Address2 == null ? null : patient.Person.Address2.FullAddress;
			if (newAddress1 != oldAddress1 || newAddress2 != oldAddress2)
				LogError.LogToInterfaceEngineLog_Debug(string.Format("Address of patient {0} changed from '{1}' / '{2}' to '{3}' / '{4}'", patient.ExternalID, oldAddress1, oldAddress2, newAddress1, newAddress2));
		}

		/// <summary>
		/// Writes the columns of the patient and its person that this message changes (or that it creates them) to the interface
		/// engine log.
		/// </summary>
		protected void TrackChanges(ObjectContext objectContext, Patient patient)
		{
			foreach (IEntityObject entity in new IEntityObject[] { patient, patient.Person })
			{
				string change = entity.RowState == System.Data.DataRowState.Added ? "created"
					: entity.RowState != System.Data.DataRowState.Modified ? null
					: "changed " + string.Join(", ", entity.Row.Table.Columns.Cast<System.Data.DataColumn>()
						.Where(c => !entity.Row[c].Equals(entity.Row[c, System.Data.DataRowVersion.Original])).Select(c => c.ColumnName));
				if (change != null)
					LogError.LogToInterfaceEngineLog_Debug(string.Format("{0} of patient {1}: {2}", entity.GetType().Name, patient.ExternalID, change));
			}
		}
		#endregion Change tracking

		#region Helpers
		/// <summary>
		/// The message value of a field the partner maps in a segment, read under the given message node.
		/// </summary>
		protected string MappedValue(XmlDocument xField, string segment, string fieldName, XmlNode messageNode)
		{
			return GetHL7FieldValue(GetHL7SecondAttributeValue("//HL7Segment[@type = '" + segment + "']/HL7FieldMapping[@FieldName = '" + fieldName + "']", xField), messageNode);
		}

		/// <summary>
		/// Sets the mapped fields of a segment (any segment when null; all, or the one named) whose FieldName is Patient.X or
		/// Person.X on the patient or its person; empty values are skipped. False, after logging, for a field that can't be set.
		/// </summary>
		private bool SetMappedFields(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient patient, string segment, string fieldName)
		{
			string xPath = "//HL7Segment" + (segment == null ? "" : "[@type = '" + segment + "']") + "/HL7FieldMapping" + (fieldName == null ? "" : "[@FieldName = '" + fieldName + "']");
			foreach (XmlNode mapping in xField.SelectNodes(xPath))
			{
				string[] path = mapping.Attributes[0].Value.Split(new[] { '.' }, 2);
				IEntityObject target = path[0] == "Patient" ? patient : path[0] == "Person" ? (IEntityObject)patient.Person : null;
				string value = mapping.Attributes.Count > 1 ? GetHL7FieldValue(mapping.Attributes[1].Value, xMessage) : "";
				if (target == null || path.Length < 2 || value == "")
					continue;
				try
				{
					bool isDate = target.Row.Table.Columns.Contains(path[1]) && target.Row.Table.Columns[path[1]].DataType == typeof(DateTime);
					target.SetProperty(path[1], isDate ? (object)FormatToDateTime(value) : value);
				}
				catch (Exception ex)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.General, mapping.Attributes[0].Value + ": " + ex.Message, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
					return false;
				}
			}
			return true;
		}

		private static void SetPhone(Phone phone, string number, Guid phoneTypeUid)
		{
			if (number == "")
				return;
			phone.SetPhoneType(phone.Context, phoneTypeUid);
			phone.PhoneNumber = number;
		}

		/// <summary>
		/// The patient's main account, made when it has none.
		/// </summary>
		private static Account GetMainAccount(ObjectContext objectContext, Patient patient)
		{
			Account account = new AccountFactory(objectContext).FindFirst("PersonUid = {0} AND IsMain = 1", patient.PersonUid);
			if (account == null)
			{
				account = new AccountFactory(objectContext).CreateObject();
				account.Person = patient.Person;
				account.IsMain = true;
			}
			return account;
		}
		#endregion Helpers
	}
}
