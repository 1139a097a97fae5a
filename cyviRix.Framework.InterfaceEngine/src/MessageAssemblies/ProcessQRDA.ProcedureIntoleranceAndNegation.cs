/*
 * Turns a QRDA entry into a visit-procedure record for a patient and provider, and attaches a
 * negation reason taken from a SNOMED code. Both methods take a day from the entry's timestamp and
 * reuse a visit on that day for the same patient and provider, or build a new visit. They then
 * find or create the visit procedure for the given ListProcedure. The reason code is matched
 * against ListNegationReason, with a fallback to the master SNOMED description table that creates
 * a new reason. Every object comes from a factory bound to the caller's ObjectContext.
 */
using System;
using System.IO.Compression;
using System.Xml;

using Neo.Core;
using Neo.Framework.Configurations;
using Neo.Framework;
using System.Net.Sockets;

using cyviRix.Prm.BusinessObject;
using log4net;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class ProcessQRDA : CCDABatchImport, cyviRix.Framework.InterfaceEngine.IInterfaceProcessor
    {
        /// <summary>
        /// Handles an entry whose reason code sits directly in the statement's HL7:value, and it
        /// always marks a procedure it creates as performed. Its XPath queries run against
        /// entryNode.FirstChild, so the statement element must be the entry's first child node.
        /// </summary>
        private void CreateProcedureIntolerance(ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager xmlNSMgr, Guid personUid, Guid providerUid, ListProcedure objListProcedure)
        {
            // Only effectiveTime/low is read here. A missing node, a missing value attribute or an
            // empty value skips the whole method, and nothing is created.
            XmlNode effectiveTimeNode = entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime/HL7:low", xmlNSMgr);
            if (effectiveTimeNode != null && effectiveTimeNode.Attributes["value"] != null && effectiveTimeNode.Attributes["value"].InnerText != "")
            {
                // Reshapes an HL7 timestamp of the form yyyyMMddHHmmss. Insert(4) gives
                // yyyy/MMddHHmmss, Insert(7) gives yyyy/MM/ddHHmmss, and the cut below leaves
                // yyyy/MM/dd. A value shorter than six characters makes Insert throw
                // ArgumentOutOfRangeException.
                var visitDate = effectiveTimeNode.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                // A bare eight-digit date gives exactly ten characters and is left as it is.
                if (visitDate.Length > 10)
                {
                    visitDate = visitDate.Substring(0, 10);
                }
                DateTime visitDateNew;
                VisitFactory objVisitFactory = new VisitFactory(objectContext);
                // The slash-formatted string itself is the query parameter. It matches a visit on
                // that day for this patient and the same provider, and the first match wins if
                // there are several.
                Visit objVisit = (Visit)objVisitFactory.FindFirst("VisitDate = {0} And PatientUid = {1} And ProviderUid = {2}", visitDate, personUid, providerUid);
                VisitProcedureFactory objVisitProcedureFactory = new VisitProcedureFactory(objectContext);
                VisitProcedure objVisitProcedure = null;
                // For an existing visit, the procedure is looked up by visit and procedure so the
                // same procedure is not added twice. A row that already exists keeps its current
                // fields.
                if (objVisit != null)
                {
                    objVisitProcedure = (VisitProcedure)objVisitProcedureFactory.FindFirst("VisitUid = {0} And ProcedureUid = {1}", objVisit.VisitUid, objListProcedure.ProcedureUid);
                    if (objVisitProcedure == null)
                    {
                        objVisitProcedure = objVisitProcedureFactory.CreateObject();
                        objVisitProcedure.VisitUid = objVisit.VisitUid;
                        objVisitProcedure.ProcedureUid = objListProcedure.ProcedureUid;
                        objVisitProcedure.Code = objListProcedure.Code;
                        objVisitProcedure.Name = objListProcedure.ShortDescription;
                        objVisitProcedure.IsPerformed = true;
                    }
                }
                else if (DateTime.TryParse(visitDate, out visitDateNew))
                {
                    objVisit = (Visit)objVisitFactory.CreateObject();
                    // Convert.ToDateTime parses the same string that TryParse just accepted, so it
                    // does not throw here.
                    objVisit.VisitDate = (NeoDate)Convert.ToDateTime(visitDate);
                    objVisit.PatientUid = personUid;
                    objVisit.ProviderUid = providerUid;
                    objVisit.RenderingProviderUid = providerUid;
                    // Every visit created here gets this fixed financial center GUID, and its
                    // rendering provider is the same as its provider.
                    objVisit.FinancialCenterUid = new Guid("14B99C94-EDAC-47BD-97B9-CF421AC16018");
                    // This uses the new visit's VisitUid, so it has to follow the visit's
                    // CreateObject call.
                    objVisit.VisitComplexityVisit = new VisitComplexityFactory(objectContext).CreateObject(objVisit.VisitUid);
                    // The service site is chosen in order: the site named Main first, otherwise
                    // the first site with Inactive = 0. If neither exists, ServiceSiteUid is not
                    // set.
                    ListServiceSite objListServiceSite = (ListServiceSite)(new ListServiceSiteFactory(objectContext)).FindFirst("Name= {0}", "Main");
                    if (objListServiceSite != null)
                    {
                        objVisit.ServiceSiteUid = objListServiceSite.ServiceSiteUid;
                    }
                    else
                    {
                        objListServiceSite = (ListServiceSite)(new ListServiceSiteFactory(objectContext)).FindFirst("Inactive = {0}", 0);
                        if (objListServiceSite != null)
                            objVisit.ServiceSiteUid = objListServiceSite.ServiceSiteUid;
                    }

                    // The same find-or-create as for an existing visit, now keyed on the new
                    // visit's uid.
                    objVisitProcedure = (VisitProcedure)objVisitProcedureFactory.FindFirst("VisitUid = {0} And ProcedureUid = {1}", objVisit.VisitUid, objListProcedure.ProcedureUid);
                    if (objVisitProcedure == null)
                    {
                        objVisitProcedure = objVisitProcedureFactory.CreateObject();
                        objVisitProcedure.VisitUid = objVisit.VisitUid;
                        objVisitProcedure.ProcedureUid = objListProcedure.ProcedureUid;
                        objVisitProcedure.Code = objListProcedure.Code;
                        objVisitProcedure.Name = objListProcedure.ShortDescription;
                        objVisitProcedure.IsPerformed = true;
                    }
                }

                // The reason code is read from the code attribute of the value element. An empty
                // code string is still looked up.
                XmlNode procedureCodeNode = entryNode.FirstChild.SelectSingleNode("HL7:value", xmlNSMgr);
                if (procedureCodeNode != null && procedureCodeNode.Attributes["code"] != null)
                {
                    string snomedConceptID = procedureCodeNode.Attributes["code"].InnerText;
                    ListNegationReasonFactory objListNegationReasonFactory = new ListNegationReasonFactory(objectContext);
                    // Takes the first match on the SNOMED concept ID. An existing reason is linked
                    // only when a visit procedure exists.
                    ListNegationReason objListNegationReason = (ListNegationReason)objListNegationReasonFactory.FindFirst("SnomedConceptID = {0}", snomedConceptID);
                    if (objListNegationReason != null && objVisitProcedure != null)
                    {
                        objVisitProcedure.NegationReasonUid = objListNegationReason.NegationReasonUid;
                    }
                    else
                    {
                        // Reached when no reason matches or when objVisitProcedure is null. In the
                        // second case the lookup still runs, but nothing is created or linked.
                        MasterSnomedDescriptionFactory objMasterSnomedDescriptionFactory = new MasterSnomedDescriptionFactory(objectContext);
                        MasterSnomedDescription objMasterSnomedDescription = (MasterSnomedDescription)objMasterSnomedDescriptionFactory.FindFirst("conceptId = {0}", snomedConceptID);
                        if (objMasterSnomedDescription != null && objVisitProcedure != null)
                        {
                            // The new reason takes its Name from the master row's term, stores its
                            // conceptId as text and keeps its DescriptionUid. Its
                            // NegationReasonUid is then copied to the procedure.
                            objListNegationReason = (ListNegationReason)objListNegationReasonFactory.CreateObject(objectContext);
                            objListNegationReason.Name = objMasterSnomedDescription.term;
                            objListNegationReason.SnomedConceptID = objMasterSnomedDescription.conceptId.ToString();
                            objListNegationReason.DescriptionUid = objMasterSnomedDescription.DescriptionUid;
                            objVisitProcedure.NegationReasonUid = objListNegationReason.NegationReasonUid;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a negated or not-performed entry whose reason sits in an RSON entryRelationship.
        /// isPerformed and Notes are applied only to a procedure row created here. An existing row
        /// is left unchanged apart from its negation reason.
        /// </summary>
        private void CreateNegationProcedure(ObjectContext objectContext, XmlNode entryNode, XmlNamespaceManager xmlNSMgr, Guid personUid, Guid providerUid, ListProcedure objListProcedure, String Notes, bool isPerformed)
        {
            // The timestamp is looked for in order: effectiveTime/low, then effectiveTime itself,
            // then author/time. The first node found is used even if it has no value attribute,
            // and in that case nothing is created.
            XmlNode effectiveTimeNode = entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime/HL7:low", xmlNSMgr) ?? entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime", xmlNSMgr) ?? entryNode.FirstChild.SelectSingleNode("HL7:author/HL7:time", xmlNSMgr);
            if (effectiveTimeNode != null && effectiveTimeNode.Attributes["value"] != null && effectiveTimeNode.Attributes["value"].InnerText != "")
            {
                // Uses the same reshaping as CreateProcedureIntolerance, so yyyyMMddHHmmss becomes
                // yyyy/MM/dd, with the same six-character minimum.
                var visitDate = effectiveTimeNode.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                if (visitDate.Length > 10)
                {
                    visitDate = visitDate.Substring(0, 10);
                }
                DateTime visitDateNew;
                VisitFactory objVisitFactory = new VisitFactory(objectContext);
                Visit objVisit = (Visit)objVisitFactory.FindFirst("VisitDate = {0} And PatientUid = {1} And ProviderUid = {2}", visitDate, personUid, providerUid);
                VisitProcedureFactory objVisitProcedureFactory = new VisitProcedureFactory(objectContext);
                VisitProcedure objVisitProcedure = null;
                // A visit found for this day, patient and provider is reused. Its procedure is
                // created only if none exists for this ListProcedure.
                if (objVisit != null)
                {
                    objVisitProcedure = (VisitProcedure)objVisitProcedureFactory.FindFirst("VisitUid = {0} And ProcedureUid = {1}", objVisit.VisitUid, objListProcedure.ProcedureUid);
                    if (objVisitProcedure == null)
                    {
                        objVisitProcedure = objVisitProcedureFactory.CreateObject();
                        objVisitProcedure.VisitUid = objVisit.VisitUid;
                        objVisitProcedure.ProcedureUid = objListProcedure.ProcedureUid;
                        objVisitProcedure.Code = objListProcedure.Code;
                        objVisitProcedure.Name = objListProcedure.ShortDescription;
                        objVisitProcedure.IsPerformed = isPerformed;
                        // A null Notes leaves the new row's Notes as CreateObject set it, while an
                        // empty string is still written.
                        if (Notes != null)
                        {
                            objVisitProcedure.Notes = Notes;
                        }
                    }
                }
                else if (DateTime.TryParse(visitDate, out visitDateNew))
                {
                    objVisit = (Visit)objVisitFactory.CreateObject();
                    objVisit.VisitDate = (NeoDate)Convert.ToDateTime(visitDate);
                    objVisit.PatientUid = personUid;
                    objVisit.ProviderUid = providerUid;
                    objVisit.RenderingProviderUid = providerUid;
                    objVisit.FinancialCenterUid = new Guid("14B99C94-EDAC-47BD-97B9-CF421AC16018");
                    objVisit.VisitComplexityVisit = new VisitComplexityFactory(objectContext).CreateObject(objVisit.VisitUid);
                    ListServiceSite objListServiceSite = (ListServiceSite)(new ListServiceSiteFactory(objectContext)).FindFirst("Name= {0}", "Main");
                    if (objListServiceSite != null)
                    {
                        objVisit.ServiceSiteUid = objListServiceSite.ServiceSiteUid;
                    }
                    else
                    {
                        objListServiceSite = (ListServiceSite)(new ListServiceSiteFactory(objectContext)).FindFirst("Inactive = {0}", 0);
                        if (objListServiceSite != null)
                            objVisit.ServiceSiteUid = objListServiceSite.ServiceSiteUid;
                    }

                    // Looks up the new visit's procedure before creating it, and applies the same
                    // isPerformed and Notes rules as above.
                    objVisitProcedure = (VisitProcedure)objVisitProcedureFactory.FindFirst("VisitUid = {0} And ProcedureUid = {1}", objVisit.VisitUid, objListProcedure.ProcedureUid);
                    if (objVisitProcedure == null)
                    {
                        objVisitProcedure = objVisitProcedureFactory.CreateObject();
                        objVisitProcedure.VisitUid = objVisit.VisitUid;
                        objVisitProcedure.ProcedureUid = objListProcedure.ProcedureUid;
                        objVisitProcedure.Code = objListProcedure.Code;
                        objVisitProcedure.Name = objListProcedure.ShortDescription;
                        objVisitProcedure.IsPerformed = isPerformed;
                        if (Notes != null)
                        {
                            objVisitProcedure.Notes = Notes;
                        }
                    }
                }

                // Only the first entryRelationship with typeCode RSON is read. Without one, the
                // procedure is kept but gets no negation reason.
                XmlNode procedureCodeNode = entryNode.FirstChild.SelectSingleNode("HL7:entryRelationship[@typeCode='RSON']", xmlNSMgr);
                if (procedureCodeNode != null)
                {
                    // The code is taken from the value element under the relationship's first
                    // child node, so the observation must come first inside the relationship.
                    XmlNode procedureCodeNode2 = procedureCodeNode.FirstChild.SelectSingleNode("HL7:value", xmlNSMgr);
                    if (procedureCodeNode2 != null && procedureCodeNode2.Attributes["code"] != null)
                    {
                        // Value is read here rather than InnerText; for an attribute node both
                        // return the attribute's text.
                        string snomedConceptID = procedureCodeNode2.Attributes["code"].Value;
                        ListNegationReasonFactory objListNegationReasonFactory = new ListNegationReasonFactory(objectContext);
                        ListNegationReason objListNegationReason = (ListNegationReason)objListNegationReasonFactory.FindFirst("SnomedConceptID = {0}", snomedConceptID);
                        // Linking and fallback creation follow the same rule as the intolerance
                        // path, so both need a non-null objVisitProcedure.
                        if (objListNegationReason != null && objVisitProcedure != null)
                        {
                            objVisitProcedure.NegationReasonUid = objListNegationReason.NegationReasonUid;
                        }
                        else
                        {
                            MasterSnomedDescriptionFactory objMasterSnomedDescriptionFactory = new MasterSnomedDescriptionFactory(objectContext);
                            MasterSnomedDescription objMasterSnomedDescription = (MasterSnomedDescription)objMasterSnomedDescriptionFactory.FindFirst("conceptId = {0}", snomedConceptID);
                            if (objMasterSnomedDescription != null && objVisitProcedure != null)
                            {
                                // The new reason gets the master row's term, its concept ID as
                                // text and its DescriptionUid before its uid is copied to the
                                // procedure.
                                objListNegationReason = (ListNegationReason)objListNegationReasonFactory.CreateObject(objectContext);
                                objListNegationReason.Name = objMasterSnomedDescription.term;
                                objListNegationReason.SnomedConceptID = objMasterSnomedDescription.conceptId.ToString();
                                objListNegationReason.DescriptionUid = objMasterSnomedDescription.DescriptionUid;
                                objVisitProcedure.NegationReasonUid = objListNegationReason.NegationReasonUid;
                            }
                        }
                    }
                }
            }
        }
    }
}
