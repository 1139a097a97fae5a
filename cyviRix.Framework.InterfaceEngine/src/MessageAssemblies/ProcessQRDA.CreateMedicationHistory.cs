/*
 * Turns one medication entry of an HL7 XML document into medication records for a patient in the
 * given object context. CreateMedicationHistory reads the drug code, dose, period, effective dates
 * and an optional reason relationship from the entry's first child. For a null-flavored drug code,
 * GetNullFlavorCode resolves the code and code system from mapping rows. It then reuses a matching
 * non-administered MedicationSIG or builds a new MedicationSIG, SIGDetail and
 * RelPatientMedication, taking drug data from a dispensable match or else a list-medication match.
 * A discontinue reason, found or created from a SNOMED concept, is linked to the chosen record.
 */
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class ProcessQRDA : CCDABatchImport, IInterfaceProcessor
    {
        /// <summary>
        /// Every XPath below is relative to entryNode.FirstChild, so the entry must have the
        /// medication act as its first child. The method returns without creating anything when the
        /// drug code is unusable, when a null-flavored code cannot be resolved, or when the start
        /// date is missing.
        /// </summary>
        private void CreateMedicationHistory(Neo.Core.ObjectContext objectContext, System.Xml.XmlNode entryNode, System.Xml.XmlNamespaceManager xmlNSMgr, System.Guid personUid, System.Guid providerUid, string secondTemplateRoot)
        {
            MedicationSIG med;
            // Stays null unless a dose quantity with value and unit is present and its unit name
            // matches a row in the SIG unit list; a null value skips setting the unit uid on the
            // new medication.
            ListSIGQuantityUnitOfMeasure quantityUnitUid = null;
            SIGDetail detail;

            var medFactory = new MedicationSIGFactory(objectContext);
            var sigFactory = new ListSIGQuantityUnitOfMeasureFactory(objectContext);
            var detailFactory = new SIGDetailFactory(objectContext);
            var fdbDrugNameFactory = new FDB_DrugNameFactory(objectContext);

            string medid;
            System.Xml.XmlNode drugNode = entryNode.FirstChild.SelectSingleNode("HL7:consumable/HL7:manufacturedProduct/HL7:manufacturedMaterial/HL7:code", xmlNSMgr);
            // nullFavor is true only when the code node carries both a non-empty nullFlavor and a
            // non-empty sdtc:valueSet, the value set being what GetNullFlavorCode needs to resolve
            // a code.
            bool nullFavor = drugNode != null && drugNode.Attributes["nullFlavor"] != null && (drugNode.Attributes["nullFlavor"].InnerText != "") &&
                             drugNode.Attributes["sdtc:valueSet"] != null && (drugNode.Attributes["sdtc:valueSet"].InnerText != "");

            // Because && binds tighter than ||, this reads as (code and codeSystem both present
            // and non-empty) OR nullFavor. Either form of the drug code lets processing continue.
            if (drugNode != null && drugNode.Attributes["code"] != null && (drugNode.Attributes["code"].InnerText != "") &&
                drugNode.Attributes["codeSystem"] != null && (drugNode.Attributes["codeSystem"].InnerText != "") || nullFavor)
            {
                string nullDrugSystem = null;
                if (nullFavor)
                {
                    // A null-flavored code is replaced by the mapped code, and nullDrugSystem
                    // receives the mapped code system; an unresolved mapping ends the method with
                    // nothing created.
                    medid = GetNullFlavorCode(objectContext, drugNode, out nullDrugSystem);
                    if (string.IsNullOrEmpty(medid)) return;
                }
                else
                {
                    medid = drugNode.Attributes["code"].InnerText;
                }

                var drugName = fdbDrugNameFactory.FindFirst("mnid = {0}", medid);

                string doseQuantityValue = "";
                string doseQuantityUnit = "";
                System.Xml.XmlNode doseQuantityNode = entryNode.FirstChild.SelectSingleNode("HL7:doseQuantity", xmlNSMgr);
                // Value and unit are both required; if either is missing, dose value and unit stay
                // empty strings and quantityUnitUid stays null.
                if (doseQuantityNode != null && doseQuantityNode.Attributes["value"] != null && doseQuantityNode.Attributes["value"].InnerText != ""
                    && doseQuantityNode.Attributes["unit"] != null && doseQuantityNode.Attributes["unit"].InnerText != "")
                {
                    doseQuantityValue = doseQuantityNode.Attributes["value"].Value;
                    doseQuantityUnit = doseQuantityNode.Attributes["unit"].Value;
                    // Drops the first and last character of the unit, so "{tbl}" becomes "tbl" and
                    // then "Tablet" below. A unit of one or two characters becomes an empty
                    // string.
                    doseQuantityUnit = doseQuantityUnit.Length - 2 < 0 ? string.Empty : doseQuantityUnit.Substring(1, doseQuantityUnit.Length - 2);
                    // Only these two short forms are renamed to full unit names; any other unit is
                    // kept as stripped and looked up by that name.
                    switch (doseQuantityUnit)
                    {
                        case "tbl":
                            doseQuantityUnit = "Tablet";
                            break;
                        case "mg":
                            doseQuantityUnit = "Milligram";
                            break;
                    }
                    var s = sigFactory.FindFirst("Name = {0}", doseQuantityUnit);
                    quantityUnitUid = s;
                }

                // Built from two parts: a count prefix from the period value and a unit letter.
                // For example, value "2" with unit "d" gives "BID", and value "12" with unit "h"
                // gives "Q12H". A value with no case, such as "6", adds only the unit letter
                // ("H"), and an unmatched unit adds nothing.
                string frequency = "";

                System.Xml.XmlNode periodNode = null;
                System.Xml.XmlNode effectiveTimeNode = entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime", xmlNSMgr);
                // The period is read from the element that directly follows the first
                // effectiveTime, not from inside it, so the frequency depends on sibling order in
                // the entry.
                if (effectiveTimeNode != null && effectiveTimeNode.NextSibling != null)
                {
                    periodNode = effectiveTimeNode.NextSibling.SelectSingleNode("HL7:period", xmlNSMgr);
                }

                if (periodNode != null && periodNode.Attributes["value"] != null && periodNode.Attributes["value"].InnerText != ""
                    && periodNode.Attributes["unit"] != null && periodNode.Attributes["unit"].InnerText != "")
                {
                    string doseFrequency = periodNode.Attributes["value"].InnerText;
                    switch (doseFrequency)
                    {
                        case "1":
                            frequency += "Q";
                            break;
                        case "2":
                            frequency += "BI";
                            break;
                        case "3":
                            frequency += "TI";
                            break;
                        case "4":
                            frequency += "QI";
                            break;
                        case "12":
                            frequency += "Q12";
                            break;
                    }
                    switch (periodNode.Attributes["unit"].InnerText)
                    {
                        case "d":
                            frequency += "D";
                            break;
                        case "w":
                            frequency += "W";
                            break;
                        case "h":
                            frequency += "H";
                            break;
                    }
                }

                string fullTextSIG = "";
                bool isRXTerm = false;
                string displayName = "";

                // originalText is only read for coded entries; for a null-flavored entry
                // displayName stays empty.
                var originalNode = nullFavor ? null : drugNode.SelectSingleNode("HL7:originalText", xmlNSMgr);

                if (originalNode != null)
                {
                    displayName = originalNode.InnerText;
                }
                // For null-flavored entries the code system comes from the mapping row's Rootid
                // rather than the XML.
                string codeSystem = nullFavor ? nullDrugSystem : drugNode.Attributes["codeSystem"].InnerText;
                // Only this code system is treated as RxNorm. It builds the lookup key
                // "code;RXNORM;name", for example "123;RXNORM;Aspirin", and sets isRXTerm so the
                // code is later stored as RXNORMCode. For any other system, fullTextSIG stays
                // empty.
                if (codeSystem == "2.16.840.1.113883.6.88")
                {
                    fullTextSIG = medid + ";RXNORM;" + displayName;
                    isRXTerm = true;
                }

                // The mapping rows are fetched with fullTextSIG as the tuple list argument; only
                // the first row is read, and only in the branches that build a medication from the
                // dispensable match.
                var mapping = new CCDAMapImportMedicationFactory(objectContext).FetchEntityList("LoadCCDAMapImportMedication", "@TupleList", fullTextSIG);

                var factory = new FDB_DispensableFactory(objectContext);
                var mFactory = new ListMedicationFactory(objectContext);
                FDB_Dispensable medveg = null;
                ListMedication medicationReference = null;
                // The two results select how a new medication is filled: a dispensable match
                // (medveg) takes precedence and supplies FDB identifiers, while the list
                // medication is used only when there is no dispensable match. With neither, no
                // medication is created.
                medicationReference = getMedicationbyRxNormOrMedid(objectContext, fullTextSIG, isRXTerm, displayName, medid, out medveg);

                // Each bound falls back to the effectiveTime element itself when low or high is
                // absent. A single-valued effectiveTime therefore serves as both start and stop,
                // so the stop date equals the start date.
                System.Xml.XmlNode effectivePeriodLow = entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime/HL7:low", xmlNSMgr) ?? entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime", xmlNSMgr);
                System.Xml.XmlNode effectivePeriodHigh = entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime/HL7:high", xmlNSMgr) ?? entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime", xmlNSMgr);

                // MinValue marks "no stop date"; the stop fields on the detail and medication are
                // set only when this changed.
                System.DateTime effectiveHighDate = System.DateTime.MinValue;
                if (effectivePeriodHigh != null && effectivePeriodHigh.Attributes["value"] != null && effectivePeriodHigh.Attributes["value"].InnerText != "")
                {
                    // Turns the HL7 timestamp into a slash date: "20150312" becomes "2015/03/12",
                    // and "201503121030" becomes "2015/03/121030" and is cut to "2015/03/12"
                    // below. The value must have at least 7 characters or Insert throws.
                    string effDate = effectivePeriodHigh.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                    if (effDate.Length > 10)
                    {
                        effDate = effDate.Substring(0, 10);
                    }

                    effectiveHighDate = System.Convert.ToDateTime(effDate);

                }

                // All record lookup and creation is inside this block, so an entry without a
                // usable start value produces nothing.
                if (effectivePeriodLow != null && effectivePeriodLow.Attributes["value"] != null && effectivePeriodLow.Attributes["value"].InnerText != "")
                {
                    // effDate here is the start date as "yyyy/MM/dd" text; the relation lookups
                    // below compare ActiveDate against this text, not against effectiveLowDate.
                    string effDate = effectivePeriodLow.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");

                    if (effDate.Length > 10)
                    {
                        effDate = effDate.Substring(0, 10);
                    }
                    System.DateTime effectiveLowDate = System.Convert.ToDateTime(effDate);

                    // Unlike the start date, the creation time keeps hours and minutes. The first
                    // 12 characters of the raw low value are read as yyyyMMddHHmm; a shorter value
                    // is padded with zeros, so a date-only value gives midnight.
                    System.DateTime creationDate = System.DateTime.ParseExact(effectivePeriodLow.Attributes["value"].Value.PadRight(12, '0').Substring(0, 12), "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);
                    // Looks for an existing non-administered medication with the same start date
                    // and code; medid is compared with RXNORMCode even when the code is not from
                    // the RxNorm system.
                    med = (MedicationSIG)medFactory.FindFirst("OverallStartDate = {0} AND RXNORMCode = {1} and IsAdministered = 0", effectiveLowDate, medid);

                    if (med == null)
                    {
                        if (medveg != null)
                        {
                            // This branch fills the FDB identifiers from the first mapping row and
                            // the name and SIG text from the dispensable's display description.
                            med = medFactory.CreateObject();
                            med.ProviderUid = providerUid;
                            if (quantityUnitUid != null)
                            {
                                med.SIGQuantityUnitOfMeasureUid = quantityUnitUid.SIGQuantityUnitOfMeasureUid;
                            }
                            med.FDB_MEDID = mapping[0].medid;
                            med.FDB_GCN_SEQNO = mapping[0].gcnseqno;
                            med.FDB_HIC_SEQN = mapping[0].hicl;
                            med.FDB_MNID = mapping[0].mnid;
                            med.FDB_CLASSID = mapping[0].classid;
                            med.Name = medveg.descdisplay;
                            med.FullTextSIG = medveg.descdisplay;
                            // Only entries whose second template root equals this fixed identifier
                            // are stored as administered; such records are never matched by the
                            // IsAdministered = 0 lookups above.
                            if ((secondTemplateRoot != null) && (secondTemplateRoot == "2.16.840.1.113883.10.20.24.3.42"))
                            {
                                med.IsAdministered = true;
                            }
                            if (isRXTerm)
                            {
                                med.RXNORMCode = medid;
                            }

                            med.OverallStartDate = effectiveLowDate;
                            med.CreatedDateTime = creationDate;

                            // The detail carries the dose and frequency parsed above and is tied
                            // to the new medication through its uid.
                            detail = detailFactory.CreateObject();
                            detail.Frequency = frequency;
                            detail.DosageQuantity = doseQuantityValue;
                            detail.DosageUnit = doseQuantityUnit;
                            detail.MedicationSIGUid = med.MedicationSIGUid;
                            detail.ItemStartDate = effectiveLowDate;
                            if (effectiveHighDate != System.DateTime.MinValue)
                            {
                                detail.ItemStopDate = effectiveHighDate;
                                med.OverallStopDate = effectiveHighDate;
                            }

                            var relPatientMedicationFactory = new RelPatientMedicationFactory(objectContext);
                            // A relation to this patient is created only if none exists for the
                            // same medication, start date text and no visit link.
                            var relPatientMedication = (RelPatientMedication)relPatientMedicationFactory.FindFirst("PatientUid = {0} AND MedicationSIGUid = {1} AND ActiveDate = {2} AND RelVisitMedicationUid = null", personUid, med.MedicationSIGUid, effDate);

                            if (relPatientMedication == null)
                            {
                                relPatientMedication = relPatientMedicationFactory.CreateObject();
                                relPatientMedication.MedicationSIGUid = med.MedicationSIGUid;
                                relPatientMedication.PatientUid = personUid;
                                relPatientMedication.ActiveDate = effectiveLowDate;
                            }

                        }
                        else if (medicationReference != null)
                        {
                            // Without a dispensable match, name, SIG text and strength come from
                            // the list medication, and no FDB identifiers are set.
                            med = medFactory.CreateObject();
                            med.ProviderUid = providerUid;
                            if (quantityUnitUid != null)
                            {
                                med.SIGQuantityUnitOfMeasureUid = quantityUnitUid.SIGQuantityUnitOfMeasureUid;
                            }

                            med.Name = medicationReference.Name;
                            med.FullTextSIG = medicationReference.descdisplay;
                            med.Strength = medicationReference.Strength;
                            med.StrengthUnits = medicationReference.StrengthUnits;
                            if ((secondTemplateRoot != null) && (secondTemplateRoot == "2.16.840.1.113883.10.20.24.3.42"))
                            {
                                med.IsAdministered = true;
                            }
                            if (isRXTerm)
                            {
                                med.RXNORMCode = medid;
                            }
                            med.OverallStartDate = effectiveLowDate;
                            med.CreatedDateTime = creationDate;

                            detail = detailFactory.CreateObject();
                            detail.Frequency = frequency;
                            detail.DosageQuantity = doseQuantityValue;
                            detail.DosageUnit = doseQuantityUnit;
                            detail.MedicationSIGUid = med.MedicationSIGUid;
                            detail.ItemStartDate = effectiveLowDate;
                            if (effectiveHighDate != System.DateTime.MinValue)
                            {
                                detail.ItemStopDate = effectiveHighDate;
                                med.OverallStopDate = effectiveHighDate;
                            }

                            var relPatientMedicationFactory = new RelPatientMedicationFactory(objectContext);
                            var relPatientMedication = (RelPatientMedication)relPatientMedicationFactory.FindFirst("PatientUid = {0} AND MedicationSIGUid = {1} AND ActiveDate = {2} AND RelVisitMedicationUid = null", personUid, med.MedicationSIGUid, effDate);

                            if (relPatientMedication == null)
                            {
                                relPatientMedication = relPatientMedicationFactory.CreateObject();
                                relPatientMedication.MedicationSIGUid = med.MedicationSIGUid;
                                relPatientMedication.PatientUid = personUid;
                                relPatientMedication.ActiveDate = effectiveLowDate;
                            }

                        }


                    }
                    else
                    {
                        // Fetches every medication matching the same query, so the patient
                        // relation can be checked on each one, not just the first.
                        var medList = medFactory.Find("OverallStartDate = {0} AND RXNORMCode = {1} AND IsAdministered = 0", effectiveLowDate, medid);
                        var relPatientMedicationFactory = new RelPatientMedicationFactory(objectContext);
                        RelPatientMedication relPatientMedication = null;
                        var existsMedRelation = false;
                        // When several matches are related to this patient, med ends up as the
                        // last one in the list.
                        foreach (MedicationSIG medSIG in medList)
                        {
                            relPatientMedication = (RelPatientMedication)relPatientMedicationFactory.FindFirst("PatientUid = {0} AND MedicationSIGUid = {1} AND ActiveDate = {2} AND RelVisitMedicationUid = null", personUid, medSIG.MedicationSIGUid, effDate);
                            if (relPatientMedication != null)
                            {
                                existsMedRelation = true;
                                med = medSIG;
                            }
                        }
                        // When such a relation exists, nothing is created and med becomes the
                        // match related to this patient, so any discontinue reason found below is
                        // set on that existing record.
                        if (!existsMedRelation)
                        {
                            if (medveg != null)
                            {
                                // Same construction as the not-found case, except the relation is
                                // created directly, since none exists for any match.
                                med = medFactory.CreateObject();
                                med.ProviderUid = providerUid;
                                if (quantityUnitUid != null)
                                {
                                    med.SIGQuantityUnitOfMeasureUid = quantityUnitUid.SIGQuantityUnitOfMeasureUid;
                                }
                                med.FDB_MEDID = mapping[0].medid;
                                med.FDB_GCN_SEQNO = mapping[0].gcnseqno;
                                med.FDB_HIC_SEQN = mapping[0].hicl;
                                med.FDB_MNID = mapping[0].mnid;
                                med.FDB_CLASSID = mapping[0].classid;
                                med.Name = medveg.descdisplay;
                                med.FullTextSIG = medveg.descdisplay;
                                if ((secondTemplateRoot != null) && (secondTemplateRoot == "2.16.840.1.113883.10.20.24.3.42"))
                                {
                                    med.IsAdministered = true;
                                }
                                if (isRXTerm)
                                {
                                    med.RXNORMCode = medid;
                                }
                                med.OverallStartDate = effectiveLowDate;
                                med.CreatedDateTime = creationDate;

                                detail = detailFactory.CreateObject();
                                detail.Frequency = frequency;
                                detail.DosageQuantity = doseQuantityValue;
                                detail.DosageUnit = doseQuantityUnit;
                                detail.MedicationSIGUid = med.MedicationSIGUid;
                                detail.ItemStartDate = effectiveLowDate;
                                if (effectiveHighDate != System.DateTime.MinValue)
                                {
                                    detail.ItemStopDate = effectiveHighDate;
                                    med.OverallStopDate = effectiveHighDate;
                                }
                                relPatientMedication = relPatientMedicationFactory.CreateObject();
                                relPatientMedication.MedicationSIGUid = med.MedicationSIGUid;
                                relPatientMedication.PatientUid = personUid;
                                relPatientMedication.ActiveDate = effectiveLowDate;
                            }
                            else if (medicationReference != null)
                            {
                                med = medFactory.CreateObject();
                                med.ProviderUid = providerUid;
                                if (quantityUnitUid != null)
                                {
                                    med.SIGQuantityUnitOfMeasureUid = quantityUnitUid.SIGQuantityUnitOfMeasureUid;
                                }

                                med.Name = medicationReference.Name;
                                med.FullTextSIG = medicationReference.descdisplay;
                                med.Strength = medicationReference.Strength;
                                med.StrengthUnits = medicationReference.StrengthUnits;
                                if ((secondTemplateRoot != null) && (secondTemplateRoot == "2.16.840.1.113883.10.20.24.3.42"))
                                {
                                    med.IsAdministered = true;
                                }
                                if (isRXTerm)
                                {
                                    med.RXNORMCode = medid;
                                }
                                med.OverallStartDate = effectiveLowDate;
                                med.CreatedDateTime = creationDate;

                                detail = detailFactory.CreateObject();
                                detail.Frequency = frequency;
                                detail.DosageQuantity = doseQuantityValue;
                                detail.DosageUnit = doseQuantityUnit;
                                detail.MedicationSIGUid = med.MedicationSIGUid;
                                detail.ItemStartDate = effectiveLowDate;
                                if (effectiveHighDate != System.DateTime.MinValue)
                                {
                                    detail.ItemStopDate = effectiveHighDate;
                                    med.OverallStopDate = effectiveHighDate;
                                }
                                relPatientMedication = relPatientMedicationFactory.CreateObject();
                                relPatientMedication.MedicationSIGUid = med.MedicationSIGUid;
                                relPatientMedication.PatientUid = personUid;
                                relPatientMedication.ActiveDate = effectiveLowDate;

                            }
                        }
                    }

                    // The reason relationship is looked for whether the medication was created,
                    // reused or not built at all.
                    System.Xml.XmlNode reasonNode = entryNode.FirstChild.SelectSingleNode("HL7:entryRelationship[@typeCode='RSON']", xmlNSMgr);
                    if (reasonNode != null)
                    {
                        // The code is read from the value element under the relationship's first
                        // child.
                        System.Xml.XmlNode reasonValueNode = reasonNode.FirstChild.SelectSingleNode("HL7:value", xmlNSMgr);
                        if (reasonValueNode != null && reasonValueNode.Attributes["code"] != null)
                        {
                            System.String reasonValueCode = reasonValueNode.Attributes["code"].Value;

                            var discontinueFactory = new ListDiscontinueReasonFactory(objectContext);
                            // An existing discontinue reason is matched by its SNOMED concept id,
                            // compared as text with the reason code.
                            var discontinued = (ListDiscontinueReason)discontinueFactory.FindFirst("SnomedConceptID = {0}", reasonValueCode);

                            if (discontinued != null && med != null)
                            {
                                med.DiscontinueReasonUid = discontinued.DiscontinueReasonUid;
                            }
                            else
                            {
                                // Otherwise a new discontinue reason list entry is built from the
                                // SNOMED description with that concept id. The concept id becomes
                                // both ExternalID and SnomedConceptID, and the term becomes the
                                // name. Nothing is created when the concept is not found.
                                var snomedDescritionFactory = new MasterSnomedDescriptionFactory(objectContext);
                                var snomedDescrition = (MasterSnomedDescription)snomedDescritionFactory.FindFirst("conceptId = {0}", reasonValueCode);

                                if (snomedDescrition != null)
                                {
                                    discontinued = (ListDiscontinueReason)discontinueFactory.CreateObject(objectContext);
                                    discontinued.ExternalID = snomedDescrition.conceptId.ToString();
                                    discontinued.Name = snomedDescrition.term;
                                    discontinued.SnomedConceptID = snomedDescrition.conceptId.ToString();
                                    discontinued.DescriptionUid = snomedDescrition.DescriptionUid;
                                    if (med != null)
                                    {
                                        med.DiscontinueReasonUid = discontinued.DiscontinueReasonUid;
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Resolves a null-flavored drug code through MU2_InterfaceDataMapping rows whose
        /// TopicIndicator equals the node's sdtc:valueSet. It returns the code and passes the code
        /// system out through drugSystem. The caller only invokes it after checking that
        /// sdtc:valueSet exists and is non-empty.
        /// </summary>
        public string GetNullFlavorCode(Neo.Core.ObjectContext objectContext, System.Xml.XmlNode drugNode, out string drugSystem)
        {
            // drugSystem stays null whenever no mapping row is found.
            drugSystem = null;

            var TopicIndicatorValue = drugNode.Attributes["sdtc:valueSet"].Value;


            Neo.Core.Qualifiers.DynamicQualifier qualifier = new Neo.Core.Qualifiers.DynamicQualifier();
            qualifier.AppendCondition("TopicIndicator", TopicIndicatorValue);
            Neo.Core.FetchSpecification<MU2_InterfaceDataMapping> fetchSpec = new Neo.Core.FetchSpecification<MU2_InterfaceDataMapping>(objectContext);
            fetchSpec.Qualifier = qualifier.Qualifer;
            // Sorting by CQMVersion descending makes row 0 the mapping with the highest version
            // when a value set has several.
            fetchSpec.SortOrderings = new Neo.Core.PropertyComparer[] { new Neo.Core.PropertyComparer("CQMVersion", Neo.Core.SortDirection.Descending) };

            Neo.Core.IEntityObjectList<MU2_InterfaceDataMapping> mappingResult = fetchSpec.GetObjects(false);
            if (mappingResult.Count > 0)
            {
                drugSystem = mappingResult[0].Rootid;
                // CCDCode is preferred, with PRMCode as the fallback when it is null; an empty
                // CCDCode is returned as is, and the caller treats it as unresolved.
                return mappingResult[0].CCDCode ?? mappingResult[0].PRMCode;
            }

            return null;
        }
    }
}
