/*
 * Turns one QRDA allergy entry into a medication record that is marked as discontinued because of
 * a reaction, and links that record to the patient. It only acts when the observation value code
 * is 416098002 and the participant drug is coded in RxNorm. The drug code and name become a tuple
 * string, which drives a mapping lookup and a medication lookup. The effective-time bounds are
 * then parsed into dates. Matching MedicationSIG and RelPatientMedication rows are reused, or new
 * ones are created together with a SIGDetail, all through factories that share the caller's
 * objectContext.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Xml;
using System.Net.Http;
using System.Globalization;

using Neo.ApplicationFramework.Interfaces;

using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Framework.InterfaceEngine;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	public partial class ProcessQRDA  : CCDABatchImport, IInterfaceProcessor
	{
        /// <summary>
        /// Returns without side effects when any required piece is absent: the value code, the
        /// participant code, an RxNorm code system or the low effective time. Objects are created
        /// only inside objectContext, and nothing in this method saves them. personUid becomes the
        /// patient on the link row, and providerUid becomes the prescriber on the SIG.
        /// </summary>
        private void CreateAllergy(Neo.Core.ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager xmlNSMgr
            , Guid personUid, Guid providerUid)
        {
            MedicationSIG objMedicationSIG;
            // Starts as null and is not reassigned here, so the unit-of-measure assignments below
            // depend on this value as declared.
            ListSIGQuantityUnitOfMeasure objListSIGQuantityUnitOfMeasure = null;
            SIGDetail objSIGDetail;
            MedicationSIGFactory objMedicationSIGFactory = new MedicationSIGFactory(objectContext);
            ListSIGQuantityUnitOfMeasureFactory objListSIGQuantityUnitOfMeasureFactory = new ListSIGQuantityUnitOfMeasureFactory(objectContext);
            SIGDetailFactory objSIGDetailFactory = new SIGDetailFactory(objectContext);            

            // All XPath reads below are relative to the entry's first child, which is taken as the
            // observation element. An absent or empty code attribute ends processing before
            // anything is looked up.
            XmlNode entryValueNode = entryNode.FirstChild.SelectSingleNode("HL7:value", xmlNSMgr);
            if (entryValueNode != null && entryValueNode.Attributes["code"] != null && entryValueNode.Attributes["code"].InnerText != String.Empty)
            {
                string entryValueNodeCode = entryValueNode.Attributes["code"].InnerText;
                // Only entries with exactly this value code are imported. Entries with any other
                // code fall through and create nothing.
                if (entryValueNodeCode == "416098002")
                {
                    // The drug comes from the participant's playing-entity code. Its code
                    // attribute is required, but originalText is optional.
                    XmlNode valueNode = entryNode.FirstChild.SelectSingleNode("HL7:participant/HL7:participantRole/HL7:playingEntity/HL7:code", xmlNSMgr);
                    if (valueNode != null && valueNode.Attributes["code"] != null)
                    {
                        string medicationRXNORMCode = valueNode.Attributes["code"].InnerText;

                        string medicationTupleList = "";
                        string medicationName = "";
                        bool hasRxNorm = false;

                        // When originalText is missing, medicationName stays empty and the tuple
                        // ends with an empty name field.
                        XmlNode originalTextNode = valueNode.SelectSingleNode("HL7:originalText", xmlNSMgr);
                        if (originalTextNode != null)
                        {
                            medicationName = originalTextNode.InnerText;
                        }
                        string medicationCodeSystem = valueNode.Attributes["codeSystem"].InnerText;
                        if (medicationCodeSystem == "2.16.840.1.113883.6.88") // RXNORM
                        {
                            // The tuple has the form code;RXNORM;name. For example, code 197361
                            // with name "Amlodipine 5 MG" gives "197361;RXNORM;Amlodipine 5 MG".
                            medicationTupleList = medicationRXNORMCode + ";RXNORM;" + medicationName;
                            hasRxNorm = true;
                        }

                        if (!String.IsNullOrEmpty(medicationTupleList))
                        {
                            // The tuple is passed as the @TupleList parameter of the
                            // LoadCCDAMapImportMedication fetch. Only the first returned row is
                            // used later, to copy FDB identifiers when a dispensable is found.
                            Neo.Core.IEntityObjectList<CCDAMapImportMedication> ccdaMapImportMedicationList = new CCDAMapImportMedicationFactory(objectContext).FetchEntityList(
                                "LoadCCDAMapImportMedication", new object[] { "@TupleList", medicationTupleList });
                            FDB_DispensableFactory fdbDispensableFactory = new FDB_DispensableFactory(objectContext);
                            ListMedicationFactory listMedicationFactory = new ListMedicationFactory(objectContext);
                            FDB_Dispensable objFDB_Dispensable = null;
                            ListMedication objListMedication = null;
                            FDB_Dispensable objFDB_Dispensable2;
                            // Resolves the drug in two forms: a ListMedication as the return value
                            // and an FDB_Dispensable through the out parameter. The creation
                            // branches below prefer the dispensable and fall back to the list
                            // medication.
                            objListMedication = getMedicationbyRxNormOrMedid(objectContext, medicationTupleList, hasRxNorm, medicationName, medicationRXNORMCode, out objFDB_Dispensable2);
                            objFDB_Dispensable = objFDB_Dispensable2 != null ? objFDB_Dispensable2 : null;

                            XmlNode effTimeLowNode = entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime/HL7:low", xmlNSMgr);
                            XmlNode effTimeHighNode = entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime/HL7:high", xmlNSMgr);
                            DateTime obsDateTime;
                            // MinValue marks "no high time given". The creation branches test for
                            // it and, if it is still set, use the start date plus one day as the
                            // stop date.
                            DateTime OverallStopDateTime = DateTime.MinValue;
                            if (effTimeHighNode != null && effTimeHighNode.Attributes["value"] != null && effTimeHighNode.Attributes["value"].InnerText != String.Empty)
                            {
                                // Inserting slashes at positions 4 and 7 turns yyyyMMdd into
                                // yyyy/MM/dd. For example, "201903151030+0500" becomes
                                // "2019/03/151030+0500", and the substring on the next line cuts
                                // it to "2019/03/15".
                                string OverallStopDateTimeVal = effTimeHighNode.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                                if (OverallStopDateTimeVal.Length > 10) OverallStopDateTimeVal = OverallStopDateTimeVal.Substring(0, 10);
                                // The trimmed yyyy/MM/dd text is parsed with Convert.ToDateTime,
                                // so the stop date carries no time of day.
                                OverallStopDateTime = Convert.ToDateTime(OverallStopDateTimeVal);
                            }
                            // Without a usable low time, nothing is created or changed, even if a
                            // high time was parsed above.
                            if (effTimeLowNode != null && effTimeLowNode.Attributes["value"] != null && effTimeLowNode.Attributes["value"].InnerText != String.Empty)
                            {
                                // OverallStartDateTime stays a string in yyyy/MM/dd form. It is
                                // parsed into obsDateTime here and is also passed as the
                                // ActiveDate value in the link lookups below.
                                string OverallStartDateTime = effTimeLowNode.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                                if (OverallStartDateTime.Length > 10) OverallStartDateTime = OverallStartDateTime.Substring(0, 10);
                                obsDateTime = Convert.ToDateTime(OverallStartDateTime);
                                // The low value is read in yyyyMMddHHmm form. A date-only or
                                // hour-only value such as "20190315" is padded with zeros for
                                // the missing digits. Seconds and any
                                // time zone offset are dropped, so CreatedDateTime keeps the hour
                                // and minute while obsDateTime is midnight of that day.
                                DateTime CreatedDateTime = DateTime.ParseExact(effTimeLowNode.Attributes["value"].Value.PadRight(12, '0').Substring(0, 12), "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                                
                                objMedicationSIG = objMedicationSIGFactory.FindFirst("OverallStartDate = {0} AND RXNORMCode = {1} and DiscontinueReasonUid = {2} and IsAdministered = 0", obsDateTime, medicationRXNORMCode, SystemGuid.DiscontinueReason_Reaction);
                                if (objMedicationSIG == null)
                                {
                                    // A dispensable match yields a SIG named from its display
                                    // description, with FDB identifiers taken from the first
                                    // mapping row. If neither a dispensable nor a list medication
                                    // was resolved, no SIG is created and objMedicationSIG stays
                                    // null.
                                    if (objFDB_Dispensable != null)
                                    {
                                        objMedicationSIG = objMedicationSIGFactory.CreateObject();
                                        objMedicationSIG.ProviderUid = providerUid;
                                        if (objListSIGQuantityUnitOfMeasure != null) objMedicationSIG.SIGQuantityUnitOfMeasureUid = objListSIGQuantityUnitOfMeasure.SIGQuantityUnitOfMeasureUid;
                                        // Reads row 0 of the mapping list, so this branch relies
                                        // on the mapping fetch having returned at least one row.
                                        objMedicationSIG.FDB_MEDID = ccdaMapImportMedicationList[0].medid;
                                        objMedicationSIG.FDB_GCN_SEQNO = ccdaMapImportMedicationList[0].gcnseqno;
                                        objMedicationSIG.FDB_HIC_SEQN = ccdaMapImportMedicationList[0].hicl;
                                        objMedicationSIG.FDB_MNID = ccdaMapImportMedicationList[0].mnid;
                                        objMedicationSIG.FDB_CLASSID = ccdaMapImportMedicationList[0].classid;
                                        objMedicationSIG.Name = objFDB_Dispensable.descdisplay;
                                        objMedicationSIG.FullTextSIG = objFDB_Dispensable.descdisplay;
                                        if (hasRxNorm) objMedicationSIG.RXNORMCode = medicationRXNORMCode;
                                        objMedicationSIG.OverallStartDate = obsDateTime;
                                        objMedicationSIG.CreatedDateTime = CreatedDateTime;
                                        // The SIGDetail is tied to the new SIG through its
                                        // MedicationSIGUid and spans the same start and stop dates
                                        // as the SIG.
                                        objSIGDetail = objSIGDetailFactory.CreateObject();
                                        objSIGDetail.MedicationSIGUid = objMedicationSIG.MedicationSIGUid;
                                        objSIGDetail.ItemStartDate = obsDateTime;
                                        if(OverallStopDateTime != DateTime.MinValue)
                                        {
                                            objSIGDetail.ItemStopDate = OverallStopDateTime;
                                            objMedicationSIG.OverallStopDate = OverallStopDateTime;
                                        }
                                        else
                                        {
                                            // With no high time, both the item and the overall
                                            // stop are set to one day after the start. For
                                            // example, a start of 2019-03-15 gives a stop of
                                            // 2019-03-16.
                                            objSIGDetail.ItemStopDate = obsDateTime.AddDays(1);
                                            objMedicationSIG.OverallStopDate = obsDateTime.AddDays(1);
                                        }
                                        RelPatientMedicationFactory relPatientMedicationFactory = new RelPatientMedicationFactory(objectContext);
                                        // Checks for a link between this patient and the SIG at
                                        // the start date before creating one, so that a second
                                        // link is not added.
                                        RelPatientMedication objRelPatientMedication = relPatientMedicationFactory.FindFirst(
                                            "PatientUid = {0} AND MedicationSIGUid = {1} AND ActiveDate = {2}", personUid, objMedicationSIG.MedicationSIGUid, OverallStartDateTime);
                                        if (objRelPatientMedication == null)
                                        {
                                            objRelPatientMedication = relPatientMedicationFactory.CreateObject();
                                            objRelPatientMedication.MedicationSIGUid = objMedicationSIG.MedicationSIGUid;
                                            objRelPatientMedication.PatientUid = personUid;
                                            // The link is active for one day only: ActiveDate is
                                            // the start date and InactiveDate is the day after,
                                            // whatever the high time says.
                                            objRelPatientMedication.ActiveDate = obsDateTime;
                                            objRelPatientMedication.InactiveDate = obsDateTime.AddDays(1);
                                        }
                                    }
                                    else if (objListMedication != null)
                                    {
                                        objMedicationSIG = objMedicationSIGFactory.CreateObject();
                                        objMedicationSIG.ProviderUid = providerUid;
                                        if (objListSIGQuantityUnitOfMeasure != null) objMedicationSIG.SIGQuantityUnitOfMeasureUid = objListSIGQuantityUnitOfMeasure.SIGQuantityUnitOfMeasureUid;
                                        objMedicationSIG.Name = objListMedication.Name;

                                        objMedicationSIG.FullTextSIG = objListMedication.descdisplay;
                                        objMedicationSIG.Strength = objListMedication.Strength;
                                        objMedicationSIG.StrengthUnits = objListMedication.StrengthUnits;
                                        if (hasRxNorm) objMedicationSIG.RXNORMCode = medicationRXNORMCode;
                                        objMedicationSIG.OverallStartDate = obsDateTime;
                                        objMedicationSIG.CreatedDateTime = CreatedDateTime;
                                        objSIGDetail = objSIGDetailFactory.CreateObject();
                                        objSIGDetail.MedicationSIGUid = objMedicationSIG.MedicationSIGUid;
                                        objSIGDetail.ItemStartDate = obsDateTime;
                                        if (OverallStopDateTime != DateTime.MinValue)
                                        {
                                            objSIGDetail.ItemStopDate = OverallStopDateTime;
                                            objMedicationSIG.OverallStopDate = OverallStopDateTime;
                                        }
                                        else
                                        {
                                            objSIGDetail.ItemStopDate = obsDateTime.AddDays(1);
                                            objMedicationSIG.OverallStopDate = obsDateTime.AddDays(1);
                                        }

                                        RelPatientMedicationFactory relPatientMedicationFactory = new RelPatientMedicationFactory(objectContext);
                                        RelPatientMedication objRelPatientMedication = relPatientMedicationFactory.FindFirst(
                                            "PatientUid = {0} AND MedicationSIGUid = {1} AND ActiveDate = {2}", personUid, objMedicationSIG.MedicationSIGUid, OverallStartDateTime);
                                        if (objRelPatientMedication == null)
                                        {
                                            objRelPatientMedication = relPatientMedicationFactory.CreateObject();
                                            objRelPatientMedication.MedicationSIGUid = objMedicationSIG.MedicationSIGUid;
                                            objRelPatientMedication.PatientUid = personUid;
                                            objRelPatientMedication.ActiveDate = obsDateTime;
                                            objRelPatientMedication.InactiveDate = obsDateTime.AddDays(1);
                                        }
                                    }
                                }
                                else
                                {
                                    Neo.Core.IEntityObjectList<MedicationSIG> objMedicationSIGList = objMedicationSIGFactory.Find("OverallStartDate = {0} AND RXNORMCode = {1} and DiscontinueReasonUid = {2} and IsAdministered = 0", obsDateTime, medicationRXNORMCode, SystemGuid.DiscontinueReason_Reaction);
                                    RelPatientMedicationFactory relPatientMedicationFactory = new RelPatientMedicationFactory(objectContext);
                                    RelPatientMedication objRelPatientMedication = null;
                                    bool relCreated = false;
                                    // relCreated becomes true as soon as one SIG has a link and is
                                    // never reset. objRelPatientMedication, however, ends up
                                    // holding the result of the last lookup only.
                                    foreach (MedicationSIG sigMedication in objMedicationSIGList)
                                    {
                                        objRelPatientMedication = relPatientMedicationFactory.FindFirst(
                                            "PatientUid = {0} AND MedicationSIGUid = {1} AND ActiveDate = {2}", personUid, sigMedication.MedicationSIGUid, OverallStartDateTime);
                                        if (objRelPatientMedication != null)
                                        {
                                            relCreated = true;
                                        }
                                    }
                                    if (!relCreated)
                                    {
                                        if (objFDB_Dispensable != null)
                                        {
                                            objMedicationSIG = objMedicationSIGFactory.CreateObject();
                                            objMedicationSIG.ProviderUid = providerUid;
                                            if (objListSIGQuantityUnitOfMeasure != null) objMedicationSIG.SIGQuantityUnitOfMeasureUid = objListSIGQuantityUnitOfMeasure.SIGQuantityUnitOfMeasureUid;
                                            objMedicationSIG.FDB_MEDID = ccdaMapImportMedicationList[0].medid;
                                            objMedicationSIG.FDB_GCN_SEQNO = ccdaMapImportMedicationList[0].gcnseqno;
                                            objMedicationSIG.FDB_HIC_SEQN = ccdaMapImportMedicationList[0].hicl;
                                            objMedicationSIG.FDB_MNID = ccdaMapImportMedicationList[0].mnid;
                                            objMedicationSIG.FDB_CLASSID = ccdaMapImportMedicationList[0].classid;
                                            objMedicationSIG.Name = objFDB_Dispensable.descdisplay;
                                            objMedicationSIG.FullTextSIG = objFDB_Dispensable.descdisplay;
                                            if (hasRxNorm) objMedicationSIG.RXNORMCode = medicationRXNORMCode;
                                            objMedicationSIG.OverallStartDate = obsDateTime;
                                            objMedicationSIG.CreatedDateTime = CreatedDateTime;
                                            objSIGDetail = objSIGDetailFactory.CreateObject();
                                            objSIGDetail.MedicationSIGUid = objMedicationSIG.MedicationSIGUid;
                                            objSIGDetail.ItemStartDate = obsDateTime;
                                            if (OverallStopDateTime != DateTime.MinValue)
                                            {
                                                objSIGDetail.ItemStopDate = OverallStopDateTime;
                                                objMedicationSIG.OverallStopDate = OverallStopDateTime;
                                            }
                                            else
                                            {
                                                objSIGDetail.ItemStopDate = obsDateTime.AddDays(1);
                                                objMedicationSIG.OverallStopDate = obsDateTime.AddDays(1);
                                            }
                                            // No lookup for an existing link is needed here,
                                            // because the loop above has just shown that none
                                            // exists for this patient at this date.
                                            objRelPatientMedication = relPatientMedicationFactory.CreateObject();
                                            objRelPatientMedication.MedicationSIGUid = objMedicationSIG.MedicationSIGUid;
                                            objRelPatientMedication.PatientUid = personUid;
                                            objRelPatientMedication.ActiveDate = obsDateTime;
                                            objRelPatientMedication.InactiveDate = obsDateTime.AddDays(1);
                                        }
                                        else if (objListMedication != null)
                                        {
                                            objMedicationSIG = objMedicationSIGFactory.CreateObject();
                                            objMedicationSIG.ProviderUid = providerUid;
                                            if (objListSIGQuantityUnitOfMeasure != null) objMedicationSIG.SIGQuantityUnitOfMeasureUid = objListSIGQuantityUnitOfMeasure.SIGQuantityUnitOfMeasureUid;
                                            objMedicationSIG.Name = objListMedication.Name;

                                            objMedicationSIG.FullTextSIG = objListMedication.descdisplay;
                                            objMedicationSIG.Strength = objListMedication.Strength;
                                            objMedicationSIG.StrengthUnits = objListMedication.StrengthUnits;
                                            if (hasRxNorm) objMedicationSIG.RXNORMCode = medicationRXNORMCode;
                                            objMedicationSIG.OverallStartDate = obsDateTime;
                                            objMedicationSIG.CreatedDateTime = CreatedDateTime;
                                            objSIGDetail = objSIGDetailFactory.CreateObject();
                                            objSIGDetail.MedicationSIGUid = objMedicationSIG.MedicationSIGUid;
                                            objSIGDetail.ItemStartDate = obsDateTime;
                                            if (OverallStopDateTime != DateTime.MinValue)
                                            {
                                                objSIGDetail.ItemStopDate = OverallStopDateTime;
                                                objMedicationSIG.OverallStopDate = OverallStopDateTime;
                                            }
                                            else
                                            {
                                                objSIGDetail.ItemStopDate = obsDateTime.AddDays(1);
                                                objMedicationSIG.OverallStopDate = obsDateTime.AddDays(1);
                                            }

                                            objRelPatientMedication = relPatientMedicationFactory.CreateObject();
                                            objRelPatientMedication.MedicationSIGUid = objMedicationSIG.MedicationSIGUid;
                                            objRelPatientMedication.PatientUid = personUid;
                                            objRelPatientMedication.ActiveDate = obsDateTime;
                                            objRelPatientMedication.InactiveDate = obsDateTime.AddDays(1);
                                        }
                                    }
                                }
                                if (objMedicationSIG != null)
                                {
                                    objMedicationSIG.DiscontinueReasonUid = SystemGuid.DiscontinueReason_Reaction;
                                    // The discontinue record date is one day after the start date.
                                    // For example, a start of 2019-03-15 gives 2019-03-16,
                                    // matching the default stop date and the link's InactiveDate.
                                    objMedicationSIG.DiscontinueRecordDate = obsDateTime.AddDays(1);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
