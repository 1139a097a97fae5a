/*
 * Consumes an inbound HL7 ADT registration message. It looks up the patient by its identifiers and
 * passes an existing match to the ADT08 processor. With no match, it builds a new Patient from the
 * PID and PV1 fields and the later segment handlers, saving once at the end. Each value is read by
 * taking an XPath from the mapping document (xField) and resolving it against the message document
 * (xMessage) through GetHL7AttributeValue and GetHL7FieldValue. Most failures log an
 * HL7InterfaceException and return before the final SaveChanges. GenerateMessage covers the
 * outbound side: it stamps the patient onto the stored HL7 message and has ADTBase build the
 * output.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using Neo.Core;
using Neo.Database;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.HL7FieldData;
using System.Data.SqlClient;
using cyviRix.Framework.InterfaceEngine.Util;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	/// <summary>
	/// Summary description for ADT04.cs
	/// </summary>
	public class ADT04 : ADTBase, IInterfaceProcessor
	{
		//Global Variables.
		private bool DevelopersOnlyDebug = false;
		
		/// <summary>
		/// Set from the IgnoreProviderNotFoundError message option just before the referring-doctor
		/// lookup. When true, a missing attending or referring provider no longer stops the
		/// message, and processing goes on without that provider.
		/// </summary>
		protected bool IgnoreProviderNotFoundError;
		/// <summary>
		/// Turned on in ConsumeMessage when a ClearDataBasedOnReceivedMessages product parameter
		/// with BoolValue=1 exists, and nothing in this class sets it back to false. While set, an
		/// empty language, an empty race or a provider that is not found clears the stored value
		/// instead of leaving it.
		/// </summary>
		protected bool clearBasedOnReceivedMessages = false;
		/// <summary>
		/// Fixes the message type to ADT and creates the LogError instance that every error path in
		/// ConsumeMessage reports through.
		/// </summary>
		public ADT04()
		{
			_myMessageType = HL7MessageType.ADT;

			logErrors = new LogError();
		}
		

		public bool HandleErrors { get { return true; } }

		#region Generate Message
		/// <summary>
		/// Looks up the action-type object first. When it exists, the stored HL7Message whose
		/// OriginalObjectUid equals that object's ObjectUid gets the patient uid set on it.
		/// Generation stops and null is returned when the action type is missing or its partner's
		/// ExternalId equals the literal checked below. In every other case the message text comes
		/// from ADTBase.GenerateMessage.
		/// </summary>
		public override string GenerateMessage(ObjectContext parentObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
		{
			// Console trace marking entry into outbound generation; it is written whether or not a
			// message is produced.
			System.Console.WriteLine("$$$$$$$$$$$$------------- ADTA04 GenerateMessage $$$$$$$$$");

			HL7ActionTypeObjectFactory hL7ActionTypeObjectFactory = new HL7ActionTypeObjectFactory(parentObjectContext);
			HL7ActionTypeObject hL7ActionTypeObject = hL7ActionTypeObjectFactory.FindObject(hL7ActionTypeObjectUid);
			if(hL7ActionTypeObject != null)
			{
				HL7MessageFactory hL7MessageFactory = new HL7MessageFactory(parentObjectContext);
				// The stored outbound message is found through the action-type object's uid, not
				// through objectUid. SetPatientUidInHL7Message then receives that message's own
				// uid and original object uid.
				HL7Message hL7Message = (HL7Message)hL7MessageFactory.FindFirst("OriginalObjectUid={0}", hL7ActionTypeObject.ObjectUid);
				SetPatientUidInHL7Message(parentObjectContext, hL7Message.HL7MessageUid, hL7Message.OriginalObjectUid);
			}
			
			string strReturn = null;
			
			// The null test comes first, so the chained HL7PartnerMessage.HL7Partner.ExternalId
			// access only runs on a found object. Both exits return strReturn while it is still
			// null, which tells the caller that no message text was produced.
			if(hL7ActionTypeObject == null || hL7ActionTypeObject.HL7PartnerMessage.HL7Partner.ExternalId == "OLYMPUS"){
				System.Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
				return strReturn;
			}

			var patient = new PatientFactory(parentObjectContext)
					.FindFirst("PersonUid = {0}",
						objectUid);

			var person = new PersonFactory(parentObjectContext)
					.FindFirst("PersonUid = {0}",
						objectUid);

			var relPatientStatus = new RelPatientStatusFactory(parentObjectContext)
					.FindFirst("PatientUid = {0}",
						objectUid);

			// Generates MSH and PID
			strReturn = base.GenerateMessage(parentObjectContext, messageXmlDefinition, objectUid, objectType, actionType, messageContextXML, hL7ActionTypeObjectUid);


			return strReturn;
		}
		#endregion Generate Message


		/// <summary>
		/// Reads an HL7 ADT message and adds\updates the patient to the database.
		/// </summary>
		public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
		{
			// A partner message that is not flagged to Receive is rejected outright. The error is
			// logged under the message type plus event, and nothing is read or written for the
			// patient.
			if(message.HL7PartnerMessage.Receive == false)
			{
				logErrors.LogErrorMessage(new HL7InterfaceException(0,"HL7 Message Partner for this message is not set to Receive.",  message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                return;
			}

			// Stores the context in the inherited _objContext field before any lookup or helper
			// call in this method runs.
			_objContext = objectContext;
			
			PersonFactory pf = new PersonFactory(objectContext);

			XmlDocument xField = new XmlDocument();
			XmlDocument xMessage = new XmlDocument();
			Guid messageUid = Guid.Empty;

			messageUid = message.HL7MessageUid;

			// Both the raw message XML and the partner's field mapping table are required. If
			// either is null, the problem is written twice: once to the interface engine log with
			// the message uid appended, and once as an HL7InterfaceException tied to the message.
			if(message.XmlMessage == null || messageXmlDefinition.FieldMappingTable == null)
			{
				string noDataMsg = "XMLMessage contains no data. " + message.HL7MessageUid.ToString();
				LogError.LogToInterfaceEngineLog_Error(noDataMsg);

				//Log Error
				logErrors.LogErrorMessage(new HL7InterfaceException(0, "XMLMessage contains no data", message.MessageType + message.MessageEvent, objectContext, messageUid));
				return;
			}

			xField.LoadXml(messageXmlDefinition.FieldMappingTable.ToString());
			// Carriage returns and line feeds are stripped before parsing, so field values read
			// later through XPath carry no line breaks.
			xMessage.LoadXml(message.XmlMessage.ToString().Replace("\r", "").Replace("\n", ""));

            //The following query is used only to Epic Data Strategy
			ListProductParameter lpClearBasedOnReceivedMessages =  (ListProductParameter) new ListProductParameterFactory(objectContext).FindFirst("ParameterName = {0} AND BoolValue=1","ClearDataBasedOnReceivedMessages");
			if(lpClearBasedOnReceivedMessages != null)
			{
				clearBasedOnReceivedMessages = true;
			}


			//--------------------------------------------//
			// CHECK FOR EXISTING PATIENT USING ID NUMERIC
			//--------------------------------------------//
			string pid3 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", xField), xMessage);
			// The mapping document decides how leading zeroes are treated. The trimmed pid3 is
			// what matching, the duplicate check and the new ExternalID all use from here on.
			pid3 = TrimLeadingZeroes(pid3, xField);
			string AlternateMedicalRecordNumber = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AlternateId']", xField), xMessage);
			// CleanMRN rewrites the alternate MRN in place through ref. The cleaned value goes
			// into the match targets and later into MedicalRecordNumber.
			ProcessorMessageBase.CleanMRN(ref AlternateMedicalRecordNumber);
			
			string ssn = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", xField), xMessage);
			string pid7 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", xField), xMessage);
			string lastName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.LastName']", xField), xMessage);
			string firstName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.FirstName']", xField), xMessage);
			// This option selects the matching path below: the MRN-only lookup when true,
			// FindPatient with the full target set when false. It also decides which
			// GenericFunctions constructor is used near the end.
			bool findMRN_NUM = GetMessageOption(xField, "findMRN_LORVITIX");
			Patient objPatient = null;
			string strMsg="";
			bool patientMatch = false;
			// Passed to the matcher as text through Convert.ToString, so the dictionary holds
			// "True" or "False" rather than a bool.
			bool requirePatientExternalIdMatch = GetMessageOption(xField, "RequirePatientExternalIdMatch");

			// These targets are only used by FindPatient on the non-MRN path. The MRN-only lookup
			// takes pid3 and the alternate MRN directly.
			PatientMatchTargets patientMatchTargets = new PatientMatchTargets();
			patientMatchTargets.KeyValuePairs["SocialSecurityNumber"] = ssn;
			patientMatchTargets.KeyValuePairs["ExternalID"] = pid3;
			patientMatchTargets.KeyValuePairs["MedicalRecordNumber"] = AlternateMedicalRecordNumber;
			patientMatchTargets.KeyValuePairs["BirthDate"] = pid7;
			patientMatchTargets.KeyValuePairs["LastName"] = lastName;
			patientMatchTargets.KeyValuePairs["FirstName"] = firstName;
			patientMatchTargets.KeyValuePairs["RequirePatientExternalIdMatch"] = Convert.ToString(requirePatientExternalIdMatch);

			if(findMRN_NUM)
			{
				// On the MRN-only path, when the message has no alternate MRN but does have an
				// external id, the external id is copied in as the alternate MRN.
				if(string.IsNullOrEmpty(AlternateMedicalRecordNumber) && !string.IsNullOrEmpty(pid3))
				{
					AlternateMedicalRecordNumber = pid3;

					// Decides from the last character of the copied id whether to stop early. For
					// example, "12345H" or "12345S" go on to the MRN lookup, but "12345" ends in
					// "5": the message is marked successful and saved without any patient being
					// created or updated. The non-empty check keeps Length-1 at zero or above.
					if(!string.IsNullOrEmpty(AlternateMedicalRecordNumber) 
						&& !AlternateMedicalRecordNumber.Substring(AlternateMedicalRecordNumber.Length-1).Equals("H") 
						&& !AlternateMedicalRecordNumber.Substring(AlternateMedicalRecordNumber.Length-1).Equals("S")
					)
					{
						LogError.SetMessageSuccess(objectContext, message.HL7MessageUid);
						objectContext.SaveChanges();
						return;
					}
				}
				
				// The final true argument and message.HL7Message are passed through to the MRN
				// lookup. The found patient, if any, comes back in objPatient and the reason text
				// in strMsg.
				patientMatch = FindPatientWithMRNOnlyOption(pid3, AlternateMedicalRecordNumber, out objPatient, out strMsg, message, message.HL7Message, true);
			}
			else
			{
				patientMatch = this.FindPatient(patientMatchTargets, out objPatient, out strMsg, message.HL7Message);
			}


			// A false result means the lookup rejected the message. Its strMsg text is logged as
			// the error and no patient is written.
			if(!patientMatch)
			{

				logErrors.LogErrorMessage(new HL7InterfaceException(0, strMsg,  message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
				return;
			}
            
			//If the patient already exists, the message is handled as an ADT08 unless the external ids differ
			if(objPatient != null){
				// With FindPatientExists on, a matched patient whose ExternalID differs from the
				// incoming pid3 is reported as a conflict. If the option is off or the ids are
				// equal, the message is handed to ADT08. For example, stored "A1" against incoming
				// "A2" with the option on logs an error; the same ids always go to ADT08.
				bool FindPatientExists = GetMessageOption(xField, "FindPatientExists");
				if(FindPatientExists && objPatient.ExternalID != pid3){

					strMsg = string.Format("Patient already exists with External ID: {0}, Last Name: {1}, First Name: {2}, DOB: {3}; {4}",objPatient.ExternalID,lastName,firstName, pid7, strMsg);
					logErrors.LogErrorMessage(new HL7InterfaceException(0, strMsg,  message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
					return;					
				}else{
					//Call ADT08
					ADT08 processor = new ADT08();
					// A fresh ADT08 processor consumes the same message with the same context and
					// mapping, and this method returns without doing its own save or success
					// marking.
					processor.ConsumeMessage(objectContext, messageXmlDefinition, message);
					return;
				}
			}


			//--------------------------------------------//
			// CHECK FOR DUPLICATE EXTERNAL_ID
			//--------------------------------------------//
			if (!string.IsNullOrEmpty(pid3) && CheckForDuplicateExternalId(objectContext, pid3, objPatient, out strMsg))
            {
                strMsg = string.Format("Patient from HL7 Message:  External ID: {0}, Last Name: {1}, First Name: {2}, SSN: {3}; {4}",pid3,lastName,firstName, ssn, strMsg);
                logErrors.LogErrorMessage(new HL7InterfaceException(0, strMsg, message.MessageEvent, objectContext, message.HL7MessageUid));
                return;
            }

			//Create a new patient?
			objPatient = new PatientFactory(objectContext).CreateObject();

			// With no external ID in the message, the GetUniqueID procedure supplies one for
			// Patient.ExternalId; when it fails, its error is logged and no patient is created.
			if (pid3 == null || pid3 == "")
			{
				object obj = null;
				string objValue = null;
				var objectContextCommand = new DbObjectContextCommand("EXECUTE GetUniqueID @TableName, @Constraint");
				objectContextCommand.AddParameter("@TableName", "Patient");
				objectContextCommand.AddParameter("@Constraint", "ExternalId");

				try
				{
					// Any non-SqlException raised by the procedure call, or by ToString on a null
					// result, is not caught here and propagates to the caller.
					obj = objectContext.ExecuteScalar(objectContextCommand);
					objValue = obj.ToString();
				}

				catch (SqlException errorReceived)
				{
					string errorReceivedMessage = errorReceived.Message;
					logErrors.LogErrorMessage(new HL7InterfaceException(0, errorReceivedMessage, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
					return;
				}

				pid3 = objValue;
			}

			// After the generation step, pid3 normally holds either the message value or the
			// procedure's value. ExternalID is only assigned when it is non-empty.
			if (pid3 != null && pid3 != "")
			{
				objPatient.ExternalID = pid3;
			}

			// MedicalRecordNumber prefers the cleaned alternate MRN and falls back to pid3. For
			// example, alternate "" with pid3 "A100" stores "A100", while alternate "M7" stores
			// "M7".
			if (AlternateMedicalRecordNumber == "" || AlternateMedicalRecordNumber == null)
			{
				objPatient.MedicalRecordNumber = pid3;
			}
			else
			{
				objPatient.MedicalRecordNumber = AlternateMedicalRecordNumber;
			}

			//---------------------------
			// PatientClass
			// Need a default PatientClass since it's not nullable.  Outpatient
			// is the commong default I will use Outpatient as the default.
			//---------------------------
			var patientClassANSICode = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Patient.PatientClass.ANSICode']", xField), xMessage);
			// An empty PV1 class falls back to "O" because PatientClass must be set. The following
			// check therefore always sees a non-empty code.
			if(patientClassANSICode == "")
			{
				patientClassANSICode = "O";
			}
			
			if(patientClassANSICode != "")
			{
				objPatient.PatientClass = 
					//First look for code based an External Id for no Comma
					new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", patientClassANSICode) 
					//Look for code based an External Id for with Comma at beginning
					?? new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + patientClassANSICode) 
                        
					//Look for code based an External Id for with Comma at the end
					?? new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", patientClassANSICode + ",%") 

					//Look for code based an External Id for with Comma anywhere
					?? new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + patientClassANSICode + ",%") 
						
					//Try to look by ANSICode
					?? new ListPatientClassFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", patientClassANSICode) 
						
					//Try to look by Name
					?? new ListPatientClassFactory(objectContext).FindFirst("Name like {0} and Inactive=0", patientClassANSICode);

				// When all six queries miss, the unmatched code itself becomes the error text
				// under PatientClassNotFound.
				if (objPatient.PatientClass == null)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.PatientClassNotFound, patientClassANSICode, message.MessageType +message.MessageEvent, objectContext, messageUid));
					return;
				}
				
			}

			//------------------------------
			// We only allow importing of Patients with first and last names
			//------------------------------
			string strHomePhone = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", xField), xMessage);
			// Context text for the name errors below. It uses pid7 as received, because
			// CleanBirthDate has not run on it yet.
			string strMessage = "Birth Date = " + pid7 + ", Phone Number = " + strHomePhone + ", First Name = " + firstName + " and Last Name = " + lastName;

			// Both names are required. The patient class is resolved first, so a bad class is
			// reported before a missing name.
			if (firstName == "")
			{
				logErrors.LogErrorMessage(new HL7InterfaceException(0, "Patient First Name - Not found for patient " + strMessage, message.MessageType + message.MessageEvent, objectContext, messageUid));
				return;
			}
			else
			{
				objPatient.Person.FirstName = firstName;
			}

			if (lastName == "")
			{
				logErrors.LogErrorMessage(new HL7InterfaceException(0, "Patient Last Name - Not found for patient " + strMessage, message.MessageType + message.MessageEvent, objectContext, messageUid));
				return;
			}
			else
			{
				objPatient.Person.LastName = lastName;
			}

			//-----------------------------
			// Process saving the Prefix, MiddleName, Suffix and Email1
			//-----------------------------
			var prefix = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Prefix']", xField), xMessage);
			// Prefix, middle name, suffix, e-mail and the aka names only overwrite when the
			// message field is non-empty. An empty field leaves whatever the new Person already
			// holds.
			if (prefix != "")
			{
				objPatient.Person.Prefix = prefix;
			}

			var middleName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MiddleName']", xField), xMessage);
			if (middleName != "")
			{
				objPatient.Person.MiddleName = middleName;
			}

			var suffix = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Suffix']", xField), xMessage);
			if (suffix != "")
			{
				objPatient.Person.Suffix = suffix;
			}

			var email = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Email1']", xField), xMessage);
			if (email != "")
			{
				objPatient.Person.Email1 = email;
			}

			//-----------------------------
			// Process saving the AkaFirstName and AkaLastName
			//-----------------------------
			var akaFirstName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaFirstName']", xField), xMessage);
			if (akaFirstName != "")
			{
				objPatient.Person.AkaFirstName = akaFirstName;
			}

			var akaLastName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaLastName']", xField), xMessage);
			if (akaLastName != "")
			{
				objPatient.Person.AkaLastName = akaLastName;
			}
			//-----------------------------

			//-------------------------------------
			// Retrieve and save DriversLicense
			//-------------------------------------
			ssn = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", xField), xMessage);
			// The SSN is re-read here and cleaned in place. Matching used the raw value read at
			// the start, not this cleaned one.
			ProcessorMessageBase.CleanSSN(ref ssn);

			// An all-zero SSN is treated as missing. For example, a cleaned value of "000000000"
			// is not stored, while "123456789" is.
			if (ssn != "" && ssn != "000000000")
			{
				objPatient.Person.SocialSecurityNumber = ssn;
			}

			var driversLicense = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.DriverLicenseNumber']", xField), xMessage);
			if (driversLicense != "")
			{
				objPatient.Person.DriverLicenseNumber = driversLicense;
			}

            //--------------------Patient Account Number--------------//
            var pid18accountnumber = GetHL7FieldValue(GetHL7SecondAttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'AccountNumber']", xField), xMessage);

            // The account number is read through GetHL7SecondAttributeValue. An existing
            // PatientAccountNumber map for this person is updated; otherwise a new map is created
            // and tied to the sending partner. Nothing changes when the field is empty.
            HL7IdMap objPatId = new HL7IdMapFactory(objectContext).FindFirst("InternalUid = {0} AND MapType = {1}", objPatient.Person.PersonUid,"PatientAccountNumber");
            if (!string.IsNullOrEmpty(pid18accountnumber))
            {
                if (objPatId != null)
                {
                    objPatId.ExternalId = pid18accountnumber;
                }
                else
                {
                    objPatId = new HL7IdMapFactory(objectContext).CreateObject();
                    objPatId.HL7PartnerUid = message.HL7PartnerUid;
                    objPatId.MapType = "PatientAccountNumber";
                    objPatId.ExternalId = pid18accountnumber;
                    objPatId.InternalUid = objPatient.Person.PersonUid;
                }
            }

			//Retrieve and save Gender
			var gender = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Gender.ANSICode']", xField), xMessage);
			// Gender uses the same six-step active-row lookup as the patient class. A non-empty
			// code that matches nothing stops the message with GenderNotFound.
			if (gender != "")
			{
				objPatient.Person.Gender =  
					//First look for code based an External Id for no Comma 
					new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", gender) 
					//Look for code based an External Id for with Comma at beginning
					?? new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + gender) 

					//Look for code based an External Id for with Comma at end
					?? new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", gender + ",%") 

					//Look for code based an External Id for with Comma anywhere
					?? new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + gender + ",%") 
						
					//Try to look by ANSICode
					?? new ListGenderFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", gender) 

					//Try to query by name
					?? new ListGenderFactory(objectContext).FindFirst("Name like {0} and Inactive=0", gender);

				if (objPatient.Person.Gender == null)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.GenderNotFound, gender, message.MessageType + message.MessageEvent, objectContext, messageUid));
					return;
				}
			}


			//Retrieve and save Language
			var language = "";
			// The language ExternalID field is tried first, and the language Name field is used
			// only when that field is empty.
			language = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.ExternalID']", xField), xMessage);
			if (language == "")
			{
				language = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.Name']", xField), xMessage);
			}
            if (language != "")
			{
				// This lookup has five steps with no ANSICode step, and its last query matches
				// Name without the Inactive=0 filter the other steps use.
				objPatient.Person.Language = 
					//First look for code based an External Id for no Comma
					 new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", language)
					//Look for code based an External Id for with Comma at beginning
					 ?? new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + language)

					//Look for code based an External Id for with Comma at end
					?? new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", language + ",%")

					//Look for code based an External Id for with Comma anywhere
					?? new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + language + ",%") 

					//Try to query by Name
					?? new ListLanguageFactory(objectContext).FindFirst("Name Like {0}", language);

				if (objPatient.Person.Language == null)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.LanguageNotFound, language, message.MessageType + message.MessageEvent, objectContext, messageUid));
					return;
				}				
			}
			else
			{
				// An empty language only clears LanguageUid when the clear flag is set; otherwise
				// the new person keeps its default.
				if(clearBasedOnReceivedMessages)
				{
					objPatient.Person.LanguageUid = Guid.Empty;
				}
			}

			//-------------------------
			// Birth Gender
			//-------------------------
			ProcessBirthSex(objectContext, message, xField, xMessage, objPatient);

			//-------------------------
			// Gender Identity
			//-------------------------
			ProcessGenderIdentity(objectContext, message, xField, xMessage, objPatient);
			
			//-------------------------
			// Sexual Orientation
			//-------------------------
			ProcessSexualOrientation(objectContext, message, xField, xMessage, objPatient);

			//-----------------------------------
			// PID IDs ext id
			//
			// Moved up as we may need the value on the pv1 segment				
			//-----------------------------------
			var extId = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'ExtraId']", xField), xMessage);
			// This value is located through GetXPathValue rather than GetHL7AttributeValue. Its
			// map type comes from an attribute in the mapping document, and it is stored per
			// person and partner through HL7IdMapExtraIdUtil.
			if (!string.IsNullOrEmpty(extId))
			{
				HL7IdMapExtraIdUtil HL7IdMapExtraIdUtil = new HL7IdMapExtraIdUtil(objectContext);
				var extraIdType = HL7IdMapExtraIdUtil.GetMapTypeFromAttribute(xField);
				HL7IdMapExtraIdUtil.SetExtraId(extraIdType, objPatient.PersonUid, message.HL7PartnerUid, extId);
			}

			//Retrieve and save Marital Status

			var maritalStatus = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MaritalStatus.ExternalID']", xField), xMessage).Replace("\"","");
			if (maritalStatus != "")
			{				
				objPatient.Person.MaritalStatus = 
					//First look for code based an External Id for no Comma
					 new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", maritalStatus) 
					//Look for code based an External Id for with Comma at beginning
					 ?? new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + maritalStatus) 

					//Look for code based an External Id for with Comma at end
					?? new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", maritalStatus + ",%") 

					//Look for code based an External Id for with Comma anywhere
					?? new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + maritalStatus + ",%") 

					//Try to look by ANSICode
					?? new ListMaritalStatusFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", maritalStatus) 

					//Try to look by Name
					?? new ListMaritalStatusFactory(objectContext).FindFirst("Name like {0} and Inactive=0", maritalStatus);

				if (objPatient.Person.MaritalStatus == null)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.MaritalStatusNotFound, maritalStatus, message.MessageType + message.MessageEvent, objectContext, messageUid));
					return;
				}			
			}

			//Retrieve and save Ethnicity
			var ethnicity = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Ethnicity.ANSICode']", xField), xMessage);
			if (ethnicity != "")
			{
				// Unlike gender or marital status, the ethnicity row found here is not assigned to
				// a property; SetRelPersonEthnicity links it to the patient.
				ListEthnicity objListEthnicity = 
					//First look for code based an External Id for no Comma
					 new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", ethnicity) 
					//Look for code based an External Id for with Comma at beginning
					 ?? new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + ethnicity) 

					//Look for code based an External Id for with Comma at end
					?? new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", ethnicity + ",%") 

					//Look for code based an External Id for with Comma anywhere
					?? new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + ethnicity + ",%") 

					//Try to look by ANSICode
					?? new ListEthnicityFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", ethnicity) 

					//Try to look by Name
					?? new ListEthnicityFactory(objectContext).FindFirst("Name like {0} and Inactive=0", ethnicity);
                

				if (objListEthnicity == null)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.EthnicityNotFound, ethnicity, message.MessageType + message.MessageEvent, objectContext, messageUid));
					return;
				}

				SetRelPersonEthnicity(objectContext, objPatient, objListEthnicity);
			}


			//Retrieve and save Race
			var race = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Race.ExternalID']", xField), xMessage).Replace("\"","");
			if (race != "")
			{
				ListRace objListRace = 
					//First look for code based an External Id for no Comma
					 new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", race) 
					//Look for code based an External Id for with Comma at beginning
					 ?? new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + race) 

					//Look for code based an External Id for with Comma at end
					?? new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", race + ",%") 

					//Look for code based an External Id for with Comma anywhere
					?? new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", "%," + race + ",%") 

					//Try to look by ANSICode
					?? new ListRaceFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", race) 

					//Try to look by Name
					?? new ListRaceFactory(objectContext).FindFirst("Name like {0} and Inactive=0", race);
				
                if (objListRace == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.RaceNotFound, race, message.MessageType + message.MessageEvent, objectContext, messageUid));
					return;
                }

				SetRelPersonRace(objectContext, objPatient, objListRace);
			}
			else
			{
				// With the clear flag set and no race in the message, each existing race link is
				// deleted in DisplayOrder. SaveChanges is then called immediately, before any of
				// the later checks run.
				if(clearBasedOnReceivedMessages && objPatient.Person.RelPersonRacePerson != null)
				{
					foreach (RelPersonRace relPersonRace in objPatient.Person.RelPersonRacePerson.GetSortedList("DisplayOrder"))
					{
						relPersonRace.Delete();
					}
					objectContext.SaveChanges();
				}
			}

			

			//Retrieve the Current Address
			var oldAddress1 = objPatient.Person.Address1?.FullAddress;
			var oldAddress2 = objPatient.Person.Address2?.FullAddress;

			// In repeater mode, every PID.11 repetition is read. Index 0 fills Address1 and every
			// later repetition writes into Address2. With three repetitions, the third overwrites
			// whichever Address2 parts the second set.
			bool isRepeaterSegment = GetMessageOption(xField, "IsRepeaterSegmentForAddress");
			if (isRepeaterSegment)
			{
				XmlNodeList xmlNodeList = xMessage.SelectNodes("//PID.11");
				for (var index = 0; index < xmlNodeList.Count; index++)
				{
					if (index == 0)
					{
						// Only the sub-components present in the repetition are assigned, so a
						// missing PID.11.2 leaves the existing Address2 line untouched.
						if (xmlNodeList[index].SelectSingleNode("PID.11.1") != null)
						{
							objPatient.Person.Address1.Address1 = xmlNodeList[index].SelectSingleNode("PID.11.1").InnerText;
						}

						if (xmlNodeList[index].SelectSingleNode("PID.11.2") != null)
						{
							objPatient.Person.Address1.Address2 = xmlNodeList[index].SelectSingleNode("PID.11.2").InnerText;
						}

						if (xmlNodeList[index].SelectSingleNode("PID.11.3") != null)
						{
							objPatient.Person.Address1.City = xmlNodeList[index].SelectSingleNode("PID.11.3").InnerText;
						}

						if (xmlNodeList[index].SelectSingleNode("PID.11.4") != null)
						{
							objPatient.Person.Address1.State = xmlNodeList[index].SelectSingleNode("PID.11.4").InnerText;
						}

						if (xmlNodeList[index].SelectSingleNode("PID.11.5") != null)
						{
							objPatient.Person.Address1.Zip = xmlNodeList[index].SelectSingleNode("PID.11.5").InnerText;
						}

						if (xmlNodeList[index].SelectSingleNode("PID.11.6") != null)
						{
							objPatient.Person.Address1.Country = xmlNodeList[index].SelectSingleNode("PID.11.6").InnerText;
						}
					}
					else
					{
						if (xmlNodeList[index].SelectSingleNode("PID.11.1") != null)
						{
							objPatient.Person.Address2.Address1 = xmlNodeList[index].SelectSingleNode("PID.11.1").InnerText;
						}

						if (xmlNodeList[index].SelectSingleNode("PID.11.2") != null)
						{
							objPatient.Person.Address2.Address2 = xmlNodeList[index].SelectSingleNode("PID.11.2").InnerText;
						}

						if (xmlNodeList[index].SelectSingleNode("PID.11.3") != null)
						{
							objPatient.Person.Address2.City = xmlNodeList[index].SelectSingleNode("PID.11.3").InnerText;
						}

						if (xmlNodeList[index].SelectSingleNode("PID.11.4") != null)
						{
							objPatient.Person.Address2.State = xmlNodeList[index].SelectSingleNode("PID.11.4").InnerText;
						}

						if (xmlNodeList[index].SelectSingleNode("PID.11.5") != null)
						{
							objPatient.Person.Address2.Zip = xmlNodeList[index].SelectSingleNode("PID.11.5").InnerText;
						}

						if (xmlNodeList[index].SelectSingleNode("PID.11.6") != null)
						{
							objPatient.Person.Address2.Country = xmlNodeList[index].SelectSingleNode("PID.11.6").InnerText;
						}
					}
				}
				// In repeater mode, LastModifiedDate is stamped even when no PID.11 nodes were
				// found.
				objPatient.Person.LastModifiedDate = DateTime.UtcNow;
			}
			else
			{
				var address1 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address1']", xField), xMessage);
				var address2 = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address2']", xField), xMessage);
				var city = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.City']", xField), xMessage);
				var state = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.State']", xField), xMessage);

				// State is capped at three characters, so "Texas" is stored as "Tex" and "TX"
				// stays unchanged.
				if (state.Length > 3)
				{
					state = state.Substring(0, 3);
				}

				var zip = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Zip']", xField), xMessage);
				var country = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Country']", xField), xMessage);

				// The person is touched only when at least one address part is non-empty. Each
				// empty part keeps its existing value, and LastModifiedDate changes only in that
				// case.
				if (address1 != "" || address2 != "" || city != "" || state != "" || zip != "" || country != "")
				{
					if (address1 != "")
					{
						objPatient.Person.Address1.Address1 = address1;
					}

					if (address2 != "")
					{
						objPatient.Person.Address1.Address2 = address2;
					}

					if (city != "")
					{
						objPatient.Person.Address1.City = city;
					}

					if (state != "")
					{
						objPatient.Person.Address1.State = state;
					}

					if (zip != "")
					{
						// Surrounding whitespace is trimmed from the zip before it is stored.
						zip = zip.Trim();
						objPatient.Person.Address1.Zip = zip;
					}

					if (country != "")
					{
						objPatient.Person.Address1.Country = country;
					}
					objPatient.Person.LastModifiedDate = DateTime.UtcNow;
				}
			}
            
            
			// Called after both address paths with the values captured before editing, so the
			// comparison sees the state before and after this message.
			TrackAddressChange(objectContext, objPatient, oldAddress1, oldAddress2);

			//-----------------------------------
			// PID Phone Home
			//------------------------------------
			
			string strHomePhoneXPath = String.Empty;
			// The home number is taken whole when present; otherwise the area, number and
			// extension parts are joined. For example, "555", "1234567" and "" give "5551234567".
			var homePhone = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", xField), xMessage);
			var sPhoneNumberArea = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberArea']", xField), xMessage);
			var sPhoneNumber = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumber']", xField), xMessage);
			var sPhoneNumberExt = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberExt']", xField), xMessage);
						
			if (String.IsNullOrEmpty(homePhone))
			{
				homePhone = sPhoneNumberArea + sPhoneNumber + sPhoneNumberExt;
			}
			
			if (!String.IsNullOrEmpty(homePhone))
			{
				strHomePhoneXPath = GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", xField);
				string strHomePhoneXPathFieldValue = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']";
				// When the mapping path itself is "//TelHome" or "//TelWorking", dropping the five
				// characters "//Tel" yields "Home" or "Working" as the phone type. Otherwise the
				// type comes from the PhoneType field, and failing that from GetPhoneType.
				if (String.Equals(strHomePhoneXPath, "//TelHome") || String.Equals(strHomePhoneXPath, "//TelWorking"))
				{
					strHomePhoneXPath = strHomePhoneXPath.Substring(5);
				}
				else
				{
					strHomePhoneXPath = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneType']", xField), xMessage);
					if(String.IsNullOrEmpty(strHomePhoneXPath))
					{
						strHomePhoneXPath = ProcessorMessageBase.GetPhoneType(homePhone, xField, strHomePhoneXPathFieldValue);
					}
				}

				// GetPhoneNumber reshapes the number according to the mapping. A result of "" or
				// "0" leaves Phone1 unchanged.
				homePhone = ProcessorMessageBase.GetPhoneNumber(homePhone, xField, strHomePhoneXPathFieldValue);

				if (!String.IsNullOrEmpty(homePhone) && !String.Equals(homePhone, "0"))
				{
					objPatient.Person.Phone1.SetPhoneType(objPatient.Context, strHomePhoneXPath);
					objPatient.Person.Phone1.PhoneNumber = homePhone;
				}
			}
			else if (_bDeleteEmptyFields)
			{
				objPatient.Person.Phone1.Delete();
			}

			//-----------------------------------
			// PID Phone Work
			//-----------------------------------
			var workPhone = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", xField), xMessage);

			sPhoneNumberArea = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberArea']", xField), xMessage);
			sPhoneNumber = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumber']", xField), xMessage);
			sPhoneNumberExt = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberExt']", xField), xMessage);

			// The work phone follows the home phone steps with two differences: the type never
			// comes from a PhoneType field, and there is no delete branch when it is empty.
			if (workPhone == "")
			{
				workPhone = sPhoneNumberArea + sPhoneNumber + sPhoneNumberExt;
			}

			if (workPhone != "")
			{
				strHomePhoneXPath = GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", xField);
				string strHomePhoneXPathFieldValue = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']";

				if ((strHomePhoneXPath == "//TelHome") || (strHomePhoneXPath == "//TelWorking"))
				{
					strHomePhoneXPath = strHomePhoneXPath.Substring(5);
				}
				else
				{
					strHomePhoneXPath = ProcessorMessageBase.GetPhoneType(workPhone, xField, strHomePhoneXPathFieldValue);
				}

				workPhone = ProcessorMessageBase.GetPhoneNumber(workPhone, xField, strHomePhoneXPathFieldValue);
				// A normalised value of "0" counts as empty, so the number is not stored.
				if (workPhone == "0")
				{
					workPhone = "";
				}

				if (workPhone != "")
				{
					objPatient.Person.Phone2.SetPhoneType(objPatient.Context, strHomePhoneXPath);
					objPatient.Person.Phone2.PhoneNumber = workPhone;
				}
			}

			//-----------------------------------
			// PID Phone Mobile
			//-----------------------------------
			var mobilePhone = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.PhoneNumber']", xField), xMessage);

			sPhoneNumberArea = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.sPhoneNumberArea']", xField), xMessage);
			sPhoneNumber = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.sPhoneNumber']", xField), xMessage);
			sPhoneNumberExt = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.sPhoneNumberExt']", xField), xMessage);

			if (String.IsNullOrEmpty(mobilePhone))
			{
				mobilePhone = sPhoneNumberArea + sPhoneNumber + sPhoneNumberExt;
			}

			if (!String.IsNullOrEmpty(mobilePhone))
			{
				strHomePhoneXPath = GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.PhoneNumber']", xField);
				string strHomePhoneXPathFieldValue = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.PhoneNumber']";
				if (String.Equals(strHomePhoneXPath, "//TelHome") || String.Equals(strHomePhoneXPath, "//TelWorking"))
				{
					strHomePhoneXPath = strHomePhoneXPath.Substring(5);
				}
				else
				{
					strHomePhoneXPath = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone3.PhoneType']", xField), xMessage);
					if(String.IsNullOrEmpty(strHomePhoneXPath))
					{
						strHomePhoneXPath = ProcessorMessageBase.GetPhoneType(mobilePhone, xField, strHomePhoneXPathFieldValue);
					}
				}

				mobilePhone = ProcessorMessageBase.GetPhoneNumber(mobilePhone, xField, strHomePhoneXPathFieldValue);

				if (!String.IsNullOrEmpty(mobilePhone) && !String.Equals(mobilePhone, "0"))
				{
					// The mobile phone type is resolved by active ListPhoneType Name, falling back
					// to the row named 'Other'. If neither exists, PhoneTypeNotFound is logged and
					// processing stops.
					objPatient.Person.Phone3.SetPhoneType( new ListPhoneTypeFactory(objectContext).FindFirst("Name={0} and Inactive=0", strHomePhoneXPath) ?? new ListPhoneTypeFactory(objectContext).FindFirst("Name='Other' and Inactive=0"));
					
					if (objPatient.Person.Phone3.PhoneType == null)
					{
						logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.PhoneTypeNotFound, strHomePhoneXPath, "ADTA08", objectContext, message.HL7MessageUid));
						return;
					}

					objPatient.Person.Phone3.PhoneNumber = mobilePhone;
				}
				else if (_bDeleteEmptyFields)
				{
					objPatient.Person.Phone3.Delete();
				}
			}
			else if (_bDeleteEmptyFields)
			{
				objPatient.Person.Phone3.Delete();
			}

			//-----------------------------------
			// PID Phone Unrecognized
			//-----------------------------------
			string unrecognizedPhone = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone4.PhoneNumber']", xField), xMessage);

			sPhoneNumberArea = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone4.sPhoneNumberArea']", xField), xMessage);
			sPhoneNumber = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone4.sPhoneNumber']", xField), xMessage);
			sPhoneNumberExt = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone4.sPhoneNumberExt']", xField), xMessage);

			if (String.IsNullOrEmpty(unrecognizedPhone))
			{
				unrecognizedPhone = sPhoneNumberArea + sPhoneNumber + sPhoneNumberExt;
			}

			if (!String.IsNullOrEmpty(unrecognizedPhone))
			{
				strHomePhoneXPath = GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone4.PhoneNumber']", xField);
				string strHomePhoneXPathFieldValue = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone4.PhoneNumber']";
				if (String.Equals(strHomePhoneXPath, "//TelHome") || String.Equals(strHomePhoneXPath, "//TelWorking"))
				{
					strHomePhoneXPath = strHomePhoneXPath.Substring(5);
				}
				else
				{
					strHomePhoneXPath = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone4.PhoneType']", xField), xMessage);
					if(String.IsNullOrEmpty(strHomePhoneXPath))
					{
						strHomePhoneXPath = ProcessorMessageBase.GetPhoneType(unrecognizedPhone, xField, strHomePhoneXPathFieldValue);
					}
				}

				unrecognizedPhone = ProcessorMessageBase.GetPhoneNumber(unrecognizedPhone, xField, strHomePhoneXPathFieldValue);

				if (!String.IsNullOrEmpty(unrecognizedPhone) && !String.Equals(unrecognizedPhone, "0"))
				{
					// The fourth phone uses the same Name-then-'Other' type lookup and the same
					// delete rules as the mobile phone.
					objPatient.Person.Phone4.SetPhoneType( new ListPhoneTypeFactory(objectContext).FindFirst("Name={0} and Inactive=0", strHomePhoneXPath) ?? new ListPhoneTypeFactory(objectContext).FindFirst("Name='Other' and Inactive=0"));

					if (objPatient.Person.Phone4.PhoneType == null)
					{
						logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.PhoneTypeNotFound, strHomePhoneXPath, "ADTA08", objectContext, message.HL7MessageUid));
						return;
					}

					objPatient.Person.Phone4.PhoneNumber = unrecognizedPhone;
				}
				else if (_bDeleteEmptyFields)
				{
					objPatient.Person.Phone4.Delete();
				}
			}
			else if (_bDeleteEmptyFields)
			{
				objPatient.Person.Phone4.Delete();
			}

			//Retrieve Birthday
			ProcessorMessageBase.CleanBirthDate(ref pid7);
			if (pid7 != "")
			{
				objPatient.Person.Birthdate = Convert.ToDateTime(pid7);
			}

			// The death date goes through the same cleaner and parse as the birth date, and is
			// only set when non-empty.
			var deathDate = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Deathdate']", xField), xMessage);
			ProcessorMessageBase.CleanBirthDate(ref deathDate);
			if (deathDate != "")
			{
				objPatient.Person.Deathdate = Convert.ToDateTime(deathDate);
			}

			//-----------------------------------
			// PV1 Person Contact
			//-----------------------------------
			PersonContactFactory personContactFactory = new PersonContactFactory(objectContext);
			var contactLastName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonContact.Person.Name']", xField), xMessage);
			var contactTelephone = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonContact.Person.Phone1.PhoneNumber']", xField), xMessage);
			var strContactName="";
			var strContactFirstName="";
			// The name is split on commas: "Smith,John" gives last name "Smith" and first name
			// "John". Parts after the second comma are dropped. With no comma, the first name is
			// "". The first entry's own contact person is reused when both names match with LIKE,
			// or else a person is created, and the names are then overwritten.
			if (contactLastName != "")
			{
				string[] splitArray = contactLastName.Split(',');
				if(splitArray.Length == 1)
				{
					 strContactName = splitArray[0];
				}
				else if(splitArray.Length > 1)
				{
					strContactName = splitArray[0];
					strContactFirstName = splitArray[1];
				}
                

				// When the collection does not hold the first PersonContact row found for this
				// person, a new PersonContact is added. Index 0 is then used for everything below.
				if (!objPatient.Person.PersonContactPerson.Contains(new PersonContactFactory(objectContext).FindFirst("PersonUid={0}", objPatient.Person.PersonUid)))
				{
					objPatient.Person.PersonContactPerson.Add(new PersonContactFactory(objectContext).CreateObject());
				}
                
				// The search is limited to the PersonUid already on the first contact, so only
				// that same person can be reused. When its names do not match, a new Person is
				// created.
				var existingContactPerson = new PersonFactory(objectContext).FindFirst("LastName like {0} and  FirstName like {1} and PersonUid={2}", strContactName, strContactFirstName, objPatient.Person.PersonContactPerson[0].ContactPersonUid);
				objPatient.Person.PersonContactPerson[0].ContactPerson = existingContactPerson ?? new PersonFactory(objectContext).CreateObject();

				objPatient.Person.PersonContactPerson[0].ContactPerson.LastName = strContactName;
				objPatient.Person.PersonContactPerson[0].ContactPerson.FirstName = strContactFirstName; 

				if (contactTelephone != "")
				{
					objPatient.Person.PersonContactPerson[0].ContactPerson.Phone1.SetPhoneType(objPatient.Context, SystemGuid.PhoneType_Home);
					objPatient.Person.PersonContactPerson[0].ContactPerson.Phone1.PhoneNumber = contactTelephone;
				}
				else if (existingContactPerson == null)
				{
					// An empty contact phone deletes Phone1 of a newly created contact person only.
					objPatient.Person.PersonContactPerson[0].ContactPerson.Phone1.Delete();
				}

			}

			//-----------------------------------
			// PV1-19.ID Employer
			//-----------------------------------
			EmployerFactory employerFactory = new EmployerFactory(objectContext);
			CorporationFactory corporationFactory = new CorporationFactory(objectContext);
			PersonEmployerFactory personEmployerFactory = new PersonEmployerFactory(objectContext);
			var employerName = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonEmployer.Employer.Corporation.Name']", xField), xMessage);
			var employerTelephone = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonEmployer.Employer.Corporation.Phone1.PhoneNumber']", xField), xMessage);

			// The employer is matched to a Corporation whose Name is like the employer text, and a
			// new one is created when none exists. The Employer is then found by CorporationUid or
			// created for it.
			if (employerName != "")
			{
				if (!objPatient.Person.PersonEmployerPerson.Contains(new PersonEmployerFactory(objectContext).FindFirst("PersonUid={0}", objPatient.Person.PersonUid)))
				{
					objPatient.Person.PersonEmployerPerson.Add(new PersonEmployerFactory(objectContext).CreateObject());
				}

				Corporation objCorporation = new CorporationFactory(objectContext).FindFirst("Name like {0}", employerName);
				if (objCorporation == null)
				{
					objCorporation = new CorporationFactory(objectContext).CreateObject();
					objCorporation.Name = employerName;
				}

				Employer employer = new EmployerFactory(objectContext).FindFirst("CorporationUid={0}", objCorporation.CorporationUid) ?? new EmployerFactory(objectContext).CreateObject(objCorporation.CorporationUid);
                
				objPatient.Person.PersonEmployerPerson[0].Person = new PersonFactory(objectContext).FindFirst("PersonUid={0}", objPatient.Person.PersonUid);
				// The employer link is set through EmployerUid from the employer's CorporationUid.
				objPatient.Person.PersonEmployerPerson[0].EmployerUid = employer.CorporationUid;
				

				if (employerTelephone != "")
				{
					// The employer phone is written onto the corporation reached through the first
					// PersonEmployer row, with the work phone type.
					objPatient.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.PhoneNumber = employerTelephone;
					objPatient.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.SetPhoneType(objPatient.Context, SystemGuid.PhoneType_Work);
				}
			}

			//-----------------------------------
			// PV1 Referring Doctor AKA Provider
			//-----------------------------------
			ViewProvider objListProvider = null;

			// A claim-format provider id, when mapped and present, is tried before the
			// referring-doctor field. Its failures always stop processing, because
			// IgnoreProviderNotFoundError has not been read yet at this point.
			string strProviderExternalMappingName = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Provider.ClaimFormatValue.ProviderID']", xField), xMessage);
			if(!string.IsNullOrEmpty(strProviderExternalMappingName))
			{
			    XmlNode xmlSingleNode = xField.SelectSingleNode("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Provider.ClaimFormatValue.ProviderID']");
                if (xmlSingleNode != null)
			    {
					string errorReceivedMessageProviderSearch="";
                    // The mapping node must carry a ListClaimFormatValueTypeName attribute.
                    // FindProvider matches the id value within that claim format type.
                    string listClaimFormatValueTypeName = GetSingleAttributeValue("ListClaimFormatValueTypeName", xmlSingleNode);
                    if(String.IsNullOrEmpty(listClaimFormatValueTypeName))
                    {
                        errorReceivedMessageProviderSearch = "Add attribute ListClaimFormatValueTypeName to field mapping to access Provider.ClaimFormatValue.ProviderID";
                        logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.General, errorReceivedMessageProviderSearch, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                        return;
                    }
                    
					objListProvider = ProcessorMessageBase.FindProvider(objectContext, listClaimFormatValueTypeName, strProviderExternalMappingName);
                    if(objListProvider == null)
                    {
                        errorReceivedMessageProviderSearch = "Could not find a provider with value " + strProviderExternalMappingName + " for ClaimFormatValueType " + listClaimFormatValueTypeName;
                        logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.General, errorReceivedMessageProviderSearch, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
                        return;
                    }	
			    }
                
			}

			IgnoreProviderNotFoundError = GetMessageOption(xField, "IgnoreProviderNotFoundError");
			
			var referralDoc = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']", xField), xMessage);
			// The referring-doctor lookup only runs when the claim-format lookup did not already
			// supply a provider.
			if (referralDoc != "" && objListProvider == null)
			{
				objListProvider = ProcessorMessageBase.FindProvider(objectContext, message.HL7PartnerUid, referralDoc, message.HL7Message);
				//DEV ONLY
				if (objListProvider == null && DevelopersOnlyDebug)
				{
					Guid randomId = ChooseRandomId(objectContext, "Provider", "PersonUid");
					objListProvider = new ViewProviderFactory(objectContext).FindFirst("PersonUid = {0}", randomId);
				}

				// A missing provider stops processing only when IgnoreProviderNotFoundError is
				// off. With the option on, ProviderUid is left alone, or is cleared when the clear
				// flag is set.
				if (objListProvider == null && IgnoreProviderNotFoundError == false)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.ProviderNotFound, referralDoc, message.MessageType + message.MessageEvent, objectContext, messageUid));
					return;
				}

			}

			if (objListProvider != null)
			{
				objPatient.ProviderUid = objListProvider.PersonUid;
			}

			// With the clear flag set, ProviderUid is emptied when neither lookup above found a
			// provider.
			if (clearBasedOnReceivedMessages && objListProvider == null)
			{
				objPatient.ProviderUid = Guid.Empty;
			}

			//-----------------------------------
			// PV1 Referring Provider
			//-----------------------------------
			var referralProvider = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ReferredbyProvider.Person.ExternalID']", xField), xMessage);
			if (referralProvider != "")
			{
				// Each message with a resolved referring provider creates a new
				// PatientProviderRelationship with the referring care type. No lookup for an
				// existing link is made.
				ViewProvider objReferringListProvider = ProcessorMessageBase.FindProvider(objectContext, message.HL7PartnerUid, referralProvider, message.HL7Message);

				if (objReferringListProvider == null && IgnoreProviderNotFoundError == false)
				{

					logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.ProviderNotFound, referralProvider, message.MessageType + message.MessageEvent, objectContext, messageUid));
					return;
				}

				if (objReferringListProvider != null)
				{
					PatientProviderRelationship objPatientProviderRelationship = new PatientProviderRelationshipFactory(objectContext).CreateObject();
					objPatientProviderRelationship.PatientUid = objPatient.PersonUid;
					objPatientProviderRelationship.ProviderUid = objReferringListProvider.PersonUid;
					objPatientProviderRelationship.ProviderCareTypeUid = SystemGuid.ProviderCareTypeReferring;
				}
			}


			//-----------------------------
			// Service Site
			//-----------------------------
			var serviceSite = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ServiceSite.ExternalID']", xField), xMessage);
			// The PV1 service site is preferred, with the MSH mapping as a fallback.
			// FindServiceSite resolves it for the sending partner, and an unresolved site stops
			// processing.
			if (serviceSite == "")
			{
				serviceSite = GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'MSH']/HL7FieldMapping[@FieldName = 'Appointment.ServiceSite.ExternalID']", xField), xMessage);
			}

			if (serviceSite != "")
			{


				objPatient.ServiceSite = ProcessorMessageBase.FindServiceSite(objectContext, message.HL7PartnerUid, serviceSite);

				//DEV ONLY
				if (objPatient.ServiceSite == null && DevelopersOnlyDebug)
				{
					Guid randomId = ChooseRandomId(objectContext, "ListServiceSite", "ServiceSiteUid");
					objPatient.ServiceSite = new ListServiceSiteFactory(objectContext).FindFirst("ServiceSiteUid = {0}", randomId);
				}

				if (objPatient.ServiceSite == null)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.ServiceSiteNotFound, serviceSite, message.MessageType + message.MessageEvent, objectContext, messageUid));
					return;
				}
			}

			// LastModifiedDate is stamped before the segment handlers run, so any later changes
			// they make do not move it.
			objPatient.LastModifiedDate = DateTime.UtcNow;

			//-----------------------------------
			// GT1
			//-----------------------------------
			if (!ProcessGT1(objectContext, message, xField, xMessage, objPatient))
				return;

			//-----------------------------------
			// NK1
			//-----------------------------------
			if (!ProcessNK1(objectContext, message, xField, xMessage, objPatient))
				return;

			//-----------------------------------
			// ZPD
			//-----------------------------------
			bool getOnlyZpd = GetMessageOption(xField, "FindZPDonly");
			// ZPD is processed here only when the FindZPDonly option is set. SetPatientNotes reads
			// the ZPD notes later in any case.
			if (getOnlyZpd && !ProcessZPD(objectContext, message, xField, xMessage, objPatient))
				return;

			GenericFunctions genericFunc = null;
			if(findMRN_NUM)
			{
				// With the MRN-only option, GenericFunctions also receives the message itself;
				// otherwise it is built without it.
				genericFunc = new GenericFunctions(message.MessageType, objectContext, _bDeleteEmptyFields, message);
			}
			else
			{
				genericFunc = new GenericFunctions(message.MessageType, objectContext, _bDeleteEmptyFields);
			}

			string genInsuceErr = "";
			// The insurance result is a string that is not checked until after the ZAM, notes,
			// case, ZHH, account and ER report steps. An "Error..." result is therefore logged
			// only after those steps have run.
			genInsuceErr = genericFunc.GenericInsuranceSegment(xMessage, xField, objPatient);
			
			objectContext.RejectCleanTables();

			ProcessZAM(objectContext, message, xField, xMessage, objPatient);

			//PATIENT NOTES
			SetPatientNotes(objectContext, message, xField, xMessage, objPatient);

			//PATIENT CASES
			ProcessPatientCase(objectContext, message, xField, xMessage, objPatient);

			//PATIENT REALEASE SIGNED DATE
			ProcessReleaseSignedDate(objectContext, message, xField, xMessage, objPatient);

			//-----------------------------------
			// ZHH
			//-----------------------------------
			if(!ProcessZHH(objectContext, message, xField, xMessage, objPatient))
				return;

			//-----------------------------------
			// Account
			//-----------------------------------
			var errorAccount = ProcessAccount(objectContext, message, xField, xMessage, objPatient);
			// A non-empty string from ProcessAccount is treated as an error and stops processing
			// before the final save.
			if(!string.IsNullOrEmpty(errorAccount))
			{
				logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.General, errorAccount, message.MessageType + message.MessageEvent, objectContext, messageUid));
				return;
			}

			//-----------------------------------
			// LORVITIX ER Report
			//-----------------------------------
			if(QualifiesForLorvitixErReport(objectContext, message, xField, xMessage, objPatient))
			{
				// The report insert runs only for patients that qualify. A non-empty return string
				// stops processing before the final save.
				var errorLorvitixErReport = InsertForLorvitixErReport(objectContext, message, xField, xMessage, objPatient);
				if(!string.IsNullOrEmpty(errorLorvitixErReport))
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.General, errorLorvitixErReport, message.MessageType + message.MessageEvent, objectContext, message.HL7MessageUid));
					return;
				}
			}

			//-----------------------------------
			// Check for any error for GT1/IN1 segments
			//-----------------------------------
			if (genInsuceErr.StartsWith("Error"))  //This should not happen.  Exception should be throw instead
			{
				logErrors.LogErrorMessage(new HL7InterfaceException(ErrorNumber.General, genInsuceErr, message.MessageType + message.MessageEvent, objectContext, messageUid));
				return;
			}

			// Change tracking and the success flag are recorded before SaveChanges, so the success
			// status is saved in the same call as the new patient.
			TrackChanges(objectContext, objPatient);
			LogError.SetMessageSuccess(objectContext, message.HL7MessageUid);
			objectContext.SaveChanges();

		}


        #region Zpd Processing
        /// <summary>
        /// When the message has a ZPD segment, its notes are built by ProcessZPDSegment.
        /// Person.Notes is overwritten only when the result is non-empty, so a missing ZPD or empty
        /// notes leaves the existing notes in place.
        /// </summary>
        protected void SetPatientNotes(ObjectContext objectContext, MessagesToConsume message, XmlDocument xField, XmlDocument xMessage, Patient objPatient)
        {
            var zpdXmlNode = xMessage.SelectSingleNode("//ZPD");
            if (zpdXmlNode != null)
            {
                var notes = ProcessZPDSegment(objectContext, message, xField, xMessage, objPatient);
                if(!string.IsNullOrEmpty(notes))
                {
                    objPatient.Person.Notes = notes;
                }
            }
        }
        #endregion
    }
}
