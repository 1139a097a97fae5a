/*
 * Turns one QRDA entry element into PRM business objects inside the caller's ObjectContext. A
 * procedure or order entry is matched to a visit by date, patient and provider, and the visit is
 * created when none matches. The visit then gets a visit procedure, and a laboratory observation
 * order keyed on that visit procedure. When the entry carries a value element, an observation,
 * observation item, observation value and item link are added to that order. An immunization entry
 * is resolved to a CVX code list row, directly or through an interface data mapping for a value
 * set, and passed to CreateImmunizationHistoryDetail. Each step looks for an existing record with
 * a factory FindFirst query before creating one, so reprocessing an entry reuses the rows it
 * finds.
 */
using System;
using System.Globalization;
using System.Xml;
using Neo.Core;
using Neo.Framework;
using Neo.Core.Util;
using Neo.Core.Collections;
using Neo.Core.Qualifiers;
using Neo.Core.DataTier.Resources;
using Neo.Core.DataTier.DataTypes;
using Neo.Core.Scripting;
using Neo.Core.Scripting.Extensions;

using cyviRix.Framework.Types;
using cyviRix.Framework;

using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.Enums;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class ProcessQRDA : CCDABatchImport, IInterfaceProcessor
    {
        /// <summary>
        /// Creates a Ordered Procedure
        /// </summary>
        private void CreateOrderedProcedure(
                            ObjectContext objectContext,
                            XmlNode entryNode,
                            XmlNamespaceManager xmlNSMgr,
                            Guid personUid,
                            Guid providerUid,
                            cyviRix.Prm.BusinessObject.ListProcedure objListProcedure,
                            cyviRix.Prm.BusinessObject.ListLaboratoryOrder llo,
                            bool isPerformed)
        {
            // Searches for the start time first under the entry's first child element
            // (effectiveTime/low, then effectiveTime itself) and then as effectiveTime/low on the
            // entry node. The first match wins, so a low element under the first child takes
            // precedence over anything at entry level.
            XmlNode nodeStartTime = entryNode.FirstChild.
                                                     SelectSingleNode("HL7:effectiveTime/HL7:low", xmlNSMgr) ??
                                     entryNode.FirstChild.
                                                     SelectSingleNode("HL7:effectiveTime", xmlNSMgr) ??
                                     entryNode.
                                                     SelectSingleNode("HL7:effectiveTime/HL7:low", xmlNSMgr) ??
                                     entryNode.FirstChild.
                                                     SelectSingleNode("HL7:effectiveTime", xmlNSMgr);
            // With no effectiveTime anywhere, the author time serves as the start time, read first
            // from the first child and then from the entry node.
            if (nodeStartTime == null)
            {
                nodeStartTime = entryNode.FirstChild.
                                                     SelectSingleNode("HL7:author/HL7:time", xmlNSMgr) ??
                                entryNode.
                                                     SelectSingleNode("HL7:author/HL7:time", xmlNSMgr);
            }
            // resultDateTime stays null when no start node exists or its value attribute is
            // missing or empty. Later uses of it either sit inside the same non-empty check or
            // test IsNullOrEmpty first.
            string resultDateTime = null;
            if (nodeStartTime != null)
            {
                // Only a present, non-empty value attribute yields a 12-character yyyyMMddHHmm
                // stamp. Any other start node leaves resultDateTime null.
                if (nodeStartTime.Attributes["value"] != null && nodeStartTime.Attributes["value"].InnerText != "")
                {
                    // Keeps the first 12 characters as yyyyMMddHHmm. Seconds and any time-zone
                    // offset are dropped, e.g. "20230415093000-0500" gives "202304150930". A
                    // non-empty value shorter than 12 characters, such as a date only, is
                    // padded with zeros.
                    resultDateTime = nodeStartTime.Attributes["value"].Value.Length >= 12
                                        ? nodeStartTime.Attributes["value"].Value.Substring(0, 12)
                                        : nodeStartTime.Attributes["value"].Value.PadRight(12, '0');
                }
            }
            // The end time is read only from effectiveTime/high under the first child, with no
            // author or entry-level fallback. It is used for nothing except the default end time
            // of a newly created visit.
            XmlNode nodeEndTime = entryNode.FirstChild.
                                                    SelectSingleNode("HL7:effectiveTime/HL7:high", xmlNSMgr);
            // Everything below runs only when the start node has a non-empty value attribute. An
            // entry with no usable time therefore creates no visit, visit procedure, order or
            // result.
            if (nodeStartTime != null)
            {
                if (nodeStartTime.Attributes["value"] != null && nodeStartTime.Attributes["value"].InnerText != "")
                {
                    // Parses the 12-character stamp exactly, with the invariant culture and no
                    // offset. For example, "202304150930" becomes 09:30 on that day. Non-digit
                    // characters within the first 12 positions make ParseExact throw a
                    // FormatException.
                    DateTime orderDateTimeNoOffset = DateTime.ParseExact(
                                                        resultDateTime,
                                                        "yyyyMMddHHmm",
                                                        CultureInfo.InvariantCulture);
                    // Applies the same truncate-or-pad rule as the start stamp. A missing or empty
                    // high value leaves sEndTime null, and the visit's default end time is then
                    // not set.
                    string sEndTime = null;
                    if (nodeEndTime != null)
                    {
                        if (nodeEndTime.Attributes["value"] != null && nodeEndTime.Attributes["value"].InnerText != "")
                        {
                            sEndTime = nodeEndTime.Attributes["value"].Value.Length >= 12
                                        ? nodeEndTime.Attributes["value"].Value.Substring(0, 12)
                                        : nodeEndTime.Attributes["value"].Value.PadRight(12, '0');
                        }
                    }
                    // Builds a date-only key from the raw start value by inserting slashes at
                    // positions 4 and 7. For example, "20230415093000" becomes "2023/04/15093000"
                    // and is cut to "2023/04/15". This string is the visit lookup value and the
                    // source of the visit, result and approval dates below.
                    string str = nodeStartTime.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                    if (str.Length > 10)
                    {
                        str = str.Substring(0, 10);
                    }

                    DateTime visitdate;
                    VisitFactory visitFactory = new VisitFactory(objectContext);
                    // Looks for a visit on that date for the same patient and provider. When
                    // several match, only the first returned is used.
                    cyviRix.Prm.BusinessObject.Visit visit = visitFactory.FindFirst(
                                            "VisitDate = {0} And PatientUid = {1} And ProviderUid = {2}",
                                            str,
                                            personUid,
                                            providerUid);
                    // Holds the uid of the visit procedure that is found or created below. The
                    // observation order lookup and the new order are keyed on this uid.
                    Guid visitProcedureUid = Guid.Empty;
                    VisitProcedureFactory visitProcedureFactory =
                                    new VisitProcedureFactory(objectContext);
                    VisitProcedure visitProcedure = null;
                    // A matched visit reuses the visit procedure that has this procedure's uid, or
                    // gets a new one.
                    if (visit != null)
                    {
                        visitProcedure = visitProcedureFactory.FindFirst(
                                                                    "VisitUid = {0} And ProcedureUid = {1}",
                                                                    visit.VisitUid, objListProcedure.ProcedureUid);
                        if (visitProcedure == null)
                        {
                            // A new visit procedure starts as one unit and takes its code, name
                            // and procedure from the list procedure. Its uid is read straight
                            // after CreateObject so it can key the observation order.
                            visitProcedure = visitProcedureFactory.CreateObject();
                            visitProcedure.VisitUid = visit.VisitUid;
                            visitProcedureUid = visitProcedure.VisitProcedureUid;
                            visitProcedure.ProcedureUid = objListProcedure.ProcedureUid;
                            visitProcedure.Code = objListProcedure.Code;
                            visitProcedure.IsPerformed = false;
                            visitProcedure.Unit = 1;
                            visitProcedure.SetProcedure(objListProcedure);
                            visitProcedure.Name = objListProcedure.ShortDescription;
                            // IsPerformed is first set to false and then raised to true only when
                            // the caller passes isPerformed, so the final value equals
                            // isPerformed.
                            if (isPerformed)
                                visitProcedure.IsPerformed = true;
                        }
                        else
                        {
                            // An existing visit procedure is left as it is. Its IsPerformed flag,
                            // name and unit are not refreshed from this entry.
                            visitProcedureUid = visitProcedure.VisitProcedureUid;
                        }

                    }
                    else if (DateTime.TryParse(str, out visitdate))
                    {
                     
                        // No visit matched, so one is created, but only when the slash date
                        // parses. DateTime.TryParse and Convert.ToDateTime both read the string
                        // with the current culture, so they agree on the resulting date.
                        visit = visitFactory.CreateObject();
                        visit.VisitDate = Convert.ToDateTime(str);
                        visit.PatientUid = personUid;
                        visit.ProviderUid = providerUid;
                        visit.RenderingProviderUid = providerUid;
                        // Every visit created here receives this same fixed financial center uid.
                        // The provider is used as both the visit provider and the rendering
                        // provider.
                        visit.FinancialCenterUid = new Guid("14B99C94-EDAC-47BD-97B9-CF421AC16018");
                        // The complexity record is created with the new visit's uid, which is read
                        // right after the visit's CreateObject.
                        visit.VisitComplexityVisit = new VisitComplexityFactory(objectContext).CreateObject(visit.VisitUid);
                        // VisitDate holds only the day from the slash string, while
                        // DefaultStartTime keeps the hour and minute parsed from the start stamp.
                        visit.DefaultStartTime = orderDateTimeNoOffset;
                        // The default end time is set only when an effectiveTime/high value was
                        // present on the first child.
                        if (!String.IsNullOrEmpty(sEndTime))
                        {
                            visit.DefaultEndTime = DateTime.ParseExact(
                                                        sEndTime,
                                                        "yyyyMMddHHmm",
                                                        CultureInfo.InvariantCulture);
                        }
                        // The service site is chosen by the name "Main" first. Failing that, the
                        // first site with Inactive = 0 is used. When neither exists,
                        // ServiceSiteUid is left unset.
                        ListServiceSite objlar = new ListServiceSiteFactory(objectContext).FindFirst("Name= {0}", "Main");
                        if (objlar != null)
                        {
                            visit.ServiceSiteUid = objlar.ServiceSiteUid;
                        }
                        else
                        {
                            objlar = new ListServiceSiteFactory(objectContext).FindFirst("Inactive = {0}", 0);
                            if (objlar != null)
                                visit.ServiceSiteUid = objlar.ServiceSiteUid;
                        }
                       
                        // This is the same find-or-create step used for a matched visit, keyed on
                        // the new visit's uid and the procedure uid.
                        visitProcedure = visitProcedureFactory.FindFirst(
                                                "VisitUid = {0} And ProcedureUid = {1}",
                                                visit.VisitUid, objListProcedure.ProcedureUid);
                        if (visitProcedure == null)
                        {
                            visitProcedure = visitProcedureFactory.CreateObject();
                              visitProcedure.VisitUid = visit.VisitUid;
                            visitProcedureUid = visitProcedure.VisitProcedureUid;
                            visitProcedure.ProcedureUid = objListProcedure.ProcedureUid;
                            visitProcedure.Code = objListProcedure.Code;
                            visitProcedure.IsPerformed = false;
                            visitProcedure.Unit = 1;
                            visitProcedure.SetProcedure(objListProcedure);
                            visitProcedure.Name = objListProcedure.ShortDescription;
                            if (isPerformed)
                                visitProcedure.IsPerformed = true;
                        }
                        else
                        {
                            visitProcedureUid = visitProcedure.VisitProcedureUid;
                        }
                    }

                    //Negation Logic for Procedures Section
                    XmlNode observation1 = entryNode.FirstChild.
                                                    SelectSingleNode("HL7:entryRelationship/HL7:observation", xmlNSMgr);
                    // Negation is recognised by the presence of a negationInd attribute on the
                    // first child, whatever its value, together with an observation under an
                    // entryRelationship.
                    XmlNode negationInd = entryNode.FirstChild.Attributes.GetNamedItem("negationInd");
                    if (observation1 != null && negationInd != null)
                    {
                        XmlNode templateId = observation1.SelectSingleNode("HL7:templateId", xmlNSMgr);
                        // Only a reason observation whose first templateId root equals this OID is
                        // read for a negation reason. Any other observation is ignored at this
                        // step.
                        if (templateId != null && templateId.Attributes["root"] != null && templateId.Attributes["root"].InnerText == "2.16.840.1.113883.10.20.24.3.88")
                        {
                            XmlNode nodeCodeReason = observation1.SelectSingleNode("HL7:value", xmlNSMgr);
                            if (nodeCodeReason != null && nodeCodeReason.Attributes["code"] != null)
                            {
                                String code = nodeCodeReason.Attributes["code"].InnerText;
                                ListNegationReasonFactory lnr = new ListNegationReasonFactory(objectContext);
                                // The reason observation's value code is matched against
                                // SnomedConceptID in the negation reason list.
                                ListNegationReason lnrd = lnr.FindFirst("SnomedConceptID = {0}", code);
                                if (lnrd != null && visitProcedure!=null)
                                {
                                    visitProcedure.NegationReasonUid = lnrd.NegationReasonUid;
                                    // A matched reason is stored on the visit procedure, and the
                                    // method returns at once. A negated procedure therefore gets
                                    // no observation order, result or cancellation check. An
                                    // unknown reason code lets processing continue as for a normal
                                    // entry.
                                    return;
                                }
                            }
                        }

                    }
                    // The order is looked up by patient, visit, visit procedure and laboratory
                    // together. A repeated entry for the same procedure, visit and lab therefore
                    // finds the order created before.
                    ObservationOrder objObservationOrder = new ObservationOrderFactory(objectContext).FindFirst(
                                                      "PatientUid = {0} AND VisitUid = {1} AND VisitProcedureUid = {2} And LaboratoryUid = {3} ",
                                                       personUid, visit.VisitUid, visitProcedureUid, llo.LaboratoryUid);
                    if (objObservationOrder == null)
                    {
                        objObservationOrder = new ObservationOrderFactory(objectContext).
                                                                       CreateObject();
                        objObservationOrder.PatientUid = personUid;
                        objObservationOrder.VisitUid = visit.VisitUid;
                        objObservationOrder.VisitProcedureUid = visitProcedureUid;
                        objObservationOrder.LaboratoryUid = llo.LaboratoryUid;
                        // A new order starts as Ordered. The result step below moves it to
                        // Performed once a value element is found.
                        objObservationOrder.ResultStatusID = (short)ListObservationOrder.ResultStatusIDs.Ordered;
                        objObservationOrder.OrderProviderUid = providerUid;
                        // OrderDate takes the visit's date only, while OrderDateTime keeps hour
                        // and minute from the start stamp when one was parsed.
                        objObservationOrder.OrderDate = visit.VisitDate;
                        if (!String.IsNullOrEmpty(resultDateTime))
                        {
                            objObservationOrder.OrderDateTime = DateTime.ParseExact(
                                                       resultDateTime,
                                                       "yyyyMMddHHmm",
                                                       CultureInfo.InvariantCulture);
                        }
                        // A new order always gets an empty accession number, and the laboratory
                        // order passed in by the caller.
                        objObservationOrder.CyvirixAccessionNumber = "";
                        objObservationOrder.LaboratoryOrder = llo;
                    }
                    else
                    {
                        // An existing order is only filled in, never overwritten. It gets the lab
                        // order if none is set, and it gets the active observation for that lab
                        // order if it has no observation.
                        if (objObservationOrder.LaboratoryOrder == null)
                        {
                            objObservationOrder.LaboratoryOrder = llo;
                        }
                        if (objObservationOrder.Observation == null)
                        {
                            ListObservation objObservation = new ListObservationFactory(objectContext).
                                                    FindFirst("LaboratoryOrderUid = {0} AND Inactive = 0", llo.LaboratoryOrderUid);
                            if (objObservation != null)
                            {
                                objObservationOrder.ObservationUid = objObservation.ObservationUid;
                            }
                        }
                    }

                    // The result value comes from the value of an entryRelationship observation
                    // under the first child, or else from a value directly under the first child.
                    // Without either, no result is recorded and the order keeps its status.
                    XmlNode nodeValueTime = entryNode.FirstChild.SelectSingleNode("HL7:entryRelationship/HL7:observation/HL7:value", xmlNSMgr)
                                           ?? entryNode.FirstChild.SelectSingleNode("HL7:value", xmlNSMgr);

                    if (nodeValueTime != null && objObservationOrder != null)
                    {
                        // Reuses the active observation for this lab order. When there is none, it
                        // creates a Result-type observation named after the procedure's short
                        // description and tied to the lab order.
                        ListObservation objObservation = new ListObservationFactory(objectContext).
                                                    FindFirst("LaboratoryOrderUid = {0} AND Inactive = 0", llo.LaboratoryOrderUid);
                        if (objObservation == null)
                        {
                            objObservation = new ListObservationFactory(objectContext).
                                                    CreateObject();
                            objObservation.ObservationTypeID = ListObservation.ObservationTypeIDs.Result;
                            objObservation.Name = objListProcedure.ShortDescription;
                            objObservation.LaboratoryOrder = llo;
                        }
                        // The procedure code is looked up by Name in the LOINC list. A match is
                        // stored only when the observation has no LOINC uid yet, so an existing
                        // uid is never replaced.
                        string loinc = objListProcedure.Code;
                        if (!string.IsNullOrEmpty(loinc) && objObservation.LOINCUid == Guid.Empty)
                        {
                            ListLOINC objlloinc = new ListLOINCFactory(objectContext).
                                                               FindFirst("Name={0}", loinc);
                            if (objlloinc != null)
                            {
                                objObservation.LOINCUid = objlloinc.LOINCUid;
                            }
                        }
                        if (objObservation != null)
                        {
                            ListObservationItem objListObservationItem = null;
                            string name = objListProcedure.ShortDescription;
                            string code = objListProcedure.Code;
                            string measurementUnit = "";
                            string snomedID = "";
                            // The unit attribute, when present, becomes the measurement unit of a
                            // newly created value row. Otherwise the unit stays an empty string.
                            if (nodeValueTime.Attributes["unit"] != null)
                            {
                                measurementUnit = nodeValueTime.Attributes["unit"].InnerText;
                            }

                            // snomedID is filled only when the codeSystem attribute equals this
                            // OID. It then selects the value lookup below and the description
                            // lookup for the value text.
                            if (nodeValueTime.Attributes["codeSystem"] != null && nodeValueTime.Attributes["codeSystem"].Value == "2.16.840.1.113883.6.96")
                            {
                                snomedID = nodeValueTime.Attributes["code"].Value;
                            }
                            ObservationValue objObservationValue = null;
                            // With a concept id, an existing value is matched by order, item name,
                            // item concept id and lab. Without one, the value is matched by order,
                            // item name, lab and an item ExternalID equal to the procedure code.
                            if (!string.IsNullOrEmpty(snomedID))
                            {
                                objObservationValue = new ObservationValueFactory(objectContext).
                                                                  FindFirst("ObservationOrderUid = {0} and ObservationItem.Name = {1} and ObservationItem.SnomedConceptID = {2} and LaboratoryUid = {3}",
                                                                    objObservationOrder.ObservationOrderUid, name, snomedID, objObservationOrder.LaboratoryUid
                                                                    );
                            }
                            else
                            {
                                objObservationValue = new ObservationValueFactory(objectContext).
                                                                FindFirst("ObservationOrderUid = {0} and ObservationItem.Name = {1} and LaboratoryUid = {2} and ObservationItem.ExternalID = {3}",
                                                                    objObservationOrder.ObservationOrderUid, name, objObservationOrder.LaboratoryUid, code
                                                                    );
                                if (objObservationValue == null)
                                {
                                    //In error case where ExternalID is not set 
                                    objObservationValue = new ObservationValueFactory(objectContext).
                                                                    FindFirst("ObservationOrderUid = {0} and ObservationItem.Name = {1} and LaboratoryUid = {2}",
                                                                    objObservationOrder.ObservationOrderUid, name, objObservationOrder.LaboratoryUid
                                                                    );
                                }
                            }
                            // A found value supplies its own item. Otherwise
                            // FindOrCreateObservationItem supplies an item for the code, name,
                            // unit, concept id and lab. The value is then looked up again by that
                            // item's uid, so a value saved under a differently named item is still
                            // found.
                            if (objObservationValue != null)
                            {
                                objListObservationItem = objObservationValue.ObservationItem;
                            }
                            else
                            {
                                objListObservationItem = FindOrCreateObservationItem(objectContext, code, name, measurementUnit, snomedID, llo.LaboratoryUid);
                                if (objListObservationItem != null)
                                {
                                    objObservationValue = new ObservationValueFactory(objectContext).
                                                                       FindFirst("ObservationOrderUid = {0} and ObservationItemUid = {1} and LaboratoryUid = {2}",
                                                                        objObservationOrder.ObservationOrderUid, objListObservationItem.ObservationItemUid, objObservationOrder.LaboratoryUid
                                                                        );
                                }
                            }
                            // The item gets a LOINC uid by the same rule as the observation: only
                            // a code whose name matches, and only when the item has none yet.
                            if (!string.IsNullOrEmpty(loinc) && objListObservationItem.LOINCUid == Guid.Empty)
                            {
                                ListLOINC objlloinc = new ListLOINCFactory(objectContext).
                                                                  FindFirst("Name={0}", loinc);
                                if (objlloinc != null)
                                {
                                    objListObservationItem.LOINCUid = objlloinc.LOINCUid;
                                }
                            }
                            // A new value row takes its order, laboratory and visit from the
                            // observation order. It takes the chosen item, the procedure's short
                            // description as name, and the unit read from the value element.
                            if ((objObservationValue == null))
                            {
                                objObservationValue = new ObservationValueFactory(objectContext).
                                                                                            CreateObject();
                                objObservationValue.ObservationOrder = objObservationOrder;
                                objObservationValue.Laboratory = objObservationOrder.Laboratory;
                                objObservationValue.ObservationItem = objListObservationItem;
                                objObservationValue.Name = name;
                                objObservationValue.Visit = objObservationOrder.Visit;
                                objObservationValue.MeasurementUnits = measurementUnit;
                            }
                            // The value text is chosen in this order. A value attribute is used as
                            // is. A code in the tested code system takes the term of the
                            // description row whose conceptId equals the concept id. Any other
                            // code leaves the value unchanged. Otherwise the element's inner text
                            // is used when it is not empty.
                            String value = "";
                            string ccs = "";
                            if (nodeValueTime.Attributes["codeSystem"] != null)
                            {
                                ccs = nodeValueTime.Attributes["codeSystem"].InnerText;
                            }
                            if (nodeValueTime.Attributes["value"] != null)
                            {
                                value = nodeValueTime.Attributes["value"].InnerText;
                                this.SetFieldAndCheckDifference(objObservationValue, "ObservationValue", value);
                            }
                            else if (nodeValueTime.Attributes["code"] != null && ccs == "2.16.840.1.113883.6.96")
                            {
                                MasterSnomedDescriptionFactory msdf = new MasterSnomedDescriptionFactory(objectContext);
                                // When no description row matches the concept id, the value row
                                // keeps whatever ObservationValue it already had.
                                MasterSnomedDescription msd = msdf.FindFirst("conceptId = {0}", snomedID);
                                if (msd != null)
                                {
                                    value = msd.term;
                                    this.SetFieldAndCheckDifference(objObservationValue, "ObservationValue", value);
                                }
                            }
                            else if (nodeValueTime.Attributes["code"] != null)
                            {
                                measurementUnit = nodeValueTime.Attributes["code"].InnerText;
                            }
                            else if (!String.IsNullOrEmpty(nodeValueTime.InnerText))
                            {
                                value = nodeValueTime.InnerText;
                                this.SetFieldAndCheckDifference(objObservationValue, "ObservationValue", value);
                            }

                            
                            // Once a value element exists, the order is linked to the observation
                            // and marked Performed, whether or not any value text was found.
                            objObservationOrder.ObservationUid = objObservation.ObservationUid;
                            objObservationOrder.ResultStatusID = (short)ListObservationOrder.ResultStatusIDs.Performed;
                            // ResultDate and DateTimeValue come from the date-only slash string.
                            // ResultDateTime keeps the hour and minute of the start stamp and is
                            // set only when that stamp exists.
                            objObservationOrder.ResultDate = ProcessorMessageBase.FormatToDateTime(str);
                            if (!String.IsNullOrEmpty(resultDateTime))
                            {
                                objObservationOrder.ResultDateTime = DateTime.ParseExact(
                                                                        resultDateTime,
                                                                        "yyyyMMddHHmm",
                                                                        CultureInfo.InvariantCulture);
                            }
                            objObservationValue.DateTimeValue = ProcessorMessageBase.FormatToDateTime(str);
                            // The approving provider is the provider passed in for the whole
                            // entry, and the approval date is the day of the start time.
                            objObservationValue.ApproveProviderUid = providerUid;
                            objObservationValue.ApproveDate = Convert.ToDateTime(str);

                            // The link between item and observation is created only when no row
                            // for that pair exists yet, so reprocessing an entry adds no duplicate
                            // link.
                            RelObservationObservationItem relObservationItem = new RelObservationObservationItemFactory
                                                                            (objectContext).FindFirst
                                                                                                ("ObservationItemUid  = {0} And ObservationUid = {1}", objListObservationItem.ObservationItemUid, objObservation.ObservationUid);
                            if (relObservationItem == null)
                            {
                                relObservationItem = new RelObservationObservationItemFactory(objectContext).CreateObject();
                                relObservationItem.ObservationItem = objListObservationItem;
                                relObservationItem.ObservationUid = objObservation.ObservationUid;
                            }
                        }
                    }

                    // The template id is read from the first child of the entry, or else from the
                    // first child's next sibling.
                    XmlNode templateRootCheck = entryNode.FirstChild.SelectSingleNode("HL7:templateId", xmlNSMgr)
                                             ?? entryNode.FirstChild.NextSibling.SelectSingleNode("HL7:templateId", xmlNSMgr);

                    String templateRoot;
                    if (templateRootCheck != null && templateRootCheck.Attributes["root"] != null && templateRootCheck.Attributes["root"].InnerText != "")
                    {
                        // For entries whose template root equals this OID, the order is checked
                        // after the result step. An order that has no value row for its lab ends
                        // up Cancelled, replacing whatever status it had at that point.
                        templateRoot = templateRootCheck.Attributes["root"].Value;
                        //Lab results
                        if (templateRoot.Equals("2.16.840.1.113883.10.20.24.3.38"))
                        {
                            ObservationValue objObservationValue = new ObservationValueFactory(objectContext).
                                                                           FindFirst("ObservationOrderUid = {0} and LaboratoryUid = {1}",
                                                                                    objObservationOrder.ObservationOrderUid, objObservationOrder.LaboratoryUid);
                            if (objObservationValue == null)
                            {
                                objObservationOrder.ResultStatusID = (short)ListObservationOrder.ResultStatusIDs.Cancelled;
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Creates a Immunization History
        /// </summary>
        private void CreateImmunizationHistory(
                            ObjectContext objectContext,
                            XmlNode entryNode,
                            XmlNamespaceManager xmlNSMgr,
                            Guid personUid,
                            Guid providerUid,
                            cyviRix.Prm.BusinessObject.ListProcedure objListProcedure)
        {

            // The vaccine code is read from a substanceAdministration nested under the first
            // child's entryRelationship, or else from one directly under the entry node.
            XmlNode consumable = entryNode.FirstChild.
                                SelectSingleNode("HL7:entryRelationship/HL7:substanceAdministration/HL7:consumable/HL7:manufacturedProduct/HL7:manufacturedMaterial/HL7:code", xmlNSMgr)
                             ?? entryNode.
                                SelectSingleNode("HL7:substanceAdministration/HL7:consumable/HL7:manufacturedProduct/HL7:manufacturedMaterial/HL7:code", xmlNSMgr);
            // A non-empty code attribute is matched by Name in the CVX code list. With no matching
            // row, no immunization history is created.
            if (consumable != null && consumable.Attributes["code"] != null && consumable.Attributes["code"].InnerText != "")
            {
                String code = consumable.Attributes["code"].Value;
                ListCVXCode objListCVXCode = new ListCVXCodeFactory(objectContext).
                                           FindFirst("Name = {0}", code);
                if (objListCVXCode != null)
                {
                    // The resolved CVX row is passed along with the same context, entry, namespace
                    // manager, patient, provider and procedure that this method received.
                    CreateImmunizationHistoryDetail(objListCVXCode, objectContext, entryNode, xmlNSMgr, personUid, providerUid, objListProcedure);
                }
            }
            else if (consumable != null && consumable.Attributes["code"] == null && consumable.Attributes["nullFlavor"] != null && consumable.Attributes["sdtc:valueSet"] != null)
            {
                // A code element that has no code attribute but has a nullFlavor and a value-set
                // attribute is resolved through the interface data mappings whose TopicIndicator
                // equals that value-set OID.
                String vaulesetOid = consumable.Attributes["sdtc:valueSet"].Value;
                Neo.Core.Qualifiers.DynamicQualifier qual = new Neo.Core.Qualifiers.DynamicQualifier();
                qual.AppendCondition("TopicIndicator", vaulesetOid);
                FetchSpecification<MU2_InterfaceDataMapping> fetchSpec = new FetchSpecification<MU2_InterfaceDataMapping>(objectContext);
                fetchSpec.Qualifier = qual.Qualifer;
                // Sorting by CQMVersion in descending order puts the row with the highest version
                // first. Only that first row is used.
                fetchSpec.SortOrderings =
                            new PropertyComparer[] { new PropertyComparer("CQMVersion", SortDirection.Descending) };
                IEntityObjectList<MU2_InterfaceDataMapping> mu2ltmaps = fetchSpec.GetObjects(false);

                // With no mapping for the value set, the entry is skipped and nothing is created.
                if (mu2ltmaps.Count > 0)
                {
                    // CCDCode is preferred, and PRMCode is used only when CCDCode is null, not
                    // when it is empty. The chosen text is then matched by Name in the CVX list in
                    // the same way as a direct code.
                    string mu2ltmappingvalue = mu2ltmaps[0].CCDCode ?? mu2ltmaps[0].PRMCode;
                    ListCVXCode objListCVXCode = new ListCVXCodeFactory(objectContext).
                                           FindFirst("Name = {0}", mu2ltmappingvalue);
                    if (objListCVXCode != null)
                    {
                        CreateImmunizationHistoryDetail(objListCVXCode, objectContext, entryNode, xmlNSMgr, personUid, providerUid, objListProcedure);
                    }
                }
            }
        }
    }
}
