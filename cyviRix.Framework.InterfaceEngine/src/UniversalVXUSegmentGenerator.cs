/*
 * Builds an XML tree of HL7 VXU immunization segments from a partner's stored mapping template.
 * GenerateXMLSegments reports a whole visit and GenerateHistoricalSegments a single immunization
 * record. Both load the template into xmlDoc, create a fresh newDoc with a root element, and walk
 * every HL7Segment node in document order. Template-driven segments get their fields from
 * getElement, which resolves each FieldName through fetchData, converts it with validateData and
 * trims it with makeOfRequiredSize. ORC, RXR and OBX segments are assembled by hand around each
 * RXA. Instance fields (person, visit, visit procedure, immunization, provider, setID) carry
 * context that the builders read, so generators set them before building anything.
 */
using System;
using cyviRix.Framework.InterfaceEngine.Creator;
using cyviRix.Prm.BusinessObject;
using System.Collections;
using Neo.Core;
using System.Collections.Generic;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// One instance holds the state of one message build. Generator calls overwrite fields but
    /// never clear missingFields, sVisitUid or the patient-status strings. Reusing an instance
    /// therefore carries those values from one call into the next.
    /// </summary>
    public class UniversalVXUSegmentGenerator : SegmentGeneratorBase
    {
        /// <summary>
        /// The ImmunizationID attribute of the template's VXU node. fetchData's Immunization case
        /// uses it as the ExternalID alternative when finding the history group, alongside the
        /// literal group name 'Immunization History'.
        /// </summary>
        private string sImmunizationID = "";
        /// <summary>
        /// Diagnostic text that getElement appends to as 'path--&gt;FieldName, ' for each required
        /// value that came out empty. A generator overwrites it with a message when it stops early.
        /// It starts null and is never cleared, so a caller reads it after a generator returns.
        /// </summary>
        public string missingFields;
        /// <summary>
        /// The person whose Patient, Person, PatientHistory, PatientStatus and consent records
        /// fetchData reads. Both generators set it from their string argument, and new Guid throws
        /// FormatException for malformed text.
        /// </summary>
        Guid sPersonUid;
        /// <summary>
        /// The visit being reported. Guid.Empty means no visit, which validateData treats as a
        /// historical record: a blank VaccineDose becomes 999, and AdministrationNotes get the
        /// historical text and '01'. It also makes fetchData's Visit case return empty.
        /// </summary>
        Guid sVisitUid;
        /// <summary>
        /// While Empty, fetchData's Immunization case reads details of the patient's first history
        /// record in the immunization group. Otherwise it reads details of this record.
        /// getMultipleSegment resets it to Empty after the RXA loop.
        /// </summary>
        Guid sPatientHistoryUid;
        /// <summary>
        /// The visit procedure of the immunization currently handled by the RXA loop. fetchData
        /// uses it for VisitSP lookups and as the second key when the exact immunization record is
        /// not found.
        /// </summary>
        Guid sVisitProcedureUid;
        /// <summary>
        /// The provider chosen by GenerateXMLSegments: the visit's rendering provider, or its
        /// ordinary provider when the rendering provider is Guid.Empty. The Provider field lookup,
        /// GetProviderNPI and the ORC.12 block read it. On the historical path of a fresh instance
        /// it stays Empty, which leaves ORC.12 names blank.
        /// </summary>
        Guid sProviderUid;
        /// <summary>
        /// Partner message id as text. The PatientConsent and HL7Partner lookups and the ORC.13
        /// block reload the HL7PartnerMessage with it to reach the partner record.
        /// </summary>
        string HL7PartnermessageUid;
        /// <summary>
        /// The output document, rebuilt as an empty root by each generator. Every segment builder
        /// appends directly to its root, so builders can only run after a generator has created it,
        /// and output order equals call order.
        /// </summary>
        XmlDocument newDoc;
        /// <summary>
        /// The value returned for a FieldName of exactly 'SetID'. Nothing in this class increments
        /// it. getMultipleSegment saves and restores it around the RXA loop, so a value set by a
        /// caller survives the loop.
        /// </summary>
        public int setID;
        /// <summary>
        /// The immunization record being reported. fetchData's ImmunizationHistory case looks this
        /// record up first. The RXA loop and GenerateHistoricalSegments set it before segments are
        /// built.
        /// </summary>
        Guid immunizationHistoryUid;
        /// <summary>
        /// Raw mapping template text from HL7PartnerMessage.FieldMappingTable, parsed into xmlDoc
        /// by the generators.
        /// </summary>
        private string xmlMessageSyntax = "";
        /// <summary>
        /// External id of the patient's first status row. Only GenerateXMLSegments fills it.
        /// GenerateOBX1 writes it to OBX.5.1 with code system HL70064 when no message option
        /// supplied eligibility values.
        /// </summary>
        private string strPatientStatusExternalID = string.Empty;
        /// <summary>
        /// Name paired with strPatientStatusExternalID and written to OBX.5.2 in the same fallback.
        /// It stays empty, or keeps an earlier value, when the patient has no status row or the
        /// list entry is missing.
        /// </summary>
        private string strPatientStatusName = string.Empty;
        /// <summary>
        /// Stores the object context that every factory in this class is built from. Nothing is
        /// loaded until a generator runs.
        /// </summary>
        public UniversalVXUSegmentGenerator(ObjectContext objectContext)
        {
            objContext = objectContext;
        }

        /// <summary>
        /// The parsed mapping template, reused across calls, with LoadXml replacing its content
        /// each time. GenerateORCSegment, GenerateOBX1 and GenerateOBXSegment read the VXU node's
        /// attributes and message options from it, so they reflect the template of the latest
        /// generator call.
        /// </summary>
        XmlDocument xmlDoc = new XmlDocument();
        ObjectContext objContext = null;
        /// <summary>
        /// VIS dates shared between GenerateOBXSegment's initial load and its per-element loop. The
        /// loop may overwrite them with dates from another immunization of the same visit.
        /// DateTime.MinValue makes the matching OBX.5 empty.
        /// </summary>
        DateTime DateVISPublished;
        DateTime DateVISPresented;


        /// <summary>
        /// Builds segments for one immunization record with no visit context. Unlike
        /// GenerateXMLSegments, it throws when the mapping table is blank or the record is missing,
        /// and it ignores the multiple attribute. It emits only MSH, PID, PD1 and RXA, dropping
        /// every other template segment. It returns the root XML, or 'Error ' with missingFields
        /// set when the template has no HL7Segment nodes.
        /// </summary>
        internal string GenerateHistoricalSegments(string personUid, string hl7PartnerMessageUid, string immunizationHistoryUid)
        {
            sPersonUid = new Guid(personUid);
            HL7PartnermessageUid = hl7PartnerMessageUid;
            // Looks up the partner message by uid with no VXU message-type filter, unlike
            // GenerateXMLSegments. The uid text is passed to the query as is.
            xmlMessageSyntax = (new HL7PartnerMessageFactory(objContext)).FindUnique("HL7PartnerMessageUid = {0}", hl7PartnerMessageUid).FieldMappingTable;
            if (string.IsNullOrWhiteSpace(xmlMessageSyntax))
            {
                // The exception message carries both uids so the failing partner message and
                // record can be identified from a log.
                throw new Exception(string.Format("FieldMappingTable empty or not found where HL7PartnerMessageUid = '{0}', ImmunizationHistoryUid = '{1}'", hl7PartnerMessageUid, immunizationHistoryUid));
            }
            // Stored before any segment is built because fetchData's ImmunizationHistory case and
            // the later exception texts read this field, not a parameter.
            this.immunizationHistoryUid = new Guid(immunizationHistoryUid);
            // The record is only checked for existence here. GenerateORCSegment and fetchData load
            // it again when they need its values.
            ImmunizationHistory objImmunizationHistory = (new ImmunizationHistoryFactory(objContext)).FindUnique("ImmunizationHistoryUid = {0}", immunizationHistoryUid);
            if (objImmunizationHistory == null)
            {
                // A missing record stops the build before any output document is created.
                throw new Exception(string.Format("Unable to find ImmunizationHistory where Uid = '{0}'", immunizationHistoryUid));
            }

            // Parses the template into the shared xmlDoc. Malformed template text makes LoadXml
            // throw XmlException.
            xmlDoc.LoadXml(xmlMessageSyntax);
            // GetAttributeValue is inherited from the base class. Its result becomes the
            // ExternalID alternative used to find the immunization history group.
            sImmunizationID = this.GetAttributeValue("ImmunizationID",
                                                     xmlDoc.SelectSingleNode("//VXU"));

            // create object documents
            xmlDoc.PreserveWhitespace = false;
            XmlNode xRoot = xmlDoc.DocumentElement;

            // find vxu segments in XML structure
            XmlNodeList segmentNodes = xRoot.SelectNodes("//HL7Segment");

            // The //HL7Segment query matches at any depth, so every segment node in the template
            // is visited in document order.
            if (segmentNodes.Count == 0)
            {
                missingFields = "Could not find any segment XML structure.";
                // Returns before newDoc is replaced, so this call adds no output.
                return "Error ";
            }

            // A new output document per call keeps segments from an earlier call out of this
            // result.
            newDoc = new XmlDocument();
            newDoc.LoadXml("<root></root>");

            foreach (XmlElement hl7segment in segmentNodes)
            {
                GetHistoricalSegment(hl7segment);
            }

            // The result is the whole root element as a string, with values held in CDATA
            // sections.
            return newDoc.OuterXml;
        }

        /// <summary>
        /// Routes each template segment by its type attribute. An ORC built from
        /// immunizationHistoryUid is appended immediately before each RXA. No RXR or OBX follows on
        /// this path, and unlisted types produce nothing.
        /// </summary>
        private void GetHistoricalSegment(XmlElement segmentCallElement)
        {
            string segmentType = segmentCallElement.GetAttribute("type");
            switch (segmentType)
            {
                case "MSH":
                    {
                        getSingleSegment(segmentCallElement);
                        break;
                    }
                case "PID":
                    {
                        getSingleSegment(segmentCallElement);
                        break;
                    }
                case "PD1":
                    {
                        getSingleSegment(segmentCallElement);
                        break;
                    }
                case "RXA":
                    {
                        // Must run before getSingleSegment so the ORC lands ahead of the RXA in
                        // the output.
                        GenerateORCSegment(immunizationHistoryUid);
                        getSingleSegment(segmentCallElement);
                        break;
                    }
            }
        }
        /// <summary>
        /// Builds segments for all immunizations of one visit. It returns '' with missingFields set
        /// when the partner message has no mapping text, and 'Error ' when the template holds no
        /// HL7Segment nodes. Otherwise it returns the serialized root. Segments whose multiple
        /// attribute is exactly 'True' go through getMultipleSegment, which expands RXA into one
        /// group per visit procedure. All other segments are written once.
        /// </summary>
        public string GenerateXMLSegments(string sPersonUid, string sHL7PartnermessageUid, string sVisitUid)
        {
            this.sPersonUid = new Guid(sPersonUid);
            this.sVisitUid = new Guid(sVisitUid);
            HL7PartnermessageUid = sHL7PartnermessageUid;

            HL7PartnerMessageFactory hl7PartnerMessageFactory = new HL7PartnerMessageFactory(objContext);
            // The filter only matches messages whose MessageType starts with VXU. new Guid throws
            // FormatException before the query if the uid text is malformed.
            HL7PartnerMessage objMessage = hl7PartnerMessageFactory.FindUnique("HL7PartnerMessageUid={0}and MessageType Like {1}", new Guid(sHL7PartnermessageUid), "VXU%");
            xmlMessageSyntax = objMessage.FieldMappingTable;
            // A missing visit leaves sProviderUid at its previous value, which is Guid.Empty on a
            // fresh instance.
            Visit visit = new VisitFactory(objContext).FindUnique("VisitUid = {0}", this.sVisitUid);
            if (visit != null)
            {
                // Example: a visit with a rendering provider R and provider P uses R. One whose
                // rendering provider is Empty uses P.
                if (visit.RenderingProviderUid == Guid.Empty)
                {
                    sProviderUid = visit.ProviderUid;
                }
                else
                {
                    sProviderUid = visit.RenderingProviderUid;
                }
            }
            // The partner message's mapping text must be non-empty; whitespace-only text passes
            // this check and then fails in LoadXml.
            if (!string.IsNullOrEmpty(xmlMessageSyntax))
            {
                xmlDoc.LoadXml(xmlMessageSyntax);
            }
            else
            {
                missingFields = "No XML structure in Database for the Partner with UID = " + sHL7PartnermessageUid;
                return "";
            }
            // Unlike the historical path, this reads the attribute directly and trims it. A
            // template without a VXU node or ImmunizationID attribute makes this line throw
            // NullReferenceException.
            this.sImmunizationID = xmlDoc.SelectSingleNode("//VXU").Attributes["ImmunizationID"].Value.Trim();

            if (this.sPersonUid != Guid.Empty)
            {
                // Only the first status row and its list entry are used; the values feed the
                // fallback OBX.5 in GenerateOBX1. When either lookup finds nothing, the status
                // fields keep their earlier values.
                RelPatientStatus relPatientStatus = (new RelPatientStatusFactory(objContext)).FindFirst("PatientUid = {0}", this.sPersonUid);
                if (relPatientStatus != null)
                {
                    ListPatientStatus listPatientStatus = (new ListPatientStatusFactory(objContext)).FindFirst("PatientStatusUid = {0}", relPatientStatus.PatientStatusUid);
                    if (listPatientStatus != null)
                    {
                        strPatientStatusExternalID = listPatientStatus.ExternalID;
                        strPatientStatusName = listPatientStatus.Name;
                    }
                }
            }

            // create object documents
            xmlDoc.PreserveWhitespace = false;
            XmlNode xRoot = xmlDoc.DocumentElement;

            // find vxu segments in XML structure
            XmlNodeList segmentNodes = xRoot.SelectNodes("//HL7Segment");

            if (segmentNodes.Count == 0)
            {
                missingFields = "Could not find any segment XML structure.";
                return "Error ";
            }

            newDoc = new XmlDocument();
            newDoc.LoadXml("<root></root>");

            for (int i = 0; i < segmentNodes.Count; i++)
            {

                // The comparison is case-sensitive, so 'true' or 'TRUE' falls through to
                // single-segment output.
                if (((XmlElement)segmentNodes[i]).GetAttribute("multiple") == "True")
                {
                    getMultipleSegment((XmlElement)segmentNodes[i]);
                }
                else
                {
                    getSingleSegment((XmlElement)segmentNodes[i]);
                }
            }

            return newDoc.OuterXml;

        }

        /// <summary>
        /// Handles template segments flagged multiple. RXA repeats once per distinct visit
        /// procedure among the visit's non-deleted immunizations, each time emitting ORC, RXA, RXR
        /// and OBX in that order. An OBX template node emits nothing, because GenerateOBXSegment
        /// builds those. Every other type is written once.
        /// </summary>
        private void getMultipleSegment(XmlElement segmentCallElement)
        {
            string segmentType = segmentCallElement.GetAttribute("type");
            int radioValue = 0;
            int resetSetID = 1;
            PatientFactory patientFactory = new PatientFactory(objContext);
            // The patient and the immunization list are queried on every call, whatever the
            // segment type.
            Patient patient = patientFactory.FindFirst("PersonUid = {0}", this.sPersonUid);
            ImmunizationHistoryFactory immunizationHistoryFactory = new ImmunizationHistoryFactory(objContext);
            // IsDelete = 0 skips deleted records. The factory's list order decides which record
            // represents a visit procedure when several share one.
            IEntityObjectList<ImmunizationHistory> immunizationHistoryList = immunizationHistoryFactory.Find("VisitUid = {0} and IsDelete = 0", this.sVisitUid);
            Hashtable hashtable;
            switch (segmentType)
            {
                case "PD1":
                    {
                        getSingleSegment(segmentCallElement);
                        break;
                    }
                case "RXA":
                    {
                        // Saved so the caller's setID is restored after the loop.
                        resetSetID = this.setID;
                        hashtable = new Hashtable();
                        radioValue = 0;

                        // Example: records A (procedure P1), B (procedure P1) and C (procedure P2)
                        // give two groups, for A and C. B is skipped by the hashtable check, but
                        // its uids are set into the fields before the check and are then
                        // overwritten by C.
                        while (radioValue < immunizationHistoryList.Count)
                        {
                            // Set before the segment calls because fetchData reads these fields
                            // for RXA values instead of taking parameters.
                            sVisitProcedureUid = immunizationHistoryList[radioValue].VisitProcedureUid;
                            this.immunizationHistoryUid = immunizationHistoryList[radioValue].ImmunizationHistoryUid;
                            if (!hashtable.Contains(immunizationHistoryList[radioValue].VisitProcedureUid))
                            {
                                hashtable.Add(immunizationHistoryList[radioValue].VisitProcedureUid, immunizationHistoryList[radioValue].VisitProcedureUid);


                                // Each builder appends to the root of newDoc, so this call order
                                // is the output order within a group.
                                this.GenerateORCSegment(immunizationHistoryList[radioValue].ImmunizationHistoryUid);
                                getSingleSegment(segmentCallElement);
                                this.GenerateRXRSegment(immunizationHistoryList[radioValue].ImmunizationHistoryUid);
                                this.GenerateOBXSegment(segmentCallElement, immunizationHistoryList[radioValue].ImmunizationHistoryUid, this.sVisitUid);
                            }
                            radioValue++;
                        }
                        // Reset so later Immunization field lookups return to the patient's first
                        // history record.
                        this.sPatientHistoryUid = Guid.Empty;
                        this.setID = resetSetID;
                        break;
                    }
                // OBX template nodes add nothing, because GenerateOBXSegment already wrote the OBX
                // segments after each RXA.
                case "OBX":
                    break;
                default:
                    {
                        getSingleSegment(segmentCallElement);
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the Value of the first ClaimFormatValue for sProviderUid with the fixed
        /// value-type uid, or '' when none exists. It is used for ORC.12.1 only when the template's
        /// UseNPI attribute enables it.
        /// </summary>
        public string GetProviderNPI()
        {

            ClaimFormatValue claimFormatValue = new ClaimFormatValueFactory(objContext)
                .FindFirst("ProviderUid = {0} AND ClaimFormatValueTypeUid = {1}", this.sProviderUid,
                          new Guid("CE282F4E-A866-49BA-9636-C4BA0439E907"));
            if (claimFormatValue == null)
            {
                return string.Empty;
            }
            return claimFormatValue.Value;
        }

        /// <summary>
        /// Appends a segment element named after the template's type attribute, so type 'PID' gives
        /// a PID element with Type 'Segment'. The element is appended to the output root before it
        /// is filled. Each element child of the template node is then converted through getElement
        /// in order, and text and comment children are skipped.
        /// </summary>
        private void getSingleSegment(XmlElement segmentCallElement)
        {
            string segmentType = segmentCallElement.GetAttribute("type");
            XmlElement segmentElement = newDoc.CreateElement(segmentType);
            segmentElement.SetAttribute("Type", "Segment");
            // Attached before its fields are built, so the segment sits in the root even if every
            // field comes out empty.
            newDoc.DocumentElement.AppendChild(segmentElement);

            // check if there are any specific element calls
            XmlNodeList elementCalls = segmentCallElement.ChildNodes;

            for (int i = 0; i < elementCalls.Count; i++)
            {

                if (elementCalls[i].NodeType == XmlNodeType.Element)
                {
                    // called element found, fetch data and get element structure
                    XmlElement hl7Element = (XmlElement)elementCalls[i];

                    // add element to segment
                    segmentElement.AppendChild(getElement(hl7Element));
                }
            }
        }

        /// <summary>
        /// Converts one template field node into output XML up to three levels deep: field,
        /// component and subcomponent. Each level resolves its FieldName through fetchData, then
        /// validateData, then makeOfRequiredSize. A non-empty result is stored as CDATA. An empty
        /// one on a node with Required 'True' appends 'path--&gt;FieldName, ' to missingFields.
        /// Element names come from the XPath attribute with every '/' removed, so '/PID.5/' becomes
        /// PID.5.
        /// </summary>
        private XmlElement getElement(XmlElement xElement)
        {

            string fieldName = "";
            string data = "";
            // The name left after removing slashes must be a valid XML name; otherwise
            // CreateElement throws XmlException. An absent XPath gives '', which also throws.
            string xPath = xElement.GetAttribute("XPath").Replace("/", "");
            // The same Type attribute selects the repeater layout here and is passed as the
            // validation type to validateData. There 'Repeater Element' matches no rule and leaves
            // the value untouched.
            string xType = xElement.GetAttribute("Type");

            XmlElement hl7Element = newDoc.CreateElement(xPath);

            // validate element call
            if (xElement.HasChildNodes)
            {
                // element has children - check for composite element
                hl7Element.SetAttribute("Type", "Composite Element");

                // Only element children become components. Text or comment children of the field
                // are skipped, though they still make HasChildNodes true above.
                for (int i = 0; i < xElement.ChildNodes.Count; i++)
                {

                    // check if any children elements
                    if (xElement.ChildNodes[i].NodeType == XmlNodeType.Element)
                    {

                        // parse child element
                        XmlElement hl7compElement = (XmlElement)xElement.ChildNodes[i];
                        string compPath = hl7compElement.GetAttribute("XPath").Replace("/", "");
                        XmlElement hl7CompositeElement = newDoc.CreateElement(compPath);

                        // A repeater field relabels itself 'Repeater Element' only when one of its
                        // components has children. Otherwise it keeps 'Composite Element'.
                        if (xType == "Repeater Element")
                        {
                            if (hl7compElement.ChildNodes.Count > 0)
                            {
                                hl7Element.SetAttribute("Type", "Repeater Element");
                                hl7CompositeElement.SetAttribute("Type", "Composite Element");
                                for (int j = 0; j < hl7compElement.ChildNodes.Count; j++)
                                {

                                    // check if any children elements
                                    if (hl7compElement.ChildNodes[j].NodeType == XmlNodeType.Element)
                                    {
                                        // parse child element
                                        XmlElement hl7subcompElement = (XmlElement)hl7compElement.ChildNodes[j];
                                        string subcompPath = hl7subcompElement.GetAttribute("XPath").Replace("/", "");
                                        XmlElement hl7SubCompositeElement = newDoc.CreateElement(subcompPath);
                                        hl7SubCompositeElement.SetAttribute("Type", "Sub Component");

                                        fieldName = hl7subcompElement.GetAttribute("FieldName");
                                        data = fetchData(fieldName, hl7subcompElement);
                                        // Order matters: validateData converts the raw value
                                        // first, then makeOfRequiredSize trims the converted form.
                                        // So MaxLength applies to, for example, a formatted date,
                                        // not the raw date text.
                                        data = makeOfRequiredSize(validateData(data, hl7subcompElement), hl7subcompElement);

                                        if (data != "")
                                        {

                                            XmlNode subdatanode = newDoc.CreateCDataSection(data);
                                            hl7SubCompositeElement.AppendChild(subdatanode);
                                        }
                                        else if (hl7subcompElement.GetAttribute("Required") == "True" && data == "")
                                        {
                                            // The entry uses the component's path, not the
                                            // subcomponent's, so a missing subcomponent is
                                            // reported under its component.
                                            missingFields += compPath + "-->" + fieldName + ", ";
                                        }
                                        // add sub component element to composite element
                                        hl7CompositeElement.AppendChild(hl7SubCompositeElement);
                                    }
                                    // Runs for every child node, including text nodes, and only
                                    // repeats the attribute set before the loop.
                                    hl7CompositeElement.SetAttribute("Type", "Composite Element");
                                }
                            }
                        }
                        else
                        {
                            // Non-repeater components get the same subcomponent processing. Their
                            // Type attribute is decided after the loop.
                            if (hl7compElement.HasChildNodes)
                            {
                                hl7CompositeElement.SetAttribute("Type", "Composite Element");

                                for (int j = 0; j < hl7compElement.ChildNodes.Count; j++)
                                {

                                    // check if any children elements
                                    if (hl7compElement.ChildNodes[j].NodeType == XmlNodeType.Element)
                                    {
                                        // parse child element
                                        XmlElement hl7subcompElement = (XmlElement)hl7compElement.ChildNodes[j];
                                        string subcompPath = hl7subcompElement.GetAttribute("XPath").Replace("/", "");
                                        XmlElement hl7SubCompositeElement = newDoc.CreateElement(subcompPath);
                                        hl7SubCompositeElement.SetAttribute("Type", "Sub Component");

                                        fieldName = hl7subcompElement.GetAttribute("FieldName");
                                        data = fetchData(fieldName, hl7subcompElement);
                                        data = makeOfRequiredSize(validateData(data, hl7subcompElement), hl7subcompElement);

                                        if (data != "")
                                        {

                                            XmlNode subdatanode = newDoc.CreateCDataSection(data);
                                            hl7SubCompositeElement.AppendChild(subdatanode);
                                        }
                                        else if (hl7subcompElement.GetAttribute("Required") == "True" && data == "")
                                        {
                                            missingFields += compPath + "-->" + fieldName + ", ";
                                        }


                                        // add sub component element to composite element
                                        hl7CompositeElement.AppendChild(hl7SubCompositeElement);
                                    }
                                }
                            }
                            // HasChildNodes also counts text and comment nodes, so a component
                            // with only text content is still labelled 'Composite Element'.
                            if (hl7compElement.HasChildNodes)
                            {
                                hl7CompositeElement.SetAttribute("Type", "Composite Element");
                            }
                            else
                            {
                                hl7CompositeElement.SetAttribute("Type", "Sub Component");
                            }
                        }
                        // call fetchdata for complete element
                        fieldName = hl7compElement.GetAttribute("FieldName");

                        // The component's own FieldName is resolved even when it has
                        // subcomponents, so a component can hold both subcomponent elements and a
                        // CDATA value. With no FieldName, fetchData returns '' and nothing is
                        // added.
                        data = fetchData(fieldName, hl7compElement);
                        data = makeOfRequiredSize(validateData(data, hl7compElement), hl7compElement);

                        if (data != "")
                        {
                            XmlNode compdatanode = newDoc.CreateCDataSection(data);
                            hl7CompositeElement.AppendChild(compdatanode);
                        }
                        else if (hl7compElement.GetAttribute("Required") == "True" && data == "")
                        {
                            // A required component with an empty value is listed as, for example,
                            // 'PID.5-->Person.LastName, '.
                            missingFields += compPath + "-->" + fieldName + ", ";
                        }
                        // add composite element to field
                        hl7Element.AppendChild(hl7CompositeElement);
                    }
                }
            }
            else
            {
                // no children - must be simple element
                hl7Element.SetAttribute("Type", "Element");
                // A field without children carries its FieldName on the field node itself.
                fieldName = xElement.GetAttribute("FieldName");
                data = fetchData(fieldName, xElement);
                data = makeOfRequiredSize(validateData(data, xElement), xElement);

                if (data != "")
                {

                    XmlNode datanode = newDoc.CreateCDataSection(data);
                    hl7Element.AppendChild(datanode);
                }
                else if (xElement.GetAttribute("Required") == "True" && data == "")
                {
                    // Simple fields are reported under their own path.
                    missingFields += xPath + "-->" + fieldName + ", ";
                }
            }


            return hl7Element;

        }

        /// <summary>
        /// Applies MaxLength and MinLength from the template node. Without MaxLength the value is
        /// returned unchanged and MinLength is ignored. Longer values are cut to MaxLength, and
        /// values shorter than MinLength become '', which getElement then treats as missing.
        /// Example with MaxLength 5 and MinLength 3: 'ABCDEFG' gives 'ABCDE', 'AB' gives '', and
        /// 'ABCD' stays.
        /// </summary>
        private string makeOfRequiredSize(string data, XmlElement xElement)
        {
            string maximum_size_string = xElement.GetAttribute("MaxLength");
            string minimum_size_string = xElement.GetAttribute("MinLength");

            if (string.IsNullOrEmpty(maximum_size_string))
            {
                return data;
            }

            // Non-numeric length text makes int.Parse throw FormatException. Nothing on this path
            // catches it, so it ends the generator call.
            int maximum_size = int.Parse(maximum_size_string);
            int minimum_size = 0;
            if (!string.IsNullOrEmpty(minimum_size_string))
            {
                minimum_size = int.Parse(minimum_size_string);
            }

            // Truncation is checked first. If MaxLength is below MinLength, a long value is cut to
            // MaxLength and returned without the minimum check.
            if (maximum_size < data.Length)
            {
                return data.Substring(0, maximum_size);
            }
            if(minimum_size > data.Length)
            {
                return "";
            }
            return data;
        }

        /// <summary>
        /// Converts a fetched value according to the node's Type attribute. For PopulateCodeSystem
        /// it then replaces the value with a fixed code-system literal chosen by the CodeSystem
        /// attribute. A node without Type, or with an unlisted Type, returns the value unchanged.
        /// Exceptions from parsing here (dates, embedded XML, lengths) are not caught and propagate
        /// out of the generator.
        /// </summary>
        private string validateData(string data, XmlElement xElement)
        {
            string validationType = xElement.GetAttribute("Type");
            string vocabularyTable = string.Empty;
            string FieldName = xElement.GetAttribute("FieldName");
            if (string.IsNullOrEmpty(validationType))
            {
                return data;
            }

            string listName;
            // desired_length starts as MaxLength, or 0 when absent. Phone and SSN use it as a
            // gate, while the phone-number cases overwrite it with the digit count.
            string max_length_string = xElement.GetAttribute("MaxLength");
            int desired_length = 0;
            if (!string.IsNullOrEmpty(max_length_string))
            {
                desired_length = int.Parse(max_length_string);
            }
            switch (validationType)
            {
                case "PhoneNumber":
                    {
                        // Strips '-', '(', ')' and spaces. Only when exactly 10 characters remain
                        // does it keep the last seven: '(555) 123-4567' becomes '5551234567' and
                        // then '1234567'. Any other length is returned with its original
                        // punctuation.
                        desired_length = data.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "").Length;
                        if (desired_length == 10)
                        {
                            data = data.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "");
                            if (data.Length < 10)
                            {
                                break;
                            }
                            data = data.Substring(3, 7);
                            break;
                        }
                        break;
                    }
                case "VaccineDose":
                    {
                        // A blank dose is replaced by 999 only on a record with no visit.
                        // GenerateRXRSegment separately skips RXR when the record's own stored
                        // dose is 999; this substitution only affects the output field.
                        if (string.IsNullOrWhiteSpace(data) && sVisitUid == Guid.Empty)
                        {
                            data = "999";
                        }
                        break;
                    }
                case "PhoneAreaCode":
                    {
                        // Same cleaning as PhoneNumber, but keeps the first three digits, so
                        // '(555) 123-4567' gives '555'.
                        desired_length = data.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "").Length;
                        if (desired_length == 10)
                        {
                            data = data.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "");
                            if (data.Length < 10)
                            {
                                break;
                            }
                            data = data.Substring(0, 3);
                            break;
                        }
                        break;
                    }
                case "DiagnosisCode":
                    {
                        // Removes every period, so 'A12.34' becomes 'A1234'.
                        data = data.Replace(".", "");
                        break;
                    }
                case "PublicityCode":
                    {
                        // The value is embedded XML whose root has an Immunization_ReminderRecall
                        // child. When that child has content, the first Answer element is taken,
                        // and only whether it is non-empty matters. The result is then the
                        // AdministeredDateTime of the visit's first non-deleted immunization in
                        // STANDARD_DATE_ONLY_FORMAT, and '' in every other case. Non-XML text
                        // makes LoadXml throw XmlException.
                        string answerUid = string.Empty;
                        if (!string.IsNullOrEmpty(data))
                        {
                            XmlDocument xml = new XmlDocument();
                            xml.LoadXml(data);

                            XmlNode root = xml.DocumentElement;
                            XmlNode immunization_ReminderRecall = root.SelectSingleNode("Immunization_ReminderRecall");
                            if (immunization_ReminderRecall != null && immunization_ReminderRecall.HasChildNodes)
                            {
                                // The //Answer query searches the whole embedded document, not
                                // only the reminder element.
                                answerUid = (root.SelectNodes("//Answer"))[0].InnerText;
                            }
                        }
                        if (!string.IsNullOrEmpty(answerUid))
                        {
                            IEntityObjectList<ImmunizationHistory> immunizationHistories = (new ImmunizationHistoryFactory(this.objContext)).Find("VisitUid = {0} and IsDelete = 0", sVisitUid);
                            if (immunizationHistories.Count > 0)
                            {
                                // Uses the first record of the current visit, whatever the
                                // immunization being written.
                                data = immunizationHistories[0].AdministeredDateTime.ToString(STANDARD_DATE_ONLY_FORMAT);
                                break;
                            }
                            else
                            {
                                data = "";
                                break;
                            }
                        }
                        data = "";
                        break;
                    }
                case "VaccineHistoryDesc":
                    {
                        // The presence of any value marks the record as historical: empty gives
                        // the new-record text, anything else the historical text.
                        if (string.IsNullOrEmpty(data))
                        {
                            data = "NEW IMMUNIZATION RECORD";
                        }
                        else
                        {
                            data = "HISTORICAL INFORMATION – SOURCE UNSPECIFIED";
                        }
                        break;
                    }
                case "ImmunizationReminderCode":
                    {
                        if (string.IsNullOrEmpty(data))
                        {
                            break;
                        }
                        // Parses the embedded XML like PublicityCode, then looks up
                        // ListImmzReminderRecall by the answer uid and returns its Code. Empty
                        // input is returned unchanged, and a missing answer or list row gives ''.
                        string answerUid = string.Empty;
                        XmlDocument xml = new XmlDocument();
                        xml.LoadXml(data);

                        XmlNode root = xml.DocumentElement;
                        XmlNode immunization_ReminderRecall = root.SelectSingleNode("Immunization_ReminderRecall");
                        if (immunization_ReminderRecall != null && immunization_ReminderRecall.HasChildNodes)
                        {
                            answerUid = (root.SelectNodes("//Answer"))[0].InnerText;
                        }
                        if (!string.IsNullOrEmpty(answerUid))
                        {
                            ListImmzReminderRecall immzReminderRecall = (new ListImmzReminderRecallFactory(this.objContext)).FindFirst("ImmzReminderRecallUid = {0}", answerUid);
                            if (immzReminderRecall != null)
                            {
                                data = immzReminderRecall.Code;
                                break;
                            }
                            else
                            {
                                data = "";
                                break;
                            }
                        }
                        data = "";
                        break;
                    }
                // Same parsing and lookup as ImmunizationReminderCode, returning the list entry's
                // Name instead.
                case "ImmunizationReminderName":
                    {
                        if (string.IsNullOrEmpty(data))
                        {
                            break;
                        }
                        string answerUid = string.Empty;
                        XmlDocument xml = new XmlDocument();
                        xml.LoadXml(data);

                        XmlNode root = xml.DocumentElement;
                        XmlNode immunization_ReminderRecall = root.SelectSingleNode("Immunization_ReminderRecall");
                        if (immunization_ReminderRecall != null && immunization_ReminderRecall.HasChildNodes)
                        {
                            answerUid = (root.SelectNodes("//Answer"))[0].InnerText;
                        }
                        if (!string.IsNullOrEmpty(answerUid))
                        {
                            ListImmzReminderRecall immzReminderRecall = (new ListImmzReminderRecallFactory(this.objContext)).FindFirst("ImmzReminderRecallUid = {0}", answerUid);
                            if (immzReminderRecall != null)
                            {
                                data = immzReminderRecall.Name;
                                break;
                            }
                            else
                            {
                                data = "";
                                break;
                            }
                        }
                        data = "";
                        break;
                    }
                case "Date":
                    {
                        // An empty date returns '' at once, skipping the code-system step below.
                        if (string.IsNullOrEmpty(data))
                        {
                            return "";
                        }
                        // The Format attribute selects the output. YYYYMMDD uses
                        // STANDARD_DATE_ONLY_FORMAT, YYYYMMDDHHMM uses yyyyMMddHHmm, Years, Months
                        // and Days give an age part, and anything else uses STANDARD_DATE_FORMAT.
                        // DateTime.Parse uses the current culture and throws FormatException on
                        // unparseable text.
                        listName = xElement.GetAttribute("Format");
                        DateTime objDate = DateTime.Parse(data);
                        DateTime today = DateTime.Now;
                        switch (listName)
                        {
                            case "YYYYMMDD":
                                {
                                    data = objDate.ToString(this.STANDARD_DATE_ONLY_FORMAT);
                                    break;
                                }
                            case "YYYYMMDDHHMM":
                                {
                                    data = objDate.ToString("yyyyMMddHHmm");
                                    break;
                                }
                            case "Years":
                                {
                                    // The elapsed time becomes a DateTime counted from 0001-01-01,
                                    // and one is subtracted from the chosen part. Example: 400
                                    // days elapsed gives 0002-02-05, so Years is 1, Months 1 and
                                    // Days 4. Each case reports one part only, so Months is the
                                    // months beyond whole years, not total months. A date after
                                    // now gives negative ticks, which the DateTime constructor
                                    // rejects with ArgumentOutOfRangeException.
                                    TimeSpan yearTimeSpan = today.Subtract(objDate);
                                    DateTime resultDateTime = new DateTime(yearTimeSpan.Ticks);
                                    desired_length = resultDateTime.Year - 1;
                                    data = desired_length.ToString();
                                    break;
                                }
                            case "Months":
                                {
                                    TimeSpan monthTimeSpan = today.Subtract(objDate);
                                    DateTime resultDateTime = new DateTime(monthTimeSpan.Ticks);
                                    desired_length = resultDateTime.Month - 1;
                                    data = desired_length.ToString();
                                    break;
                                }
                            case "Days":
                                {
                                    TimeSpan dayTimeSpan = today.Subtract(objDate);
                                    DateTime resultDateTime = new DateTime(dayTimeSpan.Ticks);
                                    // Day minus one is the days beyond the whole months of that
                                    // constructed date.
                                    desired_length = resultDateTime.Day - 1;
                                    data = desired_length.ToString();
                                    break;
                                }
                            default:
                                {
                                    data = objDate.ToString(this.STANDARD_DATE_FORMAT);
                                    break;
                                }
                        }
                        break;
                    }
                case "Phone":
                    {
                        // validate phone (10)
                        if (desired_length != 10)
                        {
                            break;
                        }
                        // Reached only when the template's MaxLength is 10; other lengths keep the
                        // value as fetched. Example: '(555) 123-4567' becomes '5551234567'.
                        data = data.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "");
                        break;
                    }
                case "SSN":
                    {
                        // validate SSN (9)
                        if (desired_length != 9)
                        {
                            break;
                        }
                        // Reached only when MaxLength is 9. Hyphens are removed, so '123-45-6789'
                        // becomes '123456789', which fits the nine-character limit applied
                        // afterwards.
                        data = data.Replace("-", "");
                        break;
                    }
                case "Select":
                    {
                        // validate value as defined by select
                        listName = xElement.GetAttribute("List");
                        // Both the value and the List attribute are upper-cased before mapping.
                        // Matching is therefore case-insensitive, and mapped output comes back
                        // upper case.
                        data = this.mapValue(data.ToUpper(), listName.ToUpper());
                        break;
                    }
                case "VaccineHistory":
                    {
                        if (string.IsNullOrEmpty(data))
                        {
                            // An empty value gives '01' and any value gives '00'.
                            data = "01";
                        }
                        else
                        {
                            data = "00";
                        }
                        break;
                    }
                case "AdministrationNotesText":
                    {
                        // Without a visit the historical text always wins. With a visit, an empty
                        // value gets the new-record text and a non-empty value is kept.
                        if (sVisitUid == Guid.Empty)
                        {
                            data = "HISTORICAL INFORMATION – SOURCE UNSPECIFIED";
                            break;
                        }
                        else if (string.IsNullOrEmpty(data))
                        {
                            data = "NEW IMMUNIZATION RECORD";
                            break;
                        }
                        break;
                    }
                case "AdministrationNotesIdentifier":
                    {
                        // Same rule as the notes text: no visit gives '01', an empty value with a
                        // visit gives '00', and otherwise the value is kept.
                        if (sVisitUid == Guid.Empty)
                        {
                            data = "01";
                            break;
                        }
                        else if (string.IsNullOrEmpty(data))
                        {
                            data = "00";
                            break;
                        }

                        break;
                    }
                // Same parsing and lookup as ImmunizationReminderCode, returning the list entry's
                // ExternalID.
                case "ImmunizationReminderExternalID":
                    {
                        if (string.IsNullOrEmpty(data))
                        {
                            break;
                        }
                        string answerUid = string.Empty;
                        XmlDocument xml = new XmlDocument();
                        xml.LoadXml(data);

                        XmlNode root = xml.DocumentElement;
                        XmlNode immunization_ReminderRecall = root.SelectSingleNode("Immunization_ReminderRecall");
                        if (immunization_ReminderRecall != null && immunization_ReminderRecall.HasChildNodes)
                        {
                            answerUid = (root.SelectNodes("//Answer"))[0].InnerText;
                        }
                        if (!string.IsNullOrEmpty(answerUid))
                        {
                            ListImmzReminderRecall immzReminderRecall = (new ListImmzReminderRecallFactory(this.objContext)).FindFirst("ImmzReminderRecallUid = {0}", answerUid);
                            if (immzReminderRecall != null)
                            {
                                data = immzReminderRecall.ExternalID;
                                break;
                            }
                            else
                            {
                                data = "";
                                break;
                            }
                        }
                        data = "";
                        break;
                    }
                case "IsPatientConsent":
                    {
                        // Inverts the stored flag: exactly 'True' gives 'N', and anything else,
                        // including empty or 'true', gives 'Y'.
                        if (!string.IsNullOrEmpty(data) && data == "True")
                        {
                            data = "N";
                        }
                        else
                        {
                            data = "Y";
                        }
                        break;
                    }
                case "PopulateCodeSystem":
                    {
                        // Returning '' on empty data bypasses the code-system switch, so the
                        // literal is only written when the field has a source value. An unlisted
                        // CodeSystem leaves the value unchanged.
                        vocabularyTable = xElement.GetAttribute("CodeSystem");
                        if (string.IsNullOrEmpty(data))
                        {
                            return "";
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            // vocabularyTable is only non-empty for PopulateCodeSystem, so these literals never
            // replace values of other types. Example: CodeSystem 'RaceCode' with fetched value 'X'
            // gives 'HL70005'.
            switch (vocabularyTable)
            {
                case "VaccinatorNamespaceID":
                    {
                        data = "NIST-AA-1";
                        break;
                    }
                case "VaccineMfrCode":
                    {
                        data = "MVX";
                        break;
                    }
                case "RaceCode":
                    {
                        data = "HL70005";
                        break;
                    }
                case "EthnicityCode":
                    {
                        data = "CDCREC";
                        break;
                    }
                case "PhoneTypeCode":
                    {
                        data = "PH";
                        break;
                    }
                case "EmailCode":
                    {
                        data = "NET";
                        break;
                    }
                case "PhoneCode":
                    {
                        data = "PRN";
                        break;
                    }
                case "SSNTypeCode":
                    {
                        data = "SS";
                        break;
                    }
                case "SSNNameSpaceID":
                    {
                        data = "MAA";
                        break;
                    }
            }

            return data;
        }

        /// <summary>
        /// The list is comma-separated 'KEY-VALUE' pairs, split at the last hyphen so keys may
        /// contain hyphens. Example: the list 'MALE-M,FEMALE-F,ELSE-U' maps 'FEMALE' to 'F' and any
        /// unlisted value to 'U'. Without an ELSE entry, an unlisted value is returned unchanged.
        /// </summary>
        private string mapValue(string data, string list)
        {
            char[] comma = { ',' };
            string[] listValues;
            // parse list
            listValues = list.Split(comma);
            Hashtable hashValues = new Hashtable();
            for (int i = 0; i < listValues.Length; i++)
            {
                // A duplicate key makes Hashtable.Add throw ArgumentException. An entry with no
                // hyphen, including the single empty entry from an empty List attribute, makes
                // Substring(0, -1) throw ArgumentOutOfRangeException. Entries are not trimmed, so
                // a space after a comma becomes part of the key.
                hashValues.Add(listValues[i].Substring(0,
                                                       listValues[i].LastIndexOf('-')),
                               listValues[i].Substring(listValues[i].LastIndexOf(
                                                           '-') + 1));
            }
            // validate data against list
            if (hashValues.ContainsKey(data))
            {
                // translate data into desired value
                data = hashValues[data].ToString();
            }
            else
            {
                if (hashValues.ContainsKey("ELSE"))
                {
                    // translate data into desired value
                    data = hashValues["ELSE"].ToString();
                }
            }

            return data;
        }
        /// <summary>
        /// Resolves a template FieldName to text. Empty names give '', 'SetID' gives setID, and
        /// names starting with '2' or without a period after the first character are returned as
        /// literal constants. Otherwise the name splits at its first period into an object key and
        /// a property path read with GetPropertyPath; 'Patient.Address.Zip' gives object 'Patient'
        /// and path 'Address.Zip'. Any exception, such as a lookup returning null, is swallowed and
        /// yields ''.
        /// </summary>
        private string fetchData(string fieldName, XmlElement xElement)
        {
            try
            {
                if (string.IsNullOrEmpty(fieldName))
                {
                    return "";
                }

                if (fieldName.Equals("SetID"))
                {
                    return setID.ToString();
                }
                int periodIndex = fieldName.IndexOf('.');
                // Substring(0, 1) is safe here because empty names returned above. Example:
                // '2.5.1' is returned as the literal '2.5.1' although it contains periods.
                if (fieldName.Substring(0, 1) == "2")
                {
                    return fieldName;
                }
                // IndexOf gives -1 for no period and 0 for a leading period; both return the name
                // itself, so 'RE' is written as 'RE'.
                if (periodIndex < 1)
                {
                    return fieldName;
                }
                string objectName = fieldName.Substring(0, periodIndex);
                string propertyName = fieldName.Substring(periodIndex + 1);

                string sValue = "";
                switch (objectName)
                {
                    case "Immunization":
                        {
                            // Reads an answer from the patient's immunization history
                            // questionnaire. The history group is found by the name 'Immunization
                            // History' or by sImmunizationID, the question by the node's SubType
                            // header, and the detail row by history and question. BusinessObject
                            // then chooses whether the path is read from the answer, from the
                            // procedure linked through vaccine and vaccine type, or from the
                            // detail row.
                            string header = xElement.GetAttribute("SubType");
                            string businessObject = xElement.GetAttribute("BusinessObject");
                            ListHistoryGroup vaccineListHistoryGroup = (new ListHistoryGroupFactory(objContext))
                                                                       .FindFirst("Name = {0} OR ExternalID = {1}",
                                                                                  "Immunization History",
                                                                                  sImmunizationID);
                            PatientHistory patientHistory;
                            // FindFirst takes one history of the group for the patient. A missing
                            // group or history throws inside the try, and the field becomes ''.
                            patientHistory = (new PatientHistoryFactory(objContext))
                                .FindFirst("PatientUid = {0} and HistoryGroupUid = {1} ",
                                           sPersonUid, vaccineListHistoryGroup.HistoryGroupUid);

                            ListQuestion listQuestion = (new ListQuestionFactory(
                                                contextObject: objContext)).FindFirst("Header = {0}", header);
                            PatientHistoryDetail patientHistoryDetail = null;
                            if (sPatientHistoryUid == Guid.Empty)
                            {
                                patientHistoryDetail = (new PatientHistoryDetailFactory(objContext))
                                    .FindUnique("PatientHistoryUid = {0} and QuestionUid = {1} ",
                                                patientHistory.PatientHistoryUid,
                                                listQuestion.QuestionUid);

                            }
                            else
                            {
                                patientHistoryDetail = (new PatientHistoryDetailFactory(objContext))
                                    .FindUnique("PatientHistoryUid = {0} and QuestionUid = {1}",
                                                sPatientHistoryUid, listQuestion.QuestionUid);
                            }

                            if (businessObject.Equals("ListAnswer"))
                            {
                                ListAnswer listAnswer = (new ListAnswerFactory(contextObject: objContext))
                                    .FindFirst("AnswerUid = {0}", patientHistoryDetail.AnswerUid);

                                sValue = listAnswer.GetPropertyPath(propertyName) != null ? listAnswer.GetPropertyPath(propertyName).ToString() : "";
                            }
                            else if (businessObject.Equals("ListProcedure"))
                            {
                                // Chain: detail answer, then vaccine-to-type link, then
                                // type-to-procedure link, then procedure. Any missing link throws
                                // and yields ''.
                                ListAnswer listAnswer = (new ListAnswerFactory(contextObject: objContext))
                                    .FindFirst("AnswerUid = {0}", patientHistoryDetail.AnswerUid);
                                RelVaccineTypeofVaccine relVaccineTypeofVaccine = (new RelVaccineTypeofVaccineFactory(contextObject: objContext))
                                    .FindFirst("VaccineUid = {0}", listAnswer.AnswerUid);
                                RelProcedureTypeofVaccine relProcedureTypeofVaccine = (new RelProcedureTypeofVaccineFactory(contextObject: objContext))
                                    .FindFirst("TypeofVaccineUid = {0}", relVaccineTypeofVaccine.TypeofVaccineUid);
                                ListProcedure listProcedure = (new ListProcedureFactory(contextObject: objContext))
                                    .FindUnique("ProcedureUid = {0}", relProcedureTypeofVaccine.ProcedureUid);

                                sValue = listProcedure.GetPropertyPath(propertyName) != null
                                             ? listProcedure.GetPropertyPath(propertyName).ToString()
                                             : "";
                            }
                            else
                            {
                                sValue = patientHistoryDetail.GetPropertyPath(propertyName) != null ? patientHistoryDetail.GetPropertyPath(propertyName).ToString() : "";
                            }
                            break;
                        }
                    case "Provider":
                        {
                            // The provider is found by PersonUid equal to sProviderUid.
                            Provider objProvider = (new ProviderFactory(objContext)).FindUnique("PersonUid = {0}", sProviderUid);
                            sValue = objProvider.GetPropertyPath(propertyName) != null ? objProvider.GetPropertyPath(propertyName).ToString() : "";
                            break;
                        }
                    case "Patient":
                        {
                            Patient objPatient = (new PatientFactory(objContext)).FindUnique("PersonUid = {0}", sPersonUid);
                            // A property whose text is exactly ',' is treated as empty.
                            sValue = objPatient.GetPropertyPath(propertyName) != null ? objPatient.GetPropertyPath(propertyName).ToString() != "," ? objPatient.GetPropertyPath(propertyName).ToString() : "" : "";
                            break;
                        }
                    case "Person":
                        {
                            Person objPerson = (new PersonFactory(objContext)).FindUnique("PersonUid = {0}", sPersonUid);
                            sValue = objPerson.GetPropertyPath(propertyName) != null ? objPerson.GetPropertyPath(propertyName).ToString() : "";
                            break;
                        }
                    case "ImmunizationHistory":
                        {
                            // Tries the exact record first, then the visit's non-deleted record
                            // for sVisitProcedureUid, then any non-deleted record of the visit. If
                            // all of them miss, the null dereference is caught and yields ''.
                            ImmunizationHistory objImmunizationHistory = (new ImmunizationHistoryFactory(objContext)).FindUnique("ImmunizationHistoryUid = {0}", immunizationHistoryUid);
                            if (objImmunizationHistory == null)
                            {
                                objImmunizationHistory = (new ImmunizationHistoryFactory(objContext)).FindFirst("VisitUid = {0} And VisitProcedureUid = {1} And IsDelete = 0", sVisitUid, sVisitProcedureUid);
                            }
                            if (objImmunizationHistory == null)
                            {
                                objImmunizationHistory = (new ImmunizationHistoryFactory(objContext)).FindFirst("VisitUid = {0} And IsDelete = 0", sVisitUid);
                            }
                            sValue = objImmunizationHistory.GetPropertyPath(propertyName) != null ? objImmunizationHistory.GetPropertyPath(propertyName).ToString() : "";
                            break;
                        }
                    case "Visit":
                        {
                            // VisitUid required
                            if (sVisitUid == Guid.Empty)
                            {
                                break;
                            }

                            // find visit
                            Visit objVisit = (new VisitFactory(objContext)).FindUnique("VisitUid = {0}", sVisitUid);
                            sValue = objVisit.GetPropertyPath(propertyName) != null ? objVisit.GetPropertyPath(propertyName).ToString() : "";
                            break;
                        }
                    case "PatientHistory":
                        {
                            // Returns 'D' when the patient's first history row has a non-null
                            // value at the path, and 'A' otherwise; the property value itself is
                            // never written. No rows makes the [0] index throw, giving ''.
                            PatientHistory objPatientHistory = (new PatientHistoryFactory(objContext)).Find("PatientUid = {0}", sPersonUid)[0];
                            sValue = objPatientHistory.GetPropertyPath(propertyName) != null ? "D" : "A";
                            break;
                        }
                    case "VisitSP":
                        {
                            // Reads the visit procedure of the current RXA iteration within the
                            // current visit.
                            VisitProcedure objVisitProcedure = (new VisitProcedureFactory(objContext)).FindUnique("VisitUid = {0} AND VisitProcedureUid = {1}", sVisitUid, sVisitProcedureUid);
                            sValue = objVisitProcedure.GetPropertyPath(propertyName) != null ? objVisitProcedure.GetPropertyPath(propertyName).ToString() : "";
                            break;
                        }
                    case "PatientStatus":
                        {
                            // Reads the patient's status link row. A missing row makes the
                            // dereference throw, which yields ''.
                            RelPatientStatus objPatientStatus = (new RelPatientStatusFactory(objContext)).FindUnique("PatientUid={0}", sPersonUid);
                            sValue = objPatientStatus.GetPropertyPath(propertyName) != null ? objPatientStatus.GetPropertyPath(propertyName).ToString() : "";
                            break;
                        }
                    case "PatientConsent":
                        {
                            // Consent is stored per partner, so the partner comes from the
                            // message. The first consent row for that partner and patient is read,
                            // and missing rows leave ''.
                            HL7PartnerMessage objMessage = (new HL7PartnerMessageFactory(objContext)).FindUnique("HL7PartnerMessageUid = {0}", HL7PartnermessageUid);
                            if (objMessage != null)
                            {
                                RelHL7PartnerPatientConsent objRelPatientconsents = (new RelHL7PartnerPatientConsentFactory(objContext))
                               .FindFirst("HL7PartnerUid={0} and PatientUid = {1} ",
                                          objMessage.HL7Partner.HL7PartnerUid, sPersonUid);
                                if (objRelPatientconsents != null)
                                {
                                    sValue = objRelPatientconsents.GetPropertyPath(propertyName) != null ? objRelPatientconsents.GetPropertyPath(propertyName).ToString() : "";
                                }
                            }
                            break;
                        }
                    case "ListProductParameter":
                        {
                            var productParameter = (new ListProductParameterFactory(objContext))
                                    .FindUnique("ParameterName = {0}", propertyName);
                            if (productParameter == null)
                            {
                                // This exception is thrown inside the try, so the catch below
                                // turns it into ''.
                                throw new Exception(string.Format("FieldName '{0}' is an invalid ParameterName in ListProductParameter where ImmunizationHistoryUid = {1}", propertyName, immunizationHistoryUid));
                            }
                            // Here the part after the period is the parameter name rather than a
                            // property path. A null StringValue gives ''.
                            sValue = productParameter.StringValue ?? string.Empty;
                            break;
                        }
                    case "HL7IdMap":
                        {
                            // The visit's service site is mapped through a RegistryId entry, and
                            // without one the site's own ExternalID is used. This needs sVisitUid;
                            // with no visit the null visit throws and the result is ''.
                            // GenerateORCSegment calls this case with a null node, which works
                            // because the case reads no node attributes.
                            Visit objVisit = (new VisitFactory(objContext)).FindUnique("VisitUid = {0}", sVisitUid);
                            HL7IdMap hl7IdMap = (new HL7IdMapFactory(objContext)).FindFirst("InternalUid = {0} AND MapType = {1}", objVisit.ServiceSite.ServiceSiteUid, "RegistryId");

                            sValue = hl7IdMap != null ? hl7IdMap.ExternalId : objVisit.ServiceSite.ExternalID;

                            break;
                        }
                    case "HL7Partner":
                        {
                            // Returns the partner's ExternalId for the current message, ignoring
                            // the property path. A missing message gives ''.
                            HL7PartnerMessage objMessage = (new HL7PartnerMessageFactory(objContext)).FindUnique("HL7PartnerMessageUid = {0}", HL7PartnermessageUid);
                            if (objMessage != null)
                            {
                                sValue = objMessage.HL7Partner.ExternalId;
                            }

                            break;
                        }
                    default:
                        {
                            sValue = "";
                            break;
                        }
                }

                return sValue;
            }
            catch (Exception)
            {

            }
            // Reached only after an exception has been swallowed.
            return "";
        }



        /// <summary>
        /// Appends an ORC segment built by hand from the immunization record, its visit, its last
        /// modifier and the current provider. It writes nothing when the record is missing. ORC.1
        /// to ORC.12 are always written, and ORC.13 is added only under the certification message
        /// option.
        /// </summary>
        private void GenerateORCSegment(Guid immunizationHistoryUid)
        {
            ImmunizationHistory objImmunizationHistory = (new ImmunizationHistoryFactory(objContext)).FindUnique("ImmunizationHistoryUid = {0}", immunizationHistoryUid);
            if (objImmunizationHistory == null)
            {
                return;
            }
            // The accession number becomes ORC.3.1, except for a refused record with no visit.
            string registry_identifier = objImmunizationHistory.CyvirixAccessionNumber;
            // A null visit selects the no-visit branches of ORC.3 and ORC.13.
            Visit objVisit = (new VisitFactory(objContext)).FindObject(objImmunizationHistory.VisitUid);

            string pNPI = string.Empty;
            string pFirstName = string.Empty;
            string pLastName = string.Empty;
            string pMiddleName = string.Empty;
            bool bUseNPI = false;

            if (this.sProviderUid != Guid.Empty)
            {
                if (xmlDoc.SelectSingleNode("//VXU").Attributes["UseNPI"] != null)
                {
                    // Any UseNPI value other than 'false', compared case-insensitively, enables
                    // NPI: 'FALSE' disables it, while 'yes' or '' enable it. An absent attribute
                    // leaves it disabled. The check only runs when a provider is set, so without
                    // one ORC.12.13 stays blank.
                    bUseNPI = !xmlDoc.SelectSingleNode("//VXU").Attributes["UseNPI"].Value.Equals("false",
                                                                                                StringComparison.
                                                                                                    InvariantCultureIgnoreCase);
                }
                ViewFindProvider objProvider = (new ViewFindProviderFactory(objContext)).FindObject(this.sProviderUid);
                if (objProvider != null)
                {
                    // With NPI enabled the id comes from GetProviderNPI and may be empty.
                    // Otherwise the provider's ExternalID is used.
                    pNPI = bUseNPI ? this.GetProviderNPI() : objProvider.ExternalID;

                    pLastName = objProvider.LastName;
                    pFirstName = objProvider.FirstName;
                    pMiddleName = objProvider.MiddleName;
                }
            }

            string userPrmExternalID = string.Empty;
            string userFirstName = string.Empty;
            string userLastName = string.Empty;
            string userMiddleName = string.Empty;
            // The entering user is the person who last modified the record. A missing person
            // leaves the ORC.10 values empty.
            Person objEnteringUser = (new PersonFactory(objContext)).FindObject(objImmunizationHistory.LastModifiedByUid);
            if (objEnteringUser != null)
            {
                if (objEnteringUser.UserPRMPerson != null)
                {
                    userPrmExternalID = objEnteringUser.UserPRMPerson.ExternalID;
                }
                userFirstName = objEnteringUser.FirstName;
                userLastName = objEnteringUser.LastName;
                userMiddleName = objEnteringUser.MiddleName;
            }
            XmlElement ORCSegment = null;

            ORCSegment = newDoc.CreateElement("ORC");
            ORCSegment.SetAttribute("Type", "Segment");
            newDoc.DocumentElement.AppendChild(ORCSegment);
            // ORC.1
            XmlElement eleORC1 = newDoc.CreateElement("ORC.1");
            eleORC1.SetAttribute("Type", "Element");

            XmlNode node1 = newDoc.CreateCDataSection("RE");
            eleORC1.AppendChild(node1);
            ORCSegment.AppendChild(eleORC1);
            // ORC.2
            XmlElement eleORC2 = newDoc.CreateElement("ORC.2");
            eleORC2.SetAttribute("Type", "Element");
            XmlNode node2 = newDoc.CreateCDataSection("");
            eleORC1.AppendChild(node2);
            ORCSegment.AppendChild(eleORC2);

            //ORC.3
            XmlElement eleORC3 = newDoc.CreateElement("ORC.3");
            // A refused record with no visit gets the plain value '9999'. Every other record gets
            // a composite of the accession number and 'NDA'.
            if (objVisit == null && objImmunizationHistory.PatientRefused)
            {
                eleORC3.SetAttribute("Type", "Element");
                XmlNode orc3Node = newDoc.CreateCDataSection("9999");
                eleORC3.AppendChild(orc3Node);
            }
            else
            {
                eleORC3.SetAttribute("Type", "Composite Element");
                XmlElement orc31Element = newDoc.CreateElement("ORC.3.1");
                orc31Element.SetAttribute("Type", "Sub Component");
                XmlNode orc31Node = newDoc.CreateCDataSection(registry_identifier);
                orc31Element.AppendChild(orc31Node);
                eleORC3.AppendChild(orc31Element);
                XmlElement orc32Element = newDoc.CreateElement("ORC.3.2");
                orc32Element.SetAttribute("Type", "Sub Component");
                XmlNode orc32Node = newDoc.CreateCDataSection("NDA");
                orc32Element.AppendChild(orc32Node);
                eleORC3.AppendChild(orc32Element);
            }
            ORCSegment.AppendChild(eleORC3);
            // ORC.4
            XmlElement eleORC4 = newDoc.CreateElement("ORC.4");
            eleORC4.SetAttribute("Type", "Element");
            // Unused ORC fields hold a single space written as text, unlike the empty strings in
            // the OBX builders.
            eleORC4.InnerText = " ";
            ORCSegment.AppendChild(eleORC4);
            //ORC.5
            XmlElement eleORC5 = newDoc.CreateElement("ORC.5");
            eleORC5.SetAttribute("Type", "Element");
            eleORC5.InnerText = " ";
            ORCSegment.AppendChild(eleORC5);
            //ORC.6
            XmlElement eleORC6 = newDoc.CreateElement("ORC.6");
            eleORC6.SetAttribute("Type", "Element");
            eleORC6.InnerText = " ";
            ORCSegment.AppendChild(eleORC6);
            //ORC.7
            XmlElement eleORC7 = newDoc.CreateElement("ORC.7");
            eleORC7.SetAttribute("Type", "Element");
            eleORC7.InnerText = " ";
            ORCSegment.AppendChild(eleORC7);
            //ORC.8
            XmlElement eleORC8 = newDoc.CreateElement("ORC.8");
            eleORC8.SetAttribute("Type", "Element");
            eleORC8.InnerText = " ";
            ORCSegment.AppendChild(eleORC8);
            //ORC.9
            XmlElement eleORC9 = newDoc.CreateElement("ORC.9");
            eleORC9.SetAttribute("Type", "Element");
            eleORC9.InnerText = " ";
            ORCSegment.AppendChild(eleORC9);
            //ORC.10
            XmlElement eleORC10 = newDoc.CreateElement("ORC.10");
            eleORC10.SetAttribute("Type", "Composite Element");

            XmlElement eleORC101 = newDoc.CreateElement("ORC.10.1");
            eleORC101.SetAttribute("Type", "Sub Component");

            // The ExternalID is cut to 15 characters and last and first names to 30, so a
            // 20-character id keeps its first 15. The middle name is written uncut.
            XmlNode nodeORC101 = newDoc.CreateCDataSection(userPrmExternalID.Length > 15 ? userPrmExternalID.Substring(0, 15) : userPrmExternalID);
            eleORC101.AppendChild(nodeORC101);
            eleORC10.AppendChild(eleORC101);


            XmlElement eleORC102 = newDoc.CreateElement("ORC.10.2");
            eleORC102.SetAttribute("Type", "Sub Component");

            XmlNode nodeORC102 = newDoc.CreateCDataSection(userLastName.Length > 30 ? userLastName.Substring(0, 30) : userLastName);
            eleORC102.AppendChild(nodeORC102);
            eleORC10.AppendChild(eleORC102);

            XmlElement eleORC103 = newDoc.CreateElement("ORC.10.3");
            eleORC103.SetAttribute("Type", "Sub Component");
            XmlNode nodeORC103 = newDoc.CreateCDataSection(userFirstName.Length > 30 ? userFirstName.Substring(0, 30) : userFirstName);
            eleORC103.AppendChild(nodeORC103);
            eleORC10.AppendChild(eleORC103);

            XmlElement eleORC104 = newDoc.CreateElement("ORC.10.4");
            eleORC104.SetAttribute("Type", "Sub Component");
            XmlNode nodeORC104 = newDoc.CreateCDataSection(userMiddleName);
            eleORC104.AppendChild(nodeORC104);
            eleORC10.AppendChild(eleORC104);


            XmlElement eleORC105 = newDoc.CreateElement("ORC.10.5");
            eleORC105.SetAttribute("Type", "Element");
            eleORC105.InnerText = " ";
            eleORC10.AppendChild(eleORC105);

            XmlElement eleORC106 = newDoc.CreateElement("ORC.10.6");
            eleORC106.SetAttribute("Type", "Element");
            eleORC106.InnerText = " ";
            eleORC10.AppendChild(eleORC106);

            XmlElement eleORC107 = newDoc.CreateElement("ORC.10.7");
            eleORC107.SetAttribute("Type", "Element");
            eleORC107.InnerText = " ";
            eleORC10.AppendChild(eleORC107);

            XmlElement eleORC108 = newDoc.CreateElement("ORC.10.8");
            eleORC108.SetAttribute("Type", "Element");
            eleORC108.InnerText = " ";
            eleORC10.AppendChild(eleORC108);

            XmlElement eleORC109 = newDoc.CreateElement("ORC.10.9");
            eleORC109.SetAttribute("Type", "Element");
            // Fixed literals, repeated in ORC.12.9 and ORC.12.10.
            eleORC109.InnerText = "NIST-AA-1";
            eleORC10.AppendChild(eleORC109);

            XmlElement eleORC1010 = newDoc.CreateElement("ORC.10.10");
            eleORC1010.SetAttribute("Type", "Element");
            eleORC1010.InnerText = "L";
            eleORC10.AppendChild(eleORC1010);



            ORCSegment.AppendChild(eleORC10);
            //ORC.11
            XmlElement eleORC11 = newDoc.CreateElement("ORC.11");
            eleORC11.SetAttribute("Type", "Element");
            eleORC11.InnerText = " ";
            ORCSegment.AppendChild(eleORC11);
            //ORC.12
            XmlElement eleORC12 = newDoc.CreateElement("ORC.12");
            eleORC12.SetAttribute("Type", "Composite Element");

            XmlElement eleORC121 = newDoc.CreateElement("ORC.12.1");
            eleORC121.SetAttribute("Type", "Sub Component");

            // Ordering-provider values stay empty when sProviderUid is Empty or the provider view
            // is missing.
            XmlNode nodeORC121 = newDoc.CreateCDataSection(pNPI);
            eleORC121.AppendChild(nodeORC121);
            eleORC12.AppendChild(eleORC121);


            XmlElement eleORC122 = newDoc.CreateElement("ORC.12.2");
            eleORC122.SetAttribute("Type", "Sub Component");

            XmlNode nodeORC122 = newDoc.CreateCDataSection(pLastName);
            eleORC122.AppendChild(nodeORC122);
            eleORC12.AppendChild(eleORC122);

            XmlElement eleORC123 = newDoc.CreateElement("ORC.12.3");
            eleORC123.SetAttribute("Type", "Sub Component");
            XmlNode nodeORC123 = newDoc.CreateCDataSection(pFirstName);
            eleORC123.AppendChild(nodeORC123);
            eleORC12.AppendChild(eleORC123);

            XmlElement eleORC124 = newDoc.CreateElement("ORC.12.4");
            eleORC124.SetAttribute("Type", "Sub Component");
            XmlNode nodeORC124 = newDoc.CreateCDataSection(pMiddleName);
            eleORC124.AppendChild(nodeORC124);
            eleORC12.AppendChild(eleORC124);

            XmlElement eleORC125 = newDoc.CreateElement("ORC.12.5");
            eleORC125.SetAttribute("Type", "Element");
            eleORC125.InnerText = " ";
            eleORC12.AppendChild(eleORC125);

            XmlElement eleORC126 = newDoc.CreateElement("ORC.12.6");
            eleORC126.SetAttribute("Type", "Element");
            eleORC126.InnerText = " ";
            eleORC12.AppendChild(eleORC126);

            XmlElement eleORC127 = newDoc.CreateElement("ORC.12.7");
            eleORC127.SetAttribute("Type", "Element");
            eleORC127.InnerText = " ";
            eleORC12.AppendChild(eleORC127);

            XmlElement eleORC128 = newDoc.CreateElement("ORC.12.8");
            eleORC128.SetAttribute("Type", "Element");
            eleORC128.InnerText = " ";
            eleORC12.AppendChild(eleORC128);

            XmlElement eleORC129 = newDoc.CreateElement("ORC.12.9");
            eleORC129.SetAttribute("Type", "Element");
            eleORC129.InnerText = "NIST-AA-1";
            eleORC12.AppendChild(eleORC129);

            XmlElement eleORC1210 = newDoc.CreateElement("ORC.12.10");
            eleORC1210.SetAttribute("Type", "Element");
            eleORC1210.InnerText = "L";
            eleORC12.AppendChild(eleORC1210);

            XmlElement eleORC1211 = newDoc.CreateElement("ORC.12.11");
            eleORC1211.SetAttribute("Type", "Element");
            eleORC1211.InnerText = " ";
            eleORC12.AppendChild(eleORC1211);

            XmlElement eleORC1212 = newDoc.CreateElement("ORC.12.12");
            eleORC1212.SetAttribute("Type", "Element");
            eleORC1212.InnerText = " ";
            eleORC12.AppendChild(eleORC1212);

            XmlElement eleORC1213 = newDoc.CreateElement("ORC.12.13");
            eleORC1213.SetAttribute("Type", "Element");
            // The identifier type 'NPI' is written only when the id came from GetProviderNPI.
            eleORC1213.InnerText = bUseNPI ? "NPI" : " ";
            eleORC12.AppendChild(eleORC1213);



            ORCSegment.AppendChild(eleORC12);

            // SS Certification require ORC.13 segment
            if (GetMessageOption(xmlDoc, "SureScriptsCertification"))
            {
                // The partner message and the practice's pay-to site are loaded for ORC.13. The
                // pay-to site supplies location data whenever the record has no visit.
                HL7PartnerMessage objMessage = (new HL7PartnerMessageFactory(objContext)).FindObject(new object[] { this.HL7PartnermessageUid });
                ListServiceSite objPayToServiceSite = (new ListServiceSiteFactory(objContext)).FindObject(PracticeSettings.GetPracticeSettings(objContext, true).PayToServiceSiteUid);

                // ORC.13
                XmlElement eleORC13 = newDoc.CreateElement("ORC.13");
                eleORC13.SetAttribute("Type", "Composite Element");

                XmlElement eleORC131, eleORC132, eleORC133, eleORC134, eleORC135, eleORC136, eleORC137, eleORC138, eleORC139, eleORC1310, eleORC1311, eleORC1312;
                XmlNode nodeORC134, nodeORC1312;

                // ORC.13.1
                eleORC131 = newDoc.CreateElement("ORC.13.1");
                eleORC131.SetAttribute("Type", "Element");
                eleORC131.InnerText = " ";
                eleORC13.AppendChild(eleORC131);

                // ORC.13.2
                eleORC132 = newDoc.CreateElement("ORC.13.2");
                eleORC132.SetAttribute("Type", "Element");
                eleORC132.InnerText = " ";
                eleORC13.AppendChild(eleORC132);

                // ORC.13.3
                eleORC133 = newDoc.CreateElement("ORC.13.3");
                eleORC133.SetAttribute("Type", "Element");
                eleORC133.InnerText = " ";
                eleORC13.AppendChild(eleORC133);

                // ORC.13.4
                eleORC134 = newDoc.CreateElement("ORC.13.4");
                eleORC134.SetAttribute("Type", "Sub Component");
                // With a visit, the site id comes from fetchData's HL7IdMap case, which resolves
                // through the sVisitUid field rather than this record's own visit.
                string serviceSiteExternalId = (objVisit == null) ? objPayToServiceSite.ExternalID : this.fetchData("HL7IdMap.ExternalId", null);
                // Written as 'partnerExternalId&siteId', for example 'P1&S9'.
                nodeORC134 = newDoc.CreateCDataSection(string.Format("{0}&{1}", objMessage.HL7Partner.ExternalId, serviceSiteExternalId));
                eleORC134.AppendChild(nodeORC134);
                eleORC13.AppendChild(eleORC134);

                // ORC.13.5
                eleORC135 = newDoc.CreateElement("ORC.13.5");
                eleORC135.SetAttribute("Type", "Element");
                eleORC135.InnerText = " ";
                eleORC13.AppendChild(eleORC135);

                // ORC.13.6
                eleORC136 = newDoc.CreateElement("ORC.13.6");
                eleORC136.SetAttribute("Type", "Element");
                eleORC136.InnerText = " ";
                eleORC13.AppendChild(eleORC136);

                // ORC.13.7
                eleORC137 = newDoc.CreateElement("ORC.13.7");
                eleORC137.SetAttribute("Type", "Element");
                eleORC137.InnerText = " ";
                eleORC13.AppendChild(eleORC137);

                // ORC.13.8
                eleORC138 = newDoc.CreateElement("ORC.13.8");
                eleORC138.SetAttribute("Type", "Element");
                eleORC138.InnerText = " ";
                eleORC13.AppendChild(eleORC138);

                // ORC.13.9
                eleORC139 = newDoc.CreateElement("ORC.13.9");
                eleORC139.SetAttribute("Type", "Element");
                eleORC139.InnerText = " ";
                eleORC13.AppendChild(eleORC139);

                // ORC.13.10
                eleORC1310 = newDoc.CreateElement("ORC.13.10");
                eleORC1310.SetAttribute("Type", "Element");
                eleORC1310.InnerText = " ";
                eleORC13.AppendChild(eleORC1310);

                // ORC.13.11
                eleORC1311 = newDoc.CreateElement("ORC.13.11");
                eleORC1311.SetAttribute("Type", "Element");
                eleORC1311.InnerText = " ";
                eleORC13.AppendChild(eleORC1311);

                // ORC.13.12
                eleORC1312 = newDoc.CreateElement("ORC.13.12");
                eleORC1312.SetAttribute("Type", "Sub Component");
                // State and zip come from the pay-to site without a visit, and from the visit's
                // service site otherwise.
                string state = (objVisit == null) ? objPayToServiceSite.Address.State : objVisit.ServiceSite.Address.State;
                nodeORC1312 = newDoc.CreateCDataSection(state);
                eleORC1312.AppendChild(nodeORC1312);
                eleORC13.AppendChild(eleORC1312);

                XmlElement eleORC1313;
                XmlNode nodeORC1313;

                // ORC.13.13
                eleORC1313 = newDoc.CreateElement("ORC.13.13");
                eleORC1313.SetAttribute("Type", "Sub Component");
                string zipCode = (objVisit == null) ? objPayToServiceSite.Address.Zip : objVisit.ServiceSite.Address.Zip;
                // Hyphens are removed, so '12345-6789' becomes '123456789'.
                zipCode = zipCode.Replace("-", "");
                nodeORC1313 = newDoc.CreateCDataSection(zipCode);
                eleORC1313.AppendChild(nodeORC1313);
                eleORC13.AppendChild(eleORC1313);

                ORCSegment.AppendChild(eleORC13);
            }
        }



        /// <summary>
        /// Appends route and site for the record as RXR.1 and RXR.2, each a code, a name and a
        /// fixed table id. Nothing is written when the record is missing, has a refusal, has CVX
        /// name 998, or has a stored dose of 999. A missing route or site leaves its code and name
        /// as empty CDATA.
        /// </summary>
        private void GenerateRXRSegment(Guid immunizationHistoryUid)
        {
            string route = string.Empty;
            string routeName = string.Empty;
            string site = string.Empty;
            string siteName = string.Empty;

            XmlElement RXRSegment = null;
            string typeofVaccineExternalID = string.Empty;
            string typeofVaccineName = string.Empty;
            ImmunizationHistory objImmunizationHistory = (new ImmunizationHistoryFactory(objContext)).FindUnique("ImmunizationHistoryUid = {0}", immunizationHistoryUid);
            if (objImmunizationHistory != null)
            {
                if (objImmunizationHistory.ImmzRefusalUid != Guid.Empty)
                {
                    return;
                }
                if (objImmunizationHistory.TypeofVaccineUid != Guid.Empty)
                {
                    if (objImmunizationHistory.TypeofVaccine.CVXCode == null)
                    {
                        // This exception is outside fetchData's catch and propagates out of the
                        // generator call.
                        throw new Exception(string.Format("ImmunizationHistory.TypeofVaccine.CVXCode == null where ImmunizationHistoryUid = '{0}'", immunizationHistoryUid));
                    }
                    typeofVaccineExternalID = objImmunizationHistory.TypeofVaccine.CVXCode.Name;
                    // Checked only when a vaccine type is set. A record without a type still gets
                    // an RXR unless refused.
                    if (typeofVaccineExternalID == "998" || objImmunizationHistory.VaccineDose == "999")
                    {
                        return;
                    }


                }
                if (objImmunizationHistory.VaccineRoute != null)
                {
                    route = objImmunizationHistory.VaccineRoute.ExternalID;
                    routeName = objImmunizationHistory.VaccineRoute.Name;
                }
                if (objImmunizationHistory.VaccineSite != null)
                {
                    site = objImmunizationHistory.VaccineSite.ExternalID;
                    siteName = objImmunizationHistory.VaccineSite.Name;
                }
                RXRSegment = newDoc.CreateElement("RXR");
                RXRSegment.SetAttribute("Type", "Segment");
                newDoc.DocumentElement.AppendChild(RXRSegment);

                //RXR.1
                XmlElement eleRXR1 = newDoc.CreateElement("RXR.1");
                eleRXR1.SetAttribute("Type", "Composite Element");
                //RXR.1.1
                XmlElement eleRXR11 = newDoc.CreateElement("RXR.1.1");
                eleRXR11.SetAttribute("Type", "Element");
                XmlNode nodeRXR11 = newDoc.CreateCDataSection(route);
                eleRXR11.AppendChild(nodeRXR11);
                eleRXR1.AppendChild(eleRXR11);
                //RXR.1.2
                XmlElement eleRXR12 = newDoc.CreateElement("RXR.1.2");
                eleRXR12.SetAttribute("Type", "Element");
                XmlNode nodeRXR12 = newDoc.CreateCDataSection(routeName);
                eleRXR12.AppendChild(nodeRXR12);
                eleRXR1.AppendChild(eleRXR12);
                //RXR.1.3
                XmlElement eleRXR13 = newDoc.CreateElement("RXR.1.3");
                eleRXR13.SetAttribute("Type", "Element");
                XmlNode nodeRXR13 = newDoc.CreateCDataSection("HL70162");
                eleRXR13.AppendChild(nodeRXR13);
                eleRXR1.AppendChild(eleRXR13);
                RXRSegment.AppendChild(eleRXR1);

                //RXR.2
                XmlElement eleRXR2 = newDoc.CreateElement("RXR.2");
                eleRXR2.SetAttribute("Type", "Composite Element");
                //RXR.2.1
                XmlElement eleRXR21 = newDoc.CreateElement("RXR.2.1");
                eleRXR21.SetAttribute("Type", "Element");
                XmlNode nodeRXR21 = newDoc.CreateCDataSection(site);
                eleRXR21.AppendChild(nodeRXR21);
                eleRXR2.AppendChild(eleRXR21);
                //RXR.2.2
                XmlElement eleRXR22 = newDoc.CreateElement("RXR.2.2");
                eleRXR22.SetAttribute("Type", "Element");
                XmlNode nodeRXR22 = newDoc.CreateCDataSection(siteName);
                eleRXR22.AppendChild(nodeRXR22);
                eleRXR2.AppendChild(eleRXR22);
                //RXR.2.3
                XmlElement eleRXR23 = newDoc.CreateElement("RXR.2.3");
                eleRXR23.SetAttribute("Type", "Element");
                XmlNode nodeRXR23 = newDoc.CreateCDataSection("HL70163");
                eleRXR23.AppendChild(nodeRXR23);
                eleRXR2.AppendChild(eleRXR23);
                RXRSegment.AppendChild(eleRXR2);
            }
        }


        /// <summary>
        /// Appends the eligibility OBX with set ID 1. Under the certification option, OBX.5 uses
        /// VFC eligibility for pediatric patients and the funding source otherwise, with code
        /// system HL70064. Under the second option it uses the funding source with its Notes as
        /// code system. Otherwise it falls back to the patient status captured by
        /// GenerateXMLSegments.
        /// </summary>
        private void GenerateOBX1(ImmunizationHistory objImmunizationHistory)
        {
            XmlElement OBXSegment = null;
            if (objImmunizationHistory != null)
            {
                OBXSegment = newDoc.CreateElement("OBX");
                OBXSegment.SetAttribute("Type", "Segment");
                newDoc.DocumentElement.AppendChild(OBXSegment);

                //OBX.1
                XmlElement eleOBX1 = newDoc.CreateElement("OBX.1");
                eleOBX1.SetAttribute("Type", "Element");
                // The fixed set ID 1 is why GenerateOBXSegment starts its own numbering at 2.
                eleOBX1.InnerText = "1";
                OBXSegment.AppendChild(eleOBX1);
                //OBX.2
                XmlElement eleOBX2 = newDoc.CreateElement("OBX.2");
                eleOBX2.SetAttribute("Type", "Element");
                XmlNode node2 = newDoc.CreateCDataSection("CE");
                eleOBX2.AppendChild(node2);
                OBXSegment.AppendChild(eleOBX2);
                //OBX.3
                XmlElement eleOBX3 = newDoc.CreateElement("OBX.3");
                eleOBX3.SetAttribute("Type", "Composite Element");
                //OBX.3.1
                XmlElement eleOBX31 = newDoc.CreateElement("OBX.3.1");
                eleOBX31.SetAttribute("Type", "Sub Component");
                XmlNode node31 = newDoc.CreateCDataSection("64994-7");
                eleOBX31.AppendChild(node31);
                eleOBX3.AppendChild(eleOBX31);
                //OBX.3.2
                XmlElement eleOBX32 = newDoc.CreateElement("OBX.3.2");
                eleOBX32.SetAttribute("Type", "Sub Component");
                XmlNode node32 = newDoc.CreateCDataSection("Vaccine funding program eligibility category");
                eleOBX32.AppendChild(node32);
                eleOBX3.AppendChild(eleOBX32);
                //OBX.3.3
                XmlElement eleOBX33 = newDoc.CreateElement("OBX.3.3");
                eleOBX33.SetAttribute("Type", "Sub Component");
                XmlNode node33 = newDoc.CreateCDataSection("LN");
                eleOBX33.AppendChild(node33);
                eleOBX3.AppendChild(eleOBX33);
                OBXSegment.AppendChild(eleOBX3);
                //OBX.4
                XmlElement eleOBX4 = newDoc.CreateElement("OBX.4");
                eleOBX4.SetAttribute("Type", "Element");
                eleOBX4.InnerText = "1";
                OBXSegment.AppendChild(eleOBX4);
                //OBX.5
                XmlElement eleOBX5 = newDoc.CreateElement("OBX.5");
                eleOBX5.SetAttribute("Type", "Composite Element");
                bool isEligibilityFoundForSSCertification = false;
                string objName = string.Empty;
                string objDescription = string.Empty;
                string concepetCode = string.Empty;
                if (GetMessageOption(xmlDoc, "SureScriptsCertification"))
                {
                    // IsPediatric chooses between VFCEligibility and VaccineFundingSource. A null
                    // navigation property throws here outside any catch.
                    objName = objImmunizationHistory.Patient.Person.IsPediatric
                                                    ? objImmunizationHistory.VFCEligibility.Name
                                                    : objImmunizationHistory.VaccineFundingSource.ExternalID;
                    objDescription = objImmunizationHistory.Patient.Person.IsPediatric
                                                   ? objImmunizationHistory.VFCEligibility.Description
                                                   : objImmunizationHistory.VaccineFundingSource.Name;

                    concepetCode = "HL70064";


                    if (!string.IsNullOrEmpty(objName) && !string.IsNullOrEmpty(objName))
                    {

                        isEligibilityFoundForSSCertification = true;
                    }
                    else
                    {
                        // Missing eligibility is fatal only under the certification option. The
                        // message says which source was empty.
                        if (objImmunizationHistory.Patient.Person.IsPediatric)
                        {
                            throw new Exception(string.Format("Vaccine Eligibility not found! VFCEligibility.Name = '{0}', VFCEligibility.Description = '{1}'. ImmunizationHistoryUid = '{2}'",
                                                               objName, objDescription, immunizationHistoryUid));
                        }
                        else
                        {
                            throw new Exception(string.Format("Vaccine Funding Source not found! VaccineFundingSource.ExternalID = '{0}', VaccineFundingSource.Name = '{1}'. ImmunizationHistoryUid = '{2}'",
                                                               objName, objDescription, immunizationHistoryUid));
                        }
                    }
                }
                else if (GetMessageOption(xmlDoc, "OregonIISFundingSource"))
                {
                    // Under this option an empty external id falls back to the patient-status
                    // values instead of throwing.
                    objName = objImmunizationHistory.VaccineFundingSource.ExternalID;
                    objDescription = objImmunizationHistory.VaccineFundingSource.Name;
                    concepetCode = objImmunizationHistory.VaccineFundingSource.Notes;
                    if (!string.IsNullOrEmpty(objName) && !string.IsNullOrEmpty(objName) &&
                        !string.IsNullOrEmpty(objName))
                    {
                        isEligibilityFoundForSSCertification = true;
                    }
                }

                //OBX.5.1
                XmlElement eleOBX5_1_an = newDoc.CreateElement("OBX.5.1");
                eleOBX5_1_an.SetAttribute("Type", "Sub Component");
                // Example: with neither option set, a status with external id 'S1' and name
                // 'Status one' gives OBX.5 parts 'S1', 'Status one' and 'HL70064'.
                XmlNode node5_1 = isEligibilityFoundForSSCertification
                                          ? newDoc.CreateCDataSection(objName)
                                          : newDoc.CreateCDataSection(this.strPatientStatusExternalID);
                eleOBX5_1_an.AppendChild(node5_1);
                eleOBX5.AppendChild(eleOBX5_1_an);
                //OBX.5.2
                XmlElement eleOBX5_2_an = newDoc.CreateElement("OBX.5.2");
                eleOBX5_2_an.SetAttribute("Type", "Sub Component");
                XmlNode node5_2 = isEligibilityFoundForSSCertification
                                          ? newDoc.CreateCDataSection(objDescription)
                                          : newDoc.CreateCDataSection(this.strPatientStatusName);
                eleOBX5_2_an.AppendChild(node5_2);
                eleOBX5.AppendChild(eleOBX5_2_an);
                //OBX.5.3
                XmlElement eleOBX5_3_an = newDoc.CreateElement("OBX.5.3");
                eleOBX5_3_an.SetAttribute("Type", "Sub Component");
                XmlNode node5_3 = isEligibilityFoundForSSCertification
                                          ? newDoc.CreateCDataSection(concepetCode)
                                          : newDoc.CreateCDataSection("HL70064");
                eleOBX5_3_an.AppendChild(node5_3);
                eleOBX5.AppendChild(eleOBX5_3_an);
                OBXSegment.AppendChild(eleOBX5);

                //OBX.6
                XmlElement eleOBX6 = newDoc.CreateElement("OBX.6");
                eleOBX6.SetAttribute("Type", "Element");
                eleOBX6.InnerText = "";
                OBXSegment.AppendChild(eleOBX6);
                //OBX.7
                XmlElement eleOBX7 = newDoc.CreateElement("OBX.7");
                eleOBX7.SetAttribute("Type", "Element");
                eleOBX7.InnerText = "";
                OBXSegment.AppendChild(eleOBX7);
                //OBX.8
                XmlElement eleOBX8 = newDoc.CreateElement("OBX.8");
                eleOBX8.SetAttribute("Type", "Element");
                eleOBX8.InnerText = "";
                OBXSegment.AppendChild(eleOBX8);
                //OBX.9
                XmlElement eleOBX9 = newDoc.CreateElement("OBX.9");
                eleOBX9.SetAttribute("Type", "Element");
                eleOBX9.InnerText = "";
                OBXSegment.AppendChild(eleOBX9);
                //OBX.10
                XmlElement eleOBX10 = newDoc.CreateElement("OBX.10");
                eleOBX10.SetAttribute("Type", "Element");
                eleOBX10.InnerText = "";
                OBXSegment.AppendChild(eleOBX10);
                //OBX.11
                XmlElement eleOBX11 = newDoc.CreateElement("OBX.11");
                eleOBX11.SetAttribute("Type", "Element");
                // OBX.11 is always 'F' in every OBX built here.
                eleOBX11.InnerText = "F";
                OBXSegment.AppendChild(eleOBX11);
                //OBX.12
                XmlElement eleOBX12 = newDoc.CreateElement("OBX.12");
                eleOBX12.SetAttribute("Type", "Element");
                eleOBX12.InnerText = "";
                OBXSegment.AppendChild(eleOBX12);
                //OBX.13
                XmlElement eleOBX13 = newDoc.CreateElement("OBX.13");
                eleOBX13.SetAttribute("Type", "Element");
                eleOBX13.InnerText = "";
                OBXSegment.AppendChild(eleOBX13);
                //OBX.14
                XmlElement eleOBX14 = newDoc.CreateElement("OBX.14");
                eleOBX14.SetAttribute("Type", "Element");
                eleOBX14.InnerText = "";
                OBXSegment.AppendChild(eleOBX14);
                //OBX.15
                XmlElement eleOBX15 = newDoc.CreateElement("OBX.15");
                eleOBX15.SetAttribute("Type", "Element");
                eleOBX15.InnerText = "";
                OBXSegment.AppendChild(eleOBX15);
                //OBX.16
                XmlElement eleOBX16 = newDoc.CreateElement("OBX.16");
                eleOBX16.SetAttribute("Type", "Element");
                eleOBX16.InnerText = "";
                OBXSegment.AppendChild(eleOBX16);
                //OBX.17
                XmlElement eleOBX17 = newDoc.CreateElement("OBX.17");
                eleOBX17.SetAttribute("Type", "Composite Element");
                //OBX.17.1
                XmlElement eleOBX17_1_an = newDoc.CreateElement("OBX.17.1");
                eleOBX17_1_an.SetAttribute("Type", "Sub Component");
                XmlNode node17_1 = newDoc.CreateCDataSection("VXC40");
                eleOBX17_1_an.AppendChild(node17_1);
                eleOBX17.AppendChild(eleOBX17_1_an);
                //OBX.17.2
                XmlElement eleOBX17_2_an = newDoc.CreateElement("OBX.17.2");
                eleOBX17_2_an.SetAttribute("Type", "Sub Component");
                XmlNode node17_2 = newDoc.CreateCDataSection("Eligibility captured at the immunization level");
                eleOBX17_2_an.AppendChild(node17_2);
                eleOBX17.AppendChild(eleOBX17_2_an);
                //OBX.17.3
                XmlElement eleOBX17_3_an = newDoc.CreateElement("OBX.17.3");
                eleOBX17_3_an.SetAttribute("Type", "Sub Component");
                XmlNode node17_3 = newDoc.CreateCDataSection("CDCPHINVS");
                eleOBX17_3_an.AppendChild(node17_3);
                eleOBX17.AppendChild(eleOBX17_3_an);
                OBXSegment.AppendChild(eleOBX17);
            }
        }

        //HL7 OBX SEG for Funding Source Only

        private void GenerateVFCWithFundingSource(ImmunizationHistory objImmunizationHistory)
        {
            // Appends a funding-source OBX with the fixed set ID 2. It writes nothing when the
            // record is missing or no output document exists yet.
            if (objImmunizationHistory == null)
            {
                return;
            }
            if (newDoc == null)
            {
                return;
            }
            XmlElement OBXSegment = newDoc.CreateElement("OBX");
            OBXSegment.SetAttribute("Type", "Segment");
            newDoc.DocumentElement.AppendChild(OBXSegment);

            //OBX.1
            XmlElement eleOBX1 = newDoc.CreateElement("OBX.1");
            eleOBX1.SetAttribute("Type", "Element");
            eleOBX1.InnerText = "2";
            OBXSegment.AppendChild(eleOBX1);
            //OBX.2
            XmlElement eleOBX2 = newDoc.CreateElement("OBX.2");
            eleOBX2.SetAttribute("Type", "Element");
            XmlNode nodeOBX21 = newDoc.CreateCDataSection("CE");
            eleOBX2.AppendChild(nodeOBX21);
            OBXSegment.AppendChild(eleOBX2);
            //OBX.3
            XmlElement eleOBX3 = newDoc.CreateElement("OBX.3");
            eleOBX3.SetAttribute("Type", "Composite Element");
            //OBX.3.1
            XmlElement eleOBX31 = newDoc.CreateElement("OBX.3.1");
            eleOBX31.SetAttribute("Type", "Sub Component");
            XmlNode node31 = newDoc.CreateCDataSection("30963-3");
            eleOBX31.AppendChild(node31);
            eleOBX3.AppendChild(eleOBX31);
            //OBX.3.2
            XmlElement eleOBX32 = newDoc.CreateElement("OBX.3.2");
            eleOBX32.SetAttribute("Type", "Sub Component");
            XmlNode node32 = newDoc.CreateCDataSection("Vaccine purchased with");
            eleOBX32.AppendChild(node32);
            eleOBX3.AppendChild(eleOBX32);
            //OBX.3.3
            XmlElement eleOBX33 = newDoc.CreateElement("OBX.3.3");
            eleOBX33.SetAttribute("Type", "Sub Component");
            XmlNode node33 = newDoc.CreateCDataSection("LN");
            eleOBX33.AppendChild(node33);
            eleOBX3.AppendChild(eleOBX33);
            OBXSegment.AppendChild(eleOBX3);
            //OBX.4
            XmlElement eleOBX4 = newDoc.CreateElement("OBX.4");
            eleOBX4.SetAttribute("Type", "Element");
            eleOBX4.InnerText = "";
            OBXSegment.AppendChild(eleOBX4);
            //OBX.5
            XmlElement eleOBX5 = newDoc.CreateElement("OBX.5");
            eleOBX5.SetAttribute("Type", "Composite Element");
            //OBX.5.1
            XmlElement eleOBX5_1_an = newDoc.CreateElement("OBX.5.1");
            eleOBX5_1_an.SetAttribute("Type", "Sub Component");
            // VaccineFundingSource is read without a null check. GenerateOBXSegment calls this
            // method only for non-pediatric patients when the VFCWithFundingSource option is on.
            XmlNode nodeOBX5_1_an = newDoc.CreateCDataSection(objImmunizationHistory.VaccineFundingSource.ExternalID);
            eleOBX5_1_an.AppendChild(nodeOBX5_1_an);
            eleOBX5.AppendChild(eleOBX5_1_an);
            //OBX.5.2
            XmlElement eleOBX5_2_an = newDoc.CreateElement("OBX.5.2");
            eleOBX5_2_an.SetAttribute("Type", "Sub Component");
            XmlNode nodeOBX5_2_an = newDoc.CreateCDataSection(objImmunizationHistory.VaccineFundingSource.Name);
            eleOBX5_2_an.AppendChild(nodeOBX5_2_an);
            eleOBX5.AppendChild(eleOBX5_2_an);
            //OBX.5.3
            XmlElement eleOBX5_3_an = newDoc.CreateElement("OBX.5.3");
            eleOBX5_3_an.SetAttribute("Type", "Sub Component");
            XmlNode nodeOBX5_3_an = newDoc.CreateCDataSection("NIP008");
            eleOBX5_3_an.AppendChild(nodeOBX5_3_an);
            eleOBX5.AppendChild(eleOBX5_3_an);
            OBXSegment.AppendChild(eleOBX5);

            //OBX.6
            XmlElement eleOBX6 = newDoc.CreateElement("OBX.6");
            eleOBX6.SetAttribute("Type", "Element");
            eleOBX6.InnerText = "";
            OBXSegment.AppendChild(eleOBX6);
            //OBX.7
            XmlElement eleOBX7 = newDoc.CreateElement("OBX.7");
            eleOBX7.SetAttribute("Type", "Element");
            eleOBX7.InnerText = "";
            OBXSegment.AppendChild(eleOBX7);
            //OBX.8
            XmlElement eleOBX8 = newDoc.CreateElement("OBX.8");
            eleOBX8.SetAttribute("Type", "Element");
            eleOBX8.InnerText = "";
            OBXSegment.AppendChild(eleOBX8);
            //OBX.9
            XmlElement eleOBX9 = newDoc.CreateElement("OBX.9");
            eleOBX9.SetAttribute("Type", "Element");
            eleOBX9.InnerText = "";
            OBXSegment.AppendChild(eleOBX9);
            //OBX.10
            XmlElement eleOBX10 = newDoc.CreateElement("OBX.10");
            eleOBX10.SetAttribute("Type", "Element");
            eleOBX10.InnerText = "";
            OBXSegment.AppendChild(eleOBX10);
            //OBX.11
            XmlElement eleOBX11 = newDoc.CreateElement("OBX.11");
            eleOBX11.SetAttribute("Type", "Element");
            eleOBX11.InnerText = "F";
            OBXSegment.AppendChild(eleOBX11);
        }



        /// <summary>
        /// Writes one OBX with set ID 1 describing presumed immunity. Only the first ImmzCPII entry
        /// is read and later entries are ignored. When that entry has no evidence-of-immunity uid,
        /// the three OBX.5 parts are empty CDATA.
        /// </summary>
        private void GenerateOBXPersumedImmunity(IEntityObjectList<ImmzCPII> immzCPIIList)
        {
            XmlElement OBXSegment = null;

            Guid eoiUid = Guid.Empty;
            string evidenceName = string.Empty;
            string evidenceCode = string.Empty;
            string evidenceConceptCode = string.Empty;

            if (immzCPIIList.Count > 0)
            {
                // The evidence record is only dereferenced when its uid is set.
                eoiUid = (immzCPIIList[0]).ImmzEvidenceOfImmunityUid;
                if (eoiUid != Guid.Empty)
                {
                    evidenceCode = immzCPIIList[0].ImmzEvidenceOfImmunity.ConceptCode;
                    evidenceName = immzCPIIList[0].ImmzEvidenceOfImmunity.ConceptName;
                    evidenceConceptCode = immzCPIIList[0].ImmzEvidenceOfImmunity.HL7Table0396Code;
                }
            }

            OBXSegment = newDoc.CreateElement("OBX");
            OBXSegment.SetAttribute("Type", "Segment");
            newDoc.DocumentElement.AppendChild(OBXSegment);

            //OBX.1
            XmlElement eleOBX1 = newDoc.CreateElement("OBX.1");
            eleOBX1.SetAttribute("Type", "Element");
            eleOBX1.InnerText = "1";
            OBXSegment.AppendChild(eleOBX1);

            //OBX.2
            XmlElement eleOBX2 = newDoc.CreateElement("OBX.2");
            eleOBX2.SetAttribute("Type", "Element");
            XmlNode nodeOBX21 = newDoc.CreateCDataSection("CE");
            eleOBX2.AppendChild(nodeOBX21);
            OBXSegment.AppendChild(eleOBX2);

            //OBX.3
            XmlElement eleOBX3 = newDoc.CreateElement("OBX.3");
            eleOBX3.SetAttribute("Type", "Composite Element");
            //OBX.3.1
            XmlElement eleOBX31 = newDoc.CreateElement("OBX.3.1");
            eleOBX31.SetAttribute("Type", "Sub Component");
            XmlNode node31 = newDoc.CreateCDataSection("59784-9");
            eleOBX31.AppendChild(node31);
            eleOBX3.AppendChild(eleOBX31);
            //OBX.3.2
            XmlElement eleOBX32 = newDoc.CreateElement("OBX.3.2");
            eleOBX32.SetAttribute("Type", "Sub Component");
            XmlNode node32 = newDoc.CreateCDataSection("Disease with presumed immunity");
            eleOBX32.AppendChild(node32);
            eleOBX3.AppendChild(eleOBX32);
            //OBX.3.3
            XmlElement eleOBX33 = newDoc.CreateElement("OBX.3.3");
            eleOBX33.SetAttribute("Type", "Sub Component");
            XmlNode node33 = newDoc.CreateCDataSection("LN");
            eleOBX33.AppendChild(node33);
            eleOBX3.AppendChild(eleOBX33);
            OBXSegment.AppendChild(eleOBX3);
            //OBX.4
            XmlElement eleOBX4 = newDoc.CreateElement("OBX.4");
            eleOBX4.SetAttribute("Type", "Element");
            eleOBX4.InnerText = "1";
            OBXSegment.AppendChild(eleOBX4);

            //OBX.5
            XmlElement eleOBX5 = newDoc.CreateElement("OBX.5");
            eleOBX5.SetAttribute("Type", "Composite Element");
            //OBX.5.1
            XmlElement eleOBX5_1_an = newDoc.CreateElement("OBX.5.1");
            eleOBX5_1_an.SetAttribute("Type", "Sub Component");
            XmlNode nodeOBX5_1_an = newDoc.CreateCDataSection(evidenceCode);
            eleOBX5_1_an.AppendChild(nodeOBX5_1_an);
            eleOBX5.AppendChild(eleOBX5_1_an);
            //OBX.5.2
            XmlElement eleOBX5_2_an = newDoc.CreateElement("OBX.5.2");
            eleOBX5_2_an.SetAttribute("Type", "Sub Component");
            XmlNode nodeOBX5_2_an = newDoc.CreateCDataSection(evidenceName);
            eleOBX5_2_an.AppendChild(nodeOBX5_2_an);
            eleOBX5.AppendChild(eleOBX5_2_an);
            //OBX.5.3
            XmlElement eleOBX5_3_an = newDoc.CreateElement("OBX.5.3");
            eleOBX5_3_an.SetAttribute("Type", "Sub Component");
            XmlNode nodeOBX5_3_an = newDoc.CreateCDataSection(evidenceConceptCode);
            eleOBX5_3_an.AppendChild(nodeOBX5_3_an);
            eleOBX5.AppendChild(eleOBX5_3_an);
            OBXSegment.AppendChild(eleOBX5);

            //OBX.6
            XmlElement eleOBX6 = newDoc.CreateElement("OBX.6");
            eleOBX6.SetAttribute("Type", "Element");
            eleOBX6.InnerText = "";
            OBXSegment.AppendChild(eleOBX6);

            //OBX.7
            XmlElement eleOBX7 = newDoc.CreateElement("OBX.7");
            eleOBX7.SetAttribute("Type", "Element");
            eleOBX7.InnerText = "";
            OBXSegment.AppendChild(eleOBX7);

            //OBX.8
            XmlElement eleOBX8 = newDoc.CreateElement("OBX.8");
            eleOBX8.SetAttribute("Type", "Element");
            eleOBX8.InnerText = "";
            OBXSegment.AppendChild(eleOBX8);

            //OBX.9
            XmlElement eleOBX9 = newDoc.CreateElement("OBX.9");
            eleOBX9.SetAttribute("Type", "Element");
            eleOBX9.InnerText = "";
            OBXSegment.AppendChild(eleOBX9);

            //OBX.10
            XmlElement eleOBX10 = newDoc.CreateElement("OBX.10");
            eleOBX10.SetAttribute("Type", "Element");
            eleOBX10.InnerText = "";
            OBXSegment.AppendChild(eleOBX10);

            //OBX.11
            XmlElement eleOBX11 = newDoc.CreateElement("OBX.11");
            eleOBX11.SetAttribute("Type", "Element");
            eleOBX11.InnerText = "F";
            OBXSegment.AppendChild(eleOBX11);

        }

        //OBX Segment should be generated in two circumstance
        //1. Patient has Persumed Immunity - Three OBX segments will be added (VXC40, VXC41, VXC50) - EXTREMELY RARE
        //2. Patient has Vaccination History with Feburary 2012 change - Four OBX segments will be added (64994-7, 30956-7, 29768-9, 29769-7)
        //
        private void GenerateOBXSegment(XmlElement segmentCallElement, Guid ImmunizationHistoryUid, Guid visitUid)
        {
            // Chooses the OBX segments that follow an RXA. A record with presumed-immunity rows
            // gets only that OBX. A record whose history source code is '00' gets the eligibility
            // OBX and the optional funding OBX. It then gets three OBX per distinct vaccine-type
            // element: vaccine type, VIS published date and VIS presented date. Any other source
            // code, or a missing record, adds nothing.
            string typeofVaccineExternalID = string.Empty;
            string typeofVaccineName = string.Empty;
            Guid TypeofVaccineElementUid = Guid.Empty;
            Hashtable hashtable = new Hashtable();
            string[] objNames = new string[20];
            string[] objDescriptions = new string[20];
            XmlElement OBXSegment = null;
            // sttID is the next OBX set ID, id counts through one element's trio, and ID2_4 is the
            // OBX.4 sub-id shared by that trio. Example: two elements without the funding OBX give
            // set IDs 2, 3, 4 with sub-id 1, then 5, 6, 7 with sub-id 2. With the funding OBX they
            // start at 3.
            int sttID = 2;
            int id = 2;
            int ID2_4 = 1;
            // Parallel arrays indexed by k - 2: entry 0 is the vaccine-type observation, entry 1
            // the VIS published date and entry 2 the VIS presented date.
            string ConceptCode = "CE|TS|TS";
            string[] NamesConceptCode = ConceptCode.Split('|');
            string Administrationcode = "";
            string ObservationCode = "30956-7|29768-9|29769-7";
            string[] ObservationCodes = ObservationCode.Split('|');
            string ObservationName = "Vaccine type|Date vaccine information statement published|Date vaccine information statement presented";
            string[] ObservationNames = ObservationName.Split('|');
            ImmunizationHistory objImmunizationHistory = (new ImmunizationHistoryFactory(objContext)).FindUnique("ImmunizationHistoryUid = {0}", ImmunizationHistoryUid);
            if (objImmunizationHistory != null)
            {
                // These defaults come from this record, and the element loop may replace them per
                // element.
                DateVISPublished = (DateTime)(objImmunizationHistory.DateOnVIS);
                DateVISPresented = (DateTime)(objImmunizationHistory.DateVISGiven);
                TypeofVaccineElementUid = objImmunizationHistory.TypeofVaccineUid;
                if (objImmunizationHistory.ImmzHistorySource != null)
                {
                    Administrationcode = objImmunizationHistory.ImmzHistorySource.Code;
                }

                //patient has immunity due to disease!!
                IEntityObjectList<ImmzCPII> immzCPIIList = (new ImmzCPIIFactory(objContext)).Find("ImmunizationHistoryUid = {0}", ImmunizationHistoryUid);
                if (immzCPIIList.Count > 0)
                {
                    this.GenerateOBXPersumedImmunity(immzCPIIList);
                    return;
                }

                // Records from any other history source get no OBX at all.
                if (Administrationcode == "00")
                {
                    GenerateOBX1(objImmunizationHistory);
                    // The funding OBX is added only for non-pediatric patients. sttID moves to 3
                    // so the trios follow its set ID 2.
                    if (GetMessageOption(xmlDoc, "VFCWithFundingSource") && !objImmunizationHistory.Patient.Person.IsPediatric)
                    {
                        GenerateVFCWithFundingSource(objImmunizationHistory);
                        sttID++;
                    }

                    // Starts empty, so the VIS-date search below finds nothing unless the vaccine
                    // type has more than one element and a visit is given. In that case it holds
                    // the visit's non-deleted records of the same vaccine type.
                    IEntityObjectList<ImmunizationHistory> immunizationHistories = ObjectContext.EntityMapFactory.CreateEntityList<ImmunizationHistory>();
                    if (TypeofVaccineElementUid != Guid.Empty)
                    {
                        // Create OBX.
                        IEntityObjectList<RelTypeofVaccineTypeofVaccineElement> objTypeofVaccineElements = (new RelTypeofVaccineTypeofVaccineElementFactory(objContext)).Find("TypeofVaccineUid = {0}", TypeofVaccineElementUid);
                        if (objTypeofVaccineElements.Count > 1 && visitUid != Guid.Empty)
                        {
                            immunizationHistories = (new ImmunizationHistoryFactory(objContext)).Find("VisitUid = {0} AND TypeofVaccineUid={1} and IsDelete = 0", visitUid, TypeofVaccineElementUid);
                        }

                        for (int z = 0; z < objTypeofVaccineElements.Count; z++)
                        {
                            // For a type with several elements, the first visit record whose
                            // vaccine covers this element supplies the VIS dates, so each trio can
                            // carry different dates. The dates carry over into later elements that
                            // find no match.
                            foreach (ImmunizationHistory objIH in immunizationHistories)
                            {
                                IEntityObjectList<RelTypeofVaccineTypeofVaccineElement> objementlist
                                    = new RelTypeofVaccineTypeofVaccineElementFactory(objContext).Find(
                                       "VaccineUid = {0} AND TypeofVaccineElementUid={1}", objIH.VaccineUid,
                                       objTypeofVaccineElements[z].TypeofVaccineElementUid);
                                if (objementlist.Count > 0)
                                {
                                    DateVISPublished = (DateTime)(objIH.DateOnVIS);
                                    DateVISPresented = (DateTime)(objIH.DateVISGiven);
                                    break;
                                }
                            }
                            // Elements are deduplicated by name, so two links to the same element
                            // name produce one trio.
                            if (!hashtable.Contains(objTypeofVaccineElements[z].TypeofVaccineElement.Name))
                            {
                                hashtable.Add(objTypeofVaccineElements[z].TypeofVaccineElement.Name,
                                    objTypeofVaccineElements[z].TypeofVaccineElement.Name);
                                ListTypeofVaccine objVaccine = (new ListTypeofVaccineFactory(objContext)).FindFirst(
                                                                    "Name = {0}",
                                                                    objTypeofVaccineElements[z].TypeofVaccineElement.Name);

                                // Under the certification option, the CVX code of the link's
                                // vaccine type is used. Otherwise the ListTypeofVaccine found by
                                // the element name supplies its unspecified CVX code, or failing
                                // that its CVX code. If neither gives one, the code and name from
                                // the previous element remain.
                                if (GetMessageOption(xmlDoc, "SureScriptsCertification")
                                    && objTypeofVaccineElements[z].TypeofVaccine != null
                                    && objTypeofVaccineElements[z].TypeofVaccine.CVXCode != null)
                                {
                                    typeofVaccineExternalID = objTypeofVaccineElements[z].TypeofVaccine.CVXCode.Name;
                                    typeofVaccineName = objTypeofVaccineElements[z].TypeofVaccine.CVXCode.CVXShortDesc;
                                }
                                else if (objVaccine != null)
                                {
                                    if (objVaccine.CVXCodeUnspecified != null)
                                    {
                                        typeofVaccineExternalID = objVaccine.CVXCodeUnspecified.Name;
                                        typeofVaccineName = objVaccine.CVXCodeUnspecified.CVXShortDesc;
                                    }
                                    else if (objVaccine.CVXCode != null)
                                    {
                                        typeofVaccineExternalID = objVaccine.CVXCode.Name;
                                        typeofVaccineName = objVaccine.CVXCode.CVXShortDesc;
                                    }
                                }
                                // Only objHN[0] and namesObservationID[0] are read, because the
                                // vaccine-type branch runs at k = 2. The dates are formatted
                                // separately below.
                                string dataOne = typeofVaccineExternalID + "|" + DateVISPublished.ToString() + "|" +
                                                 DateVISPresented.ToString();

                                string[] objHN = dataOne.Split('|');
                                string hL70396 = typeofVaccineName + "||";
                                string[] namesObservationID = hL70396.Split('|');
                                id = sttID;
                                // Three passes per element, one OBX each, in the order of the
                                // parallel arrays.
                                for (int k = 2; k <= 4; k++)
                                {
                                    OBXSegment = newDoc.CreateElement("OBX");
                                    OBXSegment.SetAttribute("Type", "Segment");

                                    newDoc.DocumentElement.AppendChild(OBXSegment);

                                    //OBX.1
                                    XmlElement eleOBX1 = newDoc.CreateElement("OBX.1");
                                    eleOBX1.SetAttribute("Type", "Element");
                                    eleOBX1.InnerText = Convert.ToString(id);
                                    OBXSegment.AppendChild(eleOBX1);
                                    //OBX.2
                                    XmlElement eleOBX2 = newDoc.CreateElement("OBX.2");
                                    eleOBX2.SetAttribute("Type", "Element");
                                    XmlNode nodeOBX2 = newDoc.CreateCDataSection(NamesConceptCode[k - 2]);
                                    eleOBX2.AppendChild(nodeOBX2);
                                    OBXSegment.AppendChild(eleOBX2);
                                    //OBX.3
                                    XmlElement eleOBX3 = newDoc.CreateElement("OBX.3");
                                    eleOBX3.SetAttribute("Type", "Composite Element");
                                    //OBX.3.1
                                    XmlElement eleOBX3_31 = newDoc.CreateElement("OBX.3.1");
                                    eleOBX3_31.SetAttribute("Type", "Sub Component");
                                    XmlNode nodeOBX31 = newDoc.CreateCDataSection(ObservationCodes[k - 2]);
                                    eleOBX3_31.AppendChild(nodeOBX31);
                                    eleOBX3.AppendChild(eleOBX3_31);
                                    //OBX.3.2
                                    XmlElement eleOBX3_32 = newDoc.CreateElement("OBX.3.2");
                                    eleOBX3_32.SetAttribute("Type", "Sub Component");
                                    XmlNode nodeOBX32 = newDoc.CreateCDataSection(ObservationNames[k - 2]);
                                    eleOBX3_32.AppendChild(nodeOBX32);
                                    eleOBX3.AppendChild(eleOBX3_32);
                                    //OBX.3.3
                                    XmlElement eleOBX3_33 = newDoc.CreateElement("OBX.3.3");
                                    eleOBX3_33.SetAttribute("Type", "Sub Component");
                                    XmlNode nodeOBX33 = newDoc.CreateCDataSection("LN");
                                    eleOBX3_33.AppendChild(nodeOBX33);
                                    eleOBX3.AppendChild(eleOBX3_33);
                                    OBXSegment.AppendChild(eleOBX3);
                                    //OBX.4
                                    XmlElement eleOBX4 = newDoc.CreateElement("OBX.4");
                                    eleOBX4.SetAttribute("Type", "Element");
                                    // The same sub-id groups the three segments of one element.
                                    eleOBX4.InnerText = Convert.ToString(ID2_4);
                                    OBXSegment.AppendChild(eleOBX4);
                                    //OBX.5
                                    if (ObservationCodes[k - 2] == "30956-7")
                                    {
                                        // The vaccine-type observation is a composite of CVX code,
                                        // short description and the literal 'CVX'.
                                        XmlElement eleOBX5 = newDoc.CreateElement("OBX.5");
                                        eleOBX5.SetAttribute("Type", "Composite Element");

                                        //OBX.5.1
                                        XmlElement eleOBX51 = newDoc.CreateElement("OBX.5.1");
                                        eleOBX51.SetAttribute("Type", "Sub Component");
                                        XmlNode nodeOBX51 = newDoc.CreateCDataSection(objHN[k - 2]);
                                        eleOBX51.AppendChild(nodeOBX51);
                                        eleOBX5.AppendChild(eleOBX51);
                                        //OBX.5.2
                                        XmlElement eleOBX52 = newDoc.CreateElement("OBX.5.2");
                                        eleOBX52.SetAttribute("Type", "Sub Component");
                                        XmlNode nodeOBX52 = newDoc.CreateCDataSection(namesObservationID[k - 2]);
                                        eleOBX52.AppendChild(nodeOBX52);
                                        eleOBX5.AppendChild(eleOBX52);
                                        //OBX.5.3
                                        XmlElement eleOBX53 = newDoc.CreateElement("OBX.5.3");
                                        eleOBX53.SetAttribute("Type", "Sub Component");
                                        XmlNode nodeOBX53 = newDoc.CreateCDataSection("CVX");
                                        eleOBX53.AppendChild(nodeOBX53);
                                        eleOBX5.AppendChild(eleOBX53);
                                        OBXSegment.AppendChild(eleOBX5);
                                    }
                                    else
                                    {
                                        XmlNode node5 = null;
                                        XmlElement eleOBX5 = newDoc.CreateElement("OBX.5");
                                        eleOBX5.SetAttribute("Type", "Element");
                                        // DateTime.MinValue means no date, and OBX.5 is then
                                        // written empty.
                                        if (ObservationCodes[k - 2] == "29768-9" && DateVISPublished != DateTime.MinValue)
                                        {
                                            node5 = newDoc.CreateCDataSection(DateVISPublished.ToString(this.STANDARD_DATE_ONLY_FORMAT));
                                        }
                                        else if (ObservationCodes[k - 2] != "29768-9" && DateVISPresented != DateTime.MinValue)
                                        {
                                            node5 = newDoc.CreateCDataSection(DateVISPresented.ToString(this.STANDARD_DATE_ONLY_FORMAT));
                                        }
                                        if (node5 != null)
                                        {
                                            eleOBX5.AppendChild(node5);
                                        }
                                        OBXSegment.AppendChild(eleOBX5);
                                    }

                                    //OBX.6
                                    XmlElement eleOBX6 = newDoc.CreateElement("OBX.6");
                                    eleOBX6.SetAttribute("Type", "Element");
                                    eleOBX6.InnerText = "";
                                    OBXSegment.AppendChild(eleOBX6);
                                    //OBX.7
                                    XmlElement eleOBX7 = newDoc.CreateElement("OBX.7");
                                    eleOBX7.SetAttribute("Type", "Element");
                                    eleOBX7.InnerText = "";
                                    OBXSegment.AppendChild(eleOBX7);
                                    //OBX.8
                                    XmlElement eleOBX8 = newDoc.CreateElement("OBX.8");
                                    eleOBX8.SetAttribute("Type", "Element");
                                    eleOBX8.InnerText = "";
                                    OBXSegment.AppendChild(eleOBX8);
                                    //OBX.9
                                    XmlElement eleOBX9 = newDoc.CreateElement("OBX.9");
                                    eleOBX9.SetAttribute("Type", "Element");
                                    eleOBX9.InnerText = "";
                                    OBXSegment.AppendChild(eleOBX9);
                                    //OBX.10
                                    XmlElement eleOBX10 = newDoc.CreateElement("OBX.10");
                                    eleOBX10.SetAttribute("Type", "Element");
                                    eleOBX10.InnerText = "";
                                    OBXSegment.AppendChild(eleOBX10);
                                    //OBX.11
                                    XmlElement eleOBX11 = newDoc.CreateElement("OBX.11");
                                    eleOBX11.SetAttribute("Type", "Element");
                                    eleOBX11.InnerText = "F";
                                    OBXSegment.AppendChild(eleOBX11);
                                    id++;
                                }
                                // Carries the set ID forward so the next element continues the
                                // numbering.
                                sttID = id;
                                ID2_4++;
                            }
                        }
                    }
                }
            }
        }
    }
}
