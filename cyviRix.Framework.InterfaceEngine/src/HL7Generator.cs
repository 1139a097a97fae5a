/*
 * Builds an XML form of an HL7 message from entity objects, driven by a field mapping document and
 * an optional find table mapping taken from a message definition. The constructor loads both
 * mappings and creates a root node named by message type plus event. Each Generate call reads the
 * mapping entries for one segment and keeps those whose BusinessObject matches the data type. For
 * each kept entry it resolves a value through a caller delegate, a property path, or a find table
 * lookup by Uid, then writes it into one element per comma-separated XPath. Repeated calls
 * accumulate segments in the same message, read back through XmlMessage.
 */
using System;
using System.Xml;
using cyviRix.Framework.Xml;
using Neo.Core;
using cyviRix.Framework.Util;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// Triggers or Events should create objects for the event and fire hl7 generators.
    /// </summary>
    public class HL7Generator
	{
        protected MessageXmlDefinition messageXmlDefintion;
        /// <summary>
        /// Null when the definition has no find table mapping; GetMappedFieldValue then goes
        /// straight to loading the object.
        /// </summary>
        protected XmlLib xmlFindTableMapping;
        protected XmlLib xmlFieldMapping;
        /// <summary>
        /// Message being built; every Generate call appends to it, so one instance gathers all
        /// segments of one message.
        /// </summary>
        protected XmlLib xmlMessage;

        /// <summary>
        /// Constructor takes a message definition holding the field mapping and the find table mapping.
        /// </summary>
        /// <param name="messageXmlDefintion">The message definition to generate from.</param>
        public HL7Generator(MessageXmlDefinition messageXmlDefintion)
		{            
            this.messageXmlDefintion = messageXmlDefintion;
            xmlFieldMapping = new XmlLib(messageXmlDefintion.FieldMappingTable);
            if (messageXmlDefintion.FindTableMappingXml != null)
            {
                xmlFindTableMapping = new XmlLib(messageXmlDefintion.FindTableMappingXml);
            }
            else
            {
                xmlFindTableMapping = null;
            }
            xmlMessage = new XmlLib();
            xmlMessage.Create("XmlStructure");
            // Root name joins type and event, e.g. type ADT and event A01 give ADTA01.
            XmlNode n = xmlMessage.Add(messageXmlDefintion.MessageType+messageXmlDefintion.MessageEvent);
            xmlMessage.SetNode(n);
        }

        public void Generate(string segment)
        {
            Generate(null, segment, null, null, null);
        }

        public void Generate(string segment, IEntityObject data)  
        {
            // The runtime class name of data selects the mapping entries, so it must equal their
            // BusinessObject attribute exactly; null data throws here.
            Generate(null, segment, data.GetType().Name, data, null);            
        }

        public void Generate(XmlElement element, string segment, IEntityObject data)
        {
            Generate(element, segment, data.GetType().Name, data, null);            
        }

        /// <summary>
        /// Lets a caller supply values itself; when given, it takes precedence over both the
        /// property path and the find table lookup.
        /// </summary>
        public delegate string GetFieldValueDelegate(string fieldName, string formatString, object data);

        public void Generate(XmlElement element, string segment, string dataType, object data, GetFieldValueDelegate getFieldValue)
        {
            // Segment is inserted into the XPath as-is, e.g. PID selects HL7Segment[@type='PID'].
            XmlNode fieldnodes = xmlFieldMapping.GetNode("HL7Segment[@type='" + segment + "']");
            
            if (fieldnodes == null)
            {
                // A segment with no mapping adds nothing and raises no error.
                return;
            }
            // Children are cast to XmlElement, so a comment or text node inside the segment
            // mapping raises an InvalidCastException.
            foreach (XmlElement n in fieldnodes.ChildNodes)
            {
                string businessObject = n.GetAttribute("BusinessObject");
                // With a data type, only entries whose BusinessObject equals it pass; with none,
                // only blank ones do, e.g. dataType Patient and BusinessObject "" is skipped.
                if (dataType != null || StringLib.IsTrimmedStringEmpty(businessObject))
                {
                    if (dataType == businessObject || (dataType == null && StringLib.IsTrimmedStringEmpty(businessObject))) // should always match on business object type.
                    {
                        string fieldName = n.GetAttribute("FieldName");
                        string findTableName = n.GetAttribute("FindTableName");
                        string formatting = n.GetAttribute("Fortmatting");
                        string xPath = n.GetAttribute("XPath");
                        if (StringLib.IsTrimmedStringEmpty(fieldName))
                        {
                            // Thrown outside the try, so it is not rewrapped; fields already
                            // written by this call stay in the message.
                            throw new ProcessorException("The field name was invalid in the node " + n.OuterXml);
                        }
                        
                        // Any failure while resolving or writing, such as a Uid that is not a
                        // Guid, is rethrown as ProcessorException carrying the field name.
                        try
                        {
                            string value;
                            if (getFieldValue != null)
                            {
                                value = getFieldValue(fieldName, formatting, data);
                            }
                            else if (StringLib.IsTrimmedStringEmpty(findTableName))
                            {
                                value = GetFieldValue(fieldName, formatting, data);
                            }
                            else
                            {
                                // Names the table the object is loaded from when the find table
                                // has no mapped value.
                                string findBusinessObject = n.GetAttribute("FindBusinessObject");
                                 
                                value = GetMappedFieldValue(fieldName, findTableName, findBusinessObject, data);
                            }
                            if (value == null)
                            {
                                // A null value skips the field so no element is created; an empty
                                // string is still written.
                                continue;
                            }
                            // One value can go to several places, e.g. "PID.3.1,PID.4.1" writes it
                            // twice; a missing XPath attribute yields one empty path.
                            string[] xPaths = xPath.Split(',');
                            foreach (string xPathForElement in xPaths)
                            {
                                XmlElement e = null;
                                if (element == null)
                                {
                                    // Without an element, the path is added under the segment
                                    // name; otherwise under the given element, such as one from
                                    // AddSegment.
                                    e = xmlMessage.AddElement(segment, xPathForElement);
                                }
                                else
                                {
                                    e = xmlMessage.AddElement(element, null, xPathForElement);
                                }
                                SetFieldAttributes(e);

                                xmlMessage.SetElementCData(e, value);
                            }
                        }
                        catch (Exception e)
                        {
                            throw new ProcessorException(fieldName, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The returned element can be passed to Generate so fields go beneath it.
        /// </summary>
        public XmlElement AddSegment(string segment)
        {
            return xmlMessage.Add(segment);
        }

        public XmlLib XmlMessage
        {
            get { return xmlMessage; }
        }

        /// <summary>
        /// Only DateTime and int use formatString; other types, or a blank format, fall back to
        /// ToString, e.g. 7 with "D3" gives "007".
        /// </summary>
        public static string Formatter(string formatString, object value)
        {
            if (value == null)
            {
                return null;
            }

            if (StringLib.IsTrimmedStringEmpty(formatString))
            {
                return (value.ToString());
            }

            if (value is DateTime)
            {
                return (((DateTime)value).ToString(formatString));
            }

            if (value is int)
            {
                return (((int)value).ToString(formatString));
            }

            return (value.ToString());
        }

        /// <summary>
        /// This method will check the dot notation path provided and get the value from the data provided
        /// </summary>
        /// <param name="fieldName">dot notation path may include xpath indexes</param>
        /// <param name="formatString">The format applied to the value.</param>
        /// <param name="data">The underlying data object to resolve the path to.</param>
        /// <returns>A value formatted as a string</returns>
        public static string GetFieldValue(string fieldName, string formatString, object data)
        {
            if (!(data is IEntityObject))
            {
                // Generate treats this null as "skip the field".
                return null;
            }
            IEntityObject o = (IEntityObject)data;
            object propertyValue = o.GetPropertyPath(fieldName, false);

            return Formatter(formatString, propertyValue);
        }

        protected XmlNodeList GetFields(string segment)
        {
            return xmlFieldMapping.GetNodes("HL7Segment[@type='" + segment + "']");
        }

        protected string GetMappedFieldValue(string fieldName, string findTableName, string businessObject, object data)
         {
             // objectpath.fieldname
            if (!(data is IEntityObject))
            {
                return null;
            }
            string mappedValue = null;
            IEntityObject o = (IEntityObject)data;
            // Everything but the last name forms the Uid path, e.g. "Patient.Doctor.Name" loads
            // Name using Patient.DoctorUid; a bare "Name" uses path Uid.
            string[] names = fieldName.Split('.');

            string fieldToLoad = names[names.Length - 1];
            string path = "";
            for (int i = 0; i < (names.Length - 1); i++)
            {
                if (i > 0)
                {
                    path += ".";
                }
                path += names[i];
            }
            path += "Uid";

            object uidValue = o.GetPropertyPath(path, false);
            if (uidValue == null)
            {
                return null;
            }
            // A non-Guid value throws InvalidCastException, which Generate wraps.
            Guid uid = (Guid)uidValue;

            if (xmlFindTableMapping != null)
            {
                // Items are matched on the Guid's default hyphenated lowercase text, so uid
                // attributes must be written that way.
                XmlElement e = (XmlElement)xmlFindTableMapping.GetNode(findTableName + "/item[@uid='" + uid.ToString() + "']");
                if (e != null)
                {
                    mappedValue = e.GetAttribute("mappedvalue");
                } 
            }
            // A missing or blank mapped value falls back to loading the object and reading the
            // last path name.
            if (StringLib.IsTrimmedStringEmpty(mappedValue))
            {
                IEntityObject so = o.Context.GetObjectFromTable(businessObject, new object[] { uid }, null, ObjectContext.LoadRules.ObjectFirst );
                if (so == null )
                {
                    return null;
                }
                mappedValue = so.GetProperty(fieldToLoad).ToString();
            }
            return mappedValue;
        }

        protected void SetFieldAttributes(XmlElement e)
        {
            // Element names carry their position, e.g. PID.3.1 sets Field 3 and Component 1; a
            // bare PID sets neither.
            string[] names = e.Name.Split('.');
            if (names.Length >= 2)
            {
                e.SetAttribute("Field", names[1]);
            }
            if (names.Length >= 3)
            {
                e.SetAttribute("Component", names[2]);
            }
        }
    }
}
