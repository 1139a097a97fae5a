/*
 * Builds a new Patient business object from the recordTarget section of a QRDA document that the
 * caller has already loaded and bound to an HL7 namespace prefix. The patient gets a unique ID
 * generated by the database, and its medical record number and names come from the caller's match
 * targets. Demographics are read straight from the XML. Coded values such as patient class,
 * gender, ethnicity, race and language are resolved against lookup lists through the same six-step
 * search. Address, phone and email are filled last, all objects are created in the caller's
 * ObjectContext, and the populated patient is returned.
 */
using System;
using System.Xml;
using System.Data;
using System.IO.Compression;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

using cyviRix.Framework.Types;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using AppService.Frameworks.Core;
using cyviRix.Prm.BusinessObject;

using Neo;
using Neo.Core;
using Neo.Core.PrmCollections;
using Neo.Framework;
using Neo.Framework.Prm;
using Neo.BusinessObjectDB;
using Neo.Database;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class ProcessQRDA : CCDABatchImport, IInterfaceProcessor
    {
        /// <summary>
        /// targets supplies the already extracted MedicalRecordNumber, LastName and FirstName, and
        /// xmlNSMgr must map the HL7 prefix used in every XPath here. The patient node selected
        /// below must exist, because the demographic lookups call SelectSingleNode on it without a
        /// null check.
        /// </summary>
        private Patient CreatePatientFromQRDA(PatientMatchTargets targets, XmlDocument objXmlDocument, XmlNamespaceManager xmlNSMgr, ObjectContext objectContext, HL7Message hL7Message)
        {
            // for QRDA, use recordTarget:patientRole:id extension for account number
            // look for /ClinicalDocument/recordTarget/patientRole ONCE and only get children from there
            XmlNode objXMLNodePatientRole_PatientData = objXmlDocument.SelectSingleNode("//HL7:recordTarget/HL7:patientRole/HL7:patient", xmlNSMgr);
            // The patient is created in objectContext, the same context that every lookup and
            // relation factory below uses.
            Patient objPatient = new PatientFactory(objectContext).CreateObject();

            // INSERTING THE EXTERNAL ID
            object objExternalID = null;
            string strPatientIDValue = null;
            // Every QRDA patient gets the fixed class code "O", which the patient class lookup
            // below resolves to a list row.
            string strPatientClass = "O";

            // GetUniqueID is called with the table and column names as parameters, and its single
            // scalar result becomes the patient's ExternalID.
            DbObjectContextCommand dbObjectContextCommand = new DbObjectContextCommand("EXECUTE GetUniqueID @TableName, @Constraint");

            dbObjectContextCommand.AddParameter("@TableName", "Patient");
            dbObjectContextCommand.AddParameter("@Constraint", "ExternalId");

            // Only SqlException is caught. On a database error strPatientIDValue stays null, so no
            // ExternalID is set and the medical record number fallback below also receives null.
            try
            {
                objExternalID = objectContext.ExecuteScalar(dbObjectContextCommand);   //  2007/10/05   integer
                // ToString turns the generated ID into text; a null scalar would throw
                // NullReferenceException here, and the SqlException handler does not catch that.
                strPatientIDValue = objExternalID.ToString();                                      //  2007/10/05   string converted
            }
            catch (System.Data.SqlClient.SqlException exDb)
            {
                // The message is kept only in this local, so the error neither reaches the caller
                // nor stops the import.
                string strError = exDb.Message;
            }

            if (strPatientIDValue != null && strPatientIDValue != "")
            {
                objPatient.ExternalID = strPatientIDValue;  // insert a unique ID for every new Patient;	2007/10/05
            }

                // The medical record number comes from the match targets, not from the XML.
                string strMedicalRecordNumber = targets.GetValue("MedicalRecordNumber");
                
                // Empty, null or longer than 25 characters falls back to the generated ID. For
                // example, a 30-character number is discarded and the patient gets the GetUniqueID
                // value instead, which may be null after a failed call.
                if (strMedicalRecordNumber == "" || strMedicalRecordNumber == null || strMedicalRecordNumber.Length > 25)
                {
                    objPatient.MedicalRecordNumber = strPatientIDValue;
                }
                else
                {
                    objPatient.MedicalRecordNumber = strMedicalRecordNumber;
                }

                // patient class
                if (strPatientClass != "" && strPatientClass != null)
                {
                    // Six searches run in order and the first non-null row wins: exact ExternalID,
                    // ExternalID ending in ",O", starting with "O,", containing ",O,", then
                    // ANSICode and finally Name. A row whose ExternalID is "I,O" is found by the
                    // second step. If all six miss, PatientClass is set to null. Because
                    // strPatientClass is the constant "O", this block always runs.
                    objPatient.PatientClass = (ListPatientClass)new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { strPatientClass })
                                            ?? (ListPatientClass)new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strPatientClass })
                                            ?? (ListPatientClass)new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { strPatientClass + ",%" })
                                            ?? (ListPatientClass)new ListPatientClassFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strPatientClass + ",%" })
                                            ?? (ListPatientClass)new ListPatientClassFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { strPatientClass })
                                            ?? (ListPatientClass)new ListPatientClassFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { strPatientClass });
                }

                    // A null name passes this check and is assigned, because only the empty string
                    // is excluded.
                    if (targets.GetValue("LastName") != "")
                    {
                        objPatient.Person.LastName = targets.GetValue("LastName");
                    }

                    if (targets.GetValue("FirstName") != "")
                    {
                        objPatient.Person.FirstName = targets.GetValue("FirstName");
                    }

                //	2008/08/20   This tag was constantly inserted _after_ the DB insert operation
                //	          so marking patients as imported from a file was not working.
                //	          Solution: move it to somewhere before the DB insert and add it to notes 
                //	          for the time being because there is no xml-defined tag in this import.
                objPatient.Person.Notes = "QRDAImport";
                
                    // Birth time is the HL7 timestamp in the value attribute, which begins with
                    // the date as yyyyMMdd.
                    XmlNode objXMLNodeBirthTime = objXMLNodePatientRole_PatientData.SelectSingleNode("HL7:birthTime", xmlNSMgr);
                    if (objXMLNodeBirthTime != null && objXMLNodeBirthTime.Attributes["value"] != null && objXMLNodeBirthTime.Attributes["value"].InnerText != "")
                    {
                        string strBirthtime = objXMLNodeBirthTime.Attributes["value"].Value;
                        // Slashes are inserted after the year and the month, so "19800512" becomes
                        // "1980/05/12". A value shorter than six characters makes one of the
                        // Insert calls throw ArgumentOutOfRangeException.
                        strBirthtime = strBirthtime.Insert(4, "/").Insert(7,"/");

                        string[] formats = { "MM/dd/yyyy hh:mm:ss tt", 
                                                   "MM/d/yyyy hh:mm:ss tt",
                                                   "M/dd/yyyy hh:mm:ss tt",
                                                   "M/d/yyyy hh:mm:ss tt",
                                                   "yyyyMMddHHmmss",
                                                   "yyyy/MM/dd" };
                        DateTime outputDateTime;
                        // TryParse depends on the current culture. A plain date such as
                        // "1980/05/12" parses, while a full timestamp that became
                        // "1980/05/12103000" does not, and then BirthTime stays unset.
                        if (DateTime.TryParse(strBirthtime, out outputDateTime))
                        {
                            objPatient.Person.BirthTime = outputDateTime;		// 2008/12/03  Added Birthtime
                        }
                        // Birthdate keeps only the first ten characters, the date part, so
                        // "1980/05/12103000" is cut to "1980/05/12".
                        if (strBirthtime.Length > 10)
                        {
                            strBirthtime = strBirthtime.Substring(0, 10);
                        }
                        // Convert.ToDateTime throws FormatException when the text is not a date,
                        // and that exception is not handled in this method.
                        objPatient.Person.Birthdate = Convert.ToDateTime(strBirthtime);
                    }

                    //  2008/02/11   Added code to get Prefix, Suffix and MiddleName from QRDA
                    XmlNode objXMLNodeNamePrefix = objXMLNodePatientRole_PatientData.SelectSingleNode("HL7:name/HL7:prefix", xmlNSMgr);
                    // Prefix, suffix and middle name are read from the value attribute of each
                    // name part, so a part carried only as element text leaves the field unset.
                    // Only the first matching element of each kind is read.
                    if (objXMLNodeNamePrefix != null && objXMLNodeNamePrefix.Attributes["value"] != null && objXMLNodeNamePrefix.Attributes["value"].InnerText != "")
                    {
                        objPatient.Person.Prefix = objXMLNodeNamePrefix.Attributes["value"].InnerText;
                    }
                    XmlNode objXMLNodeNameSuffix = objXMLNodePatientRole_PatientData.SelectSingleNode("HL7:name/HL7:suffix", xmlNSMgr);
                    if (objXMLNodeNameSuffix != null && objXMLNodeNameSuffix.Attributes["value"] != null && objXMLNodeNameSuffix.Attributes["value"].InnerText != "")
                    {
                        objPatient.Person.Suffix = objXMLNodeNameSuffix.Attributes["value"].InnerText;
                    }
                    XmlNode objXMLNodeNameMiddleName = objXMLNodePatientRole_PatientData.SelectSingleNode("HL7:name/HL7:middle", xmlNSMgr);
                    if (objXMLNodeNameMiddleName != null && objXMLNodeNameMiddleName.Attributes["value"] != null && objXMLNodeNameMiddleName.Attributes["value"].InnerText != "")
                    {
                        objPatient.Person.MiddleName = objXMLNodeNameMiddleName.Attributes["value"].InnerText;
                    }

                    // get Gender
                    XmlNode objXMLNodeAdministrativeGenderCode = objXMLNodePatientRole_PatientData.SelectSingleNode("HL7:administrativeGenderCode", xmlNSMgr);
                    if (objXMLNodeAdministrativeGenderCode != null && objXMLNodeAdministrativeGenderCode.Attributes["code"] != null && objXMLNodeAdministrativeGenderCode.Attributes["code"].InnerText != "")
                    {
                        string strGender = objXMLNodeAdministrativeGenderCode.Attributes["code"].InnerText;
                        ListGender objAdminGenderCode;
                        // Runs the same six-step search as patient class, written as nested
                        // conditionals. Each condition runs one query, and when it finds a row the
                        // paired branch runs that same query again and assigns its result. For
                        // code "F" and a row with ExternalID "M,F", the first query misses, the
                        // second finds the row and is repeated to set Gender. If all six miss,
                        // Gender becomes null.
                        objPatient.Person.Gender =
                            (objAdminGenderCode = (ListGender)new ListGenderFactory(objectContext)
                            .FindFirst("ExternalID like {0} and Inactive=0", new object[] { strGender })) == null
                            ? (objAdminGenderCode = (ListGender)new ListGenderFactory(objectContext)
                            .FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strGender })) == null
                            ? (objAdminGenderCode = (ListGender)new ListGenderFactory(objectContext)
                            .FindFirst("ExternalID like {0} and Inactive=0", new object[] { strGender + ",%" })) == null
                            ? (objAdminGenderCode = (ListGender)new ListGenderFactory(objectContext)
                            .FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strGender + ",%" })) == null
                            ? (objAdminGenderCode = (ListGender)new ListGenderFactory(objectContext)
                            .FindFirst("ANSICode like {0} and Inactive=0", new object[] { strGender })) == null
                            ? (ListGender)new ListGenderFactory(objectContext)
                            .FindFirst("Name like {0} and Inactive=0", new object[] { strGender })
                            : (ListGender)new ListGenderFactory(objectContext)
                                        .FindFirst("ANSICode like {0} and Inactive=0", new object[] { strGender })
                                       : (ListGender)new ListGenderFactory(objectContext)
                                        .FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strGender + ",%" })
                                       : (ListGender)new ListGenderFactory(objectContext)
                                        .FindFirst("ExternalID like {0} and Inactive=0", new object[] { strGender + ",%" })
                                       : (ListGender)new ListGenderFactory(objectContext)
                                        .FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strGender })
                                       : (ListGender)new ListGenderFactory(objectContext)
                                        .FindFirst("ExternalID like {0} and Inactive=0", new object[] { strGender });
                    }

                    // get ethnicGroupCode
                    XmlNode objXMLNodeEthnicGroupCode = objXMLNodePatientRole_PatientData.SelectSingleNode("HL7:ethnicGroupCode", xmlNSMgr);
                    // Ethnicity, race and language use the same six-step search as gender. Only
                    // language differs, searching Code instead of ANSICode in the fifth step.
                    if (objXMLNodeEthnicGroupCode != null && objXMLNodeEthnicGroupCode.Attributes["code"] != null && objXMLNodeEthnicGroupCode.Attributes["code"].InnerText != "")
                    {
                        string strEthnicGroupCode = objXMLNodeEthnicGroupCode.Attributes["code"].InnerText;

                       // objEthnicity is null when no step matches, and then no link is made.
                       ListEthnicity objEthnicity = (ListEthnicity)new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { strEthnicGroupCode })
                                                 ?? (ListEthnicity)new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strEthnicGroupCode })
                                                 ?? (ListEthnicity)new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { strEthnicGroupCode + ",%" })
                                                 ?? (ListEthnicity)new ListEthnicityFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strEthnicGroupCode + ",%" })
                                                 ?? (ListEthnicity)new ListEthnicityFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { strEthnicGroupCode })
                                                 ?? (ListEthnicity)new ListEthnicityFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { strEthnicGroupCode });

                        if (objEthnicity != null)
                        {
                        // An existing link for this ethnicity on the person is reused and
                        // otherwise a new one is created, so the same ethnicity is not linked
                        // twice. Only the first ethnicGroupCode element is read.
                        RelPersonEthnicity objRelPersonEthnicity = (RelPersonEthnicity)objPatient.Person.RelPersonEthnicityPerson.FindFirst("EthnicityUid = {0}", new object[] { objEthnicity.EthnicityUid })
                                                     ?? new RelPersonEthnicityFactory(objectContext).CreateObject();

                        objRelPersonEthnicity.Person = objPatient.Person;
                        objRelPersonEthnicity.Ethnicity = objEthnicity;
                        // DisplayOrder 0 and a UTC timestamp are set on both reused and newly
                        // created links.
                        objRelPersonEthnicity.DisplayOrder = 0;
                        objRelPersonEthnicity.LastModifiedDate = DateTime.UtcNow;
                        }
                    }

                    // get raceCode
                    XmlNode objXMLNodeRaceCode = objXMLNodePatientRole_PatientData.SelectSingleNode("HL7:raceCode", xmlNSMgr);
                    if (objXMLNodeRaceCode != null && objXMLNodeRaceCode.Attributes["code"] != null && objXMLNodeRaceCode.Attributes["code"].InnerText != "")
                    {
                        string strRaceCode = objXMLNodeRaceCode.Attributes["code"].InnerText;

                        // When no step matches, objRace is null and no race link is made. Only the
                        // first raceCode element is read.
                        ListRace objRace = (ListRace)new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { strRaceCode })
                                                   ?? (ListRace)new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strRaceCode })
                                                   ?? (ListRace)new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { strRaceCode + ",%" })
                                                   ?? (ListRace)new ListRaceFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strRaceCode + ",%" })
                                                   ?? (ListRace)new ListRaceFactory(objectContext).FindFirst("ANSICode like {0} and Inactive=0", new object[] { strRaceCode })
                                                   ?? (ListRace)new ListRaceFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { strRaceCode });

                        if (objRace != null)
                        {
                        // Follows the same reuse-or-create rule as ethnicity, matched on RaceUid.
                        RelPersonRace objRelPersonRace = (RelPersonRace)objPatient.Person.RelPersonRacePerson.FindFirst("RaceUid = {0}", new object[] { objRace.RaceUid })
                                             ?? new RelPersonRaceFactory(objectContext).CreateObject();

                        objRelPersonRace.Person = objPatient.Person;
                        objRelPersonRace.Race = objRace;
                        objRelPersonRace.DisplayOrder = 0;
                        objRelPersonRace.LastModifiedDate = DateTime.UtcNow;
                        }
                    }

                    // get Preferred Language ( if available else English is assumed for this field)
                    XmlNode objXMLNodeLanguageCode = objXMLNodePatientRole_PatientData.SelectSingleNode("HL7:languageCommunication/HL7:languageCode", xmlNSMgr);
                    // The language code comes from the first languageCommunication entry; without
                    // one, Language is not assigned here at all.
                    if (objXMLNodeLanguageCode != null && objXMLNodeLanguageCode.Attributes["code"] != null && objXMLNodeLanguageCode.Attributes["code"].InnerText != "")
                    {
                        string strLanguageCode = objXMLNodeLanguageCode.Attributes["code"].InnerText;
                        // If all six searches miss, Language is assigned null rather than keeping
                        // its prior value.
                        objPatient.Person.Language = (ListLanguage)new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { strLanguageCode })
                                               ?? (ListLanguage)new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strLanguageCode })
                                               ?? (ListLanguage)new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { strLanguageCode + ",%" })
                                               ?? (ListLanguage)new ListLanguageFactory(objectContext).FindFirst("ExternalID like {0} and Inactive=0", new object[] { "%," + strLanguageCode + ",%" })
                                               ?? (ListLanguage)new ListLanguageFactory(objectContext).FindFirst("Code like {0} and Inactive=0", new object[] { strLanguageCode })
                                               ?? (ListLanguage)new ListLanguageFactory(objectContext).FindFirst("Name like {0} and Inactive=0", new object[] { strLanguageCode });
                    }
            // AdDRESSeS------------------------------------------------------------------------------------------------------------------ \\

            XmlNode objXMLNodePatientRole1_PatientAddress = objXmlDocument.SelectSingleNode("//HL7:recordTarget/HL7:patientRole/HL7:addr",xmlNSMgr);

            // The address is looked up document-wide from the first recordTarget/patientRole/addr,
            // not from the patient node. A missing addr leaves Address1 untouched.
            if (objXMLNodePatientRole1_PatientAddress != null)
            {
                // streetAddressLine --> Address1
                XmlNode objXMLNodesStreetAddressLine = objXMLNodePatientRole1_PatientAddress.SelectSingleNode("HL7:streetAddressLine",xmlNSMgr);
                // Address parts use element text. Only the first streetAddressLine is copied, so
                // any further street lines are not stored.
                if (objXMLNodesStreetAddressLine != null && objXMLNodesStreetAddressLine.InnerText != "")
                {
                    objPatient.Person.Address1.Address1 = objXMLNodesStreetAddressLine.InnerText;
                }

                // city --> city
                XmlNode objXMLNodesCity = objXMLNodePatientRole1_PatientAddress.SelectSingleNode("HL7:city",xmlNSMgr);
                if (objXMLNodesCity != null && objXMLNodesCity.InnerText != "")
                {
                    objPatient.Person.Address1.City = objXMLNodesCity.InnerText;
                }

                // state --> state
                XmlNode objXMLNodesState = objXMLNodePatientRole1_PatientAddress.SelectSingleNode("HL7:state",xmlNSMgr);
                if (objXMLNodesState != null && objXMLNodesState.InnerText != "")
                {
                    objPatient.Person.Address1.State = objXMLNodesState.InnerText;
                }

                // postalCode --> Zip
                XmlNode objXMLNodesPostalCode = objXMLNodePatientRole1_PatientAddress.SelectSingleNode("HL7:postalCode",xmlNSMgr);
                if (objXMLNodesPostalCode != null && objXMLNodesPostalCode.InnerText != "")
                {
                    objPatient.Person.Address1.Zip = objXMLNodesPostalCode.InnerText;
                }

                // country --> Country
                XmlNode objXMLNodesCountry = objXMLNodePatientRole1_PatientAddress.SelectSingleNode("HL7:country",xmlNSMgr);
                if (objXMLNodesCountry != null && objXMLNodesCountry.InnerText != "")
                {
                    objPatient.Person.Address1.Country = objXMLNodesCountry.InnerText;
                }
            }

            // tELEPHOne aNd emaiLS ------------------------------------------------------------------------------------------------------------------ \\
            XmlNodeList objXMLNodesTelecom = objXmlDocument.SelectNodes("//HL7:recordTarget/HL7:patientRole/HL7:telecom", xmlNSMgr);
            // Every telecom entry is visited in document order. Each phone overwrites Phone1 and
            // each email overwrites Email1, so the last one of each kind wins. A value containing
            // both "tel:" and "mailto:" goes through both branches.
            foreach (XmlNode objXMLNodeTelecom in objXMLNodesTelecom)
            {
                if (objXMLNodeTelecom.Attributes["value"] != null && objXMLNodeTelecom.Attributes["value"].InnerText != "")
                {
                    // telephone: Strip non numeric for all xhtml telephone numbers.
                    if (objXMLNodeTelecom.Attributes["value"].InnerText.Contains("tel:"))
                    {
                        // Every non-digit is removed, including the scheme letters and any plus
                        // sign, so "tel:+1-555-0100" becomes "15550100".
                        string strPhoneNumber = Regex.Replace(objXMLNodeTelecom.Attributes["value"].InnerText, "[^0-9]", "");

                        const string phoneType = "home";                                                    // let's assume it is 'home phone'
                        // The phone type is set to home without reading any other attribute of the
                        // telecom element.
                        objPatient.Person.Phone1.PhoneNumber = strPhoneNumber;
                        objPatient.Person.Phone1.SetPhoneType(objPatient.Context, phoneType);
                    }


                    // email
                    if (objXMLNodeTelecom.Attributes["value"].InnerText.Contains("mailto:"))
                    {
                        string strEmail = objXMLNodeTelecom.Attributes["value"].InnerText;
                        // The first seven characters are removed, the length of "mailto:", so
                        // "mailto:x@y" becomes "x@y". This relies on the scheme being at the
                        // start, because the check above only tests Contains.
                        strEmail = strEmail.Remove(0, 7);
                        if (strEmail != null && !string.IsNullOrEmpty(strEmail))
                        {
                            objPatient.Person.Email1 = strEmail;
                        }
                    }
                }
            }

            // The patient and its relation objects are returned as built in objectContext; this
            // method itself calls no save on them.
            return objPatient;
        }
    }
}
