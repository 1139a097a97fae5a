using cyviRix.Prm.BusinessObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Turns each data row of a delimited file into its own inbound HL7Message, then marks the
    /// source message as successful.
    /// </summary>
    public class ADTLLC_CSVADTProcessor : ProcessorMessageBase, IInterfaceProcessor
    {
        private LogError logErrors;

        public ADTLLC_CSVADTProcessor()
        {
            logErrors = new LogError();
        }

        public bool HandleErrors { get { return true; } }

        /// <summary>
        /// The first failing row stops the run, and the source message is then never marked
        /// successful.
        /// </summary>
        public void ConsumeMessage(Neo.Core.ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            if (string.IsNullOrEmpty(((MessagesToConsumeBase)message).HL7PartnerMessage.FieldMappingTable))
            {
                throw new Exception("ADT_LLC CSV Processor: FieldMappingTable not found.");
            }

            XmlDocument fieldMapping = new XmlDocument();
            // LoadXml throws on a malformed mapping table, before any row is read.
            fieldMapping.LoadXml(((MessagesToConsumeBase)message).HL7PartnerMessage.FieldMappingTable.ToString());

            //parse the field mapping table for a few key fields
            string delimiter = GetMessageOptionValue(fieldMapping, "Delimiter");
            string partnerMessageUid = GetMessageOptionValue(fieldMapping, "HL7PartnerMessageUid");

            //error checking
            if (string.IsNullOrEmpty(delimiter))
            {
                throw new Exception("ADT_LLC CSV Processor: Delimiter not set in FieldMappingTable");
            }
            // This value is later passed to new Guid, so anything that is not a GUID text throws a
            // FormatException there.
            if (string.IsNullOrEmpty(partnerMessageUid))
            {
                throw new Exception("ADT_LLC CSV Processor: HL7PartnerMessageUid not set in FieldMappingTable.");
            }

            ///////////////////////////////////////////////////////////////
            // Get the partner message
            ///////////////////////////////////////////////////////////////
            HL7PartnerMessage PartnerMessage = new HL7PartnerMessageFactory(objectContext).FindFirst(
                "HL7PartnerMessageUid = {0}", new Guid(partnerMessageUid));
            if (PartnerMessage == null)
            {
                throw new Exception("ADT_LLC CSV Processor: HL7PartnerMessage " + partnerMessageUid + " could not be found.");
            }
            ///////////////////////////////////////////////////////////////

            string[] lines = ((MessagesToConsumeBase)message).XmlMessage.Split(separators);

            // First line is header info, and we do not need that line
            List<string> linesList = lines.ToList<string>();
            // Split always returns at least one element, so this never fails; a message with no
            // line breaks yields no data rows.
            linesList.RemoveAt(0);

            // Counts only rows that reach the end of the loop body. Skipped empty rows do not
            // advance it, so the reported row number counts non-empty data rows from 1.
            int count = 1;

            // Loop through each row / patient demographice in the csv file, set in the fieldmapping table
            foreach (string linetoSplit in linesList)
            {
                try
                {
                    // Strips the trailing '\r' that CRLF files leave on each row. Spaces are kept
                    // and count as content.
                    string cleanline = linetoSplit.Trim(new char[] { '\t', '\n', '\r' });
                    // Only the first character of the delimiter setting is used, so "||" splits on
                    // '|'.
                    List<string> fieldsList = cleanline.Split(delimiter[0]).ToList<string>();

                    // SOLLATRA_LLC_105: ADT IMPORT - Do not consume entire row if empty.
                    if (AllColumnsEmpty(fieldsList))
                        continue;

                    // Get a list of the CSVFields & Values
                    List<FieldValues> valueList = CreateValuesList(fieldsList, fieldMapping);
                    XmlDocument messageXml = CreateMessageXml(PartnerMessage, valueList);

                    CreateHL7(objectContext, messageXml, PartnerMessage);
                }
                catch (Exception e)
                {
                    // Only the message text is kept, so the original exception type and stack
                    // trace are lost.
                    throw new Exception("CSV Processor: error processing row " + count + ": " + e?.Message);
                }
                count += 1;
            }
            // Reached only when every row has been processed without an exception.
            LogError.SetMessageSuccess(objectContext, ((MessagesToConsumeBase)message).HL7MessageUid);
        }

        // SOLLATRA_LLC_105: ADT IMPORT - Used to prevent consuming any row that is completely empty
        private bool AllColumnsEmpty(List<string> values)
        {
            // A blank line or a row of bare delimiters such as ",,," is all empty strings and is
            // skipped. A column holding only spaces counts as filled.
            foreach (var column in values)
            {
                if (!string.IsNullOrEmpty(column))
                    return false;
            }
            return true;
        }

        // SOLLATRA - Created for ADT Import, which used the DD/MM/YYYY format by default
        private string FormatDateForHL7(string stringDate)
        {
            // Only values containing '/' or '-' are parsed. Anything else, such as an eight-digit
            // value with no separators, is returned unchanged.
            if (!string.IsNullOrEmpty(stringDate))
            {
                if (stringDate.Contains("/") || stringDate.Contains("-"))
                {
                    DateTime newDate = DateTime.MinValue;
                    // TryParse uses the current culture, so whether the first number is read as
                    // day or month depends on the machine's culture settings.
                    bool parseResult = DateTime.TryParse(stringDate, out newDate);
                    if (parseResult)
                    {
                        try
                        {
                            // Any time part of the parsed value is dropped.
                            stringDate = newDate.ToString("yyyyMMdd");
                        }
                        catch
                        {
                            throw new Exception("Could not convert date " + stringDate + " to yyyyMMdd format");
                        }
                    }
                    else
                    {
                        throw new Exception("Could not parse date " + stringDate);
                    }
                }
            }
            return stringDate;
        }

        // Helper class to hold the CSV field values as we create the message XML
        public class FieldValues
        {
            public string name;
            public string location;
            public string value;

            public FieldValues()
            {
            }

            public FieldValues(string _name, string _location, string _value)
            {
                name = _name;
                location = _location;
                value = _value;
            }
        }

        // Create a list of the field values as they will be placed in the messageXml
        // using the field mapping passed in
        public List<FieldValues> CreateValuesList(List<string> fieldsList, XmlDocument fieldmapping)
        {
            // Column i is paired with the i-th child node of the root element. Values are
            // matched by position, not by header text.
            List<FieldValues> valueList = new List<FieldValues>();

            // loop through each field in the fieldslist as defined in the Field Mapping table
            for (int i = 0; i < fieldsList.Count; i++)
            {
                // Columns beyond the number of mapping nodes return null here and are dropped.
                if (fieldmapping.DocumentElement.ChildNodes[i] != null)
                {
                    // Nodes without attributes, such as comments, still use up an index and shift
                    // the pairing of later columns.
                    if (fieldmapping.DocumentElement.ChildNodes[i]?.Attributes != null)
                    {
                        FieldValues newFieldValueObject = new FieldValues();
                        // Header is required; a mapping node without it throws, which fails the
                        // whole row. Without HL7Field the value is kept but never placed in the
                        // message.
                        newFieldValueObject.name = fieldmapping.DocumentElement.ChildNodes[i].Attributes["Header"].Value;
                        newFieldValueObject.location = fieldmapping.DocumentElement.ChildNodes[i].Attributes["HL7Field"]?.Value;
                        string defaultValue = fieldmapping.DocumentElement.ChildNodes[i].Attributes["DefaultValue"]?.Value;
                        string dateFormat = fieldmapping.DocumentElement.ChildNodes[i].Attributes["DateFormatting"]?.Value;
                        string additionalFields = fieldmapping.DocumentElement.ChildNodes[i].Attributes["AdditionalFields"]?.Value;

                        newFieldValueObject.value = fieldsList[i];

                        // SOLLATRA - if a Default Value is specified in the mapping and the field is empty, use the default value
                        // otherwise use the default value is there is no value assigned
                        if (string.IsNullOrEmpty(newFieldValueObject.value) && !string.IsNullOrEmpty(defaultValue))
                        {
                            newFieldValueObject.value = defaultValue;
                        }

                        // format the values for the date Date Format defined in the Field Mapping as needed
                        if (!string.IsNullOrEmpty(newFieldValueObject.value) && !string.IsNullOrEmpty(dateFormat))
                        {
                            // Reformat any date field as needed.
                            newFieldValueObject.value = FormatDateForHL7(newFieldValueObject.value);
                        }

                        // Add the new Field value to the list
                        valueList.Add(newFieldValueObject);

                        //Check the field mapping to see if additional fields are specified
                        if (!string.IsNullOrEmpty(additionalFields))
                        {
                            // Entries are not trimmed. A space after a comma becomes part of the
                            // element name, and CreateElement rejects it.
                            List<string> aFields = additionalFields.Split(',').ToList<string>();

                            foreach(string aField in aFields)
                            {
                                // Each extra location gets the same value, already defaulted and
                                // date-formatted.
                                FieldValues newAdditionalFieldValues = new FieldValues(newFieldValueObject.name, aField, newFieldValueObject.value);

                                // Add the new Field value to the list
                                valueList.Add(newAdditionalFieldValues);
                            }
                        }
                    }
                }
            }
            return valueList;
        }

        // Create a new XML Message from the HL7PartnerMessage Field Mapping Table 
        public XmlDocument CreateMessageXml(HL7PartnerMessage PartnerMessage, List<FieldValues> fieldValues)
        {
            XmlDocument xmlDocument = null;

            // The comparison is case-sensitive. Any other type returns null, and CreateHL7 then
            // throws on it, failing the row.
            if (PartnerMessage.MessageType.Equals("ADT"))
            {
                xmlDocument = CreateMessageXmlADT(fieldValues);
            }
            else if (PartnerMessage.MessageType.Equals("DFT"))
            {
                xmlDocument = CreateMessageXmlDFT(fieldValues);
            }

            return xmlDocument;
        }

        //创建 ADT XML Message
        public XmlDocument CreateMessageXmlADT(List<FieldValues> fieldValues)
        {
            XmlDocument doc = new XmlDocument();

            var msh = doc.CreateElement("MSH");

            var attr = doc.CreateAttribute("guid");
            // A fresh GUID on MSH gives every generated row its own identifier.
            attr.Value = Guid.NewGuid().ToString();

            msh.Attributes.Append(attr);

            // put the MSH (Header) in the top of the document
            doc.AppendChild(msh);

            // Create the PID node
            var pid = doc.CreateElement("PID");
            var gt1 = doc.CreateElement("GT1");
            var in1 = doc.CreateElement("IN1");
            var aut = doc.CreateElement("AUT");


            foreach (FieldValues v in fieldValues)
            {
                // The location is used as the element name, so it must be a valid XML name such as
                // "PID.5".
                if (!string.IsNullOrEmpty(v.location))
                {
                    // only PID, GT1 and IN1 are supported at this time
                    // This should handle any ADT-based message
                    // for VXU Messages, we need to support the NK1 and RXA segments
                    // Now supporting AUT Segment (Auto HCFA)

                    // attempt to use the segment specified + rep as the element name in the XML document
                    var node = doc.CreateElement(v.location);
                    node.InnerText = v.value;

                    // Matching is by substring in the order PID, GT1, IN1, AUT, and the first
                    // match wins. A location matching none of them is created but never attached.
                    if (v.location.Contains("PID"))
                    {
                        pid.AppendChild(node);
                        
                    }
                    else if (v.location.Contains("GT1"))
                    {
                        gt1.AppendChild(node);
                    }
                    else if (v.location.Contains("IN1"))
                    {
                        in1.AppendChild(node);
                    }
                    // AUT Segment (Auto HCFA) <SOLLATRA_LLC_007>
                    else if (v.location.Contains("AUT"))
                    {
                        aut.AppendChild(node);
                    }
                }
            }

            // attach the PID to the end of the document
            msh.AppendChild(pid);
            // Segments are always attached in this order, whatever the column order. Segments with
            // no fields are still emitted as empty elements.
            msh.AppendChild(gt1);
            msh.AppendChild(in1);
            msh.AppendChild(aut);  // AUT Segment (Auto HCFA) <SOLLATRA_LLC_007>

            return doc;
        }
        
        //SOLLATRA_LLC_027 - HAR-53 to enable DFT A08
        private XmlDocument CreateMessageXmlDFT(List<FieldValues> fieldValues)
        {
            XmlDocument doc = new XmlDocument();

            var msh = doc.CreateElement("MSH");

            var attr = doc.CreateAttribute("guid");
            attr.Value = Guid.NewGuid().ToString();

            msh.Attributes.Append(attr);

            // put the MSH (Header) in the top of the document
            doc.AppendChild(msh);

            // Create the PID node
            var pid = doc.CreateElement("PID");
            var pv1 = doc.CreateElement("PV1");
            var ft1 = doc.CreateElement("FT1");
            var dg1 = doc.CreateElement("DG1");
            var nte = doc.CreateElement("NTE");
            var ub = doc.CreateElement("UB");


            XmlElement ft1_19 = null;

            foreach (FieldValues v in fieldValues)
            {
                if (!string.IsNullOrEmpty(v.location))
                {
                    // attempt to use the segment specified + rep as the element name in the XML document
                    var node = doc.CreateElement(v.location);
                    node.InnerText = v.value;

                    if (v.location.Contains("PID"))
                    {
                        pid.AppendChild(node);

                    }
                    else if (v.location.Contains("PV1"))
                    {
                        pv1.AppendChild(node);
                    }
                    // Transaction Code
                    else if (v.location.Contains("FT1"))
                    {
                        // Transaction Code
                        if (v.location.Contains("FT1.19"))
                        {
                            // All FT1.19 values share one FT1.19 wrapper, in column order. Two
                            // FT1.19 columns give one FT1.19 holding two child elements.
                            if (ft1_19 == null)
                            {
                                ft1_19 = doc.CreateElement("FT1.19");
                                ft1.AppendChild(ft1_19);
                            }

                            ft1_19.AppendChild(node);
                        }
                        else
                        {
                            ft1.AppendChild(node);
                        }
                    }
                    // Diagnoses
                    else if (v.location.Contains("DG1"))
                    {
                        dg1.AppendChild(node);
                    }
                    // NOTES
                    else if (v.location.Contains("NTE"))
                    {
                        nte.AppendChild(node);
                    }
                    // Hospital CHARGE Info
                    else if (v.location.Contains("UB"))
                    {
                        ub.AppendChild(node);
                    }
                }
            }

            // attach the PID to the end of the document
            msh.AppendChild(pid);
            // Segments are attached in a fixed order, and empty ones are still emitted.
            msh.AppendChild(pv1);
            msh.AppendChild(ft1);
            msh.AppendChild(dg1);
            msh.AppendChild(nte);
            msh.AppendChild(ub);

            return doc;
        }
        

        // Create the HL7 Message Record from the XML
        public void CreateHL7(Neo.Core.ObjectContext oc, XmlDocument messageXml, cyviRix.Prm.BusinessObject.HL7PartnerMessage PartnerMessage)
        {
            // create the entity
            cyviRix.Prm.BusinessObject.HL7Message hl7 = new cyviRix.Prm.BusinessObject.HL7MessageFactory(oc).CreateObject();

            hl7.HL7PartnerMessage = PartnerMessage;
            hl7.XmlMessage = messageXml.OuterXml;
            hl7.RawMessage = messageXml.OuterXml;
            hl7.Status = HL7MessageStatus.A01;
            hl7.LastModifiedDate = DateTime.Now;
        }
        internal static readonly char[] separators = new char[] { '\n', '\t' };
    }
}
