/*
 * Updates an already registered patient from one HL7 ADT message that has been stored as XML. The
 * message's mapping document says where each patient field sits in that XML. ConsumeMessage uses
 * it to read the identifiers, find the patient and then overwrite demographics, coded lookups,
 * address, phones, contact, employer, attending provider, service site, guarantor and insurance.
 * If no patient matches, the whole message goes to the ADT04 processor instead. A failed lookup
 * logs an HL7InterfaceException and returns early. Success saves the object context, marks the
 * stored HL7 message GoodNoResponseSent and deletes an error row recorded for it.
 */
using System;
using System.Xml;

using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// ConsumeMessage calls FindPatient, GetXPathValue, GetHL7AttributeValue,
    /// SetRelPersonEthnicity, SetRelPersonRace and the logErrors and _objContext fields without
    /// declaring them here. They therefore come from ADTBase or a class above it. The interface
    /// contract is met by HandleErrors and ConsumeMessage.
    /// </summary>
    public class ADTA31_ADS : ADTBase, IInterfaceProcessor
    {
        public ADTA31_ADS()
        {
            // Every failure path in ConsumeMessage reports through this logger, so it must exist
            // before ConsumeMessage runs. Creating it in the constructor guarantees that.
            logErrors = new LogError();
        }

        #region IInterfaceProcessor Members

        /// <summary>
        ///  This is used to handle errors while in the pre engine phase.  Messages
        ///  are not yet in the database, so we can't handle them normally.
        /// </summary>
        public bool HandleErrors
        {
            // The getter always answers true, so callers that consult this flag treat this
            // processor as handling its own pre-engine errors.
            get
            {
                return true;
            }
        }

        private void GenerateXMLMessage()
        {
        }

        public void ConsumeMessage(Neo.Core.ObjectContext objectContext, cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefinition, cyviRix.Prm.BusinessObject.MessagesToConsume  message)
        {
            // The context is stored on the instance before FindPatient or any other inherited
            // helper is called. The same context is also passed to every factory below, so all
            // lookups, new objects and the final SaveChanges share one unit of work.
            _objContext = objectContext;

            cyviRix.Prm.BusinessObject.PersonFactory _personFactory = new cyviRix.Prm.BusinessObject.PersonFactory(objectContext);
            cyviRix.Prm.BusinessObject.PatientFactory _patientFactory = new cyviRix.Prm.BusinessObject.PatientFactory(objectContext);
            cyviRix.Prm.BusinessObject.ListGenderFactory _genderFactory = new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext);
            cyviRix.Prm.BusinessObject.ListMaritalStatusFactory _mstatusFactory = new cyviRix.Prm.BusinessObject.ListMaritalStatusFactory(objectContext);
            cyviRix.Prm.BusinessObject.ListLanguageFactory _langFactory = new cyviRix.Prm.BusinessObject.ListLanguageFactory(objectContext);
            cyviRix.Prm.BusinessObject.ListEthnicityFactory _ethFactory = new cyviRix.Prm.BusinessObject.ListEthnicityFactory(objectContext);
            cyviRix.Prm.BusinessObject.ListRaceFactory _raceFactory = new cyviRix.Prm.BusinessObject.ListRaceFactory(objectContext);
            cyviRix.Prm.BusinessObject.HL7MessageFactory _hl7msg = new cyviRix.Prm.BusinessObject.HL7MessageFactory(objectContext);
            // Stays null until FindPatient fills it through its out parameter. A null here after a
            // successful match means no existing patient was found.
            cyviRix.Prm.BusinessObject.Patient _p = null;
            cyviRix.Prm.BusinessObject.ViewFindPatientFactory _findpatientfactory = new cyviRix.Prm.BusinessObject.ViewFindPatientFactory(objectContext);
            XmlDocument _xmlMessageMap = new XmlDocument();
            XmlDocument _xmlHL7Message = new XmlDocument();
            // Both the mapping table and the message XML are needed: the first says where fields
            // are, the second holds their values. If either is missing, code 0 with the text
            // "XMLMessage contains no data" is logged and nothing is read or changed.
            if ((messageXmlDefinition.FieldMappingTable.ToString() != "") && (message.XmlMessage != null))
            {
                _xmlMessageMap.LoadXml(messageXmlDefinition.FieldMappingTable);
                _xmlHL7Message.LoadXml(message.XmlMessage);
            }
            else
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "XMLMessage contains no data", "ADTA31", objectContext, message.HL7MessageUid));
                return;
            }

            

                #region (1) : SetPatientMatchTargets DataConsumption

                string _patientAltIdMRN = "";
                Guid appTransDefUid = Guid.Empty;

                // Each field is read in two steps. GetXPathValue picks, from the mapping document,
                // the entry for one FieldName under the PID segment. GetHL7FieldValue then
                // resolves that entry against the HL7 XML. Later code compares these results with
                // "" and reads their Length without a null check, so it relies on getting a string
                // back even when the field is absent.
                _patientAltIdMRN = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AlternateId']", _xmlMessageMap), _xmlHL7Message);
                string _patientExternalID = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", _xmlMessageMap), _xmlHL7Message);
                string _patientLastName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.LastName']", _xmlMessageMap), _xmlHL7Message);
                string _patientFirstName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.FirstName']", _xmlMessageMap), _xmlHL7Message);
                string _patientMiddleName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MiddleName']", _xmlMessageMap), _xmlHL7Message);
                string _patientSuffix = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Suffix']", _xmlMessageMap), _xmlHL7Message);
                string _patientPrefix = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Prefix']", _xmlMessageMap), _xmlHL7Message);
                string _patientAlternateLastName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaLastName']", _xmlMessageMap), _xmlHL7Message);
                string _patientAlternateFirstName = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AkaFirstName']", _xmlMessageMap), _xmlHL7Message);
                string _patientbirthDate = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", _xmlMessageMap), _xmlHL7Message);
                string _patientDeathdate = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Deathdate']", _xmlMessageMap), _xmlHL7Message);
                string _patientSocialSecurityNumber = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", _xmlMessageMap), _xmlHL7Message);
                string _patientDriverLicenseNumber = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.DriverLicenseNumber']", _xmlMessageMap), _xmlHL7Message);

                // Birthdates longer than eight characters keep only the first eight (the YYYYMMDD
                // part) and get dashes at positions 4 and 7. For example, YYYYMMDDhhmm becomes
                // YYYYMMDD and then YYYY-MM-DD. The result has ten characters, so the next check
                // does not insert dashes a second time.
                if (_patientbirthDate.Length > 8)
                  {
                        _patientbirthDate = _patientbirthDate.Substring(0, 8).ToString();
                        _patientbirthDate = _patientbirthDate.Insert(4, "-").Insert(7, "-");

                  }

                // An exactly eight-character value such as YYYYMMDD becomes YYYY-MM-DD. An
                // all-zero value becomes "0000-00-00", which is why the later birthdate check also
                // rejects that form. Values of other lengths pass through unchanged to
                // Convert.ToDateTime.
                if (_patientbirthDate.Length == 8) // Handle HL7 Date of births that do not have "-"  
                {
                    _patientbirthDate = _patientbirthDate.Insert(4, "-").Insert(7, "-"); ;
                }
                        
                        // These six keys are what FindPatient matches on. Birthdate is passed in
                        // its dashed form, so the reformatting above must come before this point.
                        PatientMatchTargets patientMatchTargets = new PatientMatchTargets();

                        patientMatchTargets.KeyValuePairs["SocialSecurityNumber"] = _patientSocialSecurityNumber;
                        patientMatchTargets.KeyValuePairs["ExternalID"] = _patientExternalID;
                        patientMatchTargets.KeyValuePairs["MedicalRecordNumber"]=_patientAltIdMRN;
                        patientMatchTargets.KeyValuePairs["BirthDate"]=_patientbirthDate;
                        patientMatchTargets.KeyValuePairs["LastName"]=_patientLastName;
                        patientMatchTargets.KeyValuePairs["FirstName"]=_patientFirstName;
                        string _useCase;

                        // FindPatient reports success or failure as a bool. Through out parameters
                        // it also hands back the matched patient (or null) and a text describing
                        // the case it hit. On failure that text becomes the logged error message.
                        bool result = FindPatient(patientMatchTargets, out _p, out _useCase);

                        if (!result)
                        {
                            logErrors.LogErrorMessage(new HL7InterfaceException(0, _useCase, "ADTA31", objectContext, message.HL7MessageUid));
                            return;
                        }
                        
                        #endregion (1) : SetPatientMatchTargets DataConsumption

                        // A successful search with no patient means nobody matched. The unchanged
                        // message, definition and context go to an ADT04 processor, and this
                        // method returns without touching anything else.
                        if ((result) && _p == null)
                        {
                            ADT04 _adt04Processor = new ADT04();
                            _adt04Processor.ConsumeMessage(objectContext, messageXmlDefinition, message);
                            return;
                        }
     
                        // A new ExternalID only replaces the stored one when the message carries a
                        // non-empty value. An absent ID keeps whatever the patient already has.
                        if (_patientExternalID != null && _patientExternalID != "")
                        {
                            _p.ExternalID = _patientExternalID;
                        }

                        // When the alternate ID is empty, the medical record number falls back to
                        // the external ID. The MRN is therefore rewritten on every message,
                        // possibly with an empty string if both are empty.
                        if (_patientAltIdMRN == "" || _patientAltIdMRN == null)
                        {
                            _p.MedicalRecordNumber = _patientExternalID;
                        }
                        else
                        {
                        
                            _p.MedicalRecordNumber = _patientAltIdMRN;
                        }

                        // This reads the mapping entry's own text, not a value from the HL7
                        // message; GetHL7FieldValue is not applied. So the map's configured
                        // string, such as "true" or "false", decides the flag. Convert.ToBoolean
                        // throws on any other text.
                        string _pIsActive = GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Patient.IsActive']", _xmlMessageMap);
                        // If the map configures a value, it is written to both the patient and its
                        // person. If it configures none, any inactive patient or person is made
                        // active again, so an update always leaves an unconfigured record active.
                        if (_pIsActive != null && _pIsActive != "")
                        {
                            _p.Inactive = Convert.ToBoolean(_pIsActive.ToString());
                            _p.Person.Inactive = Convert.ToBoolean(_pIsActive.ToString());
                         }
                        else if(_p.Inactive || _p.Person.Inactive)
                        {
                             _p.Inactive = false;
                             _p.Person.Inactive = false;
                            
                        }

                        
                        // Single quotes are doubled because the code is inserted into the quoted
                        // filter strings used in the lookup below.
                        string _pClass =  CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Patient.PatientClass.ANSICode']", _xmlMessageMap), _xmlHL7Message).Replace("'", "''");
                        
                        //when no patient class is sent, the patient is treated as an outpatient
                        if (_pClass == ""){
                             _pClass = "O";
                        }
                        
                        if (_pClass != "")
                        {
                            // The lookup tries six filters in order and keeps the first hit,
                            // always among rows with Inactive=0. The ExternalID column may hold a
                            // comma-separated list, so it checks an exact match, then ",X" at the
                            // end, "X," at the start and ",X," inside, then ANSICode, then Name.
                            // For example, X="O" stored as "I,O" fails the exact test and matches
                            // on the second. Each successful step runs its query twice, once for
                            // the null test and once for the value.
                            _p.PatientClass = new cyviRix.Prm.BusinessObject.ListPatientClassFactory(objectContext).FindFirst("ExternalID like '" + _pClass + "' and Inactive=0", null) == null ? new cyviRix.Prm.BusinessObject.ListPatientClassFactory(objectContext).FindFirst("ExternalID like '%," + _pClass + "' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListPatientClassFactory(objectContext).FindFirst("ExternalID like '" + _pClass + ",%' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListPatientClassFactory(objectContext).FindFirst("ExternalID like '%," + _pClass + ",%' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListPatientClassFactory(objectContext).FindFirst("ANSICode like '" + _pClass + "' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListPatientClassFactory(objectContext).FindFirst("Name like '" + _pClass + "' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListPatientClassFactory(objectContext).FindFirst("ANSICode like '" + _pClass + "' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListPatientClassFactory(objectContext).FindFirst("ExternalID like '%," + _pClass + ",%' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListPatientClassFactory(objectContext).FindFirst("ExternalID like '" + _pClass + ",%' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListPatientClassFactory(objectContext).FindFirst("ExternalID like '%," + _pClass + "' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListPatientClassFactory(objectContext).FindFirst("ExternalID like '" + _pClass + "' and Inactive=0");

                        // Code 26 records that the class code found no row. The method returns
                        // before any SaveChanges of its own, so the patient edits made so far are
                        // not saved here.
                        if (_p.PatientClass == null)
                        {
                            logErrors.LogErrorMessage(new HL7InterfaceException(26, _pClass, "ADTA31", objectContext, message.HL7MessageUid));
                            return;
                        }
                        }

                        // The death date is only reformatted here; it is written to the person
                        // further down. An empty value skips this block and later clears
                        // Deathdate.
                        if (_patientDeathdate != "")
                        {
                            
                            string _pDeathDate = null;
                            string _pDeathTime = "";
                            // Values longer than ten characters are treated as HL7 timestamps.
                            // They are padded with zeros to fourteen characters and split into
                            // date and time. For example, YYYYMMDDhhmm becomes YYYYMMDDhhmm00 and
                            // then "YYYY-MM-DD hh:mm:00". A longer value keeps all characters
                            // after the twelfth in the seconds part.
                            if (_patientDeathdate.Length > 10)
                            {
                                
                                 _patientDeathdate = _patientDeathdate.PadRight(14, '0');
                                 _pDeathDate = _patientDeathdate.Substring(0, 8).ToString();
                                 _pDeathTime = _patientDeathdate.Substring(8,2) + ":" + _patientDeathdate.Substring(10,2) + ":" + _patientDeathdate.Substring(12);
                                 _pDeathDate = _pDeathDate.Insert(4, "-").Insert(7, "-");
                                 _patientDeathdate = _pDeathDate + " " + _pDeathTime;
                            }
                           else if (_patientDeathdate.Length != 10)
                            {
                                if (_patientDeathdate.Length == 8)
                                {
                                    _patientDeathdate = _patientDeathdate.Insert(4, "-").Insert(7, "-");
                                }
                            }
                                                       
                        }
                  
                    //Lastname
                    if (_patientLastName != "")
                    {
                        _p.Person.LastName = _patientLastName;

                    }
                    else
                    {
                        _p.Person.LastName = "";
                    }
                    //First Name
                    if (_patientFirstName != "")
                    {
                        _p.Person.FirstName = _patientFirstName;

                    }
                    else
                    {
                        _p.Person.FirstName = null;
                    }

                    //MiddleName
                    if (_patientMiddleName != "")
                    {
                        _p.Person.MiddleName = _patientMiddleName;

                    }
                    else
                    {
                        _p.Person.MiddleName = null;
                    }

                    //Suffix
                    if (_patientSuffix != "")
                    {
                        _p.Person.Suffix = _patientSuffix;

                    }
                    else
                    {
                        _p.Person.Suffix = null;
                    }

                    //Prefix
                    if (_patientPrefix != "")
                    {
                        _p.Person.Prefix = _patientPrefix;

                    }
                    else
                    {
                        _p.Person.Prefix = null;
                    }


                    //akalastname
                    if (_patientAlternateLastName != "")
                    {
                        _p.Person.AkaLastName = _patientAlternateLastName;

                    }
                    else
                    {
                        _p.Person.AkaLastName = null;
                    }

                    //akafirstname
                    if (_patientAlternateFirstName != "")
                    {
                        _p.Person.AkaFirstName = _patientAlternateFirstName;

                    }
                    else
                    {
                        _p.Person.AkaFirstName = null;
                    }

                    //SSN

                    if (_patientSocialSecurityNumber != "" && _patientSocialSecurityNumber != "000000000")
                    {
                        _p.Person.SocialSecurityNumber = _patientSocialSecurityNumber;

                    }
                    else
                    {

                        _p.Person.SetProperty("SocialSecurityNumber", null);
                    }


                    //DriverLicenseNumber
                    if (_patientDriverLicenseNumber != "")
                    {
                        _p.Person.DriverLicenseNumber = _patientDriverLicenseNumber;

                    }
                    else
                    {
                        _p.Person.DriverLicenseNumber = null;
                    }

                    //birthdate
                    if (_patientbirthDate != "" && _patientbirthDate != "00000000" && _patientbirthDate != "0000-00-00")
                    {
                        _p.Person.Birthdate = Convert.ToDateTime(_patientbirthDate);
                    }
                    else
                    {
                        _p.Person.SetProperty("Birthdate", null);
                    }
                    //deathdate

                        if (_patientDeathdate != "")
                    {
                        _p.Person.Deathdate = Convert.ToDateTime(_patientDeathdate);
                    }
                    else
                    {
                        _p.Person.SetProperty("Deathdate", null);
                    }

                    //gender
                       string _pgender = "";
                       _pgender = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Gender.ANSICode']", _xmlMessageMap), _xmlHL7Message); 
                    // Gender runs the same six-step cascade as patient class, but without the
                    // Inactive=0 filter, so inactive gender rows can match. An unmatched code logs
                    // error 3 and stops. If no gender arrives, the stored gender is kept.
                    if (_pgender != "")
                    { 
                        _p.Person.Gender = new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '" + _pgender + "'", null) == null ? new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '%," + _pgender + "'") == null ? new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '" + _pgender + ",%'") == null ? new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '%," + _pgender + ",%'") == null ? new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ANSICode like '" + _pgender + "'") == null ? new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("Name like '" + _pgender + "'") : new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ANSICode like '" + _pgender + "'") : new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '%," + _pgender + ",%'") : new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '" + _pgender + ",%'") : new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '%," + _pgender + "'") : new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '" + _pgender + "'");
                        if (_p.Person.Gender == null)
                        {
                            logErrors.LogErrorMessage(new HL7InterfaceException(3, _pgender, "ADTA31", objectContext, message.HL7MessageUid));
                            return;
                        }
                        }
                        //marital Status
                        string _pmaritalStatus = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.MaritalStatus.ExternalID']", _xmlMessageMap), _xmlHL7Message).Replace("\"","");
                        if (_pmaritalStatus != "")
                        {
                            // The cascade has the same six steps and no Inactive filter. An
                            // unmatched code logs error 5 and stops. An empty value keeps the
                            // current marital status.
                            _p.Person.MaritalStatus = new cyviRix.Prm.BusinessObject.ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like '" + _pmaritalStatus + "'", null) == null ? new cyviRix.Prm.BusinessObject.ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like '%," + _pmaritalStatus + "'") == null ? new cyviRix.Prm.BusinessObject.ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like '" + _pmaritalStatus + ",%'") == null ? new cyviRix.Prm.BusinessObject.ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like '%," + _pmaritalStatus + ",%'") == null ? new cyviRix.Prm.BusinessObject.ListMaritalStatusFactory(objectContext).FindFirst("ANSICode like '" + _pmaritalStatus + "'") == null ? new cyviRix.Prm.BusinessObject.ListMaritalStatusFactory(objectContext).FindFirst("Name like '" + _pmaritalStatus + "'") : new cyviRix.Prm.BusinessObject.ListMaritalStatusFactory(objectContext).FindFirst("ANSICode like '" + _pmaritalStatus + "'") : new cyviRix.Prm.BusinessObject.ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like '%," + _pmaritalStatus + ",%'") : new cyviRix.Prm.BusinessObject.ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like '" + _pmaritalStatus + ",%'") : new cyviRix.Prm.BusinessObject.ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like '%," + _pmaritalStatus + "'") : new cyviRix.Prm.BusinessObject.ListMaritalStatusFactory(objectContext).FindFirst("ExternalID like '" + _pmaritalStatus + "'");
                            if (_p.Person.MaritalStatus == null)
                            {

                                logErrors.LogErrorMessage(new HL7InterfaceException(5, _pmaritalStatus, "ADTA31", objectContext, message.HL7MessageUid));
                                return;
                            }
                        }
                         

                        //Ethnicity
                        string _pEthnicity = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Ethnicity.ANSICode']", _xmlMessageMap), _xmlHL7Message); 
                        if (_pEthnicity != "")
                        {
                            // The ethnicity row is looked up into a local first because it is not
                            // assigned as a property. SetRelPersonEthnicity attaches it to the
                            // person only after the null check has passed, so error 6 stops
                            // processing before any link is made.
                            cyviRix.Prm.BusinessObject.ListEthnicity _ethnicity = new cyviRix.Prm.BusinessObject.ListEthnicityFactory(objectContext).FindFirst("ExternalID like '" + _pEthnicity + "'", null) == null ? new cyviRix.Prm.BusinessObject.ListEthnicityFactory(objectContext).FindFirst("ExternalID like '%," + _pEthnicity + "'") == null ? new cyviRix.Prm.BusinessObject.ListEthnicityFactory(objectContext).FindFirst("ExternalID like '" + _pEthnicity + ",%'") == null ? new cyviRix.Prm.BusinessObject.ListEthnicityFactory(objectContext).FindFirst("ExternalID like '%," + _pEthnicity + ",%'") == null ? new cyviRix.Prm.BusinessObject.ListEthnicityFactory(objectContext).FindFirst("ANSICode like '" + _pEthnicity + "'") == null ? new cyviRix.Prm.BusinessObject.ListEthnicityFactory(objectContext).FindFirst("Name like '" + _pEthnicity + "'") : new cyviRix.Prm.BusinessObject.ListEthnicityFactory(objectContext).FindFirst("ANSICode like '" + _pEthnicity + "'") : new cyviRix.Prm.BusinessObject.ListEthnicityFactory(objectContext).FindFirst("ExternalID like '%," + _pEthnicity + ",%'") : new cyviRix.Prm.BusinessObject.ListEthnicityFactory(objectContext).FindFirst("ExternalID like '" + _pEthnicity + ",%'") : new cyviRix.Prm.BusinessObject.ListEthnicityFactory(objectContext).FindFirst("ExternalID like '%," + _pEthnicity + "'") : new cyviRix.Prm.BusinessObject.ListEthnicityFactory(objectContext).FindFirst("ExternalID like '" + _pEthnicity + "'");
                            if (_ethnicity == null)
                            {

                                logErrors.LogErrorMessage(new HL7InterfaceException(6, _pEthnicity, "ADTA31", objectContext, message.HL7MessageUid));
                                return;
                            }

                            SetRelPersonEthnicity(objectContext, _p, _ethnicity);
                        }
                        //Language
                           string _pLanguage = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.ExternalID']", _xmlMessageMap), _xmlHL7Message);
                        // If the mapping yields no language code, the Language.Name mapping is
                        // read next. Either source then goes through the same lookup.
                        if (_pLanguage == ""){
                           _pLanguage = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Language.Name']", _xmlMessageMap), _xmlHL7Message);
                        }
                        if (_pLanguage != "")
                        {
                            // The language cascade has five steps: the four ExternalID patterns,
                            // then Name. It has no ANSICode step and no Inactive filter. An
                            // unmatched value logs error 4 and stops; an empty one keeps the
                            // current language.
                            _p.Person.Language = new cyviRix.Prm.BusinessObject.ListLanguageFactory(objectContext).FindFirst("ExternalID like '" + _pLanguage + "'", null) == null ? new cyviRix.Prm.BusinessObject.ListLanguageFactory(objectContext).FindFirst("ExternalID like '%," + _pLanguage + "'") == null ? new cyviRix.Prm.BusinessObject.ListLanguageFactory(objectContext).FindFirst("ExternalID like '" + _pLanguage + ",%'") == null ? new cyviRix.Prm.BusinessObject.ListLanguageFactory(objectContext).FindFirst("ExternalID like '%," + _pLanguage + ",%'") == null ? new cyviRix.Prm.BusinessObject.ListLanguageFactory(objectContext).FindFirst("Name Like '" + _pLanguage + "'") :new cyviRix.Prm.BusinessObject.ListLanguageFactory(objectContext).FindFirst("ExternalID like '%," + _pLanguage + ",%'") : new cyviRix.Prm.BusinessObject.ListLanguageFactory(objectContext).FindFirst("ExternalID like '" + _pLanguage + ",%'") : new cyviRix.Prm.BusinessObject.ListLanguageFactory(objectContext).FindFirst("ExternalID like '%," + _pLanguage + "'") : new cyviRix.Prm.BusinessObject.ListLanguageFactory(objectContext).FindFirst("ExternalID like '" + _pLanguage + "'");
                            if (_p.Person.Language == null)
                            {

                                logErrors.LogErrorMessage(new HL7InterfaceException(4, _pLanguage, "ADTA31", objectContext, message.HL7MessageUid));
                                return;
                            }
                        }
                        
                        //Patient Panel Race
                        string _pRace = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Race.ExternalID']", _xmlMessageMap), _xmlHL7Message).Replace("\"", "");
                        if (_pRace != "")
                        {
                           cyviRix.Prm.BusinessObject.ListRace _race = new cyviRix.Prm.BusinessObject.ListRaceFactory(objectContext).FindFirst("ExternalID like '" + _pRace + "' and Inactive=0", null) == null ? new cyviRix.Prm.BusinessObject.ListRaceFactory(objectContext).FindFirst("ExternalID like '%," + _pRace + "' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListRaceFactory(objectContext).FindFirst("ExternalID like '" + _pRace + ",%' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListRaceFactory(objectContext).FindFirst("ExternalID like '%," + _pRace + ",%' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListRaceFactory(objectContext).FindFirst("ANSICode like '" + _pRace + "' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListRaceFactory(objectContext).FindFirst("Name like '" + _pRace + "' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListRaceFactory(objectContext).FindFirst("ANSICode like '" + _pRace + "' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListRaceFactory(objectContext).FindFirst("ExternalID like '%," + _pRace + ",%' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListRaceFactory(objectContext).FindFirst("ExternalID like '" + _pRace + ",%' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListRaceFactory(objectContext).FindFirst("ExternalID like '%," + _pRace + "' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListRaceFactory(objectContext).FindFirst("ExternalID like '" + _pRace + "' and Inactive=0");
                            if (_race == null)
                            {
                                logErrors.LogErrorMessage(new HL7InterfaceException(7, _pRace, "ADTA31", objectContext, message.HL7MessageUid));
                                return;
                            }
                            SetRelPersonRace(objectContext, _p, _race);
                        }
                        
                        //Patient panel Email
                        string _pEmail1 = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Email1']", _xmlMessageMap), _xmlHL7Message);
                        if (_pEmail1 != "")
                        {
                            _p.Person.Email1 = _pEmail1;

                        }
                        else
                        {
                            _p.Person.Email1 = null;
                        }

                        //Patient Panel Patient Address1
                            string _pAddress1Address1;
                            string _pAddress1Address2;
                            string _pAddress1City;
                            string _pAddress1State;
                            string _pAddress1PostalCode;
                            string _pAddress1Country;
                           _pAddress1Address1 = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address1']", _xmlMessageMap), _xmlHL7Message); 
                           _pAddress1Address2 = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Address2']", _xmlMessageMap), _xmlHL7Message); 
                           _pAddress1City = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.City']", _xmlMessageMap), _xmlHL7Message); 
                           _pAddress1State = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.State']", _xmlMessageMap), _xmlHL7Message);
                           // The state is cut to its first three characters, so a longer value
                           // such as a spelled-out name keeps only three letters. The same rule is
                           // applied to the guarantor's state further down.
                           if (_pAddress1State.Length > 3) {
                                _pAddress1State = _pAddress1State.Substring(0, 3);
                           }   
                           _pAddress1PostalCode = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Zip']", _xmlMessageMap), _xmlHL7Message);
                           _pAddress1Country = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Address1.Country']", _xmlMessageMap), _xmlHL7Message);
                        
                        // If any of the six address parts arrives, every part is rewritten, with
                        // null for the missing ones. If all six are empty, the person's Address1
                        // object is deleted.
                        if (_pAddress1Address1 != "" || _pAddress1Address2 != "" || _pAddress1City != "" || _pAddress1State != "" || _pAddress1PostalCode != "" || _pAddress1Country != "")
                        {
                            if (_pAddress1Address1 != "")
                            {
                                _p.Person.Address1.Address1 = _pAddress1Address1;

                            }
                            else
                            {
                                _p.Person.Address1.Address1 = null;
                            }

                            if (_pAddress1Address2 != "")
                            {
                                _p.Person.Address1.Address2 = _pAddress1Address2;

                            }
                            else
                            {
                                _p.Person.Address1.Address2 = null;
                            }

                            if (_pAddress1City != "")
                            {
                                _p.Person.Address1.City = _pAddress1City;

                            }
                            else
                            {
                                _p.Person.Address1.City = null;
                            }

                            if (_pAddress1State != "")
                            {
                                _p.Person.Address1.State = _pAddress1State;

                            }
                            else
                            {
                                _p.Person.Address1.State = null;
                            }

                            if (_pAddress1PostalCode != "")
                            {
                                _p.Person.Address1.Zip = _pAddress1PostalCode;

                            }
                            else
                            {
                                _p.Person.Address1.Zip = null;
                            }

                            if (_pAddress1Country != "")
                            {
                                _p.Person.Address1.Country = _pAddress1Country;

                            }
                            else
                            {
                                _p.Person.Address1.Country = null;
                            }
                        }
                        else
                        {
                            _p.Person.Address1.Delete();
                        }

                        //Patient Panel Home Phone

                        string _homePhoneType = "";
                       // The home number can come whole from Phone1.PhoneNumber or in three
                       // pieces. The pieces are only used when the whole number is empty. They are
                       // concatenated with no separators, so area and number run together as
                       // digits.
                       string _pHomePhone =  CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", _xmlMessageMap), _xmlHL7Message); 
                       string _pHomePhoneAreaCode = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberArea']", _xmlMessageMap), _xmlHL7Message); 
                       string _pHomePhoneNumber = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumber']", _xmlMessageMap), _xmlHL7Message); 
                       string _pHomePhoneNumberExt = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.sPhoneNumberExt']", _xmlMessageMap), _xmlHL7Message); 
                        
                        if (_pHomePhone == "")
                        {
                            _pHomePhone = _pHomePhoneAreaCode + _pHomePhoneNumber + _pHomePhoneNumberExt;

                        }

                        if (_pHomePhone != "")
                        {
                            string _field;
                            // The type string comes from the mapping entry itself, not from the
                            // HL7 data, and only when Phone1 is not already complete. Otherwise
                            // _homePhoneType keeps its current value. That is "" here, which sends
                            // it to GetPhoneType below.
                            if (!_p.Person.Phone1.IsComplete)
                            {
                                _homePhoneType = GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']", _xmlMessageMap);
                            }
                            _field = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone1.PhoneNumber']";
                            // The map may name the type directly. Substring(5) drops the first
                            // five characters "//Tel", so "//TelHome" gives "Home" and
                            // "//TelWorking" gives "Working". Any other text makes GetPhoneType
                            // work out the type from the number and the mapping entry.
                            if (_homePhoneType == "//TelHome" || _homePhoneType == "//TelWorking")
                            {
                                _homePhoneType = _homePhoneType.Substring(5);
                            }
                            else
                            {

                                _homePhoneType = ProcessorMessageBase.GetPhoneType(_pHomePhone, _xmlMessageMap, _field);
                            }
                            // GetPhoneNumber reshapes the raw number using the same mapping entry.
                            // The type is set on the phone before the number is assigned.
                            _pHomePhone = ProcessorMessageBase.GetPhoneNumber(_pHomePhone, _xmlMessageMap, _field);

                            _p.Person.Phone1.SetPhoneType(_p.Context, _homePhoneType);
                            _p.Person.Phone1.PhoneNumber = _pHomePhone;
                        }
                        else
                        {
                            // With no home number in either form, Phone1 is deleted from the
                            // person.
                            _p.Person.Phone1.Delete();
                        }

                        //Patient Panel Work Phone
                        string _pWorkPhone = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", _xmlMessageMap), _xmlHL7Message);
                         string _pWorkPhoneAreaCode = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberArea']", _xmlMessageMap), _xmlHL7Message);
                         string _pWorkPhoneNumber = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumber']", _xmlMessageMap), _xmlHL7Message);
                         string _pWorkPhoneNumberExt = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.sPhoneNumberExt']", _xmlMessageMap), _xmlHL7Message);
                        // The work phone uses the same whole-or-pieces rule as the home phone, but
                        // reads the Phone2 mappings.
                        if (_pWorkPhone == "")
                        {
                            _pWorkPhone = _pWorkPhoneAreaCode + _pWorkPhoneNumber + _pWorkPhoneNumberExt;

                        }
                        if (_pWorkPhone != "" )
                        {
                            string _field;
                            // This block reuses the _homePhoneType variable. When Phone2 is
                            // already complete, the value left from the home-phone block is tested
                            // again. That value is never "//TelHome" or "//TelWorking", so
                            // GetPhoneType decides. If no work number arrives, Phone2 is left as
                            // it is.
                            if (!_p.Person.Phone2.IsComplete)
                            {
                                _homePhoneType = GetXPathValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']", _xmlMessageMap);
                            }
                            _field = "//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Phone2.PhoneNumber']";
                            if (_homePhoneType == "//TelHome" || _homePhoneType == "//TelWorking")
                            {
                                _homePhoneType = _homePhoneType.Substring(5);
                            }
                            else
                            {

                                _homePhoneType = ProcessorMessageBase.GetPhoneType(_pWorkPhone, _xmlMessageMap, _field);
                            }

                            _pWorkPhone = ProcessorMessageBase.GetPhoneNumber(_pWorkPhone, _xmlMessageMap, _field);

                            _p.Person.Phone2.SetPhoneType(_p.Context, _homePhoneType);
                            _p.Person.Phone2.PhoneNumber = _pWorkPhone;
                        }

                        //Patient Panel Patient Contact
                        cyviRix.Prm.BusinessObject.PersonContactFactory _contactFactory = new cyviRix.Prm.BusinessObject.PersonContactFactory(objectContext);
                        // The contact's name and phone are read from PV1 mappings, not PID ones.
                        string _pContactPerson = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonContact.Person.Name']", _xmlMessageMap), _xmlHL7Message);
                         string _pContactPersonPhone = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonContact.Person.Phone1.PhoneNumber']", _xmlMessageMap), _xmlHL7Message);
                        string _pContactPersonLastName = "";
                        string _pContactPersonFirstName = "";
                        if (_pContactPerson != "")
                        {
                            // The name is split on commas. "Last,First" fills both parts, a value
                            // with no comma fills only the last name, and parts after the second
                            // are ignored.
                            string[] _pContactPersonSlipts = _pContactPerson.Split(',');
                            if (_pContactPersonSlipts.Length == 1)
                            {
                                _pContactPersonLastName = _pContactPersonSlipts[0];
                            }
                            else if (_pContactPersonSlipts.Length > 1)
                            {
                                _pContactPersonLastName = _pContactPersonSlipts[0];
                                _pContactPersonFirstName = _pContactPersonSlipts[1];
                            }

                            // A new PersonContact is added only when the collection lacks the
                            // first contact stored for this person. From here on, index 0 of the
                            // collection is the contact that gets updated.
                            if (!_p.Person.PersonContactPerson.Contains(new PersonContactFactory(objectContext).FindFirst("PersonUid={0}", _p.Person.PersonUid)))
                            {
                                _p.Person.PersonContactPerson.Add(new PersonContactFactory(objectContext).CreateObject());

                            }
                            // The existing contact person is reused only if its uid matches and
                            // its last and first names match the incoming ones, with quotes
                            // doubled. Otherwise a new Person is created, so a changed name makes
                            // a new contact person instead of renaming the old one.
                            _p.Person.PersonContactPerson[0].ContactPerson = new PersonFactory(objectContext).FindFirst("LastName like'" + _pContactPersonLastName.Replace("'", "''") + "' and  FirstName like'" + _pContactPersonFirstName.Replace("'", "''") + "' and PersonUid={0}", _p.Person.PersonContactPerson[0].ContactPersonUid) == null ? new PersonFactory(objectContext).CreateObject() : new PersonFactory(objectContext).FindFirst("LastName like'" + _pContactPersonLastName.Replace("'", "''") + "' and  FirstName like'" + _pContactPersonFirstName.Replace("'", "''") + "' and PersonUid={0}", _p.Person.PersonContactPerson[0].ContactPersonUid);
                            _p.Person.PersonContactPerson[0].ContactPerson.LastName = _pContactPersonLastName;
                            _p.Person.PersonContactPerson[0].ContactPerson.FirstName = _pContactPersonFirstName;
                            // A contact phone is always stored as the home type. Without one, the
                            // contact's Phone1 is deleted.
                            if (_pContactPersonPhone != "")
                            {
                                _p.Person.PersonContactPerson[0].ContactPerson.Phone1.SetPhoneType(_p.Context, SystemGuid.PhoneType_Home);
                                _p.Person.PersonContactPerson[0].ContactPerson.Phone1.PhoneNumber = _pContactPersonPhone;

                            }
                            else
                            {
                                _p.Person.PersonContactPerson[0].ContactPerson.Phone1.Delete();
                            }

                        }

                        //Patient panel PatientEmployer
                        cyviRix.Prm.BusinessObject.EmployerFactory _employerFactory = new cyviRix.Prm.BusinessObject.EmployerFactory(objectContext);
                        cyviRix.Prm.BusinessObject.CorporationFactory _corporationFactory = new cyviRix.Prm.BusinessObject.CorporationFactory(objectContext);
                        cyviRix.Prm.BusinessObject.PersonEmployerFactory _personEmployerFactory = new cyviRix.Prm.BusinessObject.PersonEmployerFactory(objectContext);
                        
                        string _pEmployerCorporation = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'PersonEmployer.Employer.Corporation.Name']", _xmlMessageMap), _xmlHL7Message);
                        string _pEmployerCorporationPhone = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName  = 'PersonEmployer.Employer.Corporation.Phone1.PhoneNumber']", _xmlMessageMap), _xmlHL7Message);
                        if (_pEmployerCorporation != "")
                        {
                            // The same add-if-absent pattern as for contacts keeps one
                            // PersonEmployer at index 0, which is then updated.
                            if (!_p.Person.PersonEmployerPerson.Contains(new PersonEmployerFactory(objectContext).FindFirst("PersonUid={0}", _p.Person.PersonUid)))
                            {
                                _p.Person.PersonEmployerPerson.Add(new PersonEmployerFactory(objectContext).CreateObject());

                            }
                            // The corporation is matched by name or created new. Its Name is then
                            // set to the incoming spelling. An employer is reused by
                            // CorporationUid or created for it, so one corporation maps to one
                            // employer.
                            Corporation _corporation = new CorporationFactory(objectContext).FindFirst("Name like'" + _pEmployerCorporation.Replace("'", "''") + "'") == null ? new CorporationFactory(objectContext).CreateObject() : new CorporationFactory(objectContext).FindFirst("Name like'" + _pEmployerCorporation.Replace("'", "''") + "'");
                            _corporation.Name = _pEmployerCorporation;
                            Employer _employer = new EmployerFactory(objectContext).FindFirst("CorporationUid={0}", _corporation.CorporationUid) == null ? new EmployerFactory(objectContext).CreateObject(_corporation.CorporationUid) : new EmployerFactory(objectContext).FindFirst("CorporationUid={0}", _corporation.CorporationUid);
                            _p.Person.PersonEmployerPerson[0].Person = new PersonFactory(objectContext).FindFirst("PersonUid={0}", _p.Person.PersonUid);
                            // The link uses the employer's CorporationUid as EmployerUid, so the
                            // employer is keyed by its corporation. The employer phone is only
                            // written when one arrives and is typed as work.
                            _p.Person.PersonEmployerPerson[0].EmployerUid = _employer.CorporationUid;
                            if (_pEmployerCorporationPhone != "")
                            {
                                _p.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.PhoneNumber = _pEmployerCorporationPhone;
                                _p.Person.PersonEmployerPerson[0].Employer.Corporation.Phone1.SetPhoneType(_p.Context, SystemGuid.PhoneType_Work);
                            }
                        }
                        #region Attending
                        //Patient Panel Attending
                        cyviRix.Prm.BusinessObject.ViewProviderFactory _viewprovider = new cyviRix.Prm.BusinessObject.ViewProviderFactory(objectContext);
                        // Attending provider and service site come from PV1 mappings. Both lookups
                        // use only the four ExternalID patterns, with no ANSICode, Name or
                        // Inactive steps.
                        string _pAttending = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.Provider.Person.ExternalID']", _xmlMessageMap), _xmlHL7Message);
                        string _pFacility = CommonBase.GetHL7FieldValue(GetXPathValue("//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ServiceSite.ExternalID']", _xmlMessageMap), _xmlHL7Message);
                        
                        cyviRix.Prm.BusinessObject.ListServiceSiteFactory _facilityFactory = new cyviRix.Prm.BusinessObject.ListServiceSiteFactory(objectContext);
                       Guid _pFacilityid = Guid.Empty;

                        if (_pAttending != "")
                        {
                            cyviRix.Prm.BusinessObject.ViewProvider _provider = new cyviRix.Prm.BusinessObject.ViewProviderFactory(objectContext).FindFirst("ExternalID like '" + _pAttending + "'", null) == null ? new cyviRix.Prm.BusinessObject.ViewProviderFactory(objectContext).FindFirst("ExternalID like '%," + _pAttending + "'") == null ? new cyviRix.Prm.BusinessObject.ViewProviderFactory(objectContext).FindFirst("ExternalID like '" + _pAttending + ",%'") == null ? new cyviRix.Prm.BusinessObject.ViewProviderFactory(objectContext).FindFirst("ExternalID like '%," + _pAttending + ",%'") : new cyviRix.Prm.BusinessObject.ViewProviderFactory(objectContext).FindFirst("ExternalID like '" + _pAttending + ",%'") : new cyviRix.Prm.BusinessObject.ViewProviderFactory(objectContext).FindFirst("ExternalID like '%," + _pAttending + "'") : new cyviRix.Prm.BusinessObject.ViewProviderFactory(objectContext).FindFirst("ExternalID like '" + _pAttending + "'");
                            if (_provider == null)
                            {
                                logErrors.LogErrorMessage(new HL7InterfaceException(9, _pAttending, "ADTA31", objectContext, message.HL7MessageUid));
                                return;
                            }
                            // The patient stores the provider's PersonUid. An unknown provider
                            // logs error 9 and stops.
                            _p.ProviderUid = _provider.PersonUid;
                        }

                        if (_pFacility != "")
                        {
                            // An unknown site logs error 10 and stops. An empty site value keeps
                            // the patient's current site.
                            _p.ServiceSite = new cyviRix.Prm.BusinessObject.ListServiceSiteFactory(objectContext).FindFirst("ExternalID like '" + _pFacility + "'", null) == null ? new cyviRix.Prm.BusinessObject.ListServiceSiteFactory(objectContext).FindFirst("ExternalID like '%," + _pFacility + "'") == null ? new cyviRix.Prm.BusinessObject.ListServiceSiteFactory(objectContext).FindFirst("ExternalID like '" + _pFacility + ",%'") == null ? new cyviRix.Prm.BusinessObject.ListServiceSiteFactory(objectContext).FindFirst("ExternalID like '%," + _pFacility + ",%'") : new cyviRix.Prm.BusinessObject.ListServiceSiteFactory(objectContext).FindFirst("ExternalID like '" + _pFacility + ",%'") : new cyviRix.Prm.BusinessObject.ListServiceSiteFactory(objectContext).FindFirst("ExternalID like '%," + _pFacility + "'") : new cyviRix.Prm.BusinessObject.ListServiceSiteFactory(objectContext).FindFirst("ExternalID like '" + _pFacility + "'");
                            if (_p.ServiceSite == null)
                            {
                                logErrors.LogErrorMessage(new HL7InterfaceException(10, _pFacility, "ADTA31", objectContext, message.HL7MessageUid));
                                return;
                            }
                        }
                        #endregion
                        //Patient panel Guarantor
                        string _pGarantorExternalID = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'ExternalID']", _xmlMessageMap), _xmlHL7Message);
                        string _pGarantorLastName = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'LastName']", _xmlMessageMap), _xmlHL7Message);
                        string _pGarantorRelationship = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Relationship.Name']", _xmlMessageMap), _xmlHL7Message);
                        if (_pGarantorExternalID != null && _pGarantorExternalID != "")
                        {
                            string _pGarantorSSN = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'SocialSecurityNumber']", _xmlMessageMap), _xmlHL7Message);
                            // An existing responsible party with this ExternalID supplies the
                            // guarantor's Person. If there is no such party, or its person cannot
                            // be found, a new Person is created. Either way _Person is non-null
                            // from here on.
                            cyviRix.Prm.BusinessObject.AccountResponsibleParty _AccountResponsibleParty = new AccountResponsiblePartyFactory(objectContext).FindFirst("ExternalID={0}", _pGarantorExternalID);
                            Person _Person = null;
                            if (_AccountResponsibleParty != null)
                            {
                                _Person = new PersonFactory(objectContext).FindFirst("PersonUid={0} ", _AccountResponsibleParty.PersonUid);
                            }
                            if (_Person == null)
                            {
                                _Person = new cyviRix.Prm.BusinessObject.PersonFactory(objectContext).CreateObject();
                            }
                            string _pGarantorFirstName = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'FirstName']", _xmlMessageMap), _xmlHL7Message);
                            string _pGarantorMiddleName = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'MiddleName']", _xmlMessageMap), _xmlHL7Message);
                          string  _pGarantorHomePhone = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Phone1.PhoneNumber']", _xmlMessageMap), _xmlHL7Message);
                            string _pGarantorWorkPhone = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Phone2.PhoneNumber']", _xmlMessageMap), _xmlHL7Message);
                            string _pGarantorGender = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Gender.ANSICode']", _xmlMessageMap), _xmlHL7Message); 
                            string _pGarantorBirthdate = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Birthdate']", _xmlMessageMap), _xmlHL7Message);

                             // The guarantor birthdate gets the same reformatting as the death
                             // date: timestamps longer than ten characters are padded and split,
                             // eight-character dates get dashes, and ten-character or other
                             // lengths pass through. Eight zeros are skipped and later clear the
                             // birthdate.
                             if (_pGarantorBirthdate != "" && _pGarantorBirthdate != "00000000")
                       {
                           string _pGarantorBirthdateDate = null;
                           string _pGarantorBirthdateTime = "";
                           if (_pGarantorBirthdate.Length > 10)
                           {

                               _pGarantorBirthdate = _pGarantorBirthdate.PadRight(14, '0');
                               _pGarantorBirthdateDate = _pGarantorBirthdate.Substring(0, 8).ToString();
                               _pGarantorBirthdateTime = _pGarantorBirthdate.Substring(8, 2) + ":" + _pGarantorBirthdate.Substring(10, 2) + ":" + _pGarantorBirthdate.Substring(12);
                               _pGarantorBirthdateDate = _pGarantorBirthdateDate.Insert(4, "-").Insert(7, "-");
                               _pGarantorBirthdate = _pGarantorBirthdateDate + " " + _pGarantorBirthdateTime;
                           }
                           else if (_pGarantorBirthdate.Length != 10)
                           {
                               if (_pGarantorBirthdate.Length == 8)
                               {
                                   _pGarantorBirthdate = _pGarantorBirthdate.Insert(4, "-").Insert(7, "-");
                               }
                           }
                       }
                            #region populate person
                            if (_Person != null)
                            {

                                //SSN
                                if (_pGarantorSSN != "")
                                {
                                    _Person.SocialSecurityNumber = _pGarantorSSN;
                                }
                                else
                                {
                                    _Person.SetProperty("SocialSecurityNumber", null);
                                }
                                //FirstName
                                if (_pGarantorFirstName != "")
                                {
                                    _Person.FirstName = _pGarantorFirstName;
                                }
                                else
                                {
                                    _Person.FirstName = _patientFirstName;
                                }
                                //MiddleName
                                if (_pGarantorMiddleName != "")
                                {
                                    _Person.MiddleName = _pGarantorMiddleName;

                                }
                                else
                                {
                                    _Person.MiddleName = _patientMiddleName;
                                }
                                //LastName
                                if (_pGarantorLastName != "")
                                {
                                    _Person.LastName = _pGarantorLastName;

                                }
                                else
                                {
                                    _Person.LastName = _patientLastName;
                                }
                                //Birthdate
                                if (_pGarantorBirthdate != "" && _pGarantorBirthdate != "00000000")
                                {
                                    _Person.Birthdate = Convert.ToDateTime(_pGarantorBirthdate);
                                }
                                else
                                {
                                    _Person.SetProperty("Birthdate", null);
                                }
                                // The modification time is stamped in UTC whenever the guarantor
                                // is populated, even if nothing else changed.
                                _Person.LastModifiedDate = DateTime.UtcNow;
                                //Gender
                                if (_pGarantorGender != "")
                                {
                                    // The guarantor gender uses the six-step cascade with
                                    // Inactive=0, unlike the patient's gender lookup. An unmatched
                                    // value logs error 3 under the type text "ADTA04" and stops.
                                    _Person.Gender = new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '" + _pGarantorGender + "' and Inactive=0", null) == null ? new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '%," + _pGarantorGender + "' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '" + _pGarantorGender + ",%' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '%," + _pGarantorGender + ",%' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ANSICode like '" + _pGarantorGender + "' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("Name like '" + _pGarantorGender + "' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ANSICode like '" + _pGarantorGender + "' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '%," + _pGarantorGender + ",%' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '" + _pGarantorGender + ",%' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '%," + _pGarantorGender + "' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListGenderFactory(objectContext).FindFirst("ExternalID like '" + _pGarantorGender + "' and Inactive=0");
                                    if (_Person.Gender == null)
                                    {
                                        logErrors.LogErrorMessage(new HL7InterfaceException(3, _pGarantorGender, "ADTA04", objectContext, message.HL7MessageUid));
                                        return;
                                    }


                                }

                                //address1
                                string _pGarantorAddress1 = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.Address1']", _xmlMessageMap), _xmlHL7Message);
                                string _pGarantorAddress2 = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.Address2']", _xmlMessageMap), _xmlHL7Message);
                                string _pGarantorAddressCity = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.City']", _xmlMessageMap), _xmlHL7Message);
                                string _pGarantorAddressState = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.State']", _xmlMessageMap), _xmlHL7Message);
                                if (_pGarantorAddressState.Length > 3)
                                    {
                                        _pGarantorAddressState = _pGarantorAddressState.Substring(0, 3);
                                    }
                                string _pGarantorAddressZip = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.Zip']", _xmlMessageMap), _xmlHL7Message);
                                string _pGarantorAddressCountry = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'GT1']/HL7FieldMapping[@FieldName = 'Address.Country']", _xmlMessageMap), _xmlHL7Message);
                                // Unlike the patient's address, empty guarantor address parts
                                // leave stored values in place. Only non-empty parts overwrite,
                                // and the address is never deleted here.
                                if (_pGarantorAddress1 != "" || _pGarantorAddress2 != "" || _pGarantorAddressCity != "" || _pGarantorAddressState != "" || _pGarantorAddressZip != "" || _pGarantorAddressCountry != "")
                                {
                                    if (_pGarantorAddress1 != "")
                                    {
                                        _Person.Address1.Address1 = _pGarantorAddress1;

                                    }

                                    if (_pGarantorAddress2 != "")
                                    {
                                        _Person.Address1.Address2 = _pGarantorAddress2;

                                    }

                                    if (_pGarantorAddressCity != "")
                                    {
                                        _Person.Address1.City = _pGarantorAddressCity;

                                    }

                                    if (_pGarantorAddressState != "")
                                    {
                                        _Person.Address1.State = _pGarantorAddressState;

                                    }

                                    if (_pGarantorAddressZip != "")
                                    {
                                        _Person.Address1.Zip = _pGarantorAddressZip;

                                    }

                                    if (_pGarantorAddressCountry != "")
                                    {
                                        _Person.Address1.Country = _pGarantorAddressCountry;

                                    }
                                }
                               


                                //HomePhone
                                if (_pGarantorHomePhone != "")
                                {
                                    _Person.Phone1.SetPhoneType(_Person.Context, SystemGuid.PhoneType_Home);
                                    _Person.Phone1.PhoneNumber = _pGarantorHomePhone;
                                }

                                //WorkPhone
                                if (_pGarantorWorkPhone != "")
                                {
                                    _Person.Phone2.SetPhoneType(_Person.Context, SystemGuid.PhoneType_Home);
                                    _Person.Phone2.PhoneNumber = _pGarantorWorkPhone;
                                }
                            }
                            #endregion
                            // A guarantor sent with neither last nor first name counts as the
                            // patient, so the relationship is forced to "SELF" whatever the
                            // message says.
                            if (_pGarantorLastName == "" && _pGarantorFirstName == "")
                            {
                                _pGarantorRelationship = "SELF";
                            }

                            // The responsible party is found by the guarantor's PersonUid, not by
                            // the ExternalID searched earlier, and is created and linked if
                            // missing. Its ExternalID is then overwritten with the incoming one.
                            AccountResponsibleParty _responsibleParty = new AccountResponsiblePartyFactory(objectContext).FindFirst("PersonUid={0}", _Person.PersonUid);
                            if (_responsibleParty == null)
                            {
                                _responsibleParty = new AccountResponsiblePartyFactory(objectContext).CreateObject();
                                _responsibleParty.PersonUid = _Person.PersonUid;
                            }
                            _responsibleParty.ExternalID = _pGarantorExternalID;
                            // Only the patient's main account (IsMain=1) is pointed at the
                            // responsible party and relationship. If the patient has no main
                            // account, the party is still created or updated but linked to
                            // nothing.
                            Account _Account = new AccountFactory(objectContext).FindFirst("PersonUid={0} and IsMain=1", _p.PersonUid);
                            if (_Account != null)
                            {
                                _Account.AccountResponsiblePartyUid = _responsibleParty.AccountResponsiblePartyUid;
                            }
                            if (_pGarantorRelationship != "")
                            {
                                // The relationship uses the six-step cascade with Inactive=0. An
                                // unmatched value logs a code-0 error naming the value and stops,
                                // even when no main account exists.
                                ListRelationship _relationship = new cyviRix.Prm.BusinessObject.ListRelationshipFactory(objectContext).FindFirst("ExternalID like '" + _pGarantorRelationship + "' and Inactive=0", null) == null ? new cyviRix.Prm.BusinessObject.ListRelationshipFactory(objectContext).FindFirst("ExternalID like '%," + _pGarantorRelationship + "' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListRelationshipFactory(objectContext).FindFirst("ExternalID like '" + _pGarantorRelationship + ",%' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListRelationshipFactory(objectContext).FindFirst("ExternalID like '%," + _pGarantorRelationship + ",%' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListRelationshipFactory(objectContext).FindFirst("ANSICode like '" + _pGarantorRelationship + "' and Inactive=0") == null ? new cyviRix.Prm.BusinessObject.ListRelationshipFactory(objectContext).FindFirst("Name like '" + _pGarantorRelationship + "' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListRelationshipFactory(objectContext).FindFirst("ANSICode like '" + _pGarantorRelationship + "' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListRelationshipFactory(objectContext).FindFirst("ExternalID like '%," + _pGarantorRelationship + ",%' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListRelationshipFactory(objectContext).FindFirst("ExternalID like '" + _pGarantorRelationship + ",%' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListRelationshipFactory(objectContext).FindFirst("ExternalID like '%," + _pGarantorRelationship + "' and Inactive=0") : new cyviRix.Prm.BusinessObject.ListRelationshipFactory(objectContext).FindFirst("ExternalID like '" + _pGarantorRelationship + "' and Inactive=0");
                                if (_relationship == null)
                                {
                                    logErrors.LogErrorMessage(new HL7InterfaceException(0, "Insurance Segment::Relation to Patient not found. With ExternalID or ANSICODE :" + _pGarantorRelationship, "ADTA31", objectContext, message.HL7MessageUid));
                                    return;
                                }
                                if (_Account != null)
                                {
                                    _Account.ResponsiblePartyRelationshipUid = _relationship.RelationshipUid;
                                }
                            }
                            else
                            {
                                // An empty relationship falls back to the row whose Name matches
                                // "other". If that row is missing, a code-0 error is logged and
                                // processing stops.
                                ListRelationship _OtherRelationship = new ListRelationshipFactory(objectContext).FindFirst("Name LIKE 'other'");
                                if (_OtherRelationship == null)
                                {
                                    logErrors.LogErrorMessage(new HL7InterfaceException(0, "Insurance Segment::Relation to Patient not found. With ExternalID or ANSICODE : Other ", "ADTA31", objectContext, message.HL7MessageUid));
                                    return;
                                }
                                if (_Account != null)
                                {
                                    _Account.ResponsiblePartyRelationshipUid = _OtherRelationship.RelationshipUid;
                                }
                            }
                        }

                        string _ret;
                        //IN1 Segment
                        GenericFunctions gf = new GenericFunctions(message.MessageType, objectContext);

                        // GenericInsuranceSegment handles the insurance segment for the patient
                        // and returns a status string. A result starting with "Error" counts as
                        // failure.
                        _ret = gf.GenericInsuranceSegment(_xmlHL7Message, _xmlMessageMap, _p);
                       
                        // RejectCleanTables runs before the insurance result is checked, so it
                        // runs on both the failure and the success path.
                        CommonBase.RejectCleanTables(objectContext);

                        // The stored HL7Message row is fetched by uid so its status can be updated
                        // in the same context as the patient changes.
                        HL7Message _hl7Message = _hl7msg.FindUnique("HL7MessageUid={0}", message.HL7MessageUid);

                        if (_ret.StartsWith("Error"))
                        {
                            logErrors.LogErrorMessage(new HL7InterfaceException(0, _ret, "ADTA31", objectContext, message.HL7MessageUid));
                            return;
                        }
                        else
                        {
                            // SaveChanges here is the point where all patient, guarantor and
                            // insurance edits are saved together with the new message status.
                            // Every earlier return skips it.
                            _hl7Message.Status = HL7MessageStatus.GoodNoResponseSent;
                            _hl7Message.LastModifiedDate = System.DateTime.UtcNow;
                            objectContext.SaveChanges();
                            
                            // The status is also set on the HL7Message reached through the message
                            // object passed in, after the save.
                            message.HL7Message.Status = HL7MessageStatus.GoodNoResponseSent;
                        }

            #region (3) : Deleting HL7MessageError DataConsumption
            // FindFirst returns at most one error row for this message. It is deleted and saved,
            // so one earlier error entry is removed for each successful run.
            HL7MessageError hl7Error = new HL7MessageErrorFactory(objectContext).FindFirst("HL7MessageUid = {0}", message.HL7MessageUid);
            if (hl7Error != null)
            {
                hl7Error.Delete();
                objectContext.SaveChanges();
            }
            #endregion (3) : Deleting HL7MessageError DataConsumption
        }

        #endregion
    }
}
