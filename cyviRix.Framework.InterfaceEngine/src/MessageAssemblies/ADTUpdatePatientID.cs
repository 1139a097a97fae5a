/*
 * Handles patient-identifier update ADT messages, with the event code ADTA18 set in the
 * constructor, in both directions. GenerateMessage loads the action-type row and stops for one
 * configured partner. It returns an empty string for inactive patients and otherwise passes the
 * call to the base-class builder. ConsumeMessage loads the field-mapping XML and the message XML,
 * then finds the existing patient by MRN or by the MRG external ID. From there it hands unmatched
 * messages to ADT04, runs a stored-procedure merge when another active patient holds the PID
 * external ID, or else overwrites demographics, contacts, employer, provider, service site,
 * guarantor and insurance data. The full path ends by marking the HL7Message row Processed,
 * saving, and deleting one stored error row for that message.
 */
using System;
using System.Web;
using System.Xml;
using Neo.ApplicationFramework.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	/// 
	/// 
	/// Returns the generated message with a MessageID that is a concatenation 
	/// of the messageEvent and the Message_ControlID in the xml message to the HL7Message object.
	///
	public class ADTUpdatePatientID : ADTBase, IInterfaceProcessor
	{
        /// <summary>
        /// When true, an unmatched provider or service site is replaced by a randomly chosen
        /// existing row from ChooseRandomId instead of raising an error. It starts false and is not
        /// assigned anywhere else in this class.
        /// </summary>
        bool DevelopersOnlyDebug = false;

        /// <summary>
        /// Overwritten on every ConsumeMessage call from the "IgnoreProviderNotFoundError" option
        /// in the mapping XML. When true, a provider external ID with no match is skipped and the
        /// patient keeps its current ProviderUid; when false, the message is rejected.
        /// </summary>
        protected bool IgnoreProviderNotFoundError = false;

		#region "InterfaceProcessor"
		/// 
		/// Default constuctor
		///			
		public ADTUpdatePatientID()
		{
			// Sets the inherited logger and the inherited _messageEvent field before any generate
			// or consume call uses them.
			logErrors = new LogError();
			_messageEvent = "ADTA18";
		}

		/// 
		///Used for logging errors during the Generate Message process...
		///
		public bool HandleErrors
		{
			// Hard-coded: callers reading this property always see true, whatever the state of the
			// instance.
			get
			{
				return true;
			}
		}

		/// 
		///Updates table HL7Message with the generated message with a MessageID that 
		///is a concatenation of the messageEvent and the Message_ControlID, XML Message and
		///a link to the HL7MessageActionTypeObject table		
		///
		///"" if not eligible to be generated ADT message else generated ADT message
		public override string GenerateMessage(Neo.Core.ObjectContext parentObjectContext,
			cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
		{
			// Console trace only; it has no effect on the result.
			Console.WriteLine("$$$$$$$$$$$$------------- ADTA08 GenerateMessage $$$$$$$$$");

			// The factory is bound to the caller's context, so the lookup below reads through that
			// same unit of work.
			HL7ActionTypeObjectFactory hL7ActionTypeObjectFactory =
				new HL7ActionTypeObjectFactory(parentObjectContext);

			// FindFirst substitutes the Guid for the {0} placeholder. The partner check below
			// dereferences the result, so hL7ActionTypeObjectUid must name an existing row.
			HL7ActionTypeObject hL7ActionTypeObject = hL7ActionTypeObjectFactory.FindFirst(
				HL7ActionTypeObjectBase.PropertyNames.HL7ActionTypeObjectUid + " = {0}", hL7ActionTypeObjectUid);

			//This is done so if message goes to olympus, dont send it.
			string message = null;

			// For this partner the method returns null, not the empty string used for inactive
			// patients, so callers can tell a suppressed partner apart from an ineligible patient.
			if (hL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "OLYMPUS")
			{
				Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
				return message;
			}
			PatientFactory PatientFactory = new PatientFactory(parentObjectContext);
			// objectUid is treated as a PersonUid for both the Patient and the Person lookup.
			Patient Patient = PatientFactory.FindFirst(PatientBase.PropertyNames.PersonUid + " = {0}", objectUid);

			PersonFactory PersonFactory = new PersonFactory(parentObjectContext);
			Person person = PersonFactory.FindFirst(PersonBase.PropertyNames.PersonUid + " = {0}", objectUid);

				// Only active patients produce a message. For an inactive patient the empty string
				// is returned and the base builder is never called.
				if (Patient.Inactive == false)
			{
					return base.GenerateMessage(parentObjectContext, messageXmlDefinition, objectUid, objectType,
					actionType, messageContextXML, hL7ActionTypeObjectUid);
			}
			else
			{
				return "";
			}
		}
		///
		///Consumes the message generated from GenericMessages and puts that data into the Person Demographic		
		///
		/// valid objectContext needed for creating new objects and updating them
		/// Defines what message field should be mapped to and variable
		/// name and processor for object Data from XML message
		/// cyviRix.Fwk.InterfaceEngine.Tables.MessagesToConsume
		///
		///				
		/// Mapping given are
		///			Patient Name 
		///			Sex
		///			Martial Status
		///			Race
		///			SSN
		///
		public void ConsumeMessage(Neo.Core.ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
		{
			// Stores the context in the inherited _objContext field, so that it and the local
			// factories share one unit of work for this call.
			_objContext = objectContext;
			PersonFactory personFactory = new PersonFactory(objectContext);
			PatientFactory patientFactory = new PatientFactory(objectContext);
			ListGenderFactory listGenderFactory = new ListGenderFactory(objectContext);
			ListMaritalStatusFactory listMaritalStatusFactory = new ListMaritalStatusFactory(objectContext);
			ListLanguageFactory listLanguageFactory = new ListLanguageFactory(objectContext);
			ListEthnicityFactory ethnicityFactory = new ListEthnicityFactory(objectContext);
			ListRaceFactory raceFactory = new ListRaceFactory(objectContext);
			// Used near the end of each success path to reload this message's HL7Message row by
			// its Uid.
			HL7MessageFactory HL7MessageFactory = new HL7MessageFactory(objectContext);

			Patient patient = null;
			ViewFindPatientFactory patientList = new ViewFindPatientFactory(objectContext);
			// The two documents work as a pair: GetXPathValue reads a field's mapping entry from
			// mappingXmlDoc, and CommonBase.GetHL7FieldValue resolves that entry against
			// mappingMessageXmlDoc to get the field's value.
			System.Xml.XmlDocument mappingXmlDoc = new XmlDocument();
			System.Xml.XmlDocument mappingMessageXmlDoc = new XmlDocument();

			// Both a non-empty mapping table and a non-null message are needed. LoadXml throws
			// XmlException on malformed text, and the else branch logs and throws, so nothing
			// below runs without both documents.
			if ((messageXmlDefinition.FieldMappingTable.ToString() != "") && (message.XmlMessage != null))
			{
				mappingXmlDoc.LoadXml(messageXmlDefinition.FieldMappingTable);
				mappingMessageXmlDoc.LoadXml(message.XmlMessage);
			}

			else
			{
				LogError.LogToInterfaceEngineLog_Error("XMLMessage contains no data.  " + message.HL7MessageUid.ToString());
				throw new HL7InterfaceException(0,
					"XMLMessage contains no data",
					"ADTUpdatePatientID", objectContext, message.HL7MessageUid);
			}

			// The MRN comes from the PID Person.AlternateId mapping. CleanMRN then strips padding
			// zeros in place through the ref parameter.
			string MRN = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AlternateId']",
				mappingXmlDoc), mappingMessageXmlDoc);

			//Cleanup MRN padded Zeros
			ProcessorMessageBase.CleanMRN(ref MRN);

			// externalID is filled only when the MRN is empty. PatientUid receives the matched
			// patient's Uid as text, which is later passed to the merge procedure.
			string externalID = "";
			string PatientUid = "";

			// The MRN lookup has no Inactive filter, so an inactive patient can be matched by MRN.
			// The MRG external-ID fallback below matches active patients only.
			if (MRN != "")
			{
				patient = new PatientFactory(objectContext).FindFirst(PatientBase.PropertyNames.MedicalRecordNumber + " ={0}", MRN);
			}
			else
			{
				// The fallback reads the MRG segment's Person.ExternalID through
				// GetHL7AttributeValue instead of GetXPathValue.
				externalID = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'MRG']/HL7FieldMapping[@FieldName = 'Person.ExternalID']",
					mappingXmlDoc), mappingMessageXmlDoc);

				// Leading zeros are dropped, so "000123" becomes "123", and an all-zero value
				// becomes the empty string.
				externalID = externalID.TrimStart('0');

				patient = new PatientFactory(objectContext).FindFirst(PatientBase.PropertyNames.ExternalID + " ={0} and "
					+ PatientBase.PropertyNames.Inactive + "=0", externalID);
			}

			// If no patient is matched, the whole message is handed to ADT04.ConsumeMessage, and
			// nothing further in this method touches it.
			if (patient == null)
			{
				ADT04 ADT04 = new ADT04();
				ADT04.ConsumeMessage(objectContext, messageXmlDefinition, message);
				return;
			}

			PatientUid = patient.PersonUid.ToString();

			// The code below are to process the merge of the patients if the ActivePersonExternalID is sent in this message
			 
			Patient activePatient = null;

			string activePersonUid = "";
			string activePatientExternalID = "";

			// The PID Person.ExternalID, stripped of leading zeros, is the ID searched for among
			// active patients and later written onto the matched patient.
			activePatientExternalID = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']"
				,mappingXmlDoc), mappingMessageXmlDoc);

			activePatientExternalID = activePatientExternalID.TrimStart('0');

			// An empty PID external ID is logged as InactiveEntity, carrying the empty value, and
			// the method returns. Every step below therefore sees a non-empty ID.
			if (activePatientExternalID == "")
			{
				this.logErrors.LogErrorMessage(new HL7InterfaceException(HL7ErrorType.InactiveEntity, activePatientExternalID, "ADTA18", objectContext, message.HL7MessageUid));
				return;
			}

			if (activePatientExternalID != "")
			{
				// Looks for an active patient already holding that ID. Example: the MRN matches
				// person A, and ID 456 belongs to active person B; then B becomes the merge
				// target.
				activePatient = new PatientFactory(objectContext).
					FindFirst(PatientBase.PropertyNames.ExternalID + " ={0} and "
					+ PatientBase.PropertyNames.Inactive + "=0", activePatientExternalID);

				// A match on the same person leaves activePersonUid empty, so the demographic
				// update runs instead of a merge.
				if (activePatient != null && activePatient.PersonUid != patient.PersonUid)
				{
					activePersonUid = activePatient.PersonUid.ToString();
				}
			}

			// A merge needs both Uids: the stored procedure receives the other patient as
			// @ActivePersonUid and the matched patient as @InactivePersonUid.
			if (PatientUid != "" && activePersonUid != "") //do merge
			{
				PatientFactory cpGeneralFactory = new PatientFactory(objectContext);

				try
				{
					// FetchEntityList is used only to run the procedure; its returned list is
					// discarded.
					cpGeneralFactory.FetchEntityList("CUS_HL7MergePatient", "@ActivePersonUid",
						activePersonUid, "@InactivePersonUid", PatientUid);
				}

				catch (Exception e)
				{
					// The inner exception's message is preferred when present. After logging, the
					// method returns without marking the message processed.
					logErrors.LogErrorMessage(new HL7InterfaceException(0,
						(e.InnerException != null ? e.InnerException.Message : e.Message), "ADTA18", objectContext, message.HL7MessageUid));
					return;
				}

				// After a successful merge the stored message row is reloaded, marked Processed,
				// timestamped in UTC and saved. The in-memory message.HL7Message is then updated
				// to match.
				HL7Message mergeHL7Message = HL7MessageFactory.FindUnique(cyviRix.Prm.BusinessObject.HL7MessageBase.PropertyNames.HL7MessageUid +
					" = {0}", message.HL7MessageUid);
				mergeHL7Message.Status = HL7MessageStatus.Processed;
				mergeHL7Message.LastModifiedDate = System.DateTime.UtcNow;
				objectContext.SaveChanges();
				message.HL7Message.Status = HL7MessageStatus.Processed;

				// Only the first error row linked to this message is found. If one exists it is
				// deleted and saved in a second SaveChanges call.
				HL7MessageError mergeMessageError = new HL7MessageErrorFactory(objectContext).FindFirst(HL7MessageErrorBase.PropertyNames.HL7MessageUid + " = {0}",
					message.HL7MessageUid);

				if (Object.ReferenceEquals(mergeMessageError, null) == false)
				{
					mergeMessageError.Delete();
					objectContext.SaveChanges();
				}

				// A merge ends here, so none of the demographic fields below are applied.
				return;
			}

			// SSN, birth date and names are read now, but they are only written after the
			// patient-class check passes.
			string ssn = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string dateOfBirth = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Birthdate']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string lastName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.LastName']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string firstName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.FirstName']",
				mappingXmlDoc), mappingMessageXmlDoc);

			// The PID external ID is copied onto the patient. The earlier return guarantees it is
			// non-empty at this point.
			if ((activePatientExternalID != null) && (activePatientExternalID != ""))
			{
				patient.ExternalID = activePatientExternalID;
			}

			// With no MRN, the medical record number is set to the PID external ID, so both fields
			// hold the same value.
			if ((MRN == "") || (MRN == null))
			{
				//if there is no MRN mapping, we need to use the External ID because it's the only pinpoint that we have left
				patient.MedicalRecordNumber = activePatientExternalID;
			}

			else
			{
				patient.MedicalRecordNumber = MRN;
			}

			// Read from the mapping document only, not resolved against the message, so this is a
			// fixed configured value. Convert.ToBoolean accepts "true" or "false" in any case and
			// throws FormatException on anything else.
			string state = GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Patient.IsActive']",
				mappingXmlDoc);

			if ((state != null) && (state != ""))
			{
				patient.Inactive = System.Convert.ToBoolean(state.ToString());
				patient.Person.Inactive = System.Convert.ToBoolean(state.ToString());
			}
			else
				if ((patient.Inactive == true) || (patient.Person.Inactive == true))
				{
					patient.Inactive = false;
					patient.Person.Inactive = false;
				}

			// An empty PV1 patient class defaults to "O" before the lookup.
			string patientClass = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Patient.PatientClass.ANSICode']",
				mappingXmlDoc), mappingMessageXmlDoc);

			if (patientClass == "")
			{
				patientClass = "O";
			}

			if (patientClass != "")
			{
				// ExternalID can hold comma-separated codes. The lookup tries an exact match, then
				// "%,X" (last item), "X,%" (first item) and "%,X,%" (middle item), then ANSICode,
				// then Name; the first non-null result wins. Example: class "I" with ExternalID
				// "E,I" matches at "%,I". Only rows with Inactive=0 qualify, and each successful
				// test is queried twice.
				patient.PatientClass = (new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", patientClass) == null) ?
					(new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + patientClass) == null) ?
						(new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", patientClass + ",%") == null) ?
							(new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + patientClass + ",%") == null) ?

								(new ListPatientClassFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", patientClass) == null) ?
								(new ListPatientClassFactory(objectContext).FindFirst("Name like {0} and Inactive=0", patientClass)) :
								(new ListPatientClassFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", patientClass)) :

							  (new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + patientClass + ",%")) :
							 (new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", patientClass + ",%")) :
							(new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + patientClass)) :
							(new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", patientClass));

				// If every pattern fails, the error is logged and the method returns without
				// calling SaveChanges.
				if (patient.PatientClass == null)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(HL7ErrorType.InvalidPatientClass, patientClass, "ADTA08", objectContext, message.HL7MessageUid));
					return;
				}
			}

			// These optional name, alias, death-date and licence fields are all read before any of
			// them are written.
			string middleName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MiddleName']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string suffix = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Suffix']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string prefix = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Prefix']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string akaLastName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaLastName']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string akaFirstName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaFirstName']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string deathDate = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Deathdate']",
				mappingXmlDoc), mappingMessageXmlDoc);

			string driversLic = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.DriverLicenseNumber']",
				mappingXmlDoc), mappingMessageXmlDoc);


			// account for Date and Time date posted as YYYYMMDDHHMMSS

			if (dateOfBirth != "")
			{
				// Example: "19800115123045" (14 characters) becomes "1980-01-15 12:30:45". A value
				// of 11 or 12 characters gets minutes from PadRight, so "19800115123" becomes
				// "1980-01-15 12:30". An 8-character value gains dashes only, and lengths 9 and 10
				// pass through unchanged.
				string strTemp = null;
				string strTime = "";

				if (dateOfBirth.Length > 10)
				{
					strTemp = dateOfBirth.Substring(0, 8).ToString();
					strTime = dateOfBirth.Substring(8, 2) + ":" + dateOfBirth.PadRight(12, '0').Substring(10, 2) + (dateOfBirth.Length > 12 ? ":" + dateOfBirth.Substring(12) : "");
					strTemp = strTemp.Insert(4, "-").Insert(7, "-");
					dateOfBirth = strTemp + " " + strTime;
				}

				else if ((dateOfBirth.Length != 10) && (dateOfBirth.Length == 8))
				{
					dateOfBirth = dateOfBirth.Insert(4, "-").Insert(7, "-");
				}
			}

			// The same reformatting as the birth date, applied to the death date.
			if (deathDate != "")
			{
				string strTemp = null;
				string strTime = "";

				if (deathDate.Length > 10)
				{
					strTemp = deathDate.Substring(0, 8).ToString();
					strTime = deathDate.Substring(8, 2) + ":" + deathDate.PadRight(12, '0').Substring(10, 2) + (deathDate.Length > 12 ? ":" + deathDate.Substring(12) : "");
					strTemp = strTemp.Insert(4, "-").Insert(7, "-");
					deathDate = strTemp + " " + strTime;
				}

				else if ((deathDate.Length != 10) && (deathDate.Length == 8))
				{
					deathDate = deathDate.Insert(4, "-").Insert(7, "-");
				}
			}

			// Empty last or first names keep their stored values, while the empty optional fields
			// below, except SSN, are cleared to null.
			if (lastName != "")
			{
				patient.Person.LastName = lastName;
			}

			if (firstName != "")
			{
				patient.Person.FirstName = firstName;
			}

			if (middleName != "")
			{
				patient.Person.MiddleName = middleName;
			}
			else
			{ patient.Person.MiddleName = null; }
			if (suffix != "")
			{
				patient.Person.Suffix = suffix;
			}
			else
			{ patient.Person.Suffix = null; }
			if (prefix != "")
			{
				patient.Person.Prefix = prefix;
			}
			else
			{ patient.Person.Prefix = null; }
			if (akaLastName != "")
			{
				patient.Person.AkaLastName = akaLastName;
			}
			else
			{ patient.Person.AkaLastName = null; }
			if (akaFirstName != "")
			{
				patient.Person.AkaFirstName = akaFirstName;
			}
			else
			{ patient.Person.AkaFirstName = null; }
			if (ssn != "")
			{
				patient.Person.SocialSecurityNumber = ssn;
			}
			if (driversLic != "")
			{
				patient.Person.DriverLicenseNumber = driversLic;
			}
			else
			{ patient.Person.DriverLicenseNumber = null; }
			// "00000000" has already been reformatted to "0000-00-00", and both forms clear the
			// birth date. Convert.ToDateTime parses with the current culture and throws
			// FormatException on text it cannot read.
			if (dateOfBirth != "" && dateOfBirth != "00000000" && dateOfBirth != "0000-00-00")
			{
				patient.Person.Birthdate = System.Convert.ToDateTime(dateOfBirth);
			}
			else { patient.Person.SetProperty("Birthdate", null); }

			// The death date has no all-zero check; an empty value clears the property through the
			// GeneralObject SetProperty call.
			if (deathDate != "")
			{
				patient.Person.Deathdate = System.Convert.ToDateTime(deathDate);
			}
			else
			{ ((GeneralObject)patient.Person).SetProperty("Deathdate", null); }

			
			string gender = "";
			gender = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Gender.ANSICode']",
				mappingXmlDoc), mappingMessageXmlDoc);

			// Gender uses the same six-step cascade as the patient class, but without the Inactive
			// filter, so inactive list rows can match.
			if ((gender != ""))
			{
				patient.Person.Gender = new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", gender) == null ?
					(new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", "%," + gender) == null) ?
						(new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", gender + ",%") == null) ?
							(new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", "%," + gender + ",%") == null) ?

						(new ListGenderFactory(objectContext).FindFirst("ANSICode like {0}", gender) == null) ?
						(new ListGenderFactory(objectContext).FindFirst("Name like {0}", gender)) :
						(new ListGenderFactory(objectContext).FindFirst("ANSICode like {0}", gender)) :

							(new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", "%," + gender + ",%")) :
							(new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", gender + ",%")) :
							(new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", "%," + gender)) :
							(new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", gender));
			}

			// A non-empty gender with no match rejects the message before the marital status is
			// read.
			if ((gender != "") && (patient.Person.Gender == null))
			{
				logErrors.LogErrorMessage(new HL7InterfaceException(HL7ErrorType.InvalidGender, gender, "ADTA08", objectContext, message.HL7MessageUid));
				return;
			}

			// Double-quote characters are removed, so the HL7 null value "" becomes empty and
			// skips the lookup instead of failing it.
			string maritalStatus2 = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MaritalStatus.ExternalID']",
				mappingXmlDoc), mappingMessageXmlDoc).Replace(@"""", "");

			if ((maritalStatus2 != ""))
			{
				// The same six-step ExternalID, ANSICode and Name cascade, with no Inactive
				// filter; an unmatched value is rejected below.
				patient.Person.MaritalStatus = new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0}", maritalStatus2) == null ?
					(new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0}", "%," + maritalStatus2) == null) ?
						(new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0}", maritalStatus2 + ",%") == null) ?
							(new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0}", "%," + maritalStatus2 + ",%") == null) ?

						(new ListMaritalStatusFactory(objectContext).FindFirst("ANSICode like {0}", maritalStatus2) == null) ?
						(new ListMaritalStatusFactory(objectContext).FindFirst("Name like {0}", maritalStatus2)) :
						(new ListMaritalStatusFactory(objectContext).FindFirst("ANSICode like {0}", maritalStatus2)) :

							(new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0}", "%," + maritalStatus2 + ",%")) :
							(new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0}", maritalStatus2 + ",%")) :
							(new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0}", "%," + maritalStatus2)) :
							(new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0}", maritalStatus2));
			}

			if ((maritalStatus2 != "") && (patient.Person.MaritalStatus == null))
			{
				logErrors.LogErrorMessage(new HL7InterfaceException(HL7ErrorType.InvalidMaritalStatus, maritalStatus2, "ADTA08", objectContext, message.HL7MessageUid));
				return;
			}

			string ethnicity = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Ethnicity.ANSICode']",
				mappingXmlDoc), mappingMessageXmlDoc);

			ListEthnicity ethicity;

			if ((ethnicity != ""))
			{
				// The same cascade resolves the ethnicity list row. It is stored through
				// SetRelPersonEthnicity, not set as a direct property.
				ethicity = (new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0}", ethnicity) == null) ?
							(new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0}", "%," + ethnicity) == null) ?
								(new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0}", ethnicity + ",%") == null) ?
									(new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0}", "%," + ethnicity + ",%") == null) ?

							(new ListEthnicityFactory(objectContext).FindFirst("ANSICode like {0}", ethnicity) == null) ?
							(new ListEthnicityFactory(objectContext).FindFirst("Name like {0}", ethnicity)) :
							(new ListEthnicityFactory(objectContext).FindFirst("ANSICode like {0}", ethnicity)) :

									(new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0}", "%," + ethnicity + ",%")) :
									(new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0}", ethnicity + ",%")) :
									(new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0}", "%," + ethnicity)) :
									(new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0}", ethnicity));

				// An unmatched ethnicity is rejected; an empty one leaves the stored ethnicity
				// untouched.
				if (ethicity == null)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(HL7ErrorType.InvalidEthnicity, ethnicity, "ADTA08", objectContext, message.HL7MessageUid));
					return;
				}

				SetRelPersonEthnicity(objectContext, patient, ethicity);
			}
			string language = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.ExternalID']",
				mappingXmlDoc), mappingMessageXmlDoc);
			// When the ExternalID mapping yields nothing, the language is read from the Name
			// mapping instead.
			if (language == "")
			{
				language = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.Name']",
					mappingXmlDoc), mappingMessageXmlDoc);
			}
			if ((language != ""))
			{
				// The language cascade skips the ANSICode step: it tries the four ExternalID
				// patterns, then Name.
				patient.Person.Language = new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0}", language) == null ?
					(new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0}", "%," + language) == null) ?
						(new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0}", language + ",%") == null) ?
							(new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0}", "%," + language + ",%") == null) ?
						(new ListLanguageFactory(objectContext).FindFirst("Name Like {0}", language)) :
							(new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0}", "%," + language + ",%")) :
							(new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0}", language + ",%")) :
							(new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0}", "%," + language)) :
							(new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0}", language));

				if (patient.Person.Language == null)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(HL7ErrorType.InvalidLanguage, language, "ADTA08", objectContext, message.HL7MessageUid));
					return;
				}
			}
			string race = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Race.ExternalID']",
				mappingXmlDoc), mappingMessageXmlDoc).Replace(@"""", "");

			ListRace _raceFound;

			if ((race != ""))
			{
				// Race has its quotes removed, like the marital status, and only active list rows
				// are searched. The match is stored through SetRelPersonRace.
				_raceFound = (new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", race) == null) ?
							(new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + race) == null) ?
								(new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", race + ",%") == null) ?
									(new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + race + ",%") == null) ?

							(new ListRaceFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", race) == null) ?
							(new ListRaceFactory(objectContext).FindFirst("Name like {0} and Inactive=0", race)) :
							(new ListRaceFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", race)) :

									(new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + race + ",%")) :
									(new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", race + ",%")) :
									(new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + race)) :
									(new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", race));

				if (_raceFound == null)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(HL7ErrorType.InvalidRace, race, "ADTA08", objectContext, message.HL7MessageUid));
					return;
				}

				SetRelPersonRace(objectContext, patient, _raceFound);


			}

			//EMAIL PROCESSING
			string email = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Email1']",
				mappingXmlDoc), mappingMessageXmlDoc);
			// An empty email clears the stored address.
			if (email != "")
			{
				patient.Person.Email1 = email;
			}
			else
			{ patient.Person.Email1 = null; }
			// ADDRESS  PROCESSING
			string address1 = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address1']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string address2 = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address2']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string city = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.City']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string state_prov = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.State']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string zipcode = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Zip']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string country = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Country']",
				mappingXmlDoc), mappingMessageXmlDoc);

			// If all six address parts are empty, the Address1 record is deleted. Otherwise each
			// empty part is set to null, so the stored address matches the message exactly.
			if ((address1 != "") || (address2 != "") || (city != "") || (state_prov != "") || (zipcode != "") || (country != ""))
			{
				if (address1 != "")
				{
					patient.Person.Address1.Address1 = address1;
				}
				else
				{ patient.Person.Address1.Address1 = null; }
				if (address2 != "")
				{
					patient.Person.Address1.Address2 = address2;
				}
				else
				{ patient.Person.Address1.Address2 = null; }
				if (city != "")
				{
					patient.Person.Address1.City = city;
				}
				else
				{ patient.Person.Address1.City = null; }
				if (state_prov != "")
				{
					patient.Person.Address1.State = state_prov;
				}
				else
				{ patient.Person.Address1.State = null; }
				if (zipcode != "")
				{
					// Only the zip code is trimmed of surrounding whitespace.
					zipcode = zipcode.Trim();
					patient.Person.Address1.Zip = zipcode;
				}
				else
				{ patient.Person.Address1.Zip = null; }
				if (country != "")
				{
					patient.Person.Address1.Country = country;
				}
				else
				{ patient.Person.Address1.Country = null; }
			}
			else
			{
				patient.Person.Address1.Delete();
			}
			//PHONE1 PROCESSING
			string phoneType = "";

			// The full phone number mapping wins. When it is empty, the area, number and extension
			// parts are concatenated, for example "212" + "5550100" + "" gives "2125550100".
			string phoneNumber = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']",
				mappingXmlDoc), mappingMessageXmlDoc);

			string area_code = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberArea']",
					mappingXmlDoc), mappingMessageXmlDoc);
			string prefix_number = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumber']",
				mappingXmlDoc), mappingMessageXmlDoc);
			string suffix_number = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberExt']",
				mappingXmlDoc), mappingMessageXmlDoc);


			if (phoneNumber == "")
			{
				phoneNumber = area_code + prefix_number + suffix_number;
			}

			if (phoneNumber != "")
			{
				// The phone type is read as raw text from the mapping document. "//TelHome"
				// becomes "Home" and "//TelWorking" becomes "Working" by dropping the
				// five-character "//Tel" prefix; any other value is passed to GetPhoneType.
				phoneType = GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']",
					mappingXmlDoc);
				string filter_1 = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']";

				//special condition for limiting the phone type field
				if ((phoneType == "//TelHome") || (phoneType == "//TelWorking"))
				{
					phoneType = phoneType.Substring(5);
				}
				else
				{
					phoneType = ProcessorMessageBase.GetPhoneType(phoneNumber, mappingXmlDoc, filter_1);
				}

				// GetPhoneNumber then reshapes the number using the same mapping filter before it
				// is stored. An empty number deletes Phone1.
				phoneNumber = ProcessorMessageBase.GetPhoneNumber(phoneNumber, mappingXmlDoc, filter_1);

				patient.Person.Phone1.SetPhoneType(patient.Context, phoneType);
				patient.Person.Phone1.PhoneNumber = phoneNumber;
			}
			else
			{
				patient.Person.Phone1.Delete();
			}

			//PHONE2 PROCESSING
			phoneNumber = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']",
				mappingXmlDoc), mappingMessageXmlDoc);

			area_code = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberArea']",
				mappingXmlDoc), mappingMessageXmlDoc);
			prefix_number = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumber']",
				mappingXmlDoc), mappingMessageXmlDoc);
			suffix_number = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberExt']",
				mappingXmlDoc), mappingMessageXmlDoc);

			if (phoneNumber == "")
			{
				phoneNumber = area_code + prefix_number + suffix_number;
			}

			if (phoneNumber != "")
			{
				phoneType = GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']",
					mappingXmlDoc);
				string filter_1 = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']";

				if ((phoneType == "//TelHome") || (phoneType == "//TelWorking"))
				{
					phoneType = phoneType.Substring(5);
				}

				else
				{
					phoneType = ProcessorMessageBase.GetPhoneType(phoneNumber, mappingXmlDoc, filter_1);
				}
				phoneNumber = ProcessorMessageBase.GetPhoneNumber(phoneNumber, mappingXmlDoc, filter_1);

				patient.Person.Phone2.SetPhoneType(patient.Context, phoneType);
				patient.Person.Phone2.PhoneNumber = phoneNumber;
			}
			else
			{
				patient.Person.Phone2.Delete();
			}

			PersonContactFactory personContactFactory = new PersonContactFactory(objectContext);

			//PERSON CONTACT PROCESSING
			string contactName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonContact.Person.Name']",
				mappingXmlDoc), mappingMessageXmlDoc);
			// Both contact fields are read from the PV1 segment mappings, not from PID.
			string contactNumber = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonContact.Person.Phone1.PhoneNumber']",
				mappingXmlDoc), mappingMessageXmlDoc);

			string LastName = "";
			string FirstName = "";

			string[] name;

			if (contactName != "")
			{
				// The name is split on commas: "A,B" gives last name "A" and first name "B", and a
				// single part gives a last name only. Parts after the second are ignored.
				name = contactName.Split(new char[] { ',' });

				if (name.Length == 1)
					LastName = name[0];
				else if (name.Length > 1)
				{ LastName = name[0]; FirstName = name[1]; }

				string lastNameFilter = LastName;
				string firstNameFilter = FirstName;

				// A new contact row is added when the collection lacks the first PersonContact row
				// found for this person, including when none exists. Later steps work on element 0
				// only.
				if (patient.Person.PersonContactPerson.Contains(new PersonContactFactory(objectContext).FindFirst(PersonContact.PropertyNames.PersonUid + "="
					+ "{0}", patient.Person.PersonUid)) == false)
				{
					patient.Person.PersonContactPerson.Add(new PersonContactFactory(objectContext).CreateObject());
				}

				// The contact person is the first entry's own contact person when its last and
				// first names match by LIKE; otherwise a new person is created. The names are then
				// overwritten with the message values.
				patient.Person.PersonContactPerson[0].ContactPerson = (new PersonFactory(objectContext).FindFirst
					("LastName like {0} and  FirstName like {1} and PersonUid={2}",
					lastNameFilter, firstNameFilter, patient.Person.PersonContactPerson[0].ContactPersonUid) == null) ? new PersonFactory(objectContext).CreateObject() : new PersonFactory(objectContext).FindFirst(
					"LastName like {0} and  FirstName like {1} and PersonUid={2}", lastNameFilter, firstNameFilter, patient.Person.PersonContactPerson[0].ContactPersonUid);

				// The message names always overwrite the contact person's names, even when
				// FirstName is empty.
				patient.Person.PersonContactPerson[0].ContactPerson.LastName = LastName;
				patient.Person.PersonContactPerson[0].ContactPerson.FirstName = FirstName;

				// A contact number is stored as a Home phone; no number deletes the contact's
				// Phone1.
				if (contactNumber != "")
				{
					patient.Person.PersonContactPerson[0].ContactPerson.Phone1.SetPhoneType(patient.Context,
						SystemGuid.PhoneType_Home);

					patient.Person.PersonContactPerson[0].ContactPerson.Phone1.PhoneNumber = contactNumber;
				}
				else
				{
					patient.Person.PersonContactPerson[0].ContactPerson.Phone1.Delete();
				}
			}

			//PERSON EMPLOYER PROCESSING
			EmployerFactory employerFactory = new EmployerFactory(objectContext);
			CorporationFactory corporationFactory = new CorporationFactory(objectContext);
			PersonEmployerFactory personEmployerFactory = new PersonEmployerFactory(objectContext);

			string employerName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonEmployer.Employer.Corporation.Name']",
				mappingXmlDoc), mappingMessageXmlDoc);
			contactNumber = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonEmployer.Employer.Corporation.Phone1.PhoneNumber']",
				mappingXmlDoc), mappingMessageXmlDoc);

			if (employerName != "")
			{
				// The employer link follows the same add-if-missing pattern, and only element 0 is
				// updated.
				if (patient.Person.PersonEmployerPerson.Contains(new PersonEmployerFactory(objectContext).FindFirst(PersonEmployer.PropertyNames.PersonUid + "="
					+ "{0}", patient.Person.PersonUid)) == false)
				{
					patient.Person.PersonEmployerPerson.Add(new PersonEmployerFactory(objectContext).CreateObject());
				}

				// The corporation is matched by Name with LIKE and created with that name when
				// none matches.
				Corporation corporation = new CorporationFactory(objectContext).FindFirst("Name like {0}", employerName);

				if (corporation == null)
				{
					corporation = new CorporationFactory(objectContext).CreateObject();
					corporation.Name = employerName;
				}

				// Employer rows are keyed by CorporationUid: one is created for the corporation if
				// missing, and EmployerUid is set from that Uid.
				Employer employer = (new EmployerFactory(objectContext).FindFirst("CorporationUid={0}", corporation.CorporationUid) == null) ?
					new EmployerFactory(objectContext).CreateObject(corporation.CorporationUid) :
					new EmployerFactory(objectContext).FindFirst("CorporationUid={0}", corporation.CorporationUid);

				patient.Person.PersonEmployerPerson[0].Person = new PersonFactory(objectContext).
					FindFirst("PersonUid={0}", patient.Person.PersonUid);
				patient.Person.PersonEmployerPerson[0].EmployerUid = employer.CorporationUid;

				// The employer phone is set as a Work phone only when provided; an empty value
				// leaves any stored phone as it is.
				if (contactNumber != "")
				{
					patient.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.PhoneNumber = contactNumber;
					patient.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.SetPhoneType(patient.Context,
								SystemGuid.PhoneType_Work);
				}
			}

			//Provider information
			ViewProviderFactory modifiedBySecurityUserFactory = new ViewProviderFactory(objectContext);
			string provider_EXT = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']",
				mappingXmlDoc), mappingMessageXmlDoc);

			//Service Site information
			string serviceSite_EXT = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ServiceSite.ExternalID']",
				mappingXmlDoc), mappingMessageXmlDoc);

			ListServiceSiteFactory serviceSiteFactory = new ListServiceSiteFactory(objectContext);
			// Read here, before the provider lookup that depends on it.
			IgnoreProviderNotFoundError = GetMessageOption(mappingXmlDoc, "IgnoreProviderNotFoundError");

			Guid personUid;

			if (provider_EXT != "")
			{
				// Providers are matched on the four ExternalID patterns only, with no ANSICode or
				// Name fallback.
				ViewProvider modifiedBy = ((new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0}", provider_EXT) == null)) ?
						((new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0}", "%," + provider_EXT) == null)) ?
							((new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0}", provider_EXT + ",%") == null)) ?
								 (new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0}", "%," + provider_EXT + ",%")) :
								 (new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0}", provider_EXT + ",%")) :
							(new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0}", "%," + provider_EXT)) :
							(new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0}", provider_EXT));

                if (modifiedBy == null && DevelopersOnlyDebug)
                {
                    personUid = ChooseRandomId(objectContext, "Provider", "PersonUid", null);
                    modifiedBy = new ViewProviderFactory(objectContext).FindFirst("PersonUid = {0}", personUid);
                }

                // An unmatched provider rejects the message unless the option is set. With the
                // option set, ProviderUid is left unchanged.
                if (modifiedBy == null && !IgnoreProviderNotFoundError)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(HL7ErrorType.InvalidProviderExternalID, provider_EXT, "ADTA18", objectContext, message.HL7MessageUid));
                    return;
                }

                else if (modifiedBy != null)
                { patient.ProviderUid = modifiedBy.PersonUid; }
            }

            Guid serviceSiteUid;
            // The service site uses the same four patterns, and no option suppresses its error: an
            // unmatched site always returns.
            if (serviceSite_EXT != "")
            {
                patient.ServiceSite = ((new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0}", serviceSite_EXT) == null)) ?
                    ((new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0}", "%," + serviceSite_EXT) == null)) ?
                        ((new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0}", serviceSite_EXT + ",%") == null)) ?
                             (new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0}", "%," + serviceSite_EXT + ",%")) :
                             (new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0}", serviceSite_EXT + ",%")) :
                        (new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0}", "%," + serviceSite_EXT)) :
                        (new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0}", serviceSite_EXT));

                if (patient.ServiceSite == null && DevelopersOnlyDebug)
                {
                    serviceSiteUid = ChooseRandomId(objectContext, "ListServiceSite", "ServiceSiteUid", null);
                    patient.ServiceSite = new ListServiceSiteFactory(objectContext).FindFirst("ServiceSiteUid = {0}", serviceSiteUid);
                }

                if (patient.ServiceSite == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(HL7ErrorType.InvalidServiceSiteExternalID, serviceSite_EXT, "ADTA08", objectContext, message.HL7MessageUid));
                    return;
                }
            }
			// When guarantor processing returns false, the changes made so far are saved, but the
			// message is not marked Processed.
			if (!ProcessGT1(objectContext, message, mappingXmlDoc, mappingMessageXmlDoc, patient))
			{
				objectContext.SaveChanges();
				return;
			}

			// ZPD processing runs only when the FindZPDonly option is true. A false result saves
			// and returns, just as for GT1.
			bool FindZPDonly = GetMessageOption(mappingXmlDoc, "FindZPDonly");
			if (FindZPDonly && !ProcessZPD(objectContext, message, mappingXmlDoc, mappingMessageXmlDoc, patient))
			{
				objectContext.SaveChanges();
				return;
			}

			//INSURANCE PROCESSING
			GenericFunctions genericHL7 = new GenericFunctions(message.MessageType, objectContext);

			// The insurance helper reports failure through its returned text; a leading "Error"
			// marks it.
			string genericInsurance = genericHL7.GenericInsuranceSegment(mappingMessageXmlDoc, mappingXmlDoc, patient);
			// Runs before the insurance result is checked, so it happens on both the error path
			// and the success path.
			CommonBase.RejectCleanTables(objectContext);

			HL7Message HL7Message = HL7MessageFactory.FindUnique("HL7MessageUid=" + "{0}",
				message.HL7MessageUid);

			// On an insurance error the message is logged and the method returns before any save
			// in this method.
			if (genericInsurance.StartsWith("Error"))
			{
				logErrors.LogErrorMessage(new HL7InterfaceException(0, genericInsurance, "ADTA08", objectContext, message.HL7MessageUid));
				return;
			}

			// The success path mirrors the merge path: it marks the row Processed with a UTC
			// timestamp, saves, updates the in-memory status, and deletes the first stored error
			// row.
			HL7Message.Status = HL7MessageStatus.Processed;
			HL7Message.LastModifiedDate = System.DateTime.UtcNow;
			objectContext.SaveChanges();
			message.HL7Message.Status = HL7MessageStatus.Processed;
			HL7MessageError hl7MessageError = new HL7MessageErrorFactory(objectContext).FindFirst(HL7MessageErrorBase.PropertyNames.HL7MessageUid + " = {0}",
					message.HL7MessageUid);

			if (Object.ReferenceEquals(hl7MessageError, null) == false)
			{
				hl7MessageError.Delete();
				objectContext.SaveChanges();
			}

			return;
		}
		#endregion
	}
}
