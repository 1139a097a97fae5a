using System;
using System.Xml;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.HL7FieldData;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	/// <summary>
	/// ADT^A08, update patient information (missing class, written from ADT04, which hands it a message whose patient exists):
	/// the patient is found as ADT04 finds it, and the PID fields the partner maps that the message carries replace the stored
	/// ones; then the guarantor, next of kin and insurance steps run as for a new patient.
	/// </summary>
	public class ADT08 : ADTBase, IInterfaceProcessor
	{
		public ADT08()
		{
			_myMessageType = HL7MessageType.ADT;
		}

		public bool HandleErrors { get { return true; } }

		public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
		{
			_objContext = objectContext;
			string messageType = message.MessageType + message.MessageEvent;
			if (message.XmlMessage == null || messageXmlDefinition.FieldMappingTable == null)
			{
				logErrors.LogErrorMessage(new HL7InterfaceException(1, "", messageType, objectContext, message.HL7MessageUid));
				return;
			}

			XmlDocument xField = new XmlDocument();
			XmlDocument xMessage = new XmlDocument();
			xField.LoadXml(messageXmlDefinition.FieldMappingTable);
			// Carriage returns and line feeds are removed from the message text before it is
			// parsed as XML.
			xMessage.LoadXml(message.XmlMessage.Replace("\r", "").Replace("\n", ""));

			// The external id goes through TrimLeadingZeroes with the mapping before matching, and
			// the MRN is cleaned in place.
			string externalId = TrimLeadingZeroes(MappedValue(xField, "PID", "Person.ExternalID", xMessage), xField);
			string medicalRecordNumber = MappedValue(xField, "PID", "Person.AlternateId", xMessage);
			CleanMRN(ref medicalRecordNumber);
			PatientMatchTargets targets = new PatientMatchTargets();
			targets.KeyValuePairs["SocialSecurityNumber"] = MappedValue(xField, "PID", "Person.SocialSecurityNumber", xMessage);
			targets.KeyValuePairs["ExternalID"] = externalId;
			targets.KeyValuePairs["MedicalRecordNumber"] = medicalRecordNumber;
			targets.KeyValuePairs["BirthDate"] = MappedValue(xField, "PID", "Person.Birthdate", xMessage);
			targets.KeyValuePairs["LastName"] = MappedValue(xField, "PID", "Person.LastName", xMessage);
			targets.KeyValuePairs["FirstName"] = MappedValue(xField, "PID", "Person.FirstName", xMessage);
			// KeyValuePairs holds strings, so the option is passed as "True" or "False".
			targets.KeyValuePairs["RequirePatientExternalIdMatch"] = Convert.ToString(GetMessageOption(xField, "RequirePatientExternalIdMatch"));

			Patient patient;
			string errorMessage;
			// findMRN_LORVITIX switches to matching on external id and MRN only. Otherwise every
			// target above is used.
			bool found = GetMessageOption(xField, "findMRN_LORVITIX")
				? FindPatientWithMRNOnlyOption(externalId, medicalRecordNumber, out patient, out errorMessage, message, message.HL7Message, true)
				: FindPatient(targets, out patient, out errorMessage, message.HL7Message);
			// A successful search with no patient logs error 12 with the external id. A failed
			// search logs the matcher's text with error 0.
			if (!found || patient == null)
			{
				logErrors.LogErrorMessage(found ? new HL7InterfaceException(12, externalId, messageType, objectContext, message.HL7MessageUid)
					: new HL7InterfaceException(0, errorMessage, messageType, objectContext, message.HL7MessageUid));
				return;
			}

			Person person = patient.Person;
			foreach (string field in new[] { "LastName", "FirstName", "MiddleName", "Prefix", "Suffix", "Email1", "AkaFirstName", "AkaLastName", "DriverLicenseNumber" })
			{
				SetField(person, field, MappedValue(xField, "PID", "Person." + field, xMessage), _bDeleteEmptyFields);
			}
			string ssn = MappedValue(xField, "PID", "Person.SocialSecurityNumber", xMessage);
			CleanSSN(ref ssn);
			// An all-zero SSN after cleaning leaves the stored SSN as it is.
			if (ssn != "000000000")
				SetField(person, "SocialSecurityNumber", ssn, _bDeleteEmptyFields);
			string birthdate = MappedValue(xField, "PID", "Person.Birthdate", xMessage);
			CleanBirthDate(ref birthdate);
			// An empty birthdate leaves the stored one, whatever _bDeleteEmptyFields holds.
			if (birthdate != "")
				person.Birthdate = Convert.ToDateTime(birthdate);

			string gender = MappedValue(xField, "PID", "Person.Gender.ANSICode", xMessage);
			// The lookup result is assigned before the null test. A present code that is not found
			// leaves the field null and returns before SaveChanges.
			if (gender != "" && (person.Gender = (ListGender)FindListItem(gender, new ListGenderFactory(objectContext), messageType, message, "Gender")) == null)
				return;
			string language = MappedValue(xField, "PID", "Person.Language.ExternalID", xMessage);
			if (language != "" && (person.Language = (ListLanguage)FindListItem(language, new ListLanguageFactory(objectContext), messageType, message, "Language")) == null)
				return;
			string maritalStatus = MappedValue(xField, "PID", "Person.MaritalStatus.ExternalID", xMessage);
			if (maritalStatus != "" && (person.MaritalStatus = (ListMaritalStatus)FindListItem(maritalStatus, new ListMaritalStatusFactory(objectContext), messageType, message, "MaritalStatus")) == null)
				return;
			string race = MappedValue(xField, "PID", "Person.Race.ExternalID", xMessage);
			// Race and ethnicity are looked up even when empty. Only a non-empty value that does
			// not resolve stops the message.
			ListRace listRace = (ListRace)FindListItem(race, new ListRaceFactory(objectContext), messageType, message, "Race");
			if (race != "" && listRace == null)
				return;
			if (listRace != null)
				SetRelPersonRace(objectContext, patient, listRace);
			string ethnicity = MappedValue(xField, "PID", "Person.Ethnicity.ANSICode", xMessage);
			ListEthnicity listEthnicity = (ListEthnicity)FindListItem(ethnicity, new ListEthnicityFactory(objectContext), messageType, message, "Ethnicity");
			if (ethnicity != "" && listEthnicity == null)
				return;
			if (listEthnicity != null)
				SetRelPersonEthnicity(objectContext, patient, listEthnicity);

			// Old addresses are taken before the PID address is applied so TrackAddressChange can
			// compare them. Only Address1 comes from the message.
			string oldAddress1 = person.Address1 == null ? null : person.Address1.FullAddress;
			string oldAddress2 = person.Address2 == null ? null : person.Address2.FullAddress;
			SetAddressField(objectContext, person, "Address1", GetAddress("PID", "Person.Address1", xMessage, xField), _bDeleteEmptyFields);
			TrackAddressChange(objectContext, patient, oldAddress1, oldAddress2);

			foreach (string phoneField in new[] { "Phone1", "Phone2" })
			{
				string xPath = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person." + phoneField + ".PhoneNumber']";
				string phone = MappedValue(xField, "PID", "Person." + phoneField + ".PhoneNumber", xMessage);
				string number = phone == "" ? "" : GetPhoneNumber(phone, xField, xPath);
				// An empty number or "0" keeps the stored phone.
				if (number == "" || number == "0")
					continue;
				Phone dbPhone = (Phone)person.GetProperty(phoneField);
				dbPhone.SetPhoneType(objectContext, GetPhoneType(phone, xField, xPath));
				dbPhone.PhoneNumber = number;
			}
			patient.LastModifiedDate = person.LastModifiedDate = DateTime.UtcNow;

			// Guarantor, then next of kin, then insurance. A false or "Error" result stops the
			// message before SaveChanges.
			if (!ProcessGT1(objectContext, message, xField, xMessage, patient) || !ProcessNK1(objectContext, message, xField, xMessage, patient))
				return;
			string insuranceError = new GenericFunctions(message.MessageType, objectContext, _bDeleteEmptyFields).GenericInsuranceSegment(xMessage, xField, patient);
			if (insuranceError.StartsWith("Error"))
			{
				logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.General, insuranceError, messageType, objectContext, message.HL7MessageUid));
				return;
			}

			// Tracking, the patient link, the success status and the edits are all committed by
			// the single SaveChanges.
			TrackChanges(objectContext, patient);
			SetPatientUidInHL7Message(objectContext, message.HL7MessageUid, patient.PersonUid);
			LogError.SetMessageSuccess(objectContext, message.HL7MessageUid);
			objectContext.SaveChanges();
		}
	}
}
