/*
 * Reads an HL7 ADT message and writes its patient data onto a Patient and its Person, creating
 * them when none exists. The field-mapping table and the message are loaded as two XML documents.
 * Each value is fetched by taking the mapping entry for a field name and evaluating it on the
 * message through GetHL7FieldValue. Coded values are resolved against list tables by chains of
 * FindFirst lookups on one shared objectContext. Every failed check logs an HL7InterfaceException
 * through the shared logErrors instance and returns before SaveChanges. Insurance is passed to
 * GenericFunctions, after which the stored HL7Message gets status 100, changes are saved and an
 * error row for the message is removed.
 */
using System;
using System.Xml;
using Neo.Core;
using SystemApp = System;
using cyviRix.Prm.BusinessObject;
using Neo.Framework;
using Neo;
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{

/// <summary>
/// Implements IInterfaceProcessor for incoming messages: ConsumeMessage does all the work,
/// GenerateMessage yields an empty string and HandleErrors reports true.
/// </summary>
public class ADTA08_DST : CommonBase, IInterfaceProcessor
{
    /// <summary>
    /// Shared error sink. Every rejection in ConsumeMessage is logged through LogErrorMessage on
    /// this instance and is then followed by a return.
    /// </summary>
    LogError logErrors;
    public ADTA08_DST()
    {
	logErrors=new LogError();
    }

    /// <summary>
    /// Fixed at true for every instance; no state affects it.
    /// </summary>
    public bool HandleErrors
    {
        get{return true;}
    }
    /// <summary>
    /// Ignores all of its arguments and returns an empty string.
    /// </summary>
    public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, Guid uid, string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
    {
        return "";
    }
    /// <summary>
    /// Runs in a fixed order: validate the input, read the PID names and dates, find or create the
    /// patient by ExternalID, then fill Person fields, lookups, addresses and phones, then the
    /// contact, employer, provider and service site, the GT1 guarantor and finally insurance. Every
    /// check that fails logs and returns before objectContext.SaveChanges, so this method saves
    /// none of that run's edits.
    /// </summary>
    public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
    {
        //Create the factories you need as well as some other variables for later use
        PersonFactory pFactory = new PersonFactory(objectContext);
        // Used only on the create path, when no patient carries the incoming ExternalID.
        PatientFactory pFacFactory = new PatientFactory(objectContext);
        ListGenderFactory genderFactory = new ListGenderFactory(objectContext);
        ListMaritalStatusFactory marstatFactory = new ListMaritalStatusFactory(objectContext);
        ListLanguageFactory languageFactory = new ListLanguageFactory(objectContext);
        ListEthnicityFactory ethnicityFactory = new ListEthnicityFactory(objectContext);
        ListRaceFactory raceFactory = new ListRaceFactory(objectContext);
        HL7MessageFactory hl7MessageFactory = new HL7MessageFactory(objectContext);
        Patient patient = null;
        ViewFindPatientFactory patientFactory = new ViewFindPatientFactory(objectContext);

        IEntityObjectList<ViewFindPatient> results;

        // The mapping document records, per segment and field name, where a value sits in the
        // message. Most reads below pass the mapping document to GetXPathValue and the message
        // document to GetHL7FieldValue.
        XmlDocument xFieldMapDoc = new XmlDocument();
        XmlDocument xMessageDoc = new XmlDocument();
        
        //validate that the message definition has field mappings and that there's actually a message to process
        if (messageXmlDefinition.FieldMappingTable.ToString() != "" && message.XmlMessage != null)
        {
            xFieldMapDoc.LoadXml(messageXmlDefinition.FieldMappingTable);
            xMessageDoc.LoadXml(message.XmlMessage);
            
        }
        else
        {
  
		logErrors.LogErrorMessage( new HL7InterfaceException(0, "XMLMessage contains no data", "ADTA08", objectContext,message.HL7MessageUid));
		return;
        }

        string sExternalID = "";
        Guid FoundPersonUid = Guid.Empty;
        //get the external id from the xml here
        sExternalID = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", xFieldMapDoc), xMessageDoc);
        //get other information from xml
        string sLastName, sFirstName, sMiddleName, sSuffix, sPrefix, sAkaLastName, sAkaFirstName, sBirthdate, sDeathdate, sSocialSecurityNumber, sDriverLicenseNumber;

        // Every PID value is fetched the same way. GetXPathValue picks the mapping entry for the
        // field name, and GetHL7FieldValue evaluates that result as an XPath on the message. The
        // result is an empty string when the entry is empty or no node is found.
        sLastName = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.LastName']", xFieldMapDoc), xMessageDoc);
        sFirstName = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.FirstName']", xFieldMapDoc), xMessageDoc);
        sMiddleName = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MiddleName']", xFieldMapDoc), xMessageDoc);
        sSuffix = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Suffix']", xFieldMapDoc), xMessageDoc);
        sPrefix = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Prefix']", xFieldMapDoc), xMessageDoc);
        sAkaLastName = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaLastName']", xFieldMapDoc), xMessageDoc);
        sAkaFirstName = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaFirstName']", xFieldMapDoc), xMessageDoc);
        sBirthdate = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", xFieldMapDoc), xMessageDoc);
        sDeathdate = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Deathdate']", xFieldMapDoc), xMessageDoc);
        sSocialSecurityNumber = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", xFieldMapDoc), xMessageDoc);
        sDriverLicenseNumber = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.DriverLicenseNumber']", xFieldMapDoc), xMessageDoc);
	    
        // Last name and first name are both mandatory. If either is empty, the message is rejected
        // and the error text carries the ExternalID.
        if(sLastName=="")
	    {
	        logErrors.LogErrorMessage( new HL7InterfaceException(0, "Last Name - Not Found for patient "+sExternalID, "ADTA08", objectContext,message.HL7MessageUid));
		    return;
        }
	   	
        if(sFirstName=="")
	    {
	        logErrors.LogErrorMessage( new HL7InterfaceException(0, "First Name - Not Found for patient "+sExternalID , "ADTA08", objectContext,message.HL7MessageUid));
		    return;

	    }
         
        // Birthdate is mandatory as well. Anything shorter than 8 characters, including an empty
        // value, is rejected, so every later check sees at least 8 characters.
        if (sBirthdate.Length < 8)
	    {
            logErrors.LogErrorMessage(new HL7InterfaceException(0, "Length of Birth date Should be more than 8 characters", "ADTA08", objectContext, message.HL7MessageUid));
             return;   
        }
        string sBirthDate;
	    string sTime;
        // An all-zero date skips formatting, and Birthdate is later cleared. Any other value is
        // reshaped from the compact HL7 form into text that Convert.ToDateTime can parse.
        if (sBirthdate != "" && sBirthdate !="00000000")
        {
             sBirthDate = null;
             sTime = "";
             // A value longer than 10 characters holds a date and a time. For example,
             // "19800115143005" gives "1980-01-15" and "14:30:05". With 11 characters the minute
             // part takes the single remaining digit, and everything past position 12 becomes the
             // seconds unchanged.
             if (sBirthdate.Length > 10)
              {
                sBirthDate = sBirthdate.Substring(0, 8).ToString();
                sTime = sBirthdate.Substring(8, 2) + ":" + sBirthdate.Substring(10, Math.Min(2, sBirthdate.Length - 10)) + (sBirthdate.Length > 12 ? ":" + sBirthdate.Substring(12) : "");

                // Inserting at 4 and then at 7, after the first dash has shifted positions by one,
                // turns "19800115" into "1980-01-15".
                sBirthDate = sBirthDate.Insert(4, "-").Insert(7, "-");
                sBirthdate =sBirthDate + " " + sTime;

            }
            else if (sBirthdate.Length == 10)
            {
            }
            else if (sBirthdate.Length == 8)
            {
            // Exactly 8 characters is a bare date, so "19800115" becomes "1980-01-15". Lengths 9
            // and 10 match neither branch and are left as received.
            sBirthdate = sBirthdate.Insert(4, "-").Insert(7, "-");

            }

        }
	    string sNameAddress;
	    // Identifies the patient in the missing-ExternalID error. The birth date shown is the
	    // reformatted value.
	    sNameAddress="Birth Date = " +sBirthdate+ ", First Name = " +sFirstName+ "and Last Name = " +sLastName;
	//in some cases there might be blank external ID
	   

	//checking for external ID in PID
        if (sExternalID == "")
        {

	        // A blank ExternalID cannot be matched to a patient, so the message is rejected and
	        // the error quotes the name summary instead.
	        logErrors.LogErrorMessage( new HL7InterfaceException(0, "External id - Not found for patient " + sNameAddress , "ADTA08", objectContext,message.HL7MessageUid));
		return;
        }
	//checking for duplicate record
        results = new ViewFindPatientFactory(objectContext).Find("ExternalID={0}",new object[]{sExternalID});
        if (results.Count == 1)
        {
            // FindUnique goes through the view row's PersonUid rather than the ExternalID, so the
            // Patient loaded is the one tied to that person.
            patient = new PatientFactory(objectContext).FindUnique("PersonUid={0}", new object[] { results[0].PersonUid });
        }
        else if (results.Count == 0)
        {
            patient = pFacFactory.CreateObject();
        }
        else
        {
            logErrors.LogErrorMessage(new HL7InterfaceException(13,sExternalID, "ADTA08", objectContext, message.HL7MessageUid));
	        return;

        }
        // Assigned on both paths; for an existing patient it writes back the same value.
        patient.ExternalID = sExternalID;
	    //Put MRN in the pot here
        string sExternalId = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'MedicalRecordNumber']", xFieldMapDoc), xMessageDoc);
        if (sExternalId == "" ||sExternalId==null)
        {
            patient.MedicalRecordNumber = sExternalID;
        }
        else
        {
            patient.MedicalRecordNumber = sExternalId;
        }
        // Every patient touched by this message is marked active, including one that was inactive
        // before.
        patient.Inactive = false;
        string sPatientClassANSICode;
	    //for patient class use the default if it is not present
        sPatientClassANSICode = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Patient.PatientClass.ANSICode']", xFieldMapDoc), xMessageDoc);
        // A missing patient class defaults to "O", so the lookup below always runs.
        if (sPatientClassANSICode == "")
        {
            sPatientClassANSICode = "O";
        }
        if (sPatientClassANSICode != "")
        {
            // Six lookups are tried in order, all limited to active rows, and the first hit wins:
            // ExternalID equal to the code, ending in ",code", starting with "code,", containing
            // ",code,", then ANSICode, then Name. For example, a row whose ExternalID is "E,O" is
            // found at the second step for the code "O".
            patient.PatientClass = new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sPatientClassANSICode }) ??
                    new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sPatientClassANSICode }) ??
                    new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sPatientClassANSICode + ",%" }) ??
                    new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sPatientClassANSICode + ",%" }) ??
                    new ListPatientClassFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sPatientClassANSICode }) ??
                    new ListPatientClassFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { sPatientClassANSICode });

             // When no active class matches, code 26 is logged with the code and processing stops.
             if (patient.PatientClass == null)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(26,sPatientClassANSICode , "ADTA08", objectContext, message.HL7MessageUid));
		return;
            }
        }
	    string sDate;
	    string sTime1;
        // Death date is optional, and an empty value later clears Deathdate. Unlike Birthdate it
        // has no length check, so any length other than 8 or above 10 reaches Convert.ToDateTime
        // unchanged.
        if (sDeathdate != "")
        {
             sDate = null;
             sTime1 = "";
             if (sDeathdate.Length > 10)
             {
                // Padding to 14 characters with zeros fills in missing minutes and seconds. For
                // example, "19800115143" becomes "19800115143000", which gives "1980-01-15
                // 14:30:00".
                sDeathdate = sDeathdate.PadRight(14, '0');
                sDate = sDeathdate.Substring(0, 8).ToString();
                sTime1 = sDeathdate.Substring(8, 2) + ":" + sDeathdate.Substring(10, 2) + ":" + sDeathdate.Substring(12);

                sDate = sDate.Insert(4, "-").Insert(7, "-");
                sDeathdate =sDate + " " + sTime1;

            }
            else if (sDeathdate.Length == 10)
            {
            }
            else if (sDeathdate.Length == 8)
            {
                sDeathdate = sDeathdate.Insert(4, "-").Insert(7, "-");

            }
        }
        // In each of these name branches an empty incoming part is stored as null, except
        // LastName, whose empty branch writes an empty string.
        if (sLastName != "")
        {
            patient.Person.LastName = sLastName;
        }
        else
        {
            patient.Person.LastName = "";
        }
        if (sFirstName != "")
        {
            patient.Person.FirstName = sFirstName;
        }
        else
        {
            patient.Person.FirstName = null;
        }
        if (sMiddleName != "")
        {
            patient.Person.MiddleName = sMiddleName;
        }
        else
        {
            patient.Person.MiddleName = null;
        }
        if (sSuffix != "")
        {
            patient.Person.Suffix = sSuffix;
        }
        else
        {
            patient.Person.Suffix = null;
        }
        if (sPrefix != "")
        {
            patient.Person.Prefix = sPrefix;
        }
        else
        {
            patient.Person.Prefix = null;
        }
        if (sAkaLastName != "")
        {
            patient.Person.AkaLastName = sAkaLastName;
        }
        else
        {
            patient.Person.AkaLastName = null;
        }
        if (sAkaFirstName != "")
        {
            patient.Person.AkaFirstName = sAkaFirstName;
        }
        else
        {
            patient.Person.AkaFirstName = null;
        }
        // An all-zero SSN is treated as absent. Clearing goes through SetProperty with null rather
        // than through the typed property.
        if (sSocialSecurityNumber != ""&& sSocialSecurityNumber!="000000000")
        {
            patient.Person.SocialSecurityNumber = sSocialSecurityNumber;
        }
        else
        {
            patient.Person.SetProperty("SocialSecurityNumber", null);
        }
        if (sDriverLicenseNumber != "")
        {
            patient.Person.DriverLicenseNumber = sDriverLicenseNumber;
        }
        else
        {
            patient.Person.DriverLicenseNumber = null;
        }
        // By this point the text is either reformatted as a dash-separated date with an optional
        // time or, for 9 or 10 characters, left as received. Convert.ToDateTime parses it with the
        // current culture and throws a FormatException on text it cannot read.
        if (sBirthdate != ""&& sBirthdate!="00000000")
        {
            patient.Person.Birthdate = SystemApp.Convert.ToDateTime(sBirthdate);
        }
        else
        {
            patient.Person.SetProperty("Birthdate", null);
        }
        // An empty death date clears the stored Deathdate through SetProperty.
        if (sDeathdate != "")
        {
            patient.Person.Deathdate = SystemApp.Convert.ToDateTime(sDeathdate);
        }
        else
        {
            patient.Person.SetProperty("Deathdate", null);
        }
        //Do some data lookups here
        string sValue;
        sValue = "";
        // Gender runs the same six-step chain as patient class but without the Inactive=0 filter.
        // A failed match logs code 3. An empty value leaves the existing Gender untouched.
        sValue = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Gender.ANSICode']", xFieldMapDoc), xMessageDoc);
        if (sValue != "")
        {
            patient.Person.Gender = new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { sValue }) ??
                    new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { "%," + sValue }) ??
                    new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { sValue + ",%" }) ??
                    new ListGenderFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { "%," + sValue + ",%" }) ??
                    new ListGenderFactory(objectContext).FindFirst("ANSICode like {0}", new object[] { sValue }) ??
                    new ListGenderFactory(objectContext).FindFirst("Name like {0}", new object[] { sValue });

             if (patient.Person.Gender == null)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(3,sValue , "ADTA08", objectContext, message.HL7MessageUid));
		        return;
            }
        }
        // Double quotes are removed first, so a value made of two quote characters becomes empty;
        // the lookup is then skipped and MaritalStatus stays as it was. A failed match logs code
        // 5.
        sValue = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MaritalStatus.ExternalID']", xFieldMapDoc), xMessageDoc).Replace("\"", "");

        if (sValue != "")
        {
          patient.Person.MaritalStatus = new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { sValue }) ??
                    new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { "%," + sValue }) ??
                    new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { sValue + ",%" }) ??
                    new ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { "%," + sValue + ",%" }) ??
                    new ListMaritalStatusFactory(objectContext).FindFirst("ANSICode like {0}", new object[] { sValue }) ??
                    new ListMaritalStatusFactory(objectContext).FindFirst("Name like {0}", new object[] { sValue });

        if (patient.Person.MaritalStatus == null)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(5, sValue, "ADTA08", objectContext, message.HL7MessageUid));
                return;
            }

        }

        // Ethnicity uses the six-step chain without an Inactive filter, and a failed match logs
        // code 6.
        sValue = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Ethnicity.ANSICode']", xFieldMapDoc), xMessageDoc);
        if (sValue != "")
        {
            ListEthnicity tmpListEthnicity = new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { sValue }) ??
                    new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { "%," + sValue }) ??
                    new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { sValue + ",%" }) ??
                    new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { "%," + sValue + ",%" }) ??
                    new ListEthnicityFactory(objectContext).FindFirst("ANSICode like {0}", new object[] { sValue }) ??
                    new ListEthnicityFactory(objectContext).FindFirst("Name like {0}", new object[] { sValue });

            if(tmpListEthnicity == null)
	        {
                logErrors.LogErrorMessage(new HL7InterfaceException(6, sValue, "ADTA08", objectContext, message.HL7MessageUid));
		        return;
            }

            // The person's existing link to this ethnicity is reused when there is one, and a new
            // link row is created otherwise, so repeated messages update one row. Links to other
            // ethnicities already on the person stay in place.
            RelPersonEthnicity tmpRelPersonEthnicity = patient.Person.RelPersonEthnicityPerson.FindFirst("EthnicityUid = {0}", new object[] { tmpListEthnicity.EthnicityUid }) ?? new RelPersonEthnicityFactory(objectContext).CreateObject();

            tmpRelPersonEthnicity.Person = patient.Person;
            tmpRelPersonEthnicity.Ethnicity = tmpListEthnicity;
            tmpRelPersonEthnicity.DisplayOrder = 0;
            tmpRelPersonEthnicity.LastModifiedDate = DateTime.UtcNow;
        }

        // Language falls back from the ExternalID mapping to the Name mapping. Its chain has five
        // steps, the four ExternalID patterns followed by Name, with no ANSICode step. A failed
        // match logs code 4.
        sValue = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.ExternalID']", xFieldMapDoc), xMessageDoc);
        if (sValue == "")
        {
            sValue = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.Name']", xFieldMapDoc), xMessageDoc);
        }
        if (sValue != "")
        {
            patient.Person.Language = new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { sValue }) ??
                    new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { "%," + sValue }) ??
                    new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { sValue + ",%" }) ??
                    new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { "%," + sValue + ",%" }) ??
                    new ListLanguageFactory(objectContext).FindFirst("Name Like {0}", new object[] { sValue });

            if(patient.Person.Language == null)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(4, sValue, "ADTA08", objectContext, message.HL7MessageUid));
		        return;
            }

        }
        // Race removes quotes as marital status does, then runs the six-step chain over active
        // rows only. A failed match logs code 7.
        sValue = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Race.ExternalID']", xFieldMapDoc), xMessageDoc).Replace("\"", "");
        if (sValue != "")
        {
            ListRace tmpListRace = new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sValue }) ??
                    new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sValue }) ??
                    new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { sValue + ",%" }) ??
                    new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + sValue + ",%" }) ??
                    new ListRaceFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { sValue }) ??
                    new ListRaceFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { sValue });

            if(tmpListRace == null)
	        {	
            
                logErrors.LogErrorMessage(new HL7InterfaceException(7, sValue, "ADTA08", objectContext, message.HL7MessageUid));
		        return;
            }

            // Follows the same reuse-or-create rule as ethnicity, keyed on RaceUid.
            RelPersonRace tmpRelPersonRace = patient.Person.RelPersonRacePerson.FindFirst("RaceUid = {0}", new object[] { tmpListRace.RaceUid }) ?? new RelPersonRaceFactory(objectContext).CreateObject();

            tmpRelPersonRace.Person = patient.Person;
            tmpRelPersonRace.Race = tmpListRace;
            tmpRelPersonRace.DisplayOrder = 0;
            tmpRelPersonRace.LastModifiedDate = DateTime.UtcNow;
        }

        // An empty email clears any email already stored.
        sValue = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Email1']", xFieldMapDoc), xMessageDoc);
        if (sValue != "")
        {
            patient.Person.Email1 = sValue;
        }
        else
        {
            patient.Person.Email1 = null;
        }
	    //Process the addresses
        string sAddress1 = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address1']", xFieldMapDoc), xMessageDoc);
        string sAddress2 = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address2']", xFieldMapDoc), xMessageDoc);
        string sCity = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.City']", xFieldMapDoc), xMessageDoc);
        string sState = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.State']", xFieldMapDoc), xMessageDoc);
        if (sState.Length > 3)
        {
        // A state longer than 3 characters keeps its first 3 characters. For example,
        // "XCAYZ" becomes "XCA".
        sState=sState.Substring(0,3);
        }
        string sZip = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Zip']", xFieldMapDoc), xMessageDoc);
        string sCountry = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Country']", xFieldMapDoc), xMessageDoc);

        // The address is written as a whole when any of its six parts is present, with each empty
        // part stored as null. When all six are empty, the person's Address1 is deleted.
        if (sAddress1 != "" || sAddress2 != "" || sCity != "" || sState != "" || sZip != "" || sCountry != "")
        {
            if (sAddress1 != "")
            {
                patient.Person.Address1.Address1 = sAddress1;
            }
            else
            {
                patient.Person.Address1.Address1 = null;
            }
            if (sAddress2 != "")
            {
                patient.Person.Address1.Address2 = sAddress2;
            }
            else
            {
                patient.Person.Address1.Address2 = null;
            }
            if (sCity != "")
            {
                patient.Person.Address1.City = sCity;
            }
            else
            {
                patient.Person.Address1.City = null;
            }
            if (sState != "")
            {
                patient.Person.Address1.State = sState;
            }
            else
            {
                patient.Person.Address1.State = null;
            }
            if (sZip != "")
            {
                patient.Person.Address1.Zip = sZip;
            }
            else
            {
                patient.Person.Address1.Zip = null;
            }
            if (sCountry != "")
            {
                patient.Person.Address1.Country = sCountry;
            }
            else
            {
                patient.Person.Address1.Country = null;
            }
        }
        else
        {
            patient.Person.Address1.Delete();

        }
	    //Process the phone numbers
        string sPhoneType = "";
        // Phone 1 comes from the single mapped PhoneNumber field. When that is empty, the
        // separately mapped area, number and extension are joined with no separators, so "555" +
        // "1234567" + "" gives "5551234567".
        string sPhoneYN = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", xFieldMapDoc), xMessageDoc);
        // phone number may be stored in 3 components on the HL7 message
        // Assign Area code + phone number + extn
        string sPhoneNumberArea = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberArea']", xFieldMapDoc), xMessageDoc);
        string sPhoneNumber = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumber']", xFieldMapDoc), xMessageDoc);
        string sPhoneNumberExt = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberExt']", xFieldMapDoc), xMessageDoc);
        if(sPhoneYN=="")
        {
            sPhoneYN = sPhoneNumberArea + sPhoneNumber + sPhoneNumberExt;
        }
        if (sPhoneYN != "")
        {
            
            // The phone type comes from the mapping entry itself, not from the message.
            // Substring(5) turns "//TelHome" into "Home" and "//TelWorking" into "Working". Any
            // other mapping lets GetPhoneType read the type from the number.
            sPhoneType = GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", xFieldMapDoc);
	        string xPath1="//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']";
            if (sPhoneType == "//TelHome" || sPhoneType == "//TelWorking")
            {
                sPhoneType = sPhoneType.Substring(5);
            }
            else
            {
                sPhoneType = GetPhoneType(sPhoneYN,xFieldMapDoc,xPath1);
            }
	        // GetPhoneNumber removes any delimited type suffix, so "5551234^Work" with
	        // PhoneDelimiter "^" is stored as "5551234".
	        sPhoneYN = GetPhoneNumber(sPhoneYN, xFieldMapDoc, xPath1);
         
            patient.Person.Phone1.SetPhoneType(patient.Context, sPhoneType);
            patient.Person.Phone1.PhoneNumber = sPhoneYN;
        }
        else
        {
            // When the message has no phone 1, the stored phone 1 is deleted.
            patient.Person.Phone1.Delete();

        }
        //Do the same for phone 2
        sPhoneYN = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", xFieldMapDoc), xMessageDoc);
        sPhoneNumberArea = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberArea']", xFieldMapDoc), xMessageDoc);
        sPhoneNumber = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumber']", xFieldMapDoc), xMessageDoc);
        sPhoneNumberExt = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberExt']", xFieldMapDoc), xMessageDoc);
        if (sPhoneYN == "")
        {
            sPhoneYN = sPhoneNumberArea + sPhoneNumber + sPhoneNumberExt;
        }
        if (sPhoneYN != "")
        {
            sPhoneType = GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", xFieldMapDoc);
	        string xPath1="//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']";
	        if (sPhoneType == "//TelHome" || sPhoneType == "//TelWorking")
            {
                sPhoneType = sPhoneType.Substring(5);
            }
            else
            {
                sPhoneType = GetPhoneType(sPhoneYN,xFieldMapDoc,xPath1);
            }
            sPhoneYN = GetPhoneNumber(sPhoneYN, xFieldMapDoc, xPath1);

            patient.Person.Phone2.SetPhoneType(patient.Context, sPhoneType);
            patient.Person.Phone2.PhoneNumber = sPhoneYN;
        }
        else
        {
            patient.Person.Phone2.Delete();
        }
	    //Insurance parsing is complicated and contains a lot of dynamic business logic
	    
        //Person Contact
        PersonContactFactory pc = new PersonContactFactory(objectContext);
        // Contact values are read from mapping entries filed under the PV1 segment of the mapping
        // table.
        string sContactName = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonContact.Person.Name']", xFieldMapDoc), xMessageDoc);
        string sContactPhoneYN = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonContact.Person.Phone1.PhoneNumber']", xFieldMapDoc), xMessageDoc);
	   string sLName = "";
	   string sFName = "";
	          if (sContactName != "")
        {
		// The name is split on commas as last name, then first name: "Doe,Jane" gives "Doe" and
		// "Jane". Without a comma the whole text becomes the last name and the first name stays
		// empty. Any parts after the second are ignored.
		string[] sFullName=sContactName.Split(new char[]{','});
		 if (sFullName.Length == 1)
		    {
	    			sLName =sFullName[0];
				
		     }
		 else if (sFullName.Length > 1)
		    {
					sLName =sFullName[0];
					sFName =sFullName[1];
		     }
            // A new contact row is added when the FindFirst result for this person is not already
            // in the collection. Only entry 0 of the collection is updated afterwards, whichever
            // row that is.
            if (!patient.Person.PersonContactPerson.Contains(new PersonContactFactory(objectContext).FindFirst("PersonUid={0}", new object[] { patient.Person.PersonUid })))
            {
                patient.Person.PersonContactPerson.Add(new PersonContactFactory(objectContext).CreateObject());

            }
            // The first entry's own contact person is reused when its last and first name match,
            // otherwise a new person is created.
            patient.Person.PersonContactPerson[0].ContactPerson = new PersonFactory(objectContext).FindFirst("LastName like {0} and  FirstName like {1} and PersonUid={2}", new object[] { sLName, sFName, patient.Person.PersonContactPerson[0].ContactPersonUid }) ?? new PersonFactory(objectContext).CreateObject();
            patient.Person.PersonContactPerson[0].ContactPerson.LastName = sLName;
            patient.Person.PersonContactPerson[0].ContactPerson.FirstName = sFName;
            // The contact phone is stored as a home phone. An empty value deletes the contact
            // person's phone 1.
            if (sContactPhoneYN != "")
            {
                patient.Person.PersonContactPerson[0].ContactPerson.Phone1.SetPhoneType(patient.Context, cyviRix.Prm.BusinessObject.SystemGuid.PhoneType_Home);
                patient.Person.PersonContactPerson[0].ContactPerson.Phone1.PhoneNumber = sContactPhoneYN;
            }
            else
            {
                patient.Person.PersonContactPerson[0].ContactPerson.Phone1.Delete();
            }
            
        }

        //patient employer
        EmployerFactory emConFactory = new EmployerFactory(objectContext);
        CorporationFactory compFactory = new CorporationFactory(objectContext);
        PersonEmployerFactory prsEmpFactory = new PersonEmployerFactory(objectContext);
        string sEmployerName = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonEmployer.Employer.Corporation.Name']", xFieldMapDoc), xMessageDoc);
        string sEmployerPhoneYN = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonEmployer.Employer.Corporation.Phone1.PhoneNumber']", xFieldMapDoc), xMessageDoc);

        // Employer handling runs only when an employer name is present. With no name, any existing
        // employer link is left as it is.
        if (sEmployerName != "")
        {
            if (!patient.Person.PersonEmployerPerson.Contains(new PersonEmployerFactory(objectContext).FindFirst("PersonUid={0}", new object[] { patient.Person.PersonUid })))
            {
                patient.Person.PersonEmployerPerson.Add(new PersonEmployerFactory(objectContext).CreateObject());

            }
            // The corporation is matched by name with LIKE or created, and its name is overwritten
            // with the incoming text. The Employer is then matched by that corporation's key or
            // created with it.
            Corporation company = new CorporationFactory(objectContext).FindFirst("Name like {0}", new object[] { sEmployerName }) ?? new CorporationFactory(objectContext).CreateObject();
            company.Name = sEmployerName;
            Employer emp = new EmployerFactory(objectContext).FindFirst("CorporationUid={0}", new object[] { company.CorporationUid }) ?? new EmployerFactory(objectContext).CreateObject(company.CorporationUid);
            patient.Person.PersonEmployerPerson[0].Person = new PersonFactory(objectContext).FindFirst("PersonUid={0}", new object[] { patient.Person.PersonUid });
            // The link stores the employer through the corporation key, the same value that was
            // used to find or create emp.
            patient.Person.PersonEmployerPerson[0].EmployerUid = emp.CorporationUid;
            // The employer phone is written as a work phone only when one is present. An empty
            // value leaves any stored phone alone.
            if (sEmployerPhoneYN != "")
            {
                patient.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.PhoneNumber = sEmployerPhoneYN;
                patient.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.SetPhoneType(patient.Context, cyviRix.Prm.BusinessObject.SystemGuid.PhoneType_Work);
            }
        } 
	        
        //Provider
        ViewProviderFactory providerFactory = new ViewProviderFactory(objectContext);
        string sProviderExternalID = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']", xFieldMapDoc), xMessageDoc);
        string sServiceSiteExternalID = GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ServiceSite.ExternalID']", xFieldMapDoc), xMessageDoc);
        ListServiceSiteFactory serviceSiteFactory = new ListServiceSiteFactory(objectContext);
        Guid ReferringProviderUid = Guid.Empty;

        // The provider is matched only by the four ExternalID patterns, with no ANSICode or Name
        // step, and a failed match logs code 9. An empty value leaves ProviderUid unchanged.
        if (sProviderExternalID != "")
        {
		ViewProvider tmpViewProvider = new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { sProviderExternalID }) ??
                    new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { "%," + sProviderExternalID }) ??
                    new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { sProviderExternalID + ",%" }) ??
                    new ViewProviderFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { "%," + sProviderExternalID + ",%" });

            if(tmpViewProvider == null)
	    	{
                logErrors.LogErrorMessage(new HL7InterfaceException(9,sProviderExternalID , "ADTA08", objectContext, message.HL7MessageUid));
                return;
            }
            // ProviderUid takes the PersonUid from the matched view row.
            patient.ProviderUid = tmpViewProvider.PersonUid;
        }
        if (sServiceSiteExternalID != "")
        {
            // The service site uses the same four ExternalID patterns, and a failed match logs
            // code 10.
            patient.ServiceSite =
                    new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { sServiceSiteExternalID }) ??
                    new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { "%," + sServiceSiteExternalID }) ??
                    new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { sServiceSiteExternalID + ",%" }) ??
                    new ListServiceSiteFactory(objectContext).FindFirst("ExternalID like {0}", new object[] { "%," + sServiceSiteExternalID + ",%" });

            if(patient.ServiceSite == null)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(10, sServiceSiteExternalID, "ADTA08", objectContext, message.HL7MessageUid));
		        return;
            }
        }
	    //HL7 segment GT1
        String strExternalID= GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'ExternalID']", xFieldMapDoc), xMessageDoc);
        String strLstName= GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'LastName']", xFieldMapDoc), xMessageDoc);
        String strRelationship= GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Relationship.Name']", xFieldMapDoc), xMessageDoc);
        // The guarantor block runs only when GT1 carries an ExternalID. Otherwise the account's
        // responsible party is left unchanged.
        if(strExternalID!=null && strExternalID!="")
        {
            string strSocialSecurityNumber= GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'SocialSecurityNumber']", xFieldMapDoc), xMessageDoc);
            // An existing responsible party with this ExternalID supplies its Person. When there
            // is none, or its Person cannot be found, a new Person is created.
            AccountResponsibleParty dcArpExi = new AccountResponsiblePartyFactory(objectContext).FindFirst("ExternalID={0}", new object[] { strExternalID });
			Person dcPerson = null;
			if (dcArpExi != null)
			{
				dcPerson = new PersonFactory(objectContext).FindFirst("PersonUid={0} ", new object[] { dcArpExi.PersonUid });				
			}
			if (dcPerson == null)
			{
				dcPerson =  new PersonFactory(objectContext).CreateObject();
			}
			String strFName= GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'FirstName']", xFieldMapDoc), xMessageDoc);
			String strMName= GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'MiddleName']", xFieldMapDoc), xMessageDoc);
			String strPhone1= GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Phone1.PhoneNumber']", xFieldMapDoc), xMessageDoc);
			String strPhone2= GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Phone2.PhoneNumber']", xFieldMapDoc), xMessageDoc);
			String strSex= GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Gender.ANSICode']", xFieldMapDoc), xMessageDoc);
			String strBirthDate= GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Birthdate']", xFieldMapDoc), xMessageDoc);
            // Uses the same reshaping as the patient death date, including padding to 14
            // characters. Unlike the patient birth date, there is no minimum-length rejection.
            if (strBirthDate != "" && strBirthDate != "00000000")
            {
               string strsDate = null;
               string sTime2 = "";
             if (strBirthDate.Length > 10)
             {
                strBirthDate = strBirthDate.PadRight(14, '0');
                strsDate = strBirthDate.Substring(0, 8).ToString();
                sTime2 = strBirthDate.Substring(8, 2) + ":" + strBirthDate.Substring(10, 2) + ":" + strBirthDate.Substring(12);

                strsDate = strsDate.Insert(4, "-").Insert(7, "-");
                strBirthDate =strsDate + " " + sTime2;

            }
            else if (strBirthDate.Length == 10)
            {
            }
            else if (strBirthDate.Length == 8)
            {
                strBirthDate = strBirthDate.Insert(4, "-").Insert(7, "-");

            }
            }
			if(dcPerson!=null)
			{
				// Empty GT1 name parts fall back to the patient's own names, so a guarantor with
				// no name data is filled in as a copy of the patient. An empty GT1 SSN clears the
				// guarantor's SSN.
				if(strSocialSecurityNumber!="")
				{
					dcPerson.SocialSecurityNumber =strSocialSecurityNumber;
				}
				else
				{ 
					dcPerson.SetProperty("SocialSecurityNumber",null); 
				}
				if(strFName!="")
				{
					dcPerson.FirstName =strFName;
				}
				else
				{ 
					dcPerson.FirstName =sFirstName; 
				}
				if(strMName!="")
				{
					dcPerson.MiddleName =strMName;
				}
				else
				{
					dcPerson.MiddleName =sMiddleName;
				}
				if(strLstName!="")
				{
					dcPerson.LastName =strLstName;
				}
				else
				{
					dcPerson.LastName =sLastName;
				}
				// An all-zero or empty guarantor birth date clears Birthdate. Any other value goes
				// to Convert.ToDateTime as the reshaping left it.
				if(strBirthDate!="" && strBirthDate !="00000000")
				{
					dcPerson.Birthdate =Convert.ToDateTime(strBirthDate);
				}
                else
                {
                     dcPerson.SetProperty("Birthdate",null);
                }
				dcPerson.LastModifiedDate = DateTime.UtcNow;
				
				{
                    if (strSex != "")
                    {
                        // Guarantor gender uses the six-step chain over active rows. A failed
                        // match logs code 3, the same code as the patient gender check.
                        dcPerson.Gender = new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { strSex }) ??
                                new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strSex }) ??
                                new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { strSex + ",%" }) ??
                                new ListGenderFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strSex + ",%" }) ??
                                new ListGenderFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { strSex }) ??
                                new ListGenderFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { strSex });

			 if (dcPerson.Gender == null)
				    {
                	logErrors.LogErrorMessage(new HL7InterfaceException(3,strSex , "ADTA08", objectContext, message.HL7MessageUid));
                	return;
		    }
                }
                    
                    string strAddress1 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.Address1']", xFieldMapDoc), xMessageDoc);
                    string strAddress2 = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.Address2']", xFieldMapDoc), xMessageDoc);
                    string strCity = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.City']", xFieldMapDoc), xMessageDoc);
                    string strState = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.State']", xFieldMapDoc), xMessageDoc);
                     // The state is cut to 3 characters, as for the patient address.
                     if(strState.Length > 3)
                      {
                        strState=strState.Substring(0,3);
                    }
                    string strZip = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.Zip']", xFieldMapDoc), xMessageDoc);
                    string strCountry = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.Country']", xFieldMapDoc), xMessageDoc);

                    // Unlike the patient address, only the parts that are present overwrite. Empty
                    // parts keep their stored values, and an address with every part empty is not
                    // deleted.
                    if (strAddress1 != "" || strAddress2 != "" || strCity != "" || strState != "" || strZip != "" || strCountry != "")
                    {
                        if (strAddress1 != "")
                        {
                            dcPerson.Address1.Address1 = strAddress1;
                        }
                        if (strAddress2 != "")
                        {
                            dcPerson.Address1.Address2 = strAddress2;
                        }
                        if (strCity != "")
                        {
                            dcPerson.Address1.City = strCity;
                        }
                        if (strState != "")
                        {
                            dcPerson.Address1.State = strState;
                        }
                        if (strZip != "")
                        {
                            dcPerson.Address1.Zip = strZip;
                        }
                        if (strCountry != "")
                        {
                            dcPerson.Address1.Country = strCountry;
                        }
                    }
                    // Both guarantor phones are stored as home phones, and only when present.
                    // Nothing is deleted for empty values.
                    if (strPhone1 != "")
                    {
                        dcPerson.Phone1.SetPhoneType(dcPerson.Context, cyviRix.Prm.BusinessObject.SystemGuid.PhoneType_Home);
                        dcPerson.Phone1.PhoneNumber = strPhone1;
                    }
                    if (strPhone2 != "") 
                    { 
                        dcPerson.Phone2.SetPhoneType(dcPerson.Context, cyviRix.Prm.BusinessObject.SystemGuid.PhoneType_Home);
                        dcPerson.Phone2.PhoneNumber = strPhone2; 
                    }
				}
			}
			
			// When GT1 has neither a last nor a first name, the relationship is forced to "SELF",
			// overriding any mapped relationship.
			if(strLstName=="" && strFName=="")
			{
				strRelationship="SELF";
			}
			
			// The responsible party is found by the guarantor's PersonUid, or created and given
			// that PersonUid. Its ExternalID is then set from GT1 in either case.
			AccountResponsibleParty dcArp = new AccountResponsiblePartyFactory(objectContext).FindFirst("PersonUid={0}", new object[] { dcPerson.PersonUid });
			if (dcArp == null)
			{
				dcArp = new AccountResponsiblePartyFactory(objectContext).CreateObject();
				dcArp.PersonUid = dcPerson.PersonUid;
			}
			dcArp.ExternalID=strExternalID;
			// Only the patient's main account (IsMain=1) is linked. Without such an account, the
			// party and relationship are still resolved but are not attached.
			Account dcAct = new AccountFactory(objectContext).FindFirst("PersonUid={0} and IsMain=1", new object[] { patient.PersonUid });
			if (dcAct != null)
			{
				dcAct.AccountResponsiblePartyUid =dcArp.AccountResponsiblePartyUid;
			}
			
			ListRelationship dcListRelationship;
			// The relationship uses the six-step chain over active rows, and an empty value falls
			// back to the list row whose name is like "other". If either lookup fails, code 0 is
			// logged and processing stops.
			if(strRelationship!="")
			{
				dcListRelationship = new ListRelationshipFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { strRelationship }) ??
                                new ListRelationshipFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strRelationship }) ??
                                new ListRelationshipFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { strRelationship + ",%" }) ??
                                new ListRelationshipFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strRelationship + ",%" }) ??
                                new ListRelationshipFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { strRelationship }) ??
                                new ListRelationshipFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { strRelationship });
				if(dcListRelationship == null)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(0, "Guarantor Segment::Relation to Patient not found. With ExternalID or ANSICODE :" + strRelationship , "ADTA08", objectContext, message.HL7MessageUid));
					return;
				}
			}
			else
			{
				dcListRelationship = new ListRelationshipFactory(objectContext).FindFirst("Name LIKE 'other'");
				if(dcListRelationship == null)
				{
					logErrors.LogErrorMessage(new HL7InterfaceException(0, "Guarantor Segment::Relation to Patient not found. With ExternalID or ANSICODE : Other " , "ADTA08", objectContext, message.HL7MessageUid));
					return;
				}
				
			}
			
			if (dcAct != null)
			{
				dcAct.ResponsiblePartyRelationshipUid =dcListRelationship.RelationshipUid;
			}
		}
		#region Generic Insurance Segment
		//GenericFunctions class
		GenericFunctions GF= new GenericFunctions(message.MessageType,objectContext);
		string strInsuranceError = GF.GenericInsuranceSegment(xMessageDoc,xFieldMapDoc,patient);
            
		#endregion
		// RejectCleanTables is called before the insurance result is checked, so it runs whether
		// or not insurance failed.
		CommonBase.RejectCleanTables(objectContext);
        
        // The stored message row is fetched before the insurance check. When insurance fails, this
        // method leaves the row untouched.
        HL7Message hl7Message = hl7MessageFactory.FindUnique("HL7MessageUid={0}", new object[] { message.HL7MessageUid });

		if (strInsuranceError.StartsWith("Error"))
		{
			logErrors.LogErrorMessage(new HL7InterfaceException(0, strInsuranceError, "ADTA08", objectContext,message.HL7MessageUid));
			return;
        
		 }

       // Sets the stored message to status value 100 and saves every change gathered in
       // objectContext during this run.
       hl7Message.Status = (HL7MessageStatus)100;
        hl7Message.LastModifiedDate = DateTime.UtcNow;
        objectContext.SaveChanges();

        // The caller's message object is given the same status value.
        message.HL7Message.Status = (HL7MessageStatus)100;

        // An error row recorded for this message is deleted and saved in a separate SaveChanges.
        // Only the first row returned by FindFirst is removed.
        var MessageError = new HL7MessageErrorFactory(objectContext).FindFirst("HL7MessageUid = {0}", new object[] { message.HL7MessageUid });
                if (MessageError != null)
                {
                    MessageError.Delete();
                    objectContext.SaveChanges();
                }

    }

    #region Helper Methods
    /// <summary>
    /// Returns the value of the attribute at index 1, the element's second attribute, on the
    /// element the XPath selects. Returns an empty string when nothing matches.
    /// </summary>
    private string GetHL7AttValue(string sXPath, XmlDocument xDocument)
    {
        XmlElement eField = (XmlElement)xDocument.SelectSingleNode(sXPath);
        string retVal = "";

        if (eField != null)
        {
            retVal = eField.Attributes[1].Value.ToString();
        }
        else
        {
            return "";
        }

        return retVal;
    }
	/// <summary>
	/// Reads the PhoneDelimiter attribute of the mapping element at xPath and, when it is set,
	/// splits the number on its first character; the text after the first delimiter is the type.
	/// "Home" is returned when the element, the attribute or a delimiter in the number is missing.
	/// For example, delimiter "^" and "5551234^Work" give "Work", and "a^b^c" gives "b".
	/// </summary>
	private string GetPhoneType(string sPhoneNumber, XmlDocument xField,string xPath)
    {
		string retval="Home";
        char[] chDelimiter = null;
	    string[] strResults=null;

		XmlElement eField = (XmlElement)xField.SelectSingleNode(xPath);
            if (eField != null)
            {
                chDelimiter = eField.GetAttribute("PhoneDelimiter").ToCharArray();	
			}
		if(chDelimiter != null && chDelimiter.Length!=0)
		{
	    	strResults = (sPhoneNumber.Split(chDelimiter[0]));
		}
	    if (strResults!=null && strResults.Length > 1)
        {
           retval = strResults[1].ToString();
		   
        }
		return retval;
	}
	/// <summary>
	/// Uses the same delimiter rule as GetPhoneType but returns the text before the first
	/// delimiter. When no split happens it returns the whole number, so "5551234^Work" gives
	/// "5551234" and "5551234" stays as it is.
	/// </summary>
	private string GetPhoneNumber(string sPhoneNumber,  XmlDocument xField,string xPath)
    {
		
        char[] chDelimiter = null;
	    string[] strResults=null;
		string retVal=sPhoneNumber;

		XmlElement eField = (XmlElement)xField.SelectSingleNode(xPath);
            if (eField != null)
            {
                chDelimiter = eField.GetAttribute("PhoneDelimiter").ToCharArray();	
			}
		if(chDelimiter != null && chDelimiter.Length!=0)
		{
	    	strResults = (sPhoneNumber.Split(chDelimiter[0]));
		}
	
        if (strResults!=null && strResults.Length > 1)
        {
           retVal = strResults[0].ToString();
		   
        }
		return retVal;
	}
	    /// <summary>
	    /// Joins three message values in order, skipping empty ones. Each argument is an XPath on
	    /// the message, not a mapping entry.
	    /// </summary>
	    private string Getphone(string Xpath1,string Xpath2,string Xpath3,XmlDocument xMessage)
    {
	//Since in HL7 version 2.2 phone number is sent as loosely coupled we are combining the phone numbers here
		string retval="";
		string xvalue1="";
		string xvalue2="";
		string xvalue3="";
		xvalue1 = GetHL7FieldValue(Xpath1, xMessage);
		xvalue2 = GetHL7FieldValue(Xpath2, xMessage);
		xvalue3 = GetHL7FieldValue(Xpath3, xMessage);
		if(xvalue1!="")
		{
			retval=xvalue1;
		}
		if(xvalue2!="")
		{
			retval+=xvalue2;
		}
		if(xvalue3!="")
		{
			retval+=xvalue3;
		}
			
		return retval;
	}
    /// <summary>
    /// Evaluates the XPath on the given document and returns the selected element's InnerText. An
    /// empty path returns an empty string without a query.
    /// </summary>
    private string GetHL7FieldValue(string sXPath, XmlDocument xDocument)
    {
        if (sXPath != "")
        {
            XmlElement eField = (XmlElement)xDocument.SelectSingleNode(sXPath);
            string retVal = "";

            
            if (eField != null)
            {
                retVal = eField.InnerText;
            }
            else
            {
                // When nothing matches and the path ends in ".1", the suffix is dropped. The
                // shorter path is retried if its node starts with plain text or CDATA, so a field
                // sent without components still answers a request for its first component. For
                // example, a missing "//PID.5.1" with "//PID.5" holding "Doe" returns "Doe". Any
                // other suffix, or a parent whose first child is an element, gives an empty
                // string.
                int iIndex = sXPath.LastIndexOf(".");
                if (iIndex > -1)
                {
                    string sSubComponent = sXPath.Substring(iIndex + 1);
                    if (sSubComponent == "1")
                    {
                        sXPath = sXPath.Substring(0, iIndex);

                        XmlNode nField = xDocument.SelectSingleNode(sXPath);

                        if (nField != null && nField.HasChildNodes)
                        {
                            if (nField.FirstChild.NodeType == XmlNodeType.Text || nField.FirstChild.NodeType == XmlNodeType.CDATA)
                            {
                                retVal = GetHL7FieldValue(sXPath, xDocument);
                            }
                        }
                    }
                }
            }

            return retVal;
        }
        else
        {
            return "";
        }
    }
    #endregion
}
}
