/*
 * Builds an XML rendering of an MDM message from a field-mapping document and an entity (a visit
 * or an attachment), and returns it as one unformatted string. GenerateXmlSegments walks every
 * HL7Segment mapping in document order, numbers repeated segment types and writes a set-id child,
 * then GenerateSegment resolves each mapped field through PopulateField. Each field is placed
 * either directly under its segment or grouped under a composite element. Values come from special
 * cases, constants or entity property paths, then pass through date, regex, select-list and length
 * formatting, a ReplacementValue fallback and a Required check. FillEmptyElements then adds empty
 * placeholders so each segment's numbered children have no gaps.
 */
using AppService.Frameworks.Core.Extensions;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using Neo.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Declares no fields, so every method works only on its arguments and one instance can be
    /// reused across messages.
    /// </summary>
    public class AIHealth_MDMSegmentGenerator
    {
        /// <summary>
        /// Example: two mappings of type "obx" produce two OBX elements under the MDM root, whose
        /// OBX.1 children hold 1 and 2.
        /// </summary>
        public string GenerateXmlSegments(IDBContext dBContext, ObjectContext objectContext, XDocument fieldMappingTable, IEntityObject entityObject)
        {
            XDocument xmlMessage = new XDocument(new XElement("MDM"));
            // Counts occurrences per upper-cased segment type within this call only, so set ids
            // restart at 1 for every message.
            Dictionary<string, int> segmentIndex = new Dictionary<string, int>();
            IEnumerable<XElement> hl7SegmentMappings = fieldMappingTable.Descendants("HL7Segment");
            foreach (XElement hl7SegmentMapping in hl7SegmentMappings) 
            {
                // Upper-casing makes "obx" and "OBX" share one counter and one element name.
                string segmentType = GetAttributeValue(hl7SegmentMapping, "type").ToUpper();

                // Must run before PopulateXmlMessageSetId, which reads segmentIndex[segmentType]
                // and would find no key on a type's first occurrence.
                segmentIndex = UpdateSegmentIndex(segmentIndex, segmentType);

                XElement segmentXmlMessage = CreateSegmentElement(segmentType);

                // The set-id child is added before any mapped field, so TYPE.1 comes first among
                // the segment's children.
                PopulateXmlMessageSetId(segmentXmlMessage, segmentIndex, segmentType);

                GenerateSegment(dBContext, objectContext, hl7SegmentMapping, segmentXmlMessage, entityObject);

                xmlMessage.Root.Add(segmentXmlMessage);
            }

            // Runs once after every segment is built, because it works over the whole document.
            FillEmptyElements(xmlMessage);

            // DisableFormatting keeps indentation whitespace out of the returned text.
            return xmlMessage.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Reads the direct children of one segment mapping in order. A child without both
        /// FieldName and XPath is skipped silently. compositeElement carries an open composite from
        /// one iteration to the next, so consecutive components of the same field land in one
        /// composite element.
        /// </summary>
        public void GenerateSegment(IDBContext dBContext, ObjectContext objectContext, XElement hl7SegmentMapping, XElement segmentXmlMessage, IEntityObject entityObject)
        {
            XElement compositeElement = null;

            foreach (var mappingFieldElement in hl7SegmentMapping.Elements())
            {
                string fieldName = GetAttributeValue(mappingFieldElement, "FieldName");
                // Leading slashes are removed so "/PID.5.1" becomes "PID.5.1", which serves both
                // as an element name and as a dotted path.
                string fieldXPath = GetAttributeValue(mappingFieldElement, "XPath").TrimStart('/');

                if (!string.IsNullOrWhiteSpace(fieldName) && !string.IsNullOrWhiteSpace(fieldXPath))
                {
                    string fieldValue = PopulateField(dBContext, objectContext, fieldName, fieldXPath, mappingFieldElement, entityObject);

                    XElement fieldElement = CreateFieldElement(fieldXPath, fieldValue);

                    // The returned element becomes the new open composite, or null once a plain
                    // field has flushed it into the segment.
                    compositeElement = AddFieldElementToSegment(IsCompositeElement(fieldXPath), compositeElement, fieldXPath, fieldElement, segmentXmlMessage);
                }
            }

            // Flushes a composite still open after the last mapping child; without this, trailing
            // composite fields would be lost.
            if (compositeElement != null)
            {
                segmentXmlMessage.Add(compositeElement);
            }
        }

        /// <summary>
        /// Picks a source by exact FieldName match. Only the default branch goes through
        /// FormatValue, and ObservationDateTime gets only FormatDate. A blank result then falls
        /// back to the ReplacementValue path, and the Required check runs on whichever value
        /// remains.
        /// </summary>
        public string PopulateField(IDBContext dBContext, ObjectContext objectContext, string fieldName, string fieldXPath, XElement mappingFieldElement, IEntityObject entityObject)
        {
            string fieldValue = "";

            //Special cases for populating fields vs normal recursion
            switch (fieldName)
            {
                case "EncodedFileString":
                    fieldValue = GetEncodedFileString(dBContext, objectContext, mappingFieldElement, entityObject);

                    break;
                case "ObservationDateTime":
                    // DateTime.UtcNow.ToString() uses the current culture and FormatDate parses it
                    // back in that culture; without a DateFormatting attribute the
                    // culture-formatted text is used as it is.
                    fieldValue = FormatDate(mappingFieldElement, DateTime.UtcNow.ToString());

                    break;
                case "PrimaryAccountInsurance":
                    fieldValue = PopulatePrimaryAccountInsuranceValue(objectContext, mappingFieldElement, entityObject);
                    break;
                default:
                    fieldValue = PopulateFieldValue(fieldName, fieldXPath, mappingFieldElement, entityObject);
                    break;
            }

            //Check if the regular fieldName/fieldPath pair yielded a value
            if (string.IsNullOrWhiteSpace(fieldValue))
            {
                //if not, then check against an alternative fieldName/fieldPath. 
                //Needed with segment elements that can be populated by different entities depending on the HL7 event or context (most cases where seq # =  1, see PID segment)
                fieldValue = PopulateFieldValueByReplacementPath(mappingFieldElement, fieldXPath, entityObject);
            }

            // Runs after the fallback, so a field filled only through its ReplacementValue does
            // not raise a Required error.
            ValidateRequiredField(mappingFieldElement, fieldName, fieldXPath, fieldValue);

            return fieldValue;
        }

        /// <summary>
        /// Walks account, then current account period, then the insurance with DisplayOrder 1, and
        /// reads AccountInsuranceFieldName from that insurance. When Required is "True", each
        /// missing step throws; otherwise it returns an empty string.
        /// </summary>
        private string PopulatePrimaryAccountInsuranceValue(ObjectContext objectContext, XElement mappingFieldElement, IEntityObject entityObject)
        {
            string fieldValue = "";

            string accountInsuranceFieldName = GetAttributeValue(mappingFieldElement, "AccountInsuranceFieldName");
            bool required = GetAttributeValue(mappingFieldElement, "Required").Equals("True", StringComparison.OrdinalIgnoreCase);

            // With no field name configured it returns empty even when required; the Required
            // check in PopulateField still applies afterwards.
            if (string.IsNullOrWhiteSpace(accountInsuranceFieldName))
            {
                return "";
            }

            // Only Visit and Attachment entities yield a person uid; any other entity gives an
            // empty string.
            string personUid = GetPersonUid(entityObject);

            if (string.IsNullOrWhiteSpace(personUid))
            {
                if (required)
                {
                    throw new Exception("Error getting person uid for IN1 generation");
                }

                return fieldValue;
            }

            Account account = null;

            // A visit's own account is preferred, so the main-account lookup below runs only for
            // attachments or visits without an account.
            if (entityObject is Visit visit && visit.Account != null)
            {
                account = visit.Account;
            }

            if (account == null)
            {
                // Uses a parameterised filter on the person uid, restricted to accounts flagged
                // IsMain.
                var mainAccounts = new AccountFactory(objectContext).Find(
                    "PersonUid = {0} AND IsMain = 1", 
                    personUid);

                // Only exactly one main account is accepted; zero or several are treated as not
                // found.
                switch (mainAccounts.Count)
                {
                    case 0:
                        if (required)
                        {
                            throw new Exception($"Patient {personUid} does not have a main account");
                        }
                        return fieldValue;
                    case 1:
                        account = mainAccounts[0];
                        break;
                    default:
                        if (required)
                        {
                            throw new Exception($"Patient {personUid} has multiple main accounts.");
                        }
                        return fieldValue;
                }
			}

            // Find the current account period from within the account entity list
            AccountPeriod currentAccountPeriod = account.AccountPeriodAccount
                .Where(p => p.ExpirationDate == null || p.ExpirationDate > DateTime.UtcNow.Date)
                .Where(p => p.EffectiveDate == null || !(p.EffectiveDate > DateTime.UtcNow))
                .OrderByDescending(p => p.ExpirationDate != null ? p.ExpirationDate.DateTime.Date : DateTime.MaxValue)
                .ThenByDescending(p => p.EffectiveDate)
                .FirstOrDefault();

            // The query above keeps periods that have not expired by today's UTC date and are
            // already effective now. It then prefers the latest expiration, with no expiration
            // counting as DateTime.MaxValue, and breaks ties by the latest effective date. For
            // example, an open-ended period beats one expiring next month.
            if (currentAccountPeriod == null)
            {
                if (required)
                {
                    throw new Exception($"Could not find current account period for account {account.AccountUid} with person {personUid}");
                }
            
                return fieldValue;
            }

            // Find the primary insurance from within the current account period entity list
            AccountInsurance primaryAcctInsurance = currentAccountPeriod
                .AccountInsuranceAccountPeriod.FirstOrDefault(aiap => aiap.DisplayOrder == 1);

            if (primaryAcctInsurance == null)
            {
                if (required)
                {
                    throw new Exception($"Could not find primary insurance for account {account.AccountUid} with person {personUid}");
                }
            }

            // GetFieldValueByPropertyPathEntityObject drops the text up to the first dot, so
            // "AccountInsurance.PolicyNumber" is read as "PolicyNumber".
            fieldValue = GetFieldValueByPropertyPathEntityObject(accountInsuranceFieldName, primaryAcctInsurance);

            return fieldValue;
        }

        /// <summary>
        /// A visit reads its patient directly; an attachment goes through its attachment group.
        /// </summary>
        private string GetPersonUid(IEntityObject entityObject)
        {
            if (entityObject is Visit visit)
            {
                return visit.Patient.PersonUid.ToString();
            }
            else if (entityObject is Attachment attachment)
            {
                // The null-conditional chain makes a missing group or patient yield an empty
                // string instead of throwing.
                if (!string.IsNullOrWhiteSpace(attachment?.RelAttachmentGroup?.Patient?.PersonUid.ToString()))
                {
                    return attachment.RelAttachmentGroup.Patient.PersonUid.ToString();
                }
            }

            return "";
        }

        /// <summary>
        /// A CONSTANT_VALUE mapping wins; otherwise the entity's property path is read, but only
        /// for a non-null entity. FormatValue runs on either result, so constants are formatted
        /// too.
        /// </summary>
        public string PopulateFieldValue(string fieldName, string fieldXPath, XElement mappingFieldElement, IEntityObject entityObject)
        {
            string fieldValue = "";

            // Returns an empty string for any name other than CONSTANT_VALUE, which lets the
            // property-path lookup run.
            fieldValue = PopulateConstantValue(mappingFieldElement, fieldName, fieldXPath);

            if (string.IsNullOrWhiteSpace(fieldValue) && entityObject != null)
            {
                fieldValue = GetFieldValueByPropertyPathEntityObject(fieldName, entityObject);
            }

            fieldValue = FormatValue(mappingFieldElement, fieldValue);

            return fieldValue;
        }

        /// <summary>
        /// Strips the entity root: "Patient.Address.City" becomes "Address.City". A name with no
        /// dot keeps its full text, because IndexOf gives -1 and the substring starts at 0.
        /// </summary>
        public string GetFieldValueByPropertyPathEntityObject(string fieldName, IEntityObject entityObject)
        {
            object fieldValue = null;

            //Remove field root that represents the entityObject. E.g. "Visit.PatientLast" -> "PatientLast"
            string fieldPath = fieldName.Substring(fieldName.IndexOf('.') + 1);

            // Any exception from the path lookup is swallowed, so a bad path yields an empty
            // value. That empty value can then trigger the ReplacementValue path or a Required
            // error.
            try
            {
                fieldValue = entityObject.GetPropertyPath(fieldPath, false);
            }
            catch
            {
                //Suppress error so an empty value is returned
            }

            return fieldValue?.ToString() ?? "";
        }

        /// <summary>
        /// Order matters: the date is formatted first so Regex and Select see the formatted text,
        /// and MaxLength runs last so truncation applies to the final value.
        /// </summary>
        public string FormatValue(XElement mappingFieldElement, string value)
        {
            value = FormatDate(mappingFieldElement, value);
            value = ApplyRegex(mappingFieldElement, value);
            value = FormatSelectList(mappingFieldElement, value);
            value = FormatMaxLength(mappingFieldElement, value);

            return value;
        }

        /// <summary>
        /// Keeps only the first match: the pattern "\d+" on "ab123cd45" gives "123". No match
        /// leaves the value unchanged, and an invalid pattern throws from the Regex constructor.
        /// </summary>
        public string ApplyRegex(XElement mappingFieldElement, string value)
        {
            string regexPattern = GetAttributeValue(mappingFieldElement, "Regex");

            if (string.IsNullOrWhiteSpace(regexPattern) || string.IsNullOrEmpty(value))
            {
                return value;
            }

            Regex regex = new Regex(regexPattern);
            Match match = regex.Match(value);

            if (!match.Success)
            {
                return value;
            }

            return match.Value;
        }

        /// <summary>
        /// A blank value or a missing format leaves the value unchanged. Text that
        /// DateTime.TryParse cannot read in the current culture throws rather than passing through
        /// raw.
        /// </summary>
        public string FormatDate(XElement mappingFieldElement, string value)
        {
            string dateFormatting = GetAttributeValue(mappingFieldElement, "DateFormatting");

            if (string.IsNullOrWhiteSpace(value) || string.IsNullOrWhiteSpace(dateFormatting))
            {
                return value;
            }

            DateTime parsedDate;
            bool isParseSuccessful = DateTime.TryParse(value, out parsedDate);

            if (!isParseSuccessful)
            {
                throw new Exception("Could not parse value " + value + " into DateTime. Using format " + dateFormatting);
            }

            value = parsedDate.ToString(dateFormatting);

            return value;
        }

        /// <summary>
        /// ReplacementValue names an alternative field path, such as a different entity root. It is
        /// resolved with the same mapping element, so the same formatting attributes apply, but the
        /// special-case names in PopulateField are not recognised here.
        /// </summary>
        public string PopulateFieldValueByReplacementPath(XElement mappingFieldElement, string fieldXPath,IEntityObject entityObj)
        {
            string replacementValue = GetAttributeValue(mappingFieldElement, "ReplacementValue");

            if (string.IsNullOrWhiteSpace(replacementValue))
            {
                return "";
            }

            //Calls PopulateFieldValue, which does not contain special cases. 
            string fieldValue = PopulateFieldValue(replacementValue, fieldXPath, mappingFieldElement, entityObj);

            return fieldValue;
        }

        /// <summary>
        /// Example: MaxLength 3 turns "ABCDE" into "ABC". A missing attribute, 0, or a negative
        /// number leaves the value whole.
        /// </summary>
        public string FormatMaxLength(XElement mappingFieldElement, string value)
        {
            int? maxLength = mappingFieldElement.Attribute("MaxLength")?.Value.ParseToInt();

            if (maxLength == 0)
            {
                return value;
            }

            if (maxLength != null && maxLength > 0 && value != null && value.Length > maxLength)
            {
                value = value.Substring(0, (int)maxLength);
            }

            return value;
        }

        /// <summary>
        /// Select holds comma-separated "key-value" pairs: with "M-Male,F-Female", the value "F"
        /// becomes "Female". An unmatched value becomes Default if one is set, else stays as it is.
        /// Keys are case-sensitive and not trimmed, each item needs a hyphen for parts[1] to exist,
        /// and a later duplicate key overwrites an earlier one.
        /// </summary>
        public string FormatSelectList(XElement mappingFieldElement, string value)
        {
            string selectAttribute = GetAttributeValue(mappingFieldElement, "Select");
            string defaultAttributeValue = GetAttributeValue(mappingFieldElement, "Default");

            if (string.IsNullOrWhiteSpace(selectAttribute))
            {
                return value;
            }

            Dictionary<string, string> selectList = new Dictionary<string, string>();

            string[] stringArray = selectAttribute.Split(',');

            foreach (string item in stringArray)
            {
                string[] parts = item.Split('-');

                string key = parts[0];
                string replacementValue = parts[1];

                selectList[key] = replacementValue;
            }

            if (selectList.ContainsKey(value))
            {
                return selectList[value];
            }

            if (!string.IsNullOrWhiteSpace(defaultAttributeValue))
            {
                return defaultAttributeValue;
            }

            return value;
        }

        /// <summary>
        /// The name comparison is ordinal and case-sensitive.
        /// </summary>
        public string PopulateConstantValue(XElement mappingFieldElement, string fieldName, string xPath)
        {
            if (!fieldName.Equals("CONSTANT_VALUE"))
            {
                return "";
            }

            string constantValue = GetAttributeValue(mappingFieldElement, "ConstantValue");

            // A CONSTANT_VALUE mapping without a ConstantValue attribute is a configuration error
            // and always throws.
            if (string.IsNullOrWhiteSpace(constantValue))
            {
                throw new Exception("ConstantValue is not defined for " + fieldName + " at " + xPath);
            }

            return constantValue;
        }

        /// <summary>
        /// Required is matched case-insensitively against "True", and a whitespace-only value
        /// counts as not populated.
        /// </summary>
        public void ValidateRequiredField(XElement mappingFieldElement, string fieldName, string fieldXPath, string value)
        {
            bool required = GetAttributeValue(mappingFieldElement, "Required").Equals("True", StringComparison.OrdinalIgnoreCase);

            if(!required)
            {
                return;
            }

            if (required && string.IsNullOrWhiteSpace(value))
            {
                throw new Exception("Required field " + fieldName + " was not populated at path " + fieldXPath);
            }
        }      

        /// <summary>
        /// Returns an empty string for a null element or a missing attribute, so callers can use
        /// ToUpper and Equals without null checks.
        /// </summary>
        public string GetAttributeValue(XElement xElement, string attributeName)
        {
            return xElement?.Attribute(attributeName)?.Value ?? "";
        }

        /// <summary>
        /// A visit yields its rendered note as a PDF, and an attachment yields its stored content,
        /// both in Base64; any other entity yields an empty string.
        /// </summary>
        public string GetEncodedFileString(IDBContext dBContext, ObjectContext objectContext, XElement mappingFieldElement, IEntityObject entityObject)
        {
            string base64String = "";

            if (entityObject is Visit visit)
            {
                base64String = GetVisitNoteBase64String(dBContext, objectContext, visit.VisitUid, mappingFieldElement);
            }

            if (entityObject is Attachment attachment)
            {
                base64String = GetAttachmentBase64String(attachment);
            }

            return base64String;
        }

        /// <summary>
        /// Uses the template uid from the mapping or a system default, and checks the template
        /// exists before rendering. The uid must be GUID text because it is passed to new Guid. An
        /// empty PDF byte array throws instead of sending an empty document.
        /// </summary>
        public string GetVisitNoteBase64String(IDBContext dBContext, ObjectContext objectContext, Guid visitUid, XElement mappingFieldElement)
        {
            string formattingTemplateUid = GetAttributeValue(mappingFieldElement, "FormattingTemplateUid");

            if (string.IsNullOrWhiteSpace(formattingTemplateUid))
            {
                formattingTemplateUid = SystemGuid.RPNVisitFormVersion2Template.ToString();
            }

            ListFormattingTemplate listFormattingTemplate = new ListFormattingTemplateFactory(objectContext)
                .FindFirst("FormattingTemplateUid = {0}", formattingTemplateUid);

            if(listFormattingTemplate == null)
            {
                throw new Exception("Could not find formatting template with uid " + formattingTemplateUid);
            }

            byte[] pdfDocument = new global::FrameworkBO.FormattingTemplates.TemplateInterpreter()
                .InterpretToPDF<global::FrameworkBO.FormattingTemplates.PrmServerTextControl>(dBContext, visitUid, new Guid(formattingTemplateUid), null, null);

            if (!pdfDocument.Any())
            {
                throw new Exception("Error generating base64 visit note string with VisitUid: " + visitUid + " and templateUid: " + formattingTemplateUid);
            }

            string base64String = Convert.ToBase64String(pdfDocument);

            return base64String;
        }

        /// <summary>
        /// Base64-encodes the attachment's stored raw content bytes.
        /// </summary>
        public string GetAttachmentBase64String(Attachment attachment)
        {
            string base64String = Convert.ToBase64String(attachment.RawAttachment.AttachmentContent);

            return base64String;
        }

        /// <summary>
        /// Example: the second OBX mapping gets a child written as &lt;OBX.1
        /// Type="Element"&gt;2&lt;/OBX.1&gt;.
        /// </summary>
        private void PopulateXmlMessageSetId(XElement segmentXmlMessage, Dictionary<string, int> segmentIndex, string segmentType)
        {
            XElement setIdXmlMessage = new XElement(segmentType + ".1")
            {
                Value = segmentIndex[segmentType].ToString()
            };

            setIdXmlMessage.Add(new XAttribute("Type", "Element"));

            segmentXmlMessage.Add(setIdXmlMessage);
        }

        /// <summary>
        /// Changes the passed dictionary in place and returns that same instance.
        /// </summary>
        private Dictionary<string, int> UpdateSegmentIndex(Dictionary<string, int> segmentIndex, string segmentType)
        {
            if (segmentIndex.ContainsKey(segmentType))
            {
                segmentIndex[segmentType]++;
            }
            else
            {
                segmentIndex.Add(segmentType, 1);
            }

            return segmentIndex;
        }

        /// <summary>
        /// The Type="Segment" attribute is what FillEmptyElements uses later to find segments.
        /// </summary>
        private XElement CreateSegmentElement(string segmentType)
        {
            XElement segmentXmlMessage = new XElement(segmentType);
            segmentXmlMessage.Add(new XAttribute("Type", "Segment"));

            return segmentXmlMessage;
        }

        private void SetFieldElementTypeAttribute(XElement fieldElement)
        {
            fieldElement.Add(new XAttribute("Type", "Element"));
        }

        /// <summary>
        /// The XPath text itself becomes the element name, for example &lt;PID.5.1
        /// Type="Element"&gt;.
        /// </summary>
        private XElement CreateFieldElement(string xPath, string value)
        {
            XElement fieldElement = new XElement(xPath) { Value = value };

            SetFieldElementTypeAttribute(fieldElement);

            return fieldElement;
        }

        /// <summary>
        /// Uses the first two dot-separated parts: "PID.5.1" creates a "PID.5" element typed
        /// "Composite Element".
        /// </summary>
        private XElement CreateCompositeElement(string xPath)
        {
            string[] sections = xPath.Split('.');
            var compositeElementName = sections[0] + "." + sections[1];
            XElement compositeElement = new XElement(compositeElementName);
            compositeElement.Add(new XAttribute("Type", "Composite Element"));

            return compositeElement;
        }

        /// <summary>
        /// Exactly two dots marks a component, as in "PID.5.1". "PID.5" (one dot) and "PID.5.1.2"
        /// (three dots) are both placed as plain fields.
        /// </summary>
        public bool IsCompositeElement(string xPath)
        {
            return xPath.Count(c => c == '.') == 2;
        }

        /// <summary>
        /// Compares only the second part: with composite "PID.5", the field "PID.5.2" stays in it,
        /// while "PID.11.1" starts a new composite.
        /// </summary>
        private bool NeedToCreateNewCompositeElement(XElement compositeElement, string fieldXPath)
        {
            var compositeElementPath = compositeElement.Name.ToString().Split('.').Skip(1).FirstOrDefault();
            var fieldXElementPath = fieldXPath.Split('.').Skip(1).FirstOrDefault();

            return compositeElementPath != fieldXElementPath;
        }

        /// <summary>
        /// A composite is held open and added to the segment only when a different field number or
        /// a plain field arrives, which keeps mapping order. PID.5.1, PID.5.2, PID.7 give one PID.5
        /// holding two components followed by PID.7. PID.5.1, PID.7, PID.5.2 give two separate
        /// PID.5 composites.
        /// </summary>
        public XElement AddFieldElementToSegment(bool isCompositeElement, XElement compositeElement, string fieldXPath, XElement fieldElement, XElement segmentXmlMessage)
        {
            if (isCompositeElement)
            {
                if (compositeElement == null)
                {
                    compositeElement = CreateCompositeElement(fieldXPath);
                }
                else if (NeedToCreateNewCompositeElement(compositeElement, fieldXPath))
                {
                    segmentXmlMessage.Add(compositeElement);
                    compositeElement = CreateCompositeElement(fieldXPath);
                }

                compositeElement.Add(fieldElement);
            }
            else if (!isCompositeElement && compositeElement != null)
            {
                // The open composite is flushed before the plain field is added, so it stays ahead
                // of that field in the output.
                segmentXmlMessage.Add(compositeElement);
                compositeElement = null;
            }

            if (!isCompositeElement)
            {
                segmentXmlMessage.Add(fieldElement);
            }

            return compositeElement;
        }

        /// <summary>
        /// For each Type="Segment" element, sorts its dotted children by the number after the first
        /// dot. Every missing number from 1 up to the highest gets an empty element. With PID.1,
        /// PID.3 and PID.5, it inserts PID.2 before PID.3 and PID.4 before PID.5. The part after
        /// the first dot must be an integer, or int.Parse throws.
        /// </summary>
        public void FillEmptyElements(XDocument xmlMessage)
        {
            var segmentElements = xmlMessage.Descendants().Where((e) => GetAttributeValue(e, "Type").Equals("Segment"));

            foreach (var segmentElement in segmentElements)
            {
                var sequencedComponentElements = segmentElement.Elements()
                    .Where(e => e.Name.LocalName.Contains("."))
                    .OrderBy(e => int.Parse(e.Name.LocalName.Split('.')[1]))
                    .ToList();

                // -1 means no numbered children, so the fill loop does not run.
                int maxCompositeSequenceNumber = sequencedComponentElements.Any()
                    ? sequencedComponentElements.Max(e => int.Parse(e.Name.LocalName.Split('.')[1]))
                    : -1;

                for (int i = 1; i <= maxCompositeSequenceNumber; i++)
                {
                    string elementName = $"{segmentElement.Name.LocalName}.{i}";

                    XElement existingElement = sequencedComponentElements
                        .FirstOrDefault(e => e.Name.LocalName == elementName);

                    if (existingElement == null)
                    {
                        XElement newElement = new XElement(elementName, new XAttribute("Type", "Element"));

                        // The list is sorted, so the first entry numbered above i is the correct
                        // sibling to insert before.
                        XElement nextHigherElement = sequencedComponentElements
                            .FirstOrDefault(e => int.Parse(e.Name.LocalName.Split('.')[1]) > i);

                        if (nextHigherElement != null)
                        {
                            nextHigherElement.AddBeforeSelf(newElement);
                        }
                        else
                        {
                            segmentElement.Add(newElement);
                        }

                        // Adding the new element to the list stops it from being created again.
                        // Appending it unsorted does no harm, because its number is below every
                        // later i.
                        sequencedComponentElements.Add(newElement);
                    }
                }
            }
        }


    }
}
