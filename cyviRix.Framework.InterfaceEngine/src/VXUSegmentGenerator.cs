/*
 * Builds an intermediate XML tree of HL7 VXU segments for one patient visit by walking a
 * field-mapping template stored on the partner's HL7 message record. GenerateXMLSegments parses
 * that template into xmlDoc, then hands each HL7Segment node to getSingleSegment or
 * getMultipleSegment, which append converted segments under the root of newDoc. getMultipleSegment
 * repeats a segment per immunization history row by setting the shared fields
 * immunizationHistoryUid, sVisitProcedureUid and setID, which fetchData reads when it resolves
 * each "Object.Property" FieldName. Every leaf value goes through fetchData, then validateData,
 * then makeOfRequiredSize before it becomes a CDATA child; empty required values are logged in
 * missingFields instead. OBX segments can also be built from a procedure's note XML by
 * addOBXSegment, and a template whose MergeType is RXARXR has its result regrouped by
 * ArrangeXMLRXARXR so each RXA is followed by its RXR and OBX segments.
 */
namespace cyviRix.Framework.InterfaceEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Neo.Core;
    using System.Xml;
    using cyviRix.Framework.InterfaceEngine.Creator;
    using cyviRix.Prm.BusinessObject;
    using Neo.ApplicationFramework.Interfaces;

    /// <summary>
    /// Generation state lives in instance fields that several methods read and write, so one
    /// GenerateXMLSegments call must finish before another starts on the same instance.
    /// missingFields is cleared only by the constructor, so it keeps growing across repeated calls
    /// on one instance.
    /// </summary>
    public class VXUSegmentGenerator : SegmentGeneratorBase
    {
        /// <summary>
        /// Parsed mapping template, loaded by GenerateXMLSegments and read again by GetMergeType,
        /// getMultipleSegment and addOBXSegment to look up the VXU options.
        /// </summary>
        XmlDocument xmlDoc = new XmlDocument();
        /// <summary>
        /// Holds either an error message from an early return of GenerateXMLSegments, or a running
        /// list of "XPath--&gt;FieldName, " entries, one for each Required field whose final value
        /// was empty. GenerateXMLSegments skips the RXA/RXR regrouping whenever this is non-empty.
        /// </summary>
        public string missingFields;
        /// <summary>
        /// Person Uid
        /// </summary>
        private Guid sPersonUid;

        /// <summary>
        /// Visit Uid
        /// </summary>
        private Guid sVisitUid;
        /// <summary>
        /// The visit's rendering provider if one is set, otherwise the visit's provider; the
        /// "Provider" case of fetchData looks up a Provider by this PersonUid.
        /// </summary>
        private Guid sProviderUid;
        /// <summary>
        /// Kept as the raw string so the "PatientConsent" case of fetchData can look up the partner
        /// message again.
        /// </summary>
        private String HL7PartnermessageUid;

        /// <summary>
        /// Template text copied from the partner message's FieldMappingTable.
        /// </summary>
        private String xmlMessageSyntax = "";
        /// <summary>
        /// Value returned for the FieldName "SetID". getMultipleSegment changes it for each
        /// repetition of OBX and RXA and restores the saved value afterwards, so segments outside
        /// those loops keep the caller's value.
        /// </summary>
        public int setID = 1;
        /// <summary>
        /// Data context passed to every factory lookup in this class.
        /// </summary>
        private ObjectContext objContext;
        /// <summary>
        /// The regrouped output document and its root. ArrangeXMLRXARXR sets both before it calls
        /// OBXWithAOE or OBXWithOutAOE, which append the copied OBX segments here.
        /// </summary>
        XmlDocument xmlTest2 = new XmlDocument();
        public XmlNode rootNode2;
        /// <summary>
        /// Patient History Uid
        /// </summary>
        private Guid sPatientHistoryUid;
        /// <summary>
        /// Visit Procedure Uid
        /// </summary>
        private Guid sVisitProcedureUid;
        /// <summary>
        /// ImmunizationID attribute of the template's VXU element, trimmed; the "Immunization" case
        /// of fetchData uses it to find the history group by ExternalID.
        /// </summary>
        String sImmunizationID = "";
        /// <summary>
        /// Current Immunization History Uid
        /// </summary>
        private Guid immunizationHistoryUid;
        /// <summary>
        /// XmlDocument newDoc
        /// </summary>
        private XmlDocument newDoc;

        /// <summary>
        /// Initializes the generator with the object context
        /// </summary>
        public VXUSegmentGenerator(ObjectContext objectContext1)
        {
            // Starts empty so that a caller can tell a clean run from one with gaps.
            missingFields = "";
            objContext = objectContext1;
        }

        /// <summary>
        /// Generate Xml segments from xml using PersonUid, HL7 partner message Uid and VisitUid
        /// </summary>
        /// <param name="sPersonUid"></param>
        /// <param name="sHL7PartnermessageUid"></param>
        /// <param name="sVisitUid"></param>
        /// <returns></returns>
        public String GenerateXMLSegments(string sPersonUid, string sHL7PartnermessageUid, string sVisitUid)
        {
            // new Guid throws for a null string or one that is not a GUID; nothing in this method
            // catches it.
            this.sPersonUid = new Guid(sPersonUid);
            this.sVisitUid = new Guid(sVisitUid);
            HL7PartnermessageUid = sHL7PartnermessageUid;
            // The partner message must match the given UID and also have a MessageType beginning
            // with "VXU". Its FieldMappingTable holds the template XML parsed below.
            HL7PartnerMessage hL7Partner = new HL7PartnerMessageFactory(objContext).FindUnique("HL7PartnerMessageUid={0}and MessageType Like {1}", new Guid(sHL7PartnermessageUid), "VXU%");
            xmlMessageSyntax = hL7Partner.FieldMappingTable;
            Visit visit1 = new VisitFactory(objContext).FindUnique("VisitUid = {0}", this.sVisitUid);
            // When the visit is not found, sProviderUid keeps its earlier value, which is
            // Guid.Empty on a new instance, and the "Provider" lookups then return nothing.
            if (visit1 != null)
            {
                if (visit1.RenderingProviderUid == Guid.Empty)
                {
                    this.sProviderUid = visit1.ProviderUid;
                }
                else
                {
                    this.sProviderUid = visit1.RenderingProviderUid;
                }
            }
            // An empty template ends the run with an empty string and a message in missingFields,
            // before any segment is built.
            if (!String.IsNullOrEmpty(this.xmlMessageSyntax.ToString()))
            {
                xmlDoc.LoadXml(this.xmlMessageSyntax.ToString());
            }
            else
            {

                missingFields = "No XML structure in Database for the Partner with UID = " + sHL7PartnermessageUid;
                return "";
            }
            // The template must contain a VXU element with an ImmunizationID attribute at some
            // depth; otherwise this line throws a NullReferenceException.
            sImmunizationID = xmlDoc.SelectSingleNode("//VXU").Attributes["ImmunizationID"].Value.Trim();
            xmlDoc.PreserveWhitespace = false;
            XmlNode rootNode = xmlDoc.DocumentElement;
            // "//HL7Segment" searches the whole document, so segment definitions are gathered at
            // any depth and processed in document order, and that order becomes the segment order
            // of the output.
            XmlNodeList listOfSegments = rootNode.SelectNodes("//HL7Segment");
            // A template that has no segments returns "Error " with a trailing space, which is a
            // different return value from the empty-template case above.
            if (listOfSegments.Count == 0)
            {
                missingFields = "Could not find any segment XML structure.";
                return "Error ";
            }

            //now constructing new xmldocument by reading info in old xmldocument
            newDoc = new XmlDocument();
            // Every generated segment is appended under this single root element. ArrangeXMLRXARXR
            // depends on the serialized text ending in "</root>".
            newDoc.LoadXml("<root></root>");
            for (int i = 0; i < listOfSegments.Count; i++)
            {
                // The comparison is case-sensitive, so only the exact text "True" sends a segment
                // through the repeating path.
                if (((XmlElement)listOfSegments[i]).GetAttribute("multiple") == "True")
                {
                    getMultipleSegment((XmlElement)listOfSegments[i]);
                }
                else
                {
                    getSingleSegment((XmlElement)listOfSegments[i]);
                }
            }
            // Regrouping runs only when MergeType equals RXARXR in any letter case, no field was
            // reported missing and the output is non-empty; in every other case the serialized
            // newDoc is returned as it is.
            string returnString1 = newDoc.OuterXml;
            string mergeType = GetMergeType();
            if (mergeType.ToUpper().Equals("RXARXR") && string.IsNullOrEmpty(missingFields) && !string.IsNullOrEmpty(returnString1))
            {
                // _fieldMapping is the document from which ArrangeXMLRXARXR reads the
                // DisplayAOEQuestionText option.
                returnString1 = ArrangeXMLRXARXR(returnString1, this._fieldMapping);
            }
            return returnString1;
        }

        private string GetMergeType()
        {
            // The path "VXU" is evaluated from the document node, so it matches only when VXU is
            // the document element itself. This differs from the "//VXU" search used in
            // GenerateXMLSegments. Any other template layout yields "".
            XmlElement docElement = (XmlElement)xmlDoc.SelectSingleNode("VXU");
            if (docElement != null)
            {
                string strMergeType = docElement.GetAttribute("MergeType");
                return strMergeType;
            }
            return "";
        }

        /// <summary>
        /// Expands one repeating template segment into zero or more output segments, depending on
        /// its type and on the immunization history rows found for the visit.
        /// </summary>
        private void getMultipleSegment(XmlElement segmentCallElement)
        {
            string strSegmentName = segmentCallElement.GetAttribute("type");

            // RXR is routed through the RXA loop, so it repeats once per distinct visit procedure,
            // exactly like RXA. getSingleSegment still names the output element from the
            // template's own type attribute, so the output still says RXR.
            if (strSegmentName.Equals("RXR"))
            {
                //RXA and RXR SegmentCount is same, there for considering only RXA. 
                strSegmentName = "RXA";
            }

            int i = 0;
            int setID1 = 1;
            Patient patient = new PatientFactory(objContext).FindFirst("PersonUid = {0}", this.sPersonUid);

            #region Immunization History Loop
            // Loads all immunization history rows for the current visit; the OBX, PV1 and RXA
            // cases below use this list.
            var immunizationHistories = new ImmunizationHistoryFactory(objContext).Find("VisitUid = {0}", this.sVisitUid);
            switch (strSegmentName)
            {
                case "OBX":
                    // The option comes from the template's VXU element and decides whether OBX
                    // segments come from the procedure's note XML or from the template.
                    bool useAOEQuestionText = GetMessageOption(xmlDoc.SelectSingleNode("//VXU"), "DisplayAOEQuestionText");
                    if (useAOEQuestionText)
                    {
                        setID1 = setID;
                        i = 0;
                        while (i < immunizationHistories.Count)
                        {
                            immunizationHistoryUid = ((ImmunizationHistory)immunizationHistories[i]).ImmunizationHistoryUid;
                            sVisitProcedureUid = ((ImmunizationHistory)immunizationHistories[i]).VisitProcedureUid;
                            // The set ID is the 1-based position of the history row. For example,
                            // three rows produce set IDs 1, 2 and 3. In this branch addOBXSegment
                            // writes OBX.1 from its own control index, not from setID.
                            this.setID = i + 1;
                            //method call to add the OBX segments with question text
                            addOBXSegment();
                            i++;
                        }
                    }
                    else
                    {
                        // Template-driven OBX: one OBX segment per history row, with the per-row
                        // fields set before each call so that fetchData resolves values against
                        // that row.
                        setID1 = setID;
                        i = 0;
                        while (i < immunizationHistories.Count)
                        {
                            immunizationHistoryUid = ((ImmunizationHistory)immunizationHistories[i]).ImmunizationHistoryUid;
                            sVisitProcedureUid = ((ImmunizationHistory)immunizationHistories[i]).VisitProcedureUid;
                            this.setID = i + 1;
                            getSingleSegment(segmentCallElement);
                            i++;
                        }
                    }
                    // Clearing sPatientHistoryUid makes the "Immunization" case of fetchData fall
                    // back to the patient's own history record on later lookups.
                    sPatientHistoryUid = Guid.Empty;
                    setID = setID1;
                    break;
                case "PV1":
                    // PV1 is emitted once, with its lookups tied to the first history row. With no
                    // rows, the per-row fields keep whatever values they held before, and PV1 is
                    // still emitted.
                    if (immunizationHistories.Count >= 1)
                    {
                        immunizationHistoryUid = ((ImmunizationHistory)immunizationHistories[i]).ImmunizationHistoryUid;
                        sVisitProcedureUid = ((ImmunizationHistory)immunizationHistories[0]).VisitProcedureUid;
                    }
                    getSingleSegment(segmentCallElement);
                    break;
                case "RXA":
                    setID1 = setID;
                    this.setID = 1;
                    // Records which visit procedures already produced an RXA, so that RXA is
                    // emitted once per distinct VisitProcedureUid. For example, rows with
                    // procedures A, A, B produce two RXA segments with set IDs 1 and 2. Each RXA
                    // uses the first row seen for its procedure.
                    List<Guid> visitproceduresold = new List<Guid>();
                    foreach (ImmunizationHistory immunizationHistory in immunizationHistories)
                    {
                        immunizationHistoryUid = immunizationHistory.ImmunizationHistoryUid;
                        this.sVisitProcedureUid = immunizationHistory.VisitProcedureUid;
                        if (!visitproceduresold.Contains(sVisitProcedureUid))
                        {
                            getSingleSegment(segmentCallElement);
                            visitproceduresold.Add(sVisitProcedureUid);
                            // setID advances only when a segment is actually emitted, so skipped
                            // duplicates leave no gaps in the numbering.
                            this.setID++;
                        }
                    }

                    sPatientHistoryUid = Guid.Empty;
                    setID = setID1;
                    break;
                // A PD1 segment marked as repeating produces no output at all.
                case "PD1":
                    break;
                default:
                    // Any other repeating type is emitted exactly once, using the current field
                    // values.
                    getSingleSegment(segmentCallElement);
                    break;
            }

        }

        #endregion Immunization History Loop

        /// <summary>
        /// Creates an output element named after the template's type attribute, marks it as a
        /// segment, and appends one converted field per child element in template order. Comments
        /// and text children of the definition are skipped.
        /// </summary>
        private void getSingleSegment(XmlElement segmentCallElement)
        {
            string strSegmentName = segmentCallElement.GetAttribute("type");
            XmlElement segmentElement = newDoc.CreateElement(strSegmentName);
            segmentElement.SetAttribute("Type", "Segment");
            newDoc.DocumentElement.AppendChild(segmentElement);
            XmlNodeList listOfElements = segmentCallElement.ChildNodes;

            for (int j = 0; j < listOfElements.Count; j++)
            {
                if (listOfElements[j].NodeType == XmlNodeType.Element)
                {
                    XmlElement element1 = (XmlElement)listOfElements[j];
                    segmentElement.AppendChild(getElement(element1));
                }
            }
        }

        /// <summary>
        /// Converts one field definition into an output element. The element's name is the XPath
        /// attribute with every "/" removed, and that name must be a valid XML name or
        /// CreateElement throws. A definition with no children becomes an "Element" holding a
        /// single value. A definition with children becomes a "Composite Element" with one child
        /// per component, and when Type is "Repeater Element" those components can hold sub
        /// components of their own.
        /// </summary>
        private XmlElement getElement(XmlElement xElement)
        {
            string strFieldValue = "";
            string strType = "";
            string strXPath = xElement.GetAttribute("XPath").Replace("/", "");
            string strRepeatType = xElement.GetAttribute("Type");
            XmlElement element = newDoc.CreateElement(strXPath);

            // HasChildNodes also counts text children, so a definition that contains only text is
            // still treated as a composite and its text is ignored.
            if (xElement.HasChildNodes)
            {
                element.SetAttribute("Type", "Composite Element");
                for (int k = 0; k < xElement.ChildNodes.Count; k++)
                {
                    if (xElement.ChildNodes[k].NodeType == XmlNodeType.Element)
                    {
                        XmlElement innerLevelElement = (XmlElement)xElement.ChildNodes[k];
                        string strInnElementXPath = innerLevelElement.GetAttribute("XPath").Replace("/", "");
                        XmlElement innerLevelChildElement = newDoc.CreateElement(strInnElementXPath);

                        if (strRepeatType == "Repeater Element")
                        {
                            if (innerLevelElement.ChildNodes.Count > 0)
                            {
                                element.SetAttribute("Type", "Repeater Element");
                                innerLevelChildElement.SetAttribute("Type", "Composite Element");
                                for (int l = 0; l < innerLevelElement.ChildNodes.Count; l++)
                                {
                                    if (innerLevelElement.ChildNodes[l].NodeType == XmlNodeType.Element)
                                    {
                                        XmlElement lastElement = (XmlElement)innerLevelElement.ChildNodes[l];
                                        string strXpath = lastElement.GetAttribute("XPath").Replace("/", "");
                                        XmlElement childLevelElement = newDoc.CreateElement(strXpath);
                                        childLevelElement.SetAttribute("Type", "Sub Component");
                                        strType = lastElement.GetAttribute("FieldName");
                                        strFieldValue = fetchData(strType, lastElement);
                                        // Conversion runs before sizing, so the length limits
                                        // apply to the converted text. For example, a Phone value
                                        // "(111) 222-3333" with MaxLength 10 becomes "1112223333"
                                        // and passes unchanged. Sizing it first would have cut it
                                        // to "(111) 222-".
                                        strFieldValue = makeOfRequiredSize(validateData(strFieldValue, lastElement), lastElement);
                                        if (strFieldValue != "")
                                        {
                                            XmlNode xmln = newDoc.CreateCDataSection(strFieldValue);

                                            childLevelElement.AppendChild(xmln);
                                        }
                                        else
                                        {
                                            if (lastElement.GetAttribute("Required") == "True" && strFieldValue == "")
                                            {
                                                // The missing entry names the component's XPath
                                                // rather than the sub component's, paired with the
                                                // sub component's FieldName.
                                                missingFields = missingFields + strInnElementXPath + "-->" + strType + ", ";

                                            }
                                        }

                                        innerLevelChildElement.AppendChild(childLevelElement);
                                        innerLevelChildElement.SetAttribute("Type", "Composite Element");
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (innerLevelElement.HasChildNodes)
                            {
                                innerLevelChildElement.SetAttribute("Type", "Composite Element");
                                for (int l = 0; l < innerLevelElement.ChildNodes.Count; l++)
                                {
                                    if (innerLevelElement.ChildNodes[l].NodeType == XmlNodeType.Element)
                                    {
                                        XmlElement lastElement = (XmlElement)innerLevelElement.ChildNodes[l];
                                        string strXpath = lastElement.GetAttribute("XPath").Replace("/", "");
                                        XmlElement childLevelElement = newDoc.CreateElement(strXpath);
                                        childLevelElement.SetAttribute("Type", "Sub Component");
                                        strType = lastElement.GetAttribute("FieldName");
                                        strFieldValue = fetchData(strType, lastElement);
                                        strFieldValue = makeOfRequiredSize(validateData(strFieldValue, lastElement), lastElement);
                                        if (strFieldValue != "")
                                        {
                                            XmlNode xmln = newDoc.CreateCDataSection(strFieldValue);

                                            childLevelElement.AppendChild(xmln);
                                        }
                                        else
                                        {
                                            if (lastElement.GetAttribute("Required") == "True" && strFieldValue == "")
                                            {
                                                missingFields = missingFields + strInnElementXPath + "-->" + strType + ", ";
                                            }
                                        }

                                        innerLevelChildElement.AppendChild(childLevelElement);
                                    }
                                }

                            }

                        }
                        // The type is set again from the template shape after the loops, so
                        // components with children end up as "Composite Element" and leaf
                        // components as "Sub Component" in both branches.
                        if (innerLevelElement.HasChildNodes)
                        {
                            innerLevelChildElement.SetAttribute("Type", "Composite Element");
                        }
                        else
                        {
                            innerLevelChildElement.SetAttribute("Type", "Sub Component");
                        }
                        // A composite component is also given its own FieldName value. If that
                        // value is non-empty, its CDATA is appended after any sub components.
                        strType = innerLevelElement.GetAttribute("FieldName");
                        strFieldValue = fetchData(strType, innerLevelElement);
                        strFieldValue = makeOfRequiredSize(validateData(strFieldValue, innerLevelElement), innerLevelElement);
                        if (strFieldValue != "")
                        {
                            XmlNode xmln = newDoc.CreateCDataSection(strFieldValue);

                            innerLevelChildElement.AppendChild(xmln);
                        }
                        else
                        {
                            if (innerLevelElement.GetAttribute("Required") == "True" && strFieldValue == "")
                            {
                                missingFields = missingFields + strInnElementXPath + "-->" + strType + ", ";

                            }
                        }

                        // The component is appended even when it holds no value, so its position
                        // in the output stays the same.
                        element.AppendChild(innerLevelChildElement);

                    }
                }
            }
            else
            {
                // A leaf field's missing entry uses the field's own XPath.
                element.SetAttribute("Type", "Element");
                strType = xElement.GetAttribute("FieldName");
                strFieldValue = fetchData(strType, xElement);
                strFieldValue = makeOfRequiredSize(validateData(strFieldValue, xElement), xElement);
                if (strFieldValue != "")
                {
                    XmlNode xmln = newDoc.CreateCDataSection(strFieldValue);

                    element.AppendChild(xmln);
                }
                else
                {
                    if (xElement.GetAttribute("Required") == "True" && strFieldValue == "")
                    {
                        missingFields = missingFields + strXPath + "-->" + strType + ", ";

                    }
                }
            }

            return element;
        }

        /// <summary>
        /// Applies the MaxLength and MinLength attributes. With no MaxLength the data is returned
        /// unchanged, even when MinLength is set. For example, with MaxLength 5 and MinLength 2,
        /// "ABCDEFG" becomes "ABCDE", "A" becomes "", and "ABC" stays as it is. A non-numeric
        /// attribute makes Int32.Parse throw, and getElement does not catch it.
        /// </summary>
        private string makeOfRequiredSize(string data, XmlElement xElement)
        {
            string MaxLengthString = xElement.GetAttribute("MaxLength");
            string MinLengthString = xElement.GetAttribute("MinLength");
            if (string.IsNullOrEmpty(MaxLengthString))
            {
                return data;
            }
            
            int MaxLength = Int32.Parse(MaxLengthString);
            int MinLength = 0;
            if (!string.IsNullOrEmpty(MinLengthString))
            {
                MinLength = Int32.Parse(MinLengthString);
            }
            if (MaxLength < data.Length)
            {
                return data.Substring(0, MaxLength);
            }
            else if (MinLength > data.Length)
            {
                return "";
            }
            else { return data; }
        }

        /// <summary>
        /// Validates Data
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>

        private string validateData(string data, XmlElement xElement)
        {


            // The Type attribute selects the conversion. A definition without a Type, or with a
            // Type that none of the cases below match (such as "Repeater Element"), keeps its data
            // unchanged.
            string strType = xElement.GetAttribute("Type");
            string strDateFormat;
            string codeSystem = String.Empty;
            if (string.IsNullOrEmpty(strType))
            {
                return data;
            }

            string strMaxLength = xElement.GetAttribute("MaxLength");
            int MaxLength = 0;
            if (!string.IsNullOrEmpty(strMaxLength))
            {
                // The parsed MaxLength matters only to the Phone and SSN cases. PhoneNumber and
                // PhoneAreaCode overwrite it with a digit count.
                MaxLength = Int32.Parse(strMaxLength);
            }
           
            switch (strType)
            {
                #region DateType

                // Empty dates stay empty. Any other value goes through DateTime.Parse using the
                // current culture, and text that cannot be parsed throws out of getElement,
                // because validateData is not inside the try block of fetchData.
                case "Date":
                    if (string.IsNullOrEmpty(data))
                    {
                        return "";
                    }
                    strDateFormat = xElement.GetAttribute("Format");
                    DateTime birthDate = DateTime.Parse(data);
                    DateTime now = DateTime.Now;
                    switch (strDateFormat)
                    {
                        default:
                            data = birthDate.ToString(STANDARD_DATE_FORMAT);
                            break;
                        case "YYYYMMDD":
                            data = birthDate.ToString(STANDARD_DATE_ONLY_FORMAT);
                            break;
                        case "YYYYMMDDHHMM":
                            data = birthDate.ToString("yyyyMMddHHmm");
                            break;
                        // The elapsed time is turned into a DateTime counted from 0001-01-01, so
                        // Year - 1 is the number of whole years elapsed. Months gives only the
                        // months beyond those whole years, and Days only the days beyond whole
                        // months. For example, 400 elapsed days land on 0002-02-05, giving Years
                        // 1, Months 1 and Days 4. A date in the future makes the span negative,
                        // and the DateTime constructor then throws.
                        case "Years":
                            TimeSpan span = now.Subtract(birthDate);
                            DateTime age = new DateTime(span.Ticks);
                            int years = age.Year - 1;
                            data = years.ToString();
                            break;
                        case "Months":
                            TimeSpan span1 = now.Subtract(birthDate);
                            DateTime age1 = new DateTime(span1.Ticks);
                            int months = age1.Month - 1;
                            data = months.ToString();
                            break;
                        case "Days":
                            TimeSpan span2 = now.Subtract(birthDate);
                            DateTime age2 = new DateTime(span2.Ticks);
                            int days = age2.Day - 1;
                            data = days.ToString();
                            break;
                    }
                    break;
                #endregion DateType

                #region Phone
                case "Phone":
                    // Punctuation and spaces are stripped only when MaxLength is exactly 10; any
                    // other limit leaves the number as it was entered.
                    if (MaxLength != 10)
                    {
                        break;
                    }
                    data = data.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "");
                    break;
                #endregion Phone

                #region Phone number
                case "PhoneNumber":
                    // The value is used only when its digits, once punctuation and spaces are
                    // stripped, number exactly ten; it is then reduced to the last seven. For
                    // example, "(111) 222-3333" becomes "2223333". Any other length passes through
                    // unchanged.
                    MaxLength = data.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "").Length;
                    if (MaxLength != 10)
                    {
                        break;
                    }
                    data = data.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "");
                    if (data.Length < 10)
                    {
                        break;
                    }
                    data = data.Substring(3, 7);
                    break;
                #endregion Phone number

                #region Phone Area Code
                case "PhoneAreaCode":
                    {
                        // Same ten-digit test as PhoneNumber, but this keeps the first three
                        // digits, so "(111) 222-3333" becomes "111".
                        MaxLength = data.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "").Length;
                        if (MaxLength == 10)
                        {
                            data = data.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "");
                            if (data.Length < 10)
                            {
                                break;
                            }
                            data = data.Substring(0, 3);
                        }
                    }
                    break;
                #endregion Phone Area Code

                #region SSN
                // Hyphens are removed only when MaxLength is 9. For example, "123-45-6789" becomes
                // "123456789".
                case "SSN":
                    if (MaxLength != 9)
                    {
                        break;
                    }
                    data = data.Replace("-", "");
                    break;
                #endregion SSN

                #region Select List
                case "Select":
                    {
                        string List = xElement.GetAttribute("List");
                        // Both the value and the List attribute are upper-cased before matching,
                        // so matches ignore case, and an unmatched value comes back upper-cased.
                        data = mapValue(data.ToUpper(), List.ToUpper());
                    }
                    break;
                #endregion Select List
                #region Vaccine History
                // The source value is not copied: an empty value becomes "01" and any non-empty
                // value becomes "00".
                case "VaccineHistory":
                    if (string.IsNullOrEmpty(data))
                    {
                        data = "01";
                    }
                    else
                    {
                        data = "00";
                    }
                    break;
                #endregion
                #region Vaccine History Desc
                // The text is fixed and depends only on whether the source value is empty.
                case "VaccineHistoryDesc":
                    if (string.IsNullOrEmpty(data))
                    {
                        data = "HISTORICAL INFORMATION – SOURCE UNSPECIFIED";
                    }
                    else
                    { data = "NEW IMMUNIZATION RECORD"; }

                    break;
                #endregion Vaccine History Desc
                #region PopulateVaccineDose
                // Empty data stays empty. "V01" and "V00" become "999". Any other value is
                // replaced by a fresh lookup of ImmunizationHistory.VaccineDose for the current
                // history row.
                case "PopulateVaccineDose":
                    string Text = string.Empty;
                    if (!string.IsNullOrEmpty(data))
                    {
                        if (data == "V01" || data == "V00")
                        {
                            data = "999";
                        }
                        else
                        {
                            data = fetchData("ImmunizationHistory.VaccineDose", xElement);
                        }
                    }
                    break;
                #endregion
                #region EnrollmentNo
                case "EnrollmentNo":
                    // MapType is the literal "EnrollmentNo", because that is the value of strType
                    // in this case. The data is replaced by the mapped ExternalId, or by "" when
                    // no mapping row exists.
                    HL7IdMap enrollment = new HL7IdMapFactory(objContext).FindFirst("InternalUid = {0} AND MapType = {1}", data, strType);
                    if (enrollment != null)
                    {
                        data = enrollment.ExternalId;
                    }
                    else
                    {
                        data = "";
                    }
                    break;
                #endregion
                #region PopulateCodeSystem
                // Empty data stays empty. Non-empty data is replaced by a fixed identifier chosen
                // by the CodeSystem attribute, and a CodeSystem name not listed here leaves the
                // data as it is.
                case "PopulateCodeSystem":
                    {
                        codeSystem = xElement.GetAttribute("CodeSystem");
                        if (string.IsNullOrEmpty(data))
                        {
                            return "";
                        }
                        switch (codeSystem)
                        {
                            case "RaceCode":
                                data = "HL70005";
                                break;
                            case "RouteCode":
                                data = "HL70162";
                                break;
                            case "SiteCode":
                                data = "HL70163";
                                break;
                            case "LanguageCode":
                                data = "HL70296";
                                break;
                            case "RelationCode":
                                data = "HL70063";
                                break;
                            case "EthnicityCode":
                                data = "HL70189";
                                break;
                            case "VFCCode":
                                data = "HL70064";
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                #endregion
                #region DiagnosisCode
                case "DiagnosisCode":
                    {
                        // All dots are removed, so "A12.3" becomes "A123".
                        data = data.Replace(".", "");
                    }
                    break;
                #endregion DiagnosisCode
                #region IsPatientConsent
                // Only the exact value "True" becomes "N". Every other value, including an empty
                // one, becomes "Y".
                case "IsPatientConsent":
                    {
                        if (!string.IsNullOrEmpty(data) && (data == "True"))
                        {
                            data = "N";
                        }
                        else
                        {
                            data = "Y";
                        }
                    }
                    break;
                #endregion IsPatientConsent
                default:
                    break;
            }

            return data;
        }

        /// <summary>
        /// Mapping the database value to the value required by the partner
        /// </summary>
        /// <param name="data"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private string mapValue(string data, string list)
        {

            // The List attribute has the form "KEY-VALUE,KEY-VALUE", with an optional ELSE key as
            // the fallback. Each entry is split at its last hyphen, so keys may contain hyphens.
            // For example, with "MALE-M,FEMALE-F,ELSE-U", "FEMALE" gives "F" and "OTHER" gives
            // "U". Without an ELSE entry, an unmatched value is returned as it came in. An entry
            // with no hyphen, including an empty List, makes Substring throw. A repeated key makes
            // Hashtable.Add throw.
            char[] charAsArray = new char[] { ',' };
            string[] listArray = list.Split(charAsArray);
            Hashtable hashtable = new Hashtable();
            for (int i = 0; i < listArray.Length; i++)
            {
                hashtable.Add(listArray[i].Substring(0, listArray[i].LastIndexOf('-')), listArray[i].Substring(listArray[i].LastIndexOf('-') + 1));
            }
            if (hashtable.ContainsKey(data))
            {
                data = hashtable[data].ToString();
            }
            else if (hashtable.ContainsKey("ELSE"))
            {
                data = hashtable["ELSE"].ToString();
            }
            return data;
        }

        /// <summary>
        /// Gets Data using fieldName and PersonUid
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="xElement"></param>
        /// <returns></returns>
        private string fetchData(string fieldName, XmlElement xElement)
        {
            // Resolves a FieldName to text. Any exception raised inside, such as a lookup that
            // finds no record, is caught and turned into "", so a failed lookup looks like an
            // empty value and is reported as missing when the field is Required.
            try
            {
                if (string.IsNullOrEmpty(fieldName))
                {
                    return "";
                }

                // "SetID" returns the repetition counter that getMultipleSegment maintains.
                if (fieldName.Equals("SetID"))
                {
                    return this.setID.ToString();
                }
                int indexOf = fieldName.IndexOf('.');
                // A FieldName starting with "2", or one with no dot or only a leading dot, is
                // returned as a literal value; this is how templates embed constants such as "ST".
                if (fieldName.Substring(0, 1) == "2")
                {
                    return fieldName;
                }
                if (indexOf < 1)
                {
                    return fieldName;
                }

                // The name is split at its first dot. For example, "Patient.Person.FirstName"
                // gives the object "Patient" and the property path "Person.FirstName", which
                // GetPropertyPath follows on the record that is found.
                string BusinessObject = fieldName.Substring(0, indexOf);
                string proNameStr = fieldName.Substring(indexOf + 1);
                string data = "";
                switch (BusinessObject)
                {

                    #region Immunization
                    case "Immunization":
                        {
                            // SubType holds the question Header to look up, and the BusinessObject
                            // attribute chooses which record the property path is read from.
                            string SubType = xElement.GetAttribute("SubType"); //For more nodes 
                            string questionType = xElement.GetAttribute("BusinessObject");
                            // The history group is the first one named "Immunization History" or
                            // whose ExternalID equals the template's ImmunizationID.
                            ListHistoryGroup liHistoryGroup = new ListHistoryGroupFactory(objContext).FindFirst("Name = {0} OR ExternalID = {1}", "Immunization History", sImmunizationID);
                            PatientHistory patientHistory = new PatientHistoryFactory(objContext).FindFirst("PatientUid = {0} and HistoryGroupUid = {1} ", this.sPersonUid, liHistoryGroup.HistoryGroupUid);
                            ListQuestion question = new ListQuestionFactory(objContext).FindFirst("Header = {0}", SubType);
                            PatientHistoryDetail patientHistoryDetail = null;
                            // When sPatientHistoryUid is empty, the answer detail comes from the
                            // patient's history record for that group.
                            if (sPatientHistoryUid == Guid.Empty)
                            {
                                patientHistoryDetail = new PatientHistoryDetailFactory(objContext).FindUnique("PatientHistoryUid = {0} and QuestionUid = {1} ", patientHistory.PatientHistoryUid, question.QuestionUid);
                            }
                            else
                            {
                                patientHistoryDetail = new PatientHistoryDetailFactory(objContext).FindUnique("PatientHistoryUid = {0} and QuestionUid = {1}", sPatientHistoryUid, question.QuestionUid);
                            }
                            // "ListAnswer" reads from the chosen answer. "ListProcedure" follows
                            // the chain answer, vaccine-type link, procedure link, procedure. Any
                            // other value reads from the history detail row itself.
                            if (questionType.Equals("ListAnswer"))
                            {
                                ListAnswer listAnswer = new ListAnswerFactory(objContext).FindFirst("AnswerUid = {0}", patientHistoryDetail.AnswerUid);
                                data = listAnswer.GetPropertyPath(proNameStr, false) != null ? listAnswer.GetPropertyPath(proNameStr, false).ToString() : "";
                            }
                            else if (questionType.Equals("ListProcedure"))
                            {
                                ListAnswer listAnswer = new ListAnswerFactory(objContext).FindFirst("AnswerUid = {0}", patientHistoryDetail.AnswerUid);
                                RelVaccineTypeofVaccine relVaccineTypeofVaccine = new RelVaccineTypeofVaccineFactory(objContext).FindFirst("VaccineUid = {0}", listAnswer.AnswerUid);
                                RelProcedureTypeofVaccine relProcedureTypeofVaccine = new RelProcedureTypeofVaccineFactory(objContext).FindFirst("TypeofVaccineUid = {0}", relVaccineTypeofVaccine.TypeofVaccineUid);
                                ListProcedure listProcedure = new ListProcedureFactory(objContext).FindUnique("ProcedureUid = {0}", relProcedureTypeofVaccine.ProcedureUid);
                                data = listProcedure.GetPropertyPath(proNameStr, false) != null ? listProcedure.GetPropertyPath(proNameStr, false).ToString() : "";
                            }
                            else
                            {
                                data = patientHistoryDetail.GetPropertyPath(proNameStr, false) != null ? patientHistoryDetail.GetPropertyPath(proNameStr, false).ToString() : "";
                            }
                        }
                        break;
                    #endregion Immunization

                    #region Provider
                    case "Provider":
                        // The provider is looked up by the PersonUid stored in sProviderUid when
                        // the run started.
                        Provider provider = new ProviderFactory(objContext).FindUnique("PersonUid = {0}", this.sProviderUid);
                        data = provider.GetPropertyPath(proNameStr, false) != null ? provider.GetPropertyPath(proNameStr, false).ToString() : "";
                        break;
                    #endregion Provider

                    #region Patient
                    case "Patient":
                        Patient patient = new PatientFactory(objContext).FindUnique("PersonUid = {0}", this.sPersonUid);
                        // A property value that is exactly "," is treated as empty.
                        data = patient.GetPropertyPath(proNameStr, false) != null ? patient.GetPropertyPath(proNameStr, false).ToString() != "," ? patient.GetPropertyPath(proNameStr, false).ToString() : "" : "";
                        break;
                    #endregion Patient

                    #region Person
                    case "Person":
                        Person person1 = new PersonFactory(objContext).FindUnique("PersonUid = {0}", this.sPersonUid);
                        data = person1.GetPropertyPath(proNameStr, false) != null ? person1.GetPropertyPath(proNameStr, false).ToString() : "";
                        break;
                    #endregion Person

                    #region ImmunizationHistory
                    case "ImmunizationHistory":
                        // The current history row is tried first. If it is not found, the first
                        // non-deleted row for the same visit and visit procedure is used instead.
                        ImmunizationHistory immunizationHistory = new ImmunizationHistoryFactory(objContext).FindUnique("ImmunizationHistoryUid = {0}", this.immunizationHistoryUid);
                        if (immunizationHistory == null)
                        {
                            immunizationHistory = new ImmunizationHistoryFactory(objContext).FindFirst("VisitUid = {0} And VisitProcedureUid = {1} And IsDelete = 0", sVisitUid, sVisitProcedureUid);
                        }
                        data = immunizationHistory.GetPropertyPath(proNameStr, false) != null ? immunizationHistory.GetPropertyPath(proNameStr, false).ToString() : "";
                        break;
                    #endregion ImmunizationHistory

                    #region Visit
                    case "Visit":
                        Visit visit = new VisitFactory(objContext).FindUnique("VisitUid = {0}", this.sVisitUid);
                        data = visit.GetPropertyPath(proNameStr, false) != null ? visit.GetPropertyPath(proNameStr, false).ToString() : ""; ;
                        break;
                    #endregion Visit

                    #region PatientHistory
                    case "PatientHistory":
                        // This returns a flag, not the property value: "D" when the property path
                        // is non-null on the patient's first history record, and "A" otherwise. A
                        // patient with no history records throws here, which the catch turns into
                        // "".
                        PatientHistory pth = new PatientHistoryFactory(objContext).Find("PatientUid = {0}", this.sPersonUid)[0];
                        data = pth.GetPropertyPath(proNameStr, false) != null ? "D" : "A";
                        break;
                    #endregion PatientHistory

                    #region VisitSP
                    case "VisitSP":
                        // Reads from the visit procedure of the current repetition, and it must
                        // belong to the current visit.
                        VisitProcedure visitProced = new VisitProcedureFactory(objContext).FindUnique("VisitUid = {0} AND VisitProcedureUid = {1}", this.sVisitUid, sVisitProcedureUid);
                        data = visitProced.GetPropertyPath(proNameStr, false) != null ? visitProced.GetPropertyPath(proNameStr, false).ToString() : "";
                        break;
                    #endregion VisitSP
                    case "PatientStatus":
                        RelPatientStatus relpatientstatus = new RelPatientStatusFactory(objContext).FindUnique("PatientUid={0}", this.sPersonUid);
                        data = relpatientstatus.GetPropertyPath(proNameStr, false) != null ? relpatientstatus.GetPropertyPath(proNameStr, false).ToString() : "";
                        break;
                    case "PatientConsent":
                        {
                            // The data stays "" when either the partner message or the
                            // partner-patient consent row is missing.
                            HL7PartnerMessage hl7partnermes = new HL7PartnerMessageFactory(objContext).FindUnique("HL7PartnerMessageUid = {0}", this.HL7PartnermessageUid);
                            if (hl7partnermes != null)
                            {
                                RelHL7PartnerPatientConsent relhl7partner = new RelHL7PartnerPatientConsentFactory(objContext).FindFirst("HL7PartnerUid={0} and PatientUid = {1} ", hl7partnermes.HL7Partner.HL7PartnerUid, this.sPersonUid);
                                if (relhl7partner != null)
                                {

                                    data = relhl7partner.GetPropertyPath(proNameStr, false) != null ? relhl7partner.GetPropertyPath(proNameStr, false).ToString() : "";
                                }
                            }
                        }
                        break;
                    #region Default
                    // An object name not listed above yields "".
                    default:
                        data = "";
                        break;
                    #endregion Default
                }
                return data;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Adds the OBX segments from the answers of the procedure's AOE template
        /// </summary>
        private void addOBXSegment()
        {
            // Builds OBX segments from the current visit procedure's note XML instead of the
            // template, one for each Control element in that note. Nothing is added unless the
            // procedure's control group name starts with "vxuaoe_", ignoring case. The lookups go
            // through the one-argument fetchData, which returns "" on failure, so the StartsWith
            // check is then false.
            string AnswerUidsarray = null;
            string templateCName = fetchData("VisitProcedure.UserDefinedTemplate.UserDefinedControlGroup.Name");
            if (templateCName.ToLower().StartsWith("vxuaoe_"))
            {
                //This gets XML datawhich have  <Answers><Answer></Answer><AnswerExternalID></AnswerExternalID></Answers><Answers>
                AnswerUidsarray = fetchData("VisitProcedure.UserDefinedProcedureNoteXml");
                XmlDocument xmldocument = new XmlDocument();
                // LoadXml throws when the note is empty or not well-formed, and nothing here or in
                // the callers shown catches it.
                xmldocument.LoadXml(AnswerUidsarray);
                XmlNodeList nodes = xmldocument.SelectNodes("//Control");
                string strmastername = null;
                string answerUids = null;
                string udcgID = null;
                //Fetch the Template UID
                string templateID = fetchData("VisitProcedure.UserDefinedTemplateUid");
                ListUserDefinedControl usercontrol = null;
                bool useAOEQuestionText = GetMessageOption(xmlDoc.SelectSingleNode("//VXU"), "DisplayAOEQuestionText");
                //Get the template map id
                templateID = fetchData("VisitProcedure.UserDefinedTemplateUid");
                IEntityObjectList<ListUserDefinedTemplate> templist = new ListUserDefinedTemplateFactory(objContext).Find("UserDefinedTemplateUid = {0}", templateID);
                templateCName = templateCName.ToLower();
                for (int i = 0; i < nodes.Count; i++)
                {
                    // "//Name" selects every Name element in the whole note, and [i] takes the
                    // i-th one. This pairs correctly with the i-th Control only when each Control
                    // holds exactly one Name, in document order; the same holds for the "//Answer"
                    // selections below.
                    strmastername = nodes[i].SelectNodes("//Name")[i].InnerText;
                    //get the control name based on the template id and children name and group id
                    templist = new ListUserDefinedTemplateFactory(objContext).Find("UserDefinedTemplateUid = {0}", templateID);
                    // The control group comes from the procedure's template. If no template row is
                    // found, templist[0] throws.
                    udcgID = ((ListUserDefinedTemplate)templist[0]).UserDefinedControlGroupUid.ToString();
                    // The control's Label is what the AOE builder places in OBX3.2.
                    usercontrol = new ListUserDefinedControlFactory(objContext).FindFirst("UserDefinedControlGroupUid = {0} and Name = {1}", udcgID, strmastername);
                    string strName = usercontrol.Label;
                    //strname is the name of the control which is used as the master name in the control
                    //Fetch the answer Multi select
                    answerUids = nodes[i].SelectNodes("//Answer")[i].InnerText;
                    // An answer at least 36 characters long with a hyphen at index 8 is treated as
                    // a comma-separated list of data UIDs. Each UID is replaced by
                    // "ExternalID^Name", so two UIDs become, for example, "E1^First,E2^Second".
                    if (answerUids.Length >= 36 && answerUids.IndexOf("-") == 8)
                    {
                        String delimiter = ",";
                        char[] charArray = delimiter.ToCharArray();
                        string[] stringArray = answerUids.Split(charArray, StringSplitOptions.RemoveEmptyEntries);
                        ListUserDefinedData listUserData;
                        String udName = "";
                        foreach (string str in stringArray)
                        {
                            listUserData = new ListUserDefinedDataFactory(objContext).FindFirst("UserDefinedDataUid = {0}", str);
                            udName = udName + listUserData.ExternalID + "^" + listUserData.Name + ",";
                        }
                        udName = udName.Remove(udName.Length - 1);
                        // The converted text is written back into the note document, so the
                        // "./Answer" reads below pick up the converted form rather than the raw
                        // UIDs.
                        nodes[i].SelectNodes("//Answer")[i].InnerText = udName;
                    }
                    if (useAOEQuestionText)
                    {
                        addOBXSegmentswithAOEQuestionText(nodes, i, strName);
                    }
                    else
                    {
                        // Without question text, the OBX carries only fields 1 to 5.
                        XmlElement obxSegment = newDoc.CreateElement("OBX");
                        obxSegment.SetAttribute("Type", "Segment");
                        newDoc.DocumentElement.AppendChild(obxSegment);

                        XmlElement obx1 = newDoc.CreateElement("OBX.1");
                        obx1.SetAttribute("Type", "Element");
                        // OBX.1 is the control's 1-based position. It restarts at 1 for each
                        // history row, and OBXWithAOE relies on that restart to split the OBX
                        // segments between RXA segments.
                        obx1.InnerText = System.Convert.ToString(i + 1);
                        obxSegment.AppendChild(obx1);
                        //for several OBX
                        XmlElement obx2 = newDoc.CreateElement("OBX.2");
                        obx2.SetAttribute("Type", "Element");

                        XmlNode cdataSectionST1 = newDoc.CreateCDataSection("ST");
                        obx2.AppendChild(cdataSectionST1);

                        obxSegment.AppendChild(obx2);
                        XmlElement obx3 = newDoc.CreateElement("OBX.3");
                        obx3.SetAttribute("Type", "Composite Element");

                        XmlElement obx31 = newDoc.CreateElement("OBX3.1");
                        obx31.SetAttribute("Type", "Sub Component");
                        obx3.AppendChild(obx31);

                        XmlElement obx32 = newDoc.CreateElement("OBX3.2");
                        obx32.SetAttribute("Type", "Sub Component");
                        obx3.AppendChild(obx32);

                        XmlElement obx33 = newDoc.CreateElement("OBX3.3");
                        obx33.SetAttribute("Type", "Sub Component");
                        obx3.AppendChild(obx33);

                        XmlElement obx34 = newDoc.CreateElement("OBX3.4");
                        obx34.SetAttribute("Type", "Sub Component");
                        // The control Name is split at "$$": the text before it goes to OBX3.4 and
                        // the text after it to OBX3.5. For example, "CODE$$Description" gives
                        // "CODE" and "Description"; a Name without "$$" is placed whole in both.
                        string name = nodes[i].SelectSingleNode("./Name").InnerText;
                        if (name.IndexOf("$$") > -1)
                        {
                            name = name.Substring(0, name.IndexOf("$$"));
                        }                      
                        XmlNode cdataSection341 = newDoc.CreateCDataSection(name);
                        obx34.AppendChild(cdataSection341);
                        obx3.AppendChild(obx34);
                        XmlElement obx35 = newDoc.CreateElement("OBX3.5");
                        obx35.SetAttribute("Type", "Sub Component");
                        string desc = nodes[i].SelectSingleNode("./Name").InnerText;
                        if (desc.IndexOf("$$") > -1)
                        {
                            desc = desc.Substring(desc.IndexOf("$$") + 2);
                        }
                        XmlNode cdataSection351 = newDoc.CreateCDataSection(desc); 
                        obx35.AppendChild(cdataSection351);
                        obx3.AppendChild(obx35);
                        obxSegment.AppendChild(obx3);

                        XmlElement obx4 = newDoc.CreateElement("OBX.4");
                        obx4.SetAttribute("Type", "Sub Component");
                        obxSegment.AppendChild(obx4);

                        XmlNode node2 = nodes[i].SelectSingleNode("//Name");
                        string testname = node2.InnerText;
                        XmlElement obx5 = newDoc.CreateElement("OBX.5");
                        obx5.SetAttribute("Type", "Element");
                        string ansArray = nodes[i].SelectSingleNode("./Answer").InnerText;
                        // An empty answer is sent as "NG".
                        if (ansArray == "")
                        {
                            ansArray = "NG";
                        }
                        XmlNode cdataSectionAns = newDoc.CreateCDataSection(ansArray);
                        obx5.AppendChild(cdataSectionAns);
                        obxSegment.AppendChild(obx5);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a 14-field OBX for control i. OBX.2 holds a value type chosen from the code
        /// before "$$" in the control Name, OBX3.1 holds that code, OBX3.2 holds the control label,
        /// OBX.5 holds the answer with a suffix, OBX.11 is always "F", and OBX.14 holds a date. The
        /// other fields are appended without values.
        /// </summary>
        private void addOBXSegmentswithAOEQuestionText(XmlNodeList nodes, int i, string desc)
        {
            IEntityObjectList<ImmunizationHistory> immunizationHistories = new ImmunizationHistoryFactory(objContext).Find("VisitUid = {0}", this.sVisitUid);
            XmlElement obxSegment = newDoc.CreateElement("OBX");
            obxSegment.SetAttribute("Type", "Segment");
            newDoc.DocumentElement.AppendChild(obxSegment);

            XmlElement obx1 = newDoc.CreateElement("OBX.1");
            obx1.SetAttribute("Type", "Element");
            obx1.InnerText = System.Convert.ToString(i + 1);
            obxSegment.AppendChild(obx1);

            //for several OBX
            XmlElement obx2 = newDoc.CreateElement("OBX.2");
            obx2.SetAttribute("Type", "Element");
            string strObx2 = nodes[i].SelectSingleNode("./Name").InnerText;
            if (strObx2.IndexOf("$$") > -1)
            {
                strObx2 = strObx2.Substring(0, strObx2.IndexOf("$$"));
            }
            
            // Each listed pair of codes selects a value type; any other code falls back to "ST".
            if (strObx2 == "30946-8" || strObx2 == "30944-3")
            {
                XmlNode dt = newDoc.CreateCDataSection("DT");
                obx2.AppendChild(dt);
                obxSegment.AppendChild(obx2);
            }
            else if (strObx2 == "30945-0" || strObx2 == "31044-1")
            {
                XmlNode ce = newDoc.CreateCDataSection("CE");
                obx2.AppendChild(ce);
                obxSegment.AppendChild(obx2);
            }
            else if (strObx2 == "29768-9" || strObx2 == "29769-7")
            {
                XmlNode ts = newDoc.CreateCDataSection("TS");
                obx2.AppendChild(ts);
                obxSegment.AppendChild(obx2);
            }
            else
            {
                XmlNode st = newDoc.CreateCDataSection("ST");
                obx2.AppendChild(st);
                obxSegment.AppendChild(obx2);
            }

            XmlElement obx3 = newDoc.CreateElement("OBX.3");
            obx3.SetAttribute("Type", "Composite Element");

            XmlElement obx31 = newDoc.CreateElement("OBX3.1");
            obx31.SetAttribute("Type", "Sub Component");
            string strObx31 = nodes[i].SelectSingleNode("./Name").InnerText;
            if (strObx31.IndexOf("$$") > -1)
            {
                strObx31 = strObx31.Substring(0, strObx31.IndexOf("$$"));
            }
            XmlNode cdataSection311 = newDoc.CreateCDataSection(strObx31);
            obx31.AppendChild(cdataSection311);
            obx3.AppendChild(obx31);

            XmlElement obx32 = newDoc.CreateElement("OBX3.2");
            obx32.SetAttribute("Type", "Sub Component");
            // desc is the control Label from addOBXSegment; only the text after "$$" is kept when
            // the label contains one.
            string strObx32 = desc;
            if (strObx32.IndexOf("$$") > -1)
            {
                strObx32 = strObx32.Substring(strObx32.IndexOf("$$") + 2);
            }
            XmlNode cdataSection321 = newDoc.CreateCDataSection(strObx32);
            obx32.AppendChild(cdataSection321);
            obx3.AppendChild(obx32);
            obxSegment.AppendChild(obx3);

            XmlElement obx4 = newDoc.CreateElement("OBX.4");
            obx4.SetAttribute("Type", "Sub Component");
            obxSegment.AppendChild(obx4);
            XmlNode node2 = nodes[i].SelectSingleNode("//Name");
            string testname = node2.InnerText;
           
            XmlElement obx5 = newDoc.CreateElement("OBX.5");
            obx5.SetAttribute("Type", "Element");
            string ansArray = nodes[i].SelectSingleNode("./Answer").InnerText;
            // An empty answer becomes "NG" with no suffix.
            if (ansArray == "")
            {
                ansArray = "NG";
            }
            else
            {
                string name = nodes[i].SelectSingleNode("./Name").InnerText;
                            if(name.IndexOf("$$")>-1)
                            {
                    name = strObx2.Substring(0,name.IndexOf("$$"));
                }
                // A non-empty answer gets a fixed suffix when the code part of the Name matches
                // one of the two listed codes, and just "^" otherwise. For example, "Yes" becomes
                // "Yes^".
                if (name == "30945-0")
                {
                    ansArray = ansArray + "^NIP003";
                }
                else if (name == "31044-1")
                {
                    ansArray = ansArray + "^NIP004";
                }
                else
                {
                    ansArray = ansArray + "^";
                }            
            }
                   
            
            XmlNode cdataSectionAns = newDoc.CreateCDataSection(ansArray);
            obx5.AppendChild(cdataSectionAns);
            obxSegment.AppendChild(obx5);
            // Fields 6 to 10, 12 and 13 are appended without values between OBX.5, OBX.11 and
            // OBX.14.
            XmlElement obx6 = newDoc.CreateElement("OBX.6");
            obx6.SetAttribute("Type", "Sub Component");
            obxSegment.AppendChild(obx6);
            XmlElement obx7 = newDoc.CreateElement("OBX.7");
            obx7.SetAttribute("Type", "Sub Component");
            obxSegment.AppendChild(obx7);
            XmlElement obx8 = newDoc.CreateElement("OBX.8");
            obx8.SetAttribute("Type", "Sub Component");
            obxSegment.AppendChild(obx8);
            XmlElement obx9 = newDoc.CreateElement("OBX.9");
            obx9.SetAttribute("Type", "Sub Component");
            obxSegment.AppendChild(obx9);
            XmlElement obx10 = newDoc.CreateElement("OBX.10");
            obx10.SetAttribute("Type", "Sub Component");
            obxSegment.AppendChild(obx10);
            XmlElement obx11 = newDoc.CreateElement("OBX.11");
            obx11.SetAttribute("Type", "Element");
            XmlNode cdataSectionObx11 = newDoc.CreateCDataSection("F");
            obx11.AppendChild(cdataSectionObx11);
            obxSegment.AppendChild(obx11);
            XmlElement obx12 = newDoc.CreateElement("OBX.12");
            obx12.SetAttribute("Type", "Sub Component");
            obxSegment.AppendChild(obx12);
            XmlElement obx13 = newDoc.CreateElement("OBX.13");
            obx13.SetAttribute("Type", "Sub Component");
            obxSegment.AppendChild(obx13);
            XmlElement obx14 = newDoc.CreateElement("OBX.14");
            obx14.SetAttribute("Type", "Element");
            // The date is formatted with the base class's date-only format.
            obx14.InnerText = ((ImmunizationHistory)immunizationHistories[0]).AdministeredDateTime.ToString(STANDARD_DATE_ONLY_FORMAT);
            obxSegment.AppendChild(obx14);
        }

        /// <summary>
        ///  Populates Immunization administered by provider and place
        /// </summary>
        /// <param name="proNameStr"></param>
        /// <returns></returns>
        private string fetchData(string proNameStr)
        {
            // Lighter resolver used for the note-driven OBX path. It handles only the objects
            // "VisitProcedure" and "VisitSOSP", both read from the visit procedure in
            // sVisitProcedureUid, and returns "" for everything else and for any exception.
            try
            {
                if (proNameStr == "")
                {
                    return "";
                }
                // Like the two-argument overload, "SetID" returns the current repetition counter,
                // and a name with no dot is returned as a literal.
                if (proNameStr == "SetID")
                {
                    return this.setID.ToString();
                }
                int indexOf = proNameStr.IndexOf('.');
                if (indexOf < 1)
                {
                    return proNameStr;
                }
                string BusinessObject = proNameStr.Substring(0, indexOf);
                string propertyName = proNameStr.Substring(indexOf + 1);

                string data = "";
                if (BusinessObject == "VisitProcedure" || BusinessObject == "VisitSOSP")
                {
                    // "Procedure.ExternalID" is not read from the procedure; it is answered with
                    // the lab order code found by getLaboratoryOrderCodeandName.
                    if (propertyName.Equals("Procedure.ExternalID"))
                    {
                        data = getLaboratoryOrderCodeandName("LabOrderCode", this.sVisitProcedureUid);
                    }
                    else
                    {
                        VisitProcedure visitProced = new VisitProcedureFactory(objContext).FindFirst("VisitProcedureUid = {0}", this.sVisitProcedureUid);
                        data = visitProced.GetPropertyPath(propertyName, false) != null ? visitProced.GetPropertyPath(propertyName, false).ToString() : "";
                    }
                }
                else
                {
                    data = "";
                }
                return data;
            }
            catch (Exception)
            {
                return "";
            }
        }

        //Get the SpecimenSource by searching the Note Xml for the mapping control Value
        // SoildStool.DropDownValue
        private string GetSpecimenSourceValue(string proNameStr)
        {
            int indexOf = proNameStr.IndexOf('.');
            string group = string.Empty;
            string note = string.Empty;
            bool includecontrol = false;
            if (indexOf > 0)
            {
                group = proNameStr.Substring(0, indexOf);
            }

            VisitProcedure temp = new VisitProcedureFactory(objContext).FindFirst("VisitProcedureUid = {0}", sVisitProcedureUid);

            if (temp != null)
            {
                note = temp.UserDefinedProcedureNoteXml;

                if (temp.UserDefinedTemplate != null && temp.UserDefinedTemplate.UserDefinedControlGroup != null)
                {
                    includecontrol = temp.UserDefinedTemplate.UserDefinedControlGroup.Name.StartsWith(group, StringComparison.OrdinalIgnoreCase);
                }
            }

            if (includecontrol)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(note);

                XmlNode answer = xmlDoc.DocumentElement.SelectSingleNode("//Answer");
                note = answer.InnerText;
                if (note.IndexOf(',') >= 0)
                {

                    string[] uids = note.Split(',');
                    for (int i = 0; i < uids.Length; i++)
                    {
                        ListUserDefinedData ListData = new ListUserDefinedDataFactory(objContext).FindFirst("UserDefinedDataUid = {0}", new Guid(uids[i]));
                        if (i == 0)
                        {
                            note = ListData.Name;
                        }
                        else
                        {
                            note = note + "," + ListData.Name;
                        }
                    }
                }
                else
                {
                    ListUserDefinedData ListData = new ListUserDefinedDataFactory(objContext).FindFirst("UserDefinedDataUid = {0}", new Guid(note));
                    note = ListData.Name;
                }
            }
            else
            {
                note = "";
            }
            return note;

        }
        /// <summary>
        /// Finds the observation order for the visit procedure, then the lab orders linked to that
        /// order's procedure, and keeps the first linked lab order that belongs to the observation
        /// order's laboratory. When no order or no matching lab order exists, a null dereference
        /// throws, and the calling fetchData turns that into "".
        /// </summary>
        private string getLaboratoryOrderCodeandName(string proNameStr, Guid sVisitProcedureUid)
        {
            IEntityObjectList<RelProcedureLaboratoryOrder> relLabOrdeList = null;
            ObservationOrder obsldr = null;
            string returnTempString = null;

            obsldr = new ObservationOrderFactory(objContext).FindFirst("VisitProcedureUid = {0}", sVisitProcedureUid);
            // The procedure comes from the observation order's own visit procedure, not from the
            // procedure argument directly.
            relLabOrdeList = new RelProcedureLaboratoryOrderFactory(objContext).Find("ProcedureUid = {0}", obsldr.VisitProcedure.ProcedureUid);
            if (relLabOrdeList.Count > 0)
            {
                ListLaboratoryOrder Labord = null;
                foreach (RelProcedureLaboratoryOrder item in relLabOrdeList)
                {
                    Labord = new ListLaboratoryOrderFactory(objContext).FindFirst("LaboratoryOrderUid = {0} and LaboratoryUid = {1}", item.LaboratoryOrderUid, obsldr.LaboratoryUid);
                    if (Labord != null)
                        break;
                }
                returnTempString = Labord.GetProperty(proNameStr) != null ? Labord.GetPropertyPath(proNameStr, false).ToString() : "";
            }
            else
            {
                returnTempString = "";
            }
            return returnTempString;

        }

        /// <summary>
        /// Regroups the generated XML so that each RXA is followed by the RXR at the same index and
        /// then its OBX segments. This happens only when there is more than one RXA and at least
        /// one RXR; otherwise the parsed input is returned, serialized again. RXR must be at least
        /// as numerous as RXA, or RXRList[i] is null and the loop throws.
        /// </summary>
        private String ArrangeXMLRXARXR(String preXml, XmlDocument _GlobalfieldMapping)
        {
            XmlDocument newTempXml = new XmlDocument();
            XmlDocument localXml = new XmlDocument();
            newTempXml.LoadXml(preXml);
            XmlNode tempRootNode = newTempXml.DocumentElement;
            XmlNode oderNode = tempRootNode.SelectSingleNode("ORC");
            XmlNodeList RXAList = tempRootNode.SelectNodes("RXA");
            XmlNodeList RXRList = tempRootNode.SelectNodes("RXR");
            XmlNodeList obxList = tempRootNode.SelectNodes("OBX");
            if (RXAList.Count > 1 && RXRList.Count > 0)
            {
                // Everything in the text before the first "<RXA" is kept as the prefix, and the
                // root is closed again. After that point only RXA, RXR and OBX segments are
                // carried into the result.
                preXml = preXml.Remove(preXml.IndexOf("<RXA")) + "</root>";
                localXml.LoadXml(preXml);
                XmlNode locXmlRootNode = localXml.DocumentElement;
                // Shared through fields so that OBXWithAOE and OBXWithOutAOE append into the same
                // document and root.
                xmlTest2 = localXml;
                rootNode2 = locXmlRootNode;
                // In AOE mode, this holds the index of the first OBX not yet placed, carried from
                // one RXA to the next.
                int count = 0;
                for (int i = 0; i < RXAList.Count && RXRList.Count > 0; i++)
                {
                    XmlElement RXASegment = localXml.CreateElement(RXAList[i].Name);
                    RXASegment.SetAttribute("Type", "Segment");
                    // The nodes belong to another XmlDocument, and AppendChild rejects nodes owned
                    // by a different document, so a new element is created here and its children
                    // are copied through InnerXml.
                    RXASegment.InnerXml = RXAList[i].InnerXml;
                    locXmlRootNode.AppendChild(RXASegment);
                    XmlElement RXRSegment = localXml.CreateElement(RXRList[i].Name);
                    RXRSegment.SetAttribute("Type", "Segment");
                    RXRSegment.InnerXml = RXRList[i].InnerXml;
                    locXmlRootNode.AppendChild(RXRSegment);
                    // OBX segments are redistributed only when there are two or more; a lone OBX
                    // is not copied into the result.
                    if (obxList.Count > 1)
                    {
                        bool useAOEQuestionText = GetMessageOption(_GlobalfieldMapping.SelectSingleNode("//VXU"), "DisplayAOEQuestionText");
                        if (useAOEQuestionText)
                        {
                            count = OBXWithAOE(obxList, i, count);
                        }
                        else
                        {
                            OBXWithOutAOE(obxList, i);
                        }
                    }
                }
                return localXml.OuterXml;
            }
            else
            {
                return newTempXml.OuterXml;
            }
        }

        /// <summary>
        /// Copies OBX segments starting at index m for as long as their OBX.1 values run 1, 2, 3
        /// and so on, and stops at the first segment that breaks the run, returning its index as
        /// the start for the next RXA. For example, OBX.1 values 1,2,1,2,3 give the first RXA two
        /// segments and return 2. If the run reaches the end of the list, m is returned unchanged.
        /// </summary>
        private int OBXWithAOE(XmlNodeList OBXNodes, int i, int m)
        {
            int k = 1;
            for (int j = m; j < OBXNodes.Count; j++)
            {
                string OBX1segment = string.Empty;
                XmlElement OBXSegment = xmlTest2.CreateElement(OBXNodes[j].Name);
                OBXSegment.SetAttribute("Type", "Segment");
                OBXSegment.InnerXml = OBXNodes[j].InnerXml;
                OBX1segment = OBXSegment.SelectSingleNode("OBX.1").InnerText;

                if (k.ToString() == OBX1segment)
                {
                    rootNode2.AppendChild(OBXSegment);
                    k++;
                }
                else
                {

                    m = j;
                    break;
                }

            }
            return m;
        }

        /// <summary>
        /// For RXA index i, copies the OBX segments at indices i, i+n, i+2n and so on, where n is
        /// the OBX count divided by 3 with integer division. With 6 OBX, n is 2: RXA 0 gets 0, 2
        /// and 4, and RXA 1 gets 1, 3 and 5. With 5 OBX, n is 1, so RXA 0 gets all five and later
        /// RXAs get none. An i of n or more copies nothing.
        /// </summary>
        private void OBXWithOutAOE(XmlNodeList OBXNodes, int i)
        {
            int OBXcount = OBXNodes.Count / 3;
            for (int k = 0; k < OBXcount; k++)
            {
                if (k == i)
                {
                    int q = k;
                    for (int r = 0; r < OBXNodes.Count; r++)
                    {
                        if (r == k)
                        {
                            XmlElement OBXSegment = xmlTest2.CreateElement(OBXNodes[r].Name);
                            OBXSegment.SetAttribute("Type", "Segment");
                            OBXSegment.InnerXml = OBXNodes[r].InnerXml;
                            rootNode2.AppendChild(OBXSegment);

                            q = r + OBXcount;
                        }
                        else if (r == q)
                        {
                            XmlElement OBXSegment = xmlTest2.CreateElement(OBXNodes[r].Name);
                            OBXSegment.SetAttribute("Type", "Segment");
                            OBXSegment.InnerXml = OBXNodes[r].InnerXml;
                            rootNode2.AppendChild(OBXSegment);

                            q += OBXcount;
                        }
                    }
                }
            }
        }
    }
}
