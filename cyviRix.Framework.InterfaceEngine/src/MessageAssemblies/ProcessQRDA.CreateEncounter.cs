/*
 * Converts one QRDA encounter element into practice records for a patient and provider. It finds
 * or creates the visit for the encounter's start date and, for a new visit, picks a service site,
 * with a telehealth branch. It then records the encounter code as a diagnosis or a procedure and
 * records any discharge disposition as a procedure. It maps coded results in the entry
 * relationships to ICD-9, ICD-10 or SNOMED diagnoses, and it may open a hospital round. The visit
 * is resolved first because the procedure calls and the hospital round read from it, and all
 * lookups and new objects share the one object context.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Globalization;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Types;
using System.Security.Cryptography;
using Encoding = System.Text.Encoding;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class ProcessQRDA: CCDABatchImport, IInterfaceProcessor
    {
        #region private Method

        /// <summary>
        /// Does nothing unless the encounter has a non-empty effectiveTime/low value. The code that
        /// follows expects that value to be at least a yyyyMMdd digit string. A 14-digit low such
        /// as yyyyMMddHHmmss is cut to 12 characters and parses to the minute. Lengths of 8, 10 and
        /// 12 parse directly, while a 9- or 11-character value matches none of the three ParseExact
        /// formats and throws. Diagnoses are created through CreateDiagnosis and
        /// CreateDiagnosisFromSnomed, and procedures through CreateVisitProcedure, with the same
        /// context, namespace manager, patient and provider passed along.
        /// </summary>
        private void CreateEncounter(ObjectContext objectContext, XmlNamespaceManager xmlNSMgr, XmlNode visitNode, Guid personUid, Guid providerUid)
        {            
            // Only the first effectiveTime/low and effectiveTime/high under the encounter are
            // read; later duplicates are ignored.
            XmlNode lowNode = visitNode.SelectSingleNode("HL7:effectiveTime/HL7:low", xmlNSMgr);
            XmlNode highNode = visitNode.SelectSingleNode("HL7:effectiveTime/HL7:high", xmlNSMgr);
            // Every later step sits inside this guard, so an encounter without a usable start
            // value creates no visit, diagnosis, procedure or hospital round.
            if (lowNode != null && lowNode.Attributes["value"] != null && lowNode.Attributes["value"].InnerText != "")
            {
                // Builds a day-only date string by inserting slashes after the year and month
                // digits and keeping ten characters. For example, yyyyMMddHHmmss becomes
                // yyyy/MM/ddHHmmss and then yyyy/MM/dd. Convert.ToDateTime later turns it into a
                // midnight DateTime used as the visit date and the hospital round admit date.
                string visitDate = lowNode.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                if (visitDate.Length > 10)
                {
                    visitDate = visitDate.Substring(0, 10);
                }

                // The low value is read as yyyyMMddHHmm, yyyyMMddHH or yyyyMMdd.
                // Seconds and any zone offset are dropped.
                var defaultStarttime = DateTime.ParseExact(lowNode.Attributes["value"].Value.Substring(0, Math.Min(12, lowNode.Attributes["value"].Value.Length)), new[] { "yyyyMMddHHmm", "yyyyMMddHH", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);

                // Stays null when there is no usable high value. Later branches check this to
                // decide whether to set an end time at all.
                string strDefaultEndTime = null;
                if (highNode != null && highNode.Attributes["value"] != null && highNode.Attributes["value"].InnerText != "")
                {
                    // The high value is read as yyyyMMddHHmm, a shorter one padded with zeros. It
                    // is kept as a string and parsed only when a new visit is created or an
                    // existing visit still needs an end time.
                    strDefaultEndTime = highNode.Attributes["value"].Value.PadRight(12, '0').Substring(0, 12);
                }

                // One factory serves both the lookup and the creation of a visit, so both work
                // within the same object context.
                VisitFactory visitFactory = new VisitFactory(objectContext);
                // An existing visit is matched only on the exact visit day, patient and provider.
                // Time of day is not part of the match because visitDate carries no time.
                Visit visit = visitFactory.FindFirst("VisitDate = {0} And PatientUid = {1} AND ProviderUid = {2}", Convert.ToDateTime(visitDate), personUid, providerUid);
                if (visit != null)
                {
                    // When the matched visit is one that VisitHasEMProc reports true for, it is
                    // dropped. A fresh visit is then created for the same day instead of adding to
                    // it.
                    var visitCheck = VisitHasEMProc(objectContext, visit);
                    if (visitCheck)
                    {
                        visit = null;
                    }
                }

                // Only a newly created visit gets its dates, provider fields, financial center and
                // service site set here. An existing visit goes to the else branch, where only
                // missing times are filled.
                if (visit == null)
                {
                    visit = visitFactory.CreateObject();
                    visit.VisitDate = Convert.ToDateTime(visitDate);
                    visit.DefaultStartTime = defaultStarttime;

                    if (!string.IsNullOrEmpty(strDefaultEndTime))
                    {
                        // The padded high string always has exactly 12 characters, so the single
                        // yyyyMMddHHmm format is enough. For example, an 8-digit high gains four
                        // zeros and lands at midnight.
                        visit.DefaultEndTime = DateTime.ParseExact(strDefaultEndTime, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                    }

                    visit.PatientUid = personUid;
                    visit.ProviderUid = providerUid;
                    // The rendering provider is the same as the billing provider because the
                    // encounter supplies only one provider.
                    visit.RenderingProviderUid = providerUid;
                    //serviceSite
                    //Default Service Site = 47AD7CD3-E8A2-4DDD-B757-742E0485CD9B;
                    //Default Financial Center = 14B99C94-EDAC-47BD-97B9-CF421AC16018;
                    visit.FinancialCenterUid = new Guid("14B99C94-EDAC-47BD-97B9-CF421AC16018");

                    // The complexity record is keyed by the new visit's VisitUid, so it has to be
                    // created after CreateObject has produced the visit.
                    visit.VisitComplexityVisit = new VisitComplexityFactory(objectContext).CreateObject(visit.VisitUid);
                    // Only the first entryRelationship is examined for telehealth. A matching act
                    // in a later entryRelationship leaves the visit non-telehealth.
                    XmlNode telehealthEntryRelationshipNode = visitNode.SelectSingleNode("HL7:entryRelationship", xmlNSMgr);
                    bool isTelehealth = false;
                    // Telehealth needs all three to hold: a typeCode of REFR, the act's first
                    // templateId root equal to the given OID, and the act code VR. Any missing
                    // piece keeps isTelehealth false.
                    if (telehealthEntryRelationshipNode != null && telehealthEntryRelationshipNode.Attributes["typeCode"] != null && telehealthEntryRelationshipNode.Attributes["typeCode"].InnerText == "REFR")
                    {
                        XmlNode actNode = telehealthEntryRelationshipNode.SelectSingleNode("HL7:act", xmlNSMgr);
                        if (actNode != null && actNode.SelectSingleNode("HL7:templateId", xmlNSMgr) != null && actNode.SelectSingleNode("HL7:templateId", xmlNSMgr).Attributes["root"].InnerText == "2.16.840.1.113883.10.20.24.3.171" && actNode.SelectSingleNode("HL7:code", xmlNSMgr) != null && actNode.SelectSingleNode("HL7:code", xmlNSMgr).Attributes["code"] != null && actNode.SelectSingleNode("HL7:code", xmlNSMgr).Attributes["code"].InnerText == "VR")
                        {
                            isTelehealth = true;
                        }
                    }

                    if (isTelehealth == true)
                    {
                        //Service Site Type Telehealth = 02
                        ListServiceSiteType serviceSiteType = FindServiceSiteType(objectContext, "02");

                        // Creates the telehealth site type on demand, so later encounters find it
                        // instead of creating another.
                        if (serviceSiteType == null)
                        {
                            serviceSiteType = CreateVirtualServiceSiteType(objectContext);
                        }

                        // Site resolution for telehealth falls through in order. It tries a site
                        // of the telehealth type, then the fixed default site UID, then a newly
                        // created site of that type. The first non-null result is used.
                        ListServiceSite serviceSite = FindServiceSiteByType(objectContext, serviceSiteType);
                        if (serviceSite == null)
                        {
                            serviceSite = new ListServiceSiteFactory(objectContext).FindFirst("ServiceSiteUid= {0}", "47AD7CD3-E8A2-4DDD-B757-742E0485CD9B");
                        }

                        if (serviceSite == null)
                        {
                            serviceSite = CreateServiceSiteByType(objectContext, serviceSiteType);
                        }

                        // If every lookup and the creation return null, the visit keeps no service
                        // site.
                        if (serviceSite != null)
                        {
                            visit.ServiceSiteUid = serviceSite.ServiceSiteUid;
                        }
                    }
                    else
                    {
                        // Non-telehealth visits prefer the site named Main and otherwise take the
                        // first site whose Inactive flag is 0. When neither exists, ServiceSiteUid
                        // is left unset.
                        ListServiceSite serviceSite = new ListServiceSiteFactory(objectContext).FindFirst("Name= {0}", "Main");
                        if (serviceSite != null)
                        {
                            visit.ServiceSiteUid = serviceSite.ServiceSiteUid;
                        }
                        //if default is not set, then we use the first active one.
                        else
                        {
                            serviceSite = new ListServiceSiteFactory(objectContext).FindFirst("Inactive = {0}", 0);
                            if (serviceSite != null)
                            {
                                visit.ServiceSiteUid = serviceSite.ServiceSiteUid;
                            }
                        }
                    }
                }
                else if (visit != null)
                {
                    // On a reused visit, values already stored win. The start time is filled only
                    // when it is null, and nothing else about the visit changes.
                    if (visit.DefaultStartTime == null)
                    {
                        visit.DefaultStartTime = defaultStarttime;
                    }

                    // A stored end time counts as unset when its date part equals
                    // DateTime.MinValue. It is then overwritten only if the encounter supplied a
                    // high value.
                    if (visit.DefaultEndTime.Date == DateTime.MinValue && strDefaultEndTime != null)
                    {
                        visit.DefaultEndTime = DateTime.ParseExact(strDefaultEndTime, "yyyyMMddHHmm", CultureInfo.InvariantCulture);

                    }

                }

                //discharge disposition node
                XmlNode dischargeDispositionNode = visitNode.SelectSingleNode("sdtc:dischargeDispositionCode", xmlNSMgr);

                //For Diagnosis
                XmlNode encounterCodeNode = visitNode.SelectSingleNode("HL7:code", xmlNSMgr);
                // The encounter text node goes with every procedure created below, both for the
                // encounter code and for the discharge disposition.
                XmlNode encounterTextNode = visitNode.SelectSingleNode("HL7:text", xmlNSMgr);

                //For modifier
                string templateId = null;
                // Set when any direct child of the encounter holds an observation whose first
                // templateId root equals the modifier template OID. CreateVisitProcedure receives
                // it so it can treat the procedure as carrying that modifier.
                bool isModifier = false;
                XmlNodeList visitNodeList = visitNode.ChildNodes;
                // templateId keeps the last root seen, and the loop stops at the first child whose
                // observation template matches. A child without an observation does not reset the
                // value.
                foreach (XmlNode childNode in visitNodeList)
                {
                    XmlNode childTemplateIdNode = childNode.SelectSingleNode("HL7:observation/HL7:templateId", xmlNSMgr);
                    if (childTemplateIdNode != null)
                    {
                        templateId = childTemplateIdNode.Attributes["root"].Value;
                    }
                    if (!string.IsNullOrEmpty(templateId) && templateId == "2.16.840.1.113883.10.20.24.3.168")
                    {
                        isModifier = true;
                        break;
                    }
                }

                // The encounter code is routed by code system. An ICD-10-CM code
                // (2.16.840.1.113883.6.90) becomes a diagnosis with no description and is passed
                // in the ICD-10 slot, with the ICD-9 slot empty. Any other code system becomes a
                // procedure on the visit. A code without a codeSystem attribute is skipped.
                if (encounterCodeNode != null)
                {
                    if (encounterCodeNode != null)
                    {
                        if (encounterCodeNode.Attributes["codeSystem"] != null)
                        {
                            string encounterCodeSystem = encounterCodeNode.Attributes["codeSystem"].InnerText;

                            if (encounterCodeSystem == "2.16.840.1.113883.6.90")
                            {
                                string encounterCode = encounterCodeNode.Attributes["code"].InnerText;
                                CreateDiagnosis(objectContext, visitNode, xmlNSMgr, personUid, providerUid, "Description Not Available", "", encounterCode, visitDate);
                            }
                            else
                            {
                                //For procedure
                                CreateVisitProcedure(objectContext, xmlNSMgr, visit, encounterCodeNode, encounterTextNode, isModifier);
                            }
                        }

                    }
                }

                if (dischargeDispositionNode != null)
                {
                    // The discharge disposition code is stored as a second procedure on the same
                    // visit. It uses the same text node and modifier flag as the encounter code.
                    CreateVisitProcedure(objectContext, xmlNSMgr, visit, dischargeDispositionNode, encounterTextNode, isModifier);
                }

                //For emergency department
                XmlNode encounterTemplateIdNode = visitNode.SelectSingleNode("HL7:entryRelationship/HL7:act/HL7:templateId", xmlNSMgr);

                XmlNode codedResultNode = null;

                // This branch runs only when the first entryRelationship has no act with a
                // templateId. The variable is then reused to hold the observation's code element.
                // The check after this block fires on a matching root attribute, so it normally
                // applies to the act path only.
                if (encounterTemplateIdNode == null)
                {
                    encounterTemplateIdNode = visitNode.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:code", xmlNSMgr);
                    // Coded results are mapped only when the observation code carries a non-empty
                    // code attribute.
                    if (encounterTemplateIdNode != null && encounterTemplateIdNode.Attributes["code"] != null && encounterTemplateIdNode.Attributes["code"].InnerText != "")
                    {
                        XmlNode entryrelationshipNode = visitNode.SelectSingleNode("HL7:entryRelationship/HL7:observation", xmlNSMgr);
                        XmlNode templateIdNode = visitNode.SelectSingleNode("HL7:templateId[@root = '2.16.840.1.113883.10.20.24.3.168']", xmlNSMgr);

                        //Bypass Taetk Modifier in a DEVICE segment
                        templateIdNode = null;
                        // entryrelationshipNode is the first observation under an
                        // entryRelationship. It becomes the context node passed to the diagnosis
                        // creators in this branch.
                        if (entryrelationshipNode != null)
                        {
                            if (visitNode.HasChildNodes)
                            {
                                // Scans the encounter's children for an observation marked with
                                // the modifier template. A matching observation then supplies a
                                // SNOMED value node when one follows its templateId. With no
                                // break, templateIdNode ends holding whatever the last child's
                                // lookup returned, which may be null.
                                for (int j = 0; j < visitNode.ChildNodes.Count; j++)
                                {
                                    templateIdNode = visitNode.ChildNodes[j].SelectSingleNode("HL7:observation/HL7:templateId[@root = '2.16.840.1.113883.10.20.24.3.168']", xmlNSMgr);
                                    if (templateIdNode != null)
                                    {
                                        // The first candidate is the element right after the
                                        // templateId, which must have a value child and a SNOMED
                                        // codeSystem (2.16.840.1.113883.6.96). The second
                                        // candidate is the element two places on, which must
                                        // itself be named value and carry a SNOMED codeSystem.
                                        if (templateIdNode.NextSibling != null && templateIdNode.NextSibling.SelectSingleNode("HL7:value", xmlNSMgr) != null && templateIdNode.NextSibling.Attributes["codeSystem"] != null && templateIdNode.NextSibling.Attributes["codeSystem"].InnerText.Contains("2.16.840.1.113883.6.96"))
                                        {

                                            templateIdNode = templateIdNode.NextSibling;
                                            break;
                                        }
                                        else if (templateIdNode.NextSibling.NextSibling != null && templateIdNode.NextSibling.NextSibling.Name != null && templateIdNode.NextSibling.NextSibling.Name == "value" && templateIdNode.NextSibling.NextSibling.Attributes["codeSystem"] != null && templateIdNode.NextSibling.NextSibling.Attributes["codeSystem"].InnerText.Contains("2.16.840.1.113883.6.96"))
                                        {
                                            templateIdNode = templateIdNode.NextSibling.NextSibling;
                                            break;
                                        }
                                    }
                                }
                            }
                            // The first observation's value element, when present, supplies the
                            // codes below.
                            codedResultNode = visitNode.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:value", xmlNSMgr);
                            string valueCode = codedResultNode?.Attributes["code"]?.Value;
                            string sCategoory9Code = "";
                            string sCategoory10Code = "";
                            string diagnosisDescription = "";

                            //After QDM changes, we need to factor in qualifier codes
                            XmlNode icd10TranslationNode = codedResultNode?.SelectSingleNode("HL7:translation[@codeSystem = '2.16.840.1.113883.6.90']", xmlNSMgr);
                            XmlNode icd9TranslationNode = codedResultNode?.SelectSingleNode("HL7:translation[@codeSystem = '2.16.840.1.113883.6.103']", xmlNSMgr);
                            XmlNode snomedTranslationNode = codedResultNode?.SelectSingleNode("HL7:translation[@codeSystem = '2.16.840.1.113883.6.96']", xmlNSMgr);

                            //QDM5.4 we are using DEVICE segment and from the 2.1.3 node, see if get the diagnostic code as well

                            if (snomedTranslationNode == null && templateIdNode != null)
                            {
                                // When the value has no SNOMED translation, the SNOMED value node
                                // found in the scan above (if any) serves as the SNOMED source.
                                snomedTranslationNode = templateIdNode;
                            }

                            // Only the first branch that applies is taken, in this priority: an
                            // ICD-10 translation, then the value itself coded in ICD-10, then an
                            // ICD-9 translation, then SNOMED. The ICD branches only fill a code
                            // here. The SNOMED branch creates its diagnosis straight away and
                            // leaves both ICD codes empty.
                            if (icd10TranslationNode != null && icd10TranslationNode.Attributes["code"] != null && icd10TranslationNode.Attributes["code"].Value != "")
                            {
                                string qualifierCode1 = icd10TranslationNode.Attributes["code"].Value;
                                sCategoory10Code = qualifierCode1;
                            }
                            else if (codedResultNode != null && codedResultNode.Attributes["codeSystem"] != null && codedResultNode.Attributes["codeSystem"].InnerText.Contains("2.16.840.1.113883.6.90"))
                            {
                                string qualifierCode1 = codedResultNode.Attributes["code"].Value;
                                sCategoory10Code = qualifierCode1;
                            }
                            else if (icd9TranslationNode != null && icd9TranslationNode.Attributes["code"] != null && icd9TranslationNode.Attributes["code"].Value != "")
                            {
                                string qualifierCode2 = icd9TranslationNode.Attributes["code"].Value;
                                sCategoory9Code = qualifierCode2;
                            }
                            else if (snomedTranslationNode != null && snomedTranslationNode.Attributes["code"] != null && snomedTranslationNode.Attributes["code"].Value != "")
                            {
                                string qualifierCode2 = snomedTranslationNode.Attributes["code"].Value;

                                MasterSnomedDescriptionFactory masterSnomedDescriptionFactory1 = new MasterSnomedDescriptionFactory(objectContext);
                                // SNOMED codes are matched against the master description table by
                                // conceptId. If no concept is found, no diagnosis is created for
                                // that code.
                                MasterSnomedDescription masterSnomedDescription = (MasterSnomedDescription)masterSnomedDescriptionFactory1.FindFirst("conceptId = {0}", qualifierCode2);

                                if (masterSnomedDescription != null)
                                {
                                    // The SNOMED diagnosis date comes from an effectiveTime/low
                                    // directly under the entryRelationship first, then from the
                                    // encounter's own low. It is reformatted to yyyy/MM/dd like
                                    // visitDate, and is null if neither is present.
                                    XmlNode lowNode1 = visitNode.SelectSingleNode("HL7:entryRelationship/HL7:effectiveTime/HL7:low", xmlNSMgr);
                                    XmlNode lowNode2 = visitNode.SelectSingleNode("HL7:effectiveTime/HL7:low", xmlNSMgr);
                                    if (lowNode1 != null && lowNode1.Attributes["value"] != null && !string.IsNullOrEmpty(lowNode1.Attributes["value"].InnerText))
                                    {
                                        string visitDate1 = lowNode1.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                                        if (visitDate1.Length > 10)
                                        {
                                            visitDate1 = visitDate1.Substring(0, 10);
                                        }
                                        CreateDiagnosisFromSnomed(objectContext, entryrelationshipNode, xmlNSMgr, personUid, providerUid, masterSnomedDescription.term, qualifierCode2, visitDate1);
                                    }
                                    else if (lowNode2 != null && lowNode2.Attributes["value"] != null && !string.IsNullOrEmpty(lowNode2.Attributes["value"].InnerText))
                                    {
                                        string visitDate1 = lowNode2.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                                        if (visitDate1.Length > 10)
                                        {
                                            visitDate1 = visitDate1.Substring(0, 10);
                                        }
                                        CreateDiagnosisFromSnomed(objectContext, entryrelationshipNode, xmlNSMgr, personUid, providerUid, masterSnomedDescription.term, qualifierCode2, visitDate1);
                                    }
                                    else
                                    {
                                        CreateDiagnosisFromSnomed(objectContext, entryrelationshipNode, xmlNSMgr, personUid, providerUid, masterSnomedDescription.term, qualifierCode2, null);
                                    }
                                }
                            }

                            // Runs whenever no ICD code was found above, including after the
                            // SNOMED translation branch. The value's own codeSystem then decides.
                            // ICD-9 and ICD-10 fill the matching code, SNOMED creates a diagnosis
                            // from the master table, and any other system adds nothing.
                            if (string.IsNullOrEmpty(sCategoory10Code) && string.IsNullOrEmpty(sCategoory9Code) && codedResultNode != null && codedResultNode.Attributes["code"] != null && codedResultNode.Attributes["code"].InnerText != "")
                            {
                                string valueCode1 = codedResultNode.Attributes["code"].Value;

                                string codeSystem = codedResultNode.Attributes["codeSystem"].Value;

                                switch (codeSystem)
                                {
                                    case "2.16.840.1.113883.6.103":
                                        sCategoory9Code = valueCode1;
                                        break;
                                    case "2.16.840.1.113883.6.90":
                                        sCategoory10Code = valueCode1;
                                        break;
                                    case "2.16.840.1.113883.6.96":

                                        MasterSnomedDescriptionFactory masterSnomedDescriptionFactory = new MasterSnomedDescriptionFactory(objectContext);
                                        MasterSnomedDescription masterSnomedDescription = (MasterSnomedDescription)masterSnomedDescriptionFactory.FindFirst("conceptId = {0}", valueCode1);

                                        if (masterSnomedDescription != null)
                                        {
                                            XmlNode lowNode1 = visitNode.SelectSingleNode("HL7:effectiveTime/HL7:low", xmlNSMgr);
                                            if (lowNode1 != null && lowNode1.Attributes["value"] != null && !string.IsNullOrEmpty(lowNode1.Attributes["value"].InnerText))
                                            {
                                                string visitDate1 = lowNode1.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                                                if (visitDate1.Length > 10)
                                                {
                                                    visitDate1 = visitDate1.Substring(0, 10);
                                                }
                                                CreateDiagnosisFromSnomed(objectContext, entryrelationshipNode, xmlNSMgr, personUid, providerUid, masterSnomedDescription.term, valueCode1, visitDate1);
                                            }
                                            else
                                            {
                                                CreateDiagnosisFromSnomed(objectContext, entryrelationshipNode, xmlNSMgr, personUid, providerUid, masterSnomedDescription.term, valueCode1, null);
                                            }
                                        }
                                        break;
                                }
                            }


                            // Runs when either ICD code is set. The description is looked up in
                            // the charge ticket diagnosis list named CQM, via its first category,
                            // by matching Code10 to the ICD-10 code or Code9 to the ICD-9 code.
                            // The description stays empty when nothing matches.
                            if (!string.IsNullOrEmpty(sCategoory9Code) || !string.IsNullOrEmpty(sCategoory10Code))
                            {
                                ListChargeTicketDiagnosisFactory ltdFactory = new ListChargeTicketDiagnosisFactory(objectContext);
                                ListChargeTicketDiagnosis ltdListChargeTicketDiagnosis = (ListChargeTicketDiagnosis)ltdFactory.FindFirst("Name = {0}", "CQM");
                                if (ltdListChargeTicketDiagnosis != null)
                                {
                                    RelChargeTicketCategoryDiagnosis rctdChargeTicketCategoryDiagnosis = ltdListChargeTicketDiagnosis.RelChargeTicketCategoryDiagnosisChargeTicketDiagnosis.First();

                                    if (rctdChargeTicketCategoryDiagnosis != null)
                                    {
                                        //For 9 and 10
                                        RelChargeTicketDiagnosis d1 = rctdChargeTicketCategoryDiagnosis.RelChargeTicketDiagnosisRelChargeTicketCategoryDiagnosis.FindFirst("Code10 = {0} or Code9 = {1}", sCategoory10Code, sCategoory9Code);
                                        if (d1 != null)
                                        {
                                            diagnosisDescription = d1.CodeDescription;
                                        }
                                    }
                                }
                                // This reads the same attribute as visitDate, so the diagnosis
                                // gets the encounter's start day in yyyy/MM/dd form.
                                XmlNode lowNode1 = visitNode.SelectSingleNode("HL7:effectiveTime/HL7:low", xmlNSMgr);
                                if (lowNode1 != null && lowNode1.Attributes["value"] != null && !string.IsNullOrEmpty(lowNode1.Attributes["value"].InnerText))
                                {
                                    string visitDate1 = lowNode1.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                                    if (visitDate1.Length > 10)
                                    {
                                        visitDate1 = visitDate1.Substring(0, 10);
                                    }
                                    CreateDiagnosis(objectContext, entryrelationshipNode, xmlNSMgr, personUid, providerUid, diagnosisDescription, sCategoory9Code, sCategoory10Code, visitDate1);
                                }
                                else
                                {
                                    CreateDiagnosis(objectContext, entryrelationshipNode, xmlNSMgr, personUid, providerUid, diagnosisDescription, sCategoory9Code, sCategoory10Code, null);
                                }
                            }
                        }
                    }
                }
                // Handles an act whose templateId root contains the given template OID. Its nested
                // observation value is mapped as in the branch above, but dates come from that
                // observation's own effectiveTime/low, and the act is the context node passed to
                // the diagnosis creators.
                if (encounterTemplateIdNode != null && encounterTemplateIdNode.Attributes["root"] != null && encounterTemplateIdNode.Attributes["root"].InnerText != "" && encounterTemplateIdNode.Attributes["root"].InnerText.Contains("2.16.840.1.113883.10.20.22.4.80"))
                {
                    XmlNode nodeAdmin = visitNode.SelectSingleNode("HL7:entryRelationship/HL7:act", xmlNSMgr);
                    if (nodeAdmin != null)
                    {
                        codedResultNode = nodeAdmin.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:value", xmlNSMgr);
                        string sCategoory9Code = "";
                        string sCategoory10Code = "";
                        string diagnosisDescription = "";

                        // codedResultNode is dereferenced without a null check here, so this block
                        // expects the act to contain an observation value.
                        XmlNode icd10TranslationNode = codedResultNode.SelectSingleNode("HL7:translation[@codeSystem = '2.16.840.1.113883.6.90']", xmlNSMgr);
                        XmlNode qualifierCode2 = codedResultNode.SelectSingleNode("HL7:translation[@codeSystem = '2.16.840.1.113883.6.103']", xmlNSMgr);
                        XmlNode qualifierCode3 = codedResultNode.SelectSingleNode("HL7:translation[@codeSystem = '2.16.840.1.113883.6.96']", xmlNSMgr);

                        if (icd10TranslationNode != null && icd10TranslationNode.Attributes["code"] != null && icd10TranslationNode.Attributes["code"].Value != "")
                        {
                            string qualifierCode1 = icd10TranslationNode.Attributes["code"].Value;
                            sCategoory10Code = qualifierCode1;
                        }
                        else if (codedResultNode != null && codedResultNode.Attributes["codeSystem"] != null && codedResultNode.Attributes["codeSystem"].InnerText.Contains("2.16.840.1.113883.6.90"))
                        {
                            string qualifierCode1 = codedResultNode.Attributes["code"].Value;
                            sCategoory10Code = qualifierCode1;
                        }

                        // Unlike the earlier branch, ICD-9 is checked separately from ICD-10, so
                        // both codes can be set and both go to CreateDiagnosis. SNOMED is
                        // considered only when there is no ICD-9 translation, and it still runs
                        // when an ICD-10 code was found.
                        if (qualifierCode2 != null && qualifierCode2.Attributes["code"] != null && qualifierCode2.Attributes["code"].Value != "")
                        {
                            string qualifierCode1 = qualifierCode2.Attributes["code"].Value;
                            sCategoory9Code = qualifierCode1;
                        }
                        else if (qualifierCode3 != null && qualifierCode3.Attributes["code"] != null && qualifierCode3.Attributes["code"].Value != "")
                        {
                            string qualifierCode1 = qualifierCode3.Attributes["code"].Value;

                            MasterSnomedDescriptionFactory masterSnomedDescriptionFactory1 = new MasterSnomedDescriptionFactory(objectContext);
                            MasterSnomedDescription masterSnomedDescription = (MasterSnomedDescription)masterSnomedDescriptionFactory1.FindFirst("conceptId = {0}", qualifierCode1);

                            if (masterSnomedDescription != null)
                            {
                                XmlNode lowNode1 = nodeAdmin.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:effectiveTime/HL7:low", xmlNSMgr);
                                if (lowNode1 != null && lowNode1.Attributes["value"] != null && !string.IsNullOrEmpty(lowNode1.Attributes["value"].InnerText))
                                {
                                    string visitDate1 = lowNode1.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                                    if (visitDate1.Length > 10)
                                    {
                                        visitDate1 = visitDate1.Substring(0, 10);
                                    }
                                    CreateDiagnosisFromSnomed(objectContext, nodeAdmin, xmlNSMgr, personUid, providerUid, masterSnomedDescription.term, qualifierCode1, visitDate1);
                                }
                                else
                                {
                                    CreateDiagnosisFromSnomed(objectContext, nodeAdmin, xmlNSMgr, personUid, providerUid, masterSnomedDescription.term, qualifierCode1, null);
                                }
                            }
                        }



                        // The same fallback on the value's own codeSystem as before. It applies
                        // only when neither ICD code was filled from the translations or from an
                        // ICD-10 value.
                        if (string.IsNullOrEmpty(sCategoory10Code) && string.IsNullOrEmpty(sCategoory9Code) && codedResultNode != null && codedResultNode.Attributes["code"] != null && codedResultNode.Attributes["code"].InnerText != "")
                        {
                            string valueCode1 = codedResultNode.Attributes["code"].Value;

                            string codeSystem = codedResultNode.Attributes["codeSystem"].Value;

                            switch (codeSystem)
                            {
                                case "2.16.840.1.113883.6.103":
                                    sCategoory9Code = valueCode1;
                                    break;
                                case "2.16.840.1.113883.6.90":
                                    sCategoory10Code = valueCode1;
                                    break;
                                case "2.16.840.1.113883.6.96":

                                    MasterSnomedDescriptionFactory masterSnomedDescriptionFactory = new MasterSnomedDescriptionFactory(objectContext);
                                    MasterSnomedDescription masterSnomedDescription = (MasterSnomedDescription)masterSnomedDescriptionFactory.FindFirst("conceptId = {0}", valueCode1);

                                    if (masterSnomedDescription != null)
                                    {
                                        XmlNode lowNode1 = nodeAdmin.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:effectiveTime/HL7:low", xmlNSMgr);
                                        if (lowNode1 != null && lowNode1.Attributes["value"] != null && !string.IsNullOrEmpty(lowNode1.Attributes["value"].InnerText))
                                        {
                                            string visitDate1 = lowNode1.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                                            if (visitDate1.Length > 10)
                                            {
                                                visitDate1 = visitDate1.Substring(0, 10);
                                            }
                                            CreateDiagnosisFromSnomed(objectContext, nodeAdmin, xmlNSMgr, personUid, providerUid, masterSnomedDescription.term, valueCode1, visitDate1);
                                        }
                                        else
                                        {
                                            CreateDiagnosisFromSnomed(objectContext, nodeAdmin, xmlNSMgr, personUid, providerUid, masterSnomedDescription.term, valueCode1, null);
                                        }
                                    }
                                    break;
                            }
                        }


                        // Uses the same CQM description lookup as above, then dates the diagnosis
                        // from the act's nested observation low when present, or null otherwise.
                        if (!string.IsNullOrEmpty(sCategoory9Code) || !string.IsNullOrEmpty(sCategoory10Code))
                        {
                            ListChargeTicketDiagnosisFactory ltdFactory = new ListChargeTicketDiagnosisFactory(objectContext);
                            ListChargeTicketDiagnosis ltdListChargeTicketDiagnosis = (ListChargeTicketDiagnosis)ltdFactory.FindFirst("Name = {0}", "CQM");
                            if (ltdListChargeTicketDiagnosis != null)
                            {
                                RelChargeTicketCategoryDiagnosis rctdChargeTicketCategoryDiagnosis = ltdListChargeTicketDiagnosis.RelChargeTicketCategoryDiagnosisChargeTicketDiagnosis.First();

                                if (rctdChargeTicketCategoryDiagnosis != null)
                                {
                                    //For 9 and 10
                                    RelChargeTicketDiagnosis d1 = rctdChargeTicketCategoryDiagnosis.RelChargeTicketDiagnosisRelChargeTicketCategoryDiagnosis.FindFirst("Code10 = {0} or Code9 = {1}", sCategoory10Code, sCategoory9Code);
                                    if (d1 != null)
                                    {
                                        diagnosisDescription = d1.CodeDescription;
                                    }
                                }
                            }
                            XmlNode lowNode1 = nodeAdmin.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:effectiveTime/HL7:low", xmlNSMgr);
                            if (lowNode1 != null && lowNode1.Attributes["value"] != null && !string.IsNullOrEmpty(lowNode1.Attributes["value"].InnerText))
                            {
                                string visitDate1 = lowNode1.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                                if (visitDate1.Length > 10)
                                {
                                    visitDate1 = visitDate1.Substring(0, 10);
                                }
                                CreateDiagnosis(objectContext, nodeAdmin, xmlNSMgr, personUid, providerUid, diagnosisDescription, sCategoory9Code, sCategoory10Code, visitDate1);
                            }
                            else
                            {
                                CreateDiagnosis(objectContext, nodeAdmin, xmlNSMgr, personUid, providerUid, diagnosisDescription, sCategoory9Code, sCategoory10Code, null);
                            }
                        }
                    }
                }
                //For Admit/Discharge /Ed

                DateTime dischargeDate = DateTime.MinValue;
                // The discharge date is the high value cut to day precision in the same way as
                // visitDate. It stays DateTime.MinValue when there is no usable high.
                XmlNode dischargeDateNode = visitNode.SelectSingleNode("HL7:effectiveTime/HL7:high", xmlNSMgr);
                if (dischargeDateNode != null && dischargeDateNode.Attributes["value"] != null && dischargeDateNode.Attributes["value"].InnerText != "")
                {
                    string dischargeDate1 = dischargeDateNode.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                    if (dischargeDate1.Length > 10)
                    {
                        dischargeDate1 = dischargeDate1.Substring(0, 10);
                    }
                    dischargeDate = Convert.ToDateTime(dischargeDate1);
                }


                // A hospital round is considered when there is no discharge date or the discharge
                // day is after the visit day. For example, a high on the same day as the low
                // leaves dischargeDate equal to the visit date, so no round is created.
                if (dischargeDate == DateTime.MinValue || dischargeDate > Convert.ToDateTime(visitDate))
                {
                    HospitalRoundFactory hrFactory = new HospitalRoundFactory(objectContext);
                    // An existing round is matched on admit day and patient only, regardless of
                    // provider. When one is found, it is left untouched.
                    HospitalRound hrHospitalRound = hrFactory.FindFirst("AdmitDate={0} and PatientUid={1}", Convert.ToDateTime(visitDate), personUid);
                    if (hrHospitalRound == null)
                    {
                        hrHospitalRound = hrFactory.CreateObject();

                        hrHospitalRound.AdmitDate = Convert.ToDateTime(visitDate);
                        hrHospitalRound.PatientUid = personUid;

                        // DischargeDate is set only from a real high value, so an open admission
                        // keeps its default.
                        if (dischargeDate != DateTime.MinValue)
                        {
                            hrHospitalRound.DischargeDate = dischargeDate;
                        }

                        //serviceSite
                        hrHospitalRound.ServiceSite = visit.ServiceSite;
                    }
                }
            }
        }
        #endregion
    }
}
