/*
 * Turns one procedure entry from an imported HL7 XML document into a performed procedure on a
 * patient visit, together with the records that hang off it. CreateProcedureWithoutOrder reads the
 * entry's start and end time and finds the patient's visit for that date and provider, or creates
 * it. It then finds or creates the procedure line on that visit and adds, where the entry carries
 * them, a laterality modifier, a negation reason, a procedure-note (DPN) group with its XML, and a
 * diagnosis. BuildDPNXml and the recursive AddNode write that procedure-note XML. AppendAttribute
 * is the shared helper that adds one attribute to an element.
 */
#region NameSpaces 
using System;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO.Compression;
using System.Globalization;
using cyviRix.Prm.BusinessObject;
using Neo.Framework;
using Neo.Core;
using Neo.Core.Qualifiers;
using cyviRix.Framework.Types;
using PQRSUtil;

#endregion

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class ProcessQRDA : CCDABatchImport, IInterfaceProcessor
    {
        
        #region CreateProcedureWithoutOrder
        /// <summary>
        /// Does nothing unless the entry has a non-empty start time value. entryNode.FirstChild is
        /// read as the procedure act itself, and the time, negation and entryRelationship lookups
        /// all run against it. Objects are created through factories bound to objectContext, and
        /// this method itself never saves them.
        /// </summary>
        private void CreateProcedureWithoutOrder(ObjectContext objectContext,
                                                 XmlNode entryNode, 
                                                 XmlNamespaceManager xmlNSMgr, 
                                                 Guid personUid,
                                                 Guid providerUid,
                                                 ListProcedure objListProcedure,
                                                 string Notes)
        {
            //-------------------------------
            // ParseTime
            //-------------------------------
            XmlNode effTimeNode = entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime/HL7:low", xmlNSMgr);
            // Takes the start time from effectiveTime/low first, then from author/time, and last
            // from effectiveTime itself, when it holds a single point in time.
            if (effTimeNode == null) effTimeNode = entryNode.FirstChild.SelectSingleNode("HL7:author/HL7:time", xmlNSMgr);
            if (effTimeNode == null) effTimeNode = entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime", xmlNSMgr);
            // The end time comes only from effectiveTime/high; the fallbacks above never supply
            // it.
            XmlNode endTimeNode = entryNode.FirstChild.SelectSingleNode("HL7:effectiveTime/HL7:high", xmlNSMgr);

            if (effTimeNode != null && effTimeNode.Attributes["value"] != null && effTimeNode.Attributes["value"].InnerText != "")
            {
                // Only the first 12 characters, yyyyMMddHHmm, are parsed, so seconds and any
                // timezone suffix are dropped. A shorter value, such as a date only, is padded
                // with zeros.
                DateTime effDateTime = DateTime.ParseExact(effTimeNode.Attributes["value"].Value.PadRight(12, '0').Substring(0, 12),"yyyyMMddHHmm", CultureInfo.InvariantCulture);

                // Kept as the trimmed 12-character string. It is parsed only when it is actually
                // written to a visit.
                string endDateTime = null;
                if (endTimeNode != null && endTimeNode.Attributes["value"] != null && endTimeNode.Attributes["value"].InnerText != "")
                {
                    endDateTime = endTimeNode.Attributes["value"].Value.PadRight(12, '0').Substring(0, 12);
                }

                // Builds the visit date from the raw value: yyyyMMddHHmmss becomes
                // yyyy/MM/ddHHmmss after both inserts, and is then cut to yyyy/MM/dd. The inserts
                // need a value of at least six characters.
                string visitDateString = effTimeNode.Attributes["value"].Value.Insert(4, "/").Insert(7, "/");
                if (visitDateString.Length > 10)
                {
                    visitDateString = visitDateString.Substring(0, 10);
                }

                //-------------------------------
                // Visit
                //-------------------------------
                VisitFactory visitFactory = new VisitFactory(objectContext);
                // Only the first visit for this patient, provider and date is used. Any other
                // visit on the same day is ignored.
                Visit visit = visitFactory.FindFirst("VisitDate = {0} And PatientUid = {1} And ProviderUid = {2}", visitDateString, personUid, providerUid);

                //-------------------------------
                // Procedure
                //-------------------------------
                VisitProcedureFactory visitProcedureFactory = new VisitProcedureFactory(objectContext);
                RelProcedureDpnFactory relProcedureDpnFactory = new RelProcedureDpnFactory(objectContext);

                // Declared here because the modifier, negation, DPN and diagnosis sections below
                // all share them. visitProcedure stays null when no visit is found and the date
                // can't be parsed.
                VisitProcedure visitProcedure = null;
                RelProcedureDpn relProcedureDpn = null;
                RelDpnGroupDpnNode relDpnGroupDpnNode = null;
                ListDpnGroup listDpnGroup = null;
                ListDpnNode listDpnNode = null;


                if (visit != null)
                {
                    // DateTime.MinValue marks a visit end time that was never set. It is compared
                    // against below so that an end time already set is not overwritten.
                    PrmDateTime vDefaultEndTime = DateTime.MinValue;
                    // Find or create: a procedure already on this visit is reused as it is, so no
                    // duplicate line is added, and its fields and the visit's times stay
                    // untouched.
                    visitProcedure = visitProcedureFactory.FindFirst("VisitUid = {0} And ProcedureUid = {1}", visit.VisitUid, objListProcedure.ProcedureUid);
                    if (visitProcedure == null)
                    {
                        visitProcedure = visitProcedureFactory.CreateObject();
                        visitProcedure.VisitUid = visit.VisitUid;
                        visitProcedure.ProcedureUid = objListProcedure.ProcedureUid;
                        visitProcedure.Code = objListProcedure.Code;
                        visitProcedure.Name = objListProcedure.ShortDescription;
                        visitProcedure.IsPerformed = true;
                        if (Notes != null)
                            visitProcedure.Notes = Notes;

                        // Visit times are filled in only when the procedure line is new, and only
                        // where the visit has no value yet.
                        if (visit.DefaultStartTime == null)
                            visit.DefaultStartTime = effDateTime;

                        if (visit.DefaultEndTime == vDefaultEndTime && endDateTime != null)
                            visit.DefaultEndTime = DateTime.ParseExact(endDateTime, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                    }
                }
                else // create visit from effTimeNode
                {
                    DateTime dt;

                    // If the slashed date string doesn't parse, no visit and no procedure line are
                    // created, and the sections below run with visitProcedure null.
                    if (DateTime.TryParse(visitDateString, out dt))
                    {
                        visit = visitFactory.CreateObject();
                        // VisitDate holds the date only, at midnight. The time of day is kept in
                        // DefaultStartTime.
                        visit.VisitDate = Convert.ToDateTime(visitDateString);
                        visit.PatientUid = personUid;
                        visit.ProviderUid = providerUid;
                        visit.RenderingProviderUid = providerUid;
                        // Every visit created here gets this fixed financial-center GUID.
                        visit.FinancialCenterUid = new Guid("14B99C94-EDAC-47BD-97B9-CF421AC16018");
                        // The complexity record is created with the new visit's uid, which ties
                        // the two together.
                        visit.VisitComplexityVisit = (new VisitComplexityFactory(objectContext)).CreateObject(visit.VisitUid);
                        visit.DefaultStartTime = effDateTime;
                        if (!string.IsNullOrEmpty(endDateTime))
                        {
                            visit.DefaultEndTime = DateTime.ParseExact(endDateTime, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                        }

                        //-----------------------------------------------------
                        // ServiceSite: "Main", otherwise any active site
                        //-----------------------------------------------------
                        ListServiceSite objListServiceSite = (new ListServiceSiteFactory(objectContext)).FindFirst("Name= {0}", "Main");
                        // A site named "Main" is preferred. Otherwise the first site with Inactive
                        // = 0 is used. If neither exists, ServiceSiteUid stays unset.
                        if (objListServiceSite != null)
                        {
                            visit.ServiceSiteUid = objListServiceSite.ServiceSiteUid;
                        }
                        else
                        {
                            objListServiceSite = (new ListServiceSiteFactory(objectContext))
                                                    .FindFirst("Inactive = {0}", 0);
                            if (objListServiceSite != null)
                            {
                                visit.ServiceSiteUid = objListServiceSite.ServiceSiteUid;
                            }
                        }

                        // Same find-or-create as in the existing-visit branch, with the same field
                        // values, but here the lookup uses the uid of the visit just created.
                        visitProcedure = visitProcedureFactory.FindFirst("VisitUid = {0} And ProcedureUid = {1}", visit.VisitUid, objListProcedure.ProcedureUid);
                        if (visitProcedure == null)
                        {
                            visitProcedure = visitProcedureFactory.CreateObject();
                            visitProcedure.VisitUid = visit.VisitUid;
                            visitProcedure.ProcedureUid = objListProcedure.ProcedureUid;
                            visitProcedure.Code = objListProcedure.Code;
                            visitProcedure.Name = objListProcedure.ShortDescription;
                            visitProcedure.IsPerformed = true;
                            if (Notes != null)
                                visitProcedure.Notes = Notes;
                        }
                    }
                }


                // Unlike the other lookups, this one searches entryNode directly, not its first
                // child.
                XmlNode procedureNode = entryNode.SelectSingleNode("HL7:procedure",xmlNSMgr);
                //-----------------------------------------------------
                // targetSiteCode: Right / Left
                //-----------------------------------------------------
                if (procedureNode != null)
                {
                    XmlNode targetSiteCode = procedureNode.SelectSingleNode("HL7:targetSiteCode",xmlNSMgr);
                    XmlNode targetSiteNode = targetSiteCode;
                    string code = "", codeSystem = "";

                    // code and codeSystem stay empty strings unless targetSiteCode has a non-empty
                    // code attribute.
                    if (targetSiteNode!=null && targetSiteNode.Attributes["code"] != null && targetSiteNode.Attributes["code"].InnerText != "")
                    {
                        code = targetSiteNode.Attributes["code"].InnerText;
                        codeSystem = targetSiteNode.Attributes["codeSystem"].InnerText;
                    }

                    if (code != null)
                    {
                        DynamicQualifier modifierQualifier1 = new DynamicQualifier();

                        modifierQualifier1.AppendCondition("PRMCode", code);

                        // Looks up the interface mapping rows whose PRMCode equals the site code,
                        // sorted by CQMVersion ascending, so the row with the lowest CQMVersion
                        // decides the data element.
                        FetchSpecification<MU2_InterfaceDataMapping> fs = new FetchSpecification<MU2_InterfaceDataMapping>(objectContext);

                        fs.Qualifier = modifierQualifier1.Qualifer;
                        fs.SortOrderings = new PropertyComparer[] { new PropertyComparer("CQMVersion", SortDirection.Ascending) };

                        IEntityObjectList<MU2_InterfaceDataMapping> localTableList = fs.GetObjects(false);
                        if (localTableList.Count > 0)
                        {
                            string DataElementName = localTableList[0].DataElementName;

                            if (DataElementName != null)
                            {
                                ListProcedureModifierFactory modifierFactory = new ListProcedureModifierFactory(objectContext);
                                // A trimmed data element name of "Right" sets modifier 1 to RT,
                                // and "Left" sets it to LT. Any other name leaves the modifier as
                                // it was.
                                if (DataElementName.Trim() == "Right")
                                {
                                    ListProcedureModifier p1 = modifierFactory.FindFirst("Modifier = {0} And ANSICode = {1}","RT", "RT");
                                    visitProcedure.ProcedureModifier1Uid = p1.ProcedureModifierUid;
                                }
                                else if (DataElementName.Trim() == "Left")
                                {
                                    ListProcedureModifier p1 = modifierFactory.FindFirst("Modifier = {0} And ANSICode = {1}", "LT", "LT");
                                    visitProcedure.ProcedureModifier1Uid = p1.ProcedureModifierUid;
                                }
                            }

                        }
                    }
                }

                //----------------------------------------
                // negationInd
                //----------------------------------------
                XmlAttribute negationNode = entryNode.FirstChild.Attributes.GetNamedItem("negationInd") as XmlAttribute;

                // A negation reason is looked up only when the act has a negationInd attribute and
                // an RSON observation value carries a code. The attribute's value is not read; its
                // presence is enough. The SNOMED code is matched against SnomedConceptID.
                XmlNode negationTextNode = entryNode.FirstChild.SelectSingleNode("HL7:entryRelationship[@typeCode='RSON']/HL7:observation/HL7:value", xmlNSMgr);
                if (negationTextNode != null && negationTextNode.Attributes["code"] != null && negationNode != null)
                {
                    string snomedCode = negationTextNode.Attributes["code"].InnerText;

                    ListNegationReasonFactory negationReasonFactory = new ListNegationReasonFactory(objectContext);
                    ListNegationReason negationReason = negationReasonFactory.FindFirst("SnomedConceptID = {0}", snomedCode);

                    if (negationReason != null && visitProcedure != null) visitProcedure.NegationReasonUid = negationReason.NegationReasonUid;
                }

                #region New for Version 4_0
                // Every entryRelationship is checked. When several observations match the template
                // below, the last one that resolves decides visitProcedure's DPN group and XML.
                XmlNodeList entryRelationshipNodes = entryNode.FirstChild.SelectNodes("HL7:entryRelationship",xmlNSMgr);

                foreach (XmlNode entryRelationshipNode in entryRelationshipNodes)
                {
                    XmlNode observationEntryNode = entryRelationshipNode.SelectSingleNode("HL7:observation",xmlNSMgr);

                    if (observationEntryNode != null)
                    {
                        XmlNode observationNode = observationEntryNode.SelectSingleNode("HL7:templateId", xmlNSMgr);

                        if (observationNode != null && observationNode.Attributes["root"] != null && observationNode.Attributes["root"].InnerText != null)
                        {
                            
                            string observationTemplateRoot = observationNode.Attributes["root"].InnerText;
                            
                            if (observationTemplateRoot == "2.16.840.1.113883.10.20.22.4.2")
                            {
                                XmlNode observation = observationEntryNode.SelectSingleNode("HL7:value", xmlNSMgr);
                                if (observation != null && observation.Attributes["code"] != null)
                                {
                                    string snomedConceptId = observation.Attributes["code"].InnerText;

                                    // First looks for an existing DPN group node with this SNOMED
                                    // concept. A new one is built only when none exists and the
                                    // concept has a SNOMED description.
                                    relDpnGroupDpnNode = (new RelDpnGroupDpnNodeFactory(objectContext)).FindFirst("SnomedConceptID ={0}", snomedConceptId);
                                    if (relDpnGroupDpnNode == null)
                                    {
                                        relDpnGroupDpnNode = (new RelDpnGroupDpnNodeFactory(objectContext)).FindFirst("SnomedConceptID ={0}", snomedConceptId);
                                        if (relDpnGroupDpnNode == null)
                                        {
                                            // Create new DpnGroup Template With snomedDescription
                                            MasterSnomedDescription snomedDesc = (new MasterSnomedDescriptionFactory(objectContext)).FindFirst("conceptId={0}", snomedConceptId);
                                            if (snomedDesc != null)
                                            {
                                                listDpnGroup = (new ListDpnGroupFactory(objectContext)).CreateObject();
                                                // With MaxNodeLevel 0, BuildDPNXml writes only
                                                // Node0Description for this group. The group name
                                                // combines the procedure name and code, for example
                                                // Name-Code.
                                                listDpnGroup.MaxNodeLevel = 0;
                                                listDpnGroup.Node0Description = "Category";
                                                listDpnGroup.Name = visitProcedure.Name + "-" + visitProcedure.Code;
                                                listDpnGroup.DisplayOrder = 150;

                                                listDpnNode = (new ListDpnNodeFactory(objectContext)).CreateObject();
                                                // The node name is the SNOMED term followed by the
                                                // concept id, joined with a hyphen.
                                                listDpnNode.Name = snomedDesc.term + "-" + snomedConceptId;
                                                listDpnNode.DisplayOrder = 0;
                                                listDpnNode.IsPlan = false;
                                                listDpnNode.AllowsBilaterality = false;

                                                relDpnGroupDpnNode = (new RelDpnGroupDpnNodeFactory(objectContext)).CreateObject();

                                                // The new relation links the new group and node at
                                                // level 0 as a leaf, so AddNode attaches it directly
                                                // under the Dpn root without recursing.
                                                relDpnGroupDpnNode.SnomedConceptID = snomedDesc.conceptId.ToString();
                                                relDpnGroupDpnNode.SnomedDescriptionUid = snomedDesc.DescriptionUid;
                                                relDpnGroupDpnNode.DpnGroupUid = listDpnGroup.DpnGroupUid;
                                                relDpnGroupDpnNode.DpnNodeUid = listDpnNode.DpnNodeUid;
                                                relDpnGroupDpnNode.NodeLevel = 0;
                                                relDpnGroupDpnNode.IsNodeLeaf = true;
                                                relDpnGroupDpnNode.DefaultFlag = false;
                                                relDpnGroupDpnNode.DisplayOrder = 100;
                                                relDpnGroupDpnNode.PreSelected = false;
                                            }
                                        }
                                    }

                                    // Observations whose concept has neither a group node nor a
                                    // SNOMED description are skipped.
                                    if (relDpnGroupDpnNode == null)
                                        continue;

                                    // Finds or creates the link between the DPN group and the
                                    // procedure, so the group stays available for this procedure
                                    // in later imports.
                                    relProcedureDpn = relProcedureDpnFactory.FindFirst("DpnGroupUid = {0} and ProcedureUid ={1}",
                                                    relDpnGroupDpnNode.DpnGroupUid,
                                                    visitProcedure.ProcedureUid);
                                    if (relProcedureDpn == null)
                                    {
                                        relProcedureDpn = relProcedureDpnFactory.CreateObject();
                                        relProcedureDpn.ProcedureUid = visitProcedure.ProcedureUid;
                                        relProcedureDpn.DpnGroupUid = relDpnGroupDpnNode.DpnGroupUid;
                                        relProcedureDpn.ForResultingProcedures = false;
                                    }
                                    // Both the group uid and the rendered note XML are stored on
                                    // the visit procedure, so the two stay consistent.
                                    visitProcedure.DpnGroupUid = relProcedureDpn.DpnGroupUid;
                                    visitProcedure.DpnXml = BuildDPNXml(objectContext, relDpnGroupDpnNode);
                                }
                            }
                        }
                    }
                }
                #endregion

                //-----------------------------------------------------
                // RSON
                //-----------------------------------------------------
                XmlNode evidenceEntryNode = entryNode.FirstChild.SelectSingleNode("HL7:entryRelationship",xmlNSMgr);
                // Only the first entryRelationship is checked here. If it has typeCode RSON and
                // its first child carries the given template root, its value code is passed on to
                // CreateDiagnosis for the same visit date.
                if (evidenceEntryNode != null && evidenceEntryNode.Attributes["typeCode"].Value == "RSON")
                {
                    XmlNode diagnosisTemplateEntryNode = evidenceEntryNode.FirstChild.SelectSingleNode("HL7:templateId",xmlNSMgr);
                    XmlNode evidenceDiagnosisEntryNode = evidenceEntryNode.FirstChild.SelectSingleNode("HL7:value",xmlNSMgr);
                    if (diagnosisTemplateEntryNode != null && diagnosisTemplateEntryNode.Attributes["root"] != null && diagnosisTemplateEntryNode.Attributes["root"].InnerText == "2.16.840.1.113883.10.20.24.3.88")
                    {
                        string snomedDiagnosisCode = evidenceDiagnosisEntryNode.Attributes["code"].InnerText;
                        CreateDiagnosis(objectContext, entryNode, xmlNSMgr, personUid, providerUid, "Description Not Available", "", snomedDiagnosisCode, visitDateString);
                    }
                }
            }
        }
        #endregion


        #region BuildDPNXml
        /// <summary>
        /// Renders a DPN node and its parent chain as an XML string with a Dpn root element. The
        /// node descriptions on the root depend on the group's MaxNodeLevel.
        /// </summary>
        private string BuildDPNXml(ObjectContext objectContext, RelDpnGroupDpnNode relDpnGroupDpnNode)
        {
            XmlDocument ProcNoteXml = new XmlDocument();

            XmlElement dpnElement = ProcNoteXml.CreateElement("Dpn");

            // MaxNodeLevel is written as given. The checks below add one NodeNDescription
            // attribute per level from 0 up to MaxNodeLevel, capped at 4; for example,
            // MaxNodeLevel 2 adds Node0, Node1 and Node2 descriptions.
            AppendAttribute(dpnElement, "MaxNodeLevel", relDpnGroupDpnNode.DpnGroup.MaxNodeLevel.ToString());

            //----------------------------
            // Set attributes onto Dpn Element
            //----------------------------
            if (relDpnGroupDpnNode.DpnGroup.MaxNodeLevel >= 0)
            {
                AppendAttribute(dpnElement, "Node0Description", relDpnGroupDpnNode.DpnGroup.Node0Description);
            }
            if (relDpnGroupDpnNode.DpnGroup.MaxNodeLevel >= 1)
            {
                AppendAttribute(dpnElement, "Node1Description", relDpnGroupDpnNode.DpnGroup.Node1Description);
            }
            if (relDpnGroupDpnNode.DpnGroup.MaxNodeLevel >= 2)
            {
                AppendAttribute(dpnElement, "Node2Description", relDpnGroupDpnNode.DpnGroup.Node2Description);
            }
            if (relDpnGroupDpnNode.DpnGroup.MaxNodeLevel >= 3)
            {
                AppendAttribute(dpnElement, "Node3Description", relDpnGroupDpnNode.DpnGroup.Node3Description);
            }
            if (relDpnGroupDpnNode.DpnGroup.MaxNodeLevel >= 4)
            {
                AppendAttribute(dpnElement, "Node4Description", relDpnGroupDpnNode.DpnGroup.Node4Description);
            }

            // The root must be appended to the document before AddNode runs, because AddNode finds
            // it with the /Dpn XPath.
            ProcNoteXml.AppendChild(dpnElement);

            // AddNode returns the leaf element, already attached under its chain of parent
            // elements.
            XmlNode node = AddNode(ProcNoteXml, relDpnGroupDpnNode);

            if (node.ParentNode == null)
                dpnElement.AppendChild(node);

            // For a new level-0 group this gives one Dpn element with MaxNodeLevel="0" and
            // Node0Description="Category", holding one Node element.
            return ProcNoteXml.OuterXml;
        }

        /// <summary>
        /// Creates the Node element for one relation and attaches it. A level-0 node goes straight
        /// under /Dpn. For a deeper node, the parent relation is rendered first by recursion and
        /// the node is put under it: level 2 builds level 1, which builds level 0 under Dpn, and
        /// the chain nests from there. The recursion ends only when a level-0 ancestor is reached.
        /// </summary>
        private XmlNode AddNode(XmlDocument ProcNoteXml, RelDpnGroupDpnNode node)
        {
            XmlNode xmlNode = ProcNoteXml.CreateNode(XmlNodeType.Element, "Node", "");
            AppendAttribute(xmlNode, "Level", node.NodeLevel.ToString());
            // Guid values are written in upper case, here and in FindTableUid and FindUid below.
            AppendAttribute(xmlNode, "RelDpnGroupDpnNodeUid", node.RelDpnGroupDpnNodeUid.ToString().ToUpper());
            AppendAttribute(xmlNode, "Id", node.Name);
            AppendAttribute(xmlNode, "Name", node.EffectiveName);

            // The optional attributes, natural language and conjunctor, are written only when
            // non-empty, and ExcludeFromReport only when true.
            if (!String.IsNullOrEmpty(node.EffectiveNaturalLanguage))
            {
                AppendAttribute(xmlNode, "NaturalLanguage", node.EffectiveNaturalLanguage);
            }
            if (!String.IsNullOrEmpty(node.EffectiveConjunctor))
            {
                AppendAttribute(xmlNode, "Conjunctor", node.EffectiveConjunctor);
            }
            if (node.DpnNode.ExcludeFromReport)
            {
                AppendAttribute(xmlNode, "ExcludeFromReport", node.DpnNode.ExcludeFromReport.ToString());
            }
            
            // Find table and find uid are written as a pair, and only when FindUid is not
            // Guid.Empty.
            if (node.DpnNode.FindUid != Guid.Empty)
            {
                AppendAttribute(xmlNode, "FindTableUid", node.DpnNode.FindTableUid.ToString().ToUpper());
                AppendAttribute(xmlNode, "FindUid", node.DpnNode.FindUid.ToString().ToUpper());
            }
            // Notes is always written, as an empty attribute.
            AppendAttribute(xmlNode, "Notes", "");

            // The parent is built before this node is appended, so the parent chain exists before
            // the child is attached to it.
            XmlNode parentContainer = (node.NodeLevel == 0) ? ProcNoteXml.SelectSingleNode("/Dpn") : AddNode(ProcNoteXml, node.ParentRelDpnGroupDpnNode);

            parentContainer.AppendChild(xmlNode);

            return xmlNode;
        }

        /// <summary>
        /// Creates the attribute through the element's owner document, so the element must belong
        /// to a document. XmlAttributeCollection.Append replaces an attribute that already has the
        /// same name, so calling it twice keeps only the last value.
        /// </summary>
        public static void AppendAttribute(XmlNode xmlNode, string attrName, string attrValue)
        {
            XmlAttribute xmlAttribute = xmlNode.OwnerDocument.CreateAttribute(attrName);
            xmlAttribute.Value = attrValue;
            xmlNode.Attributes.Append(xmlAttribute);
        }
        #endregion
    }
}
