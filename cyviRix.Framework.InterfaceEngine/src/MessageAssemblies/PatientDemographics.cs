/*
 * Copies custom ZPD segment values from an HL7 message into a patient's UserDefinedXml. ProcessZPD
 * reads every ZPD field mapping under DFT in the mapping document, turns each FieldName into an
 * XPath and pairs it with the message value. ProcessPatientUserDefinedXml then loads the patient's
 * existing XML, or a bare root built from the first XPath when that is blank. It creates any
 * missing element or attribute along each path through ValidateCustomNodes, writes each value as
 * the node's text and stores the result back on the patient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class PatientDemographics
    {
        public static void ProcessZPD(Patient patient, XmlDocument xMapping, XmlDocument xMessage)
        {
            var commonMapping = new Dictionary<string, string>();

            var customPatientNodes = xMapping.SelectNodes("//DFT/HL7Segment[@type='ZPD']/HL7FieldMapping");
            // With no ZPD mappings the patient is left unchanged.
            if (customPatientNodes == null|| customPatientNodes.Count == 0)
            {
                return;
            }
            
            foreach (XmlNode hl7FieldMapping in customPatientNodes)
            {
                var fieldName = hl7FieldMapping.Attributes["FieldName"].Value;
                
                if (string.IsNullOrWhiteSpace(fieldName))
                {
                    var xPath = hl7FieldMapping.Attributes["XPath"]?.Value;
                    throw new Exception("FieldMappingTable contains an empty FieldName where xPath: " + xPath);
                }

                var xPath2 = GenerateXPath(fieldName);
                // CommonBase looks up the value for this field in the message using the mapping
                // document.
                var msgVal = CommonBase.GetMessageValue(fieldName, xMapping, xMessage);

                // Add throws ArgumentException if two FieldNames produce the same XPath.
                commonMapping.Add(xPath2, msgVal);
            }
                      
            ProcessPatientUserDefinedXml(patient, commonMapping);
        }

        private static string GenerateXPath(string fieldName)
        {
            // For example, UserDefinedXml.Root.Name becomes /.Root.Name and then //Root/Name, so
            // the prefix and the dot after it make the leading double slash.
            var xpath = fieldName.Replace("UserDefinedXml", "/");
            xpath = xpath.Replace('.', '/');
            return xpath;
        }

        private static void ProcessPatientUserDefinedXml(Patient patient, Dictionary<string, string> mapping)
        {

            var xmlDoc = new XmlDocument();

            try
            {
                // The user defined xml should have at least a root element.
                // If not, the root element is taken from the first mapped xPath.
                string xPatExternalInformation = (!string.IsNullOrWhiteSpace(patient.UserDefinedXml)) ? patient.UserDefinedXml : GetRootNode(mapping);
                // Malformed XML is rethrown with the patient's ExternalID and the raw XML for
                // context.
                xmlDoc.LoadXml(xPatExternalInformation);
            }
            catch (XmlException ex)
            {
                var sErr = string.Format("Patient.ExternalId: '{0}' has invalid xml structure: '{1}'", patient.ExternalID,  patient.UserDefinedXml);
                throw new Exception(sErr, ex);
            }

            foreach (KeyValuePair<string, string> pair in mapping)
            {
                    var xPath = pair.Key;
                    XmlNode xNode = ValidateCustomNodes(ref xmlDoc, xPath);

                    // Selected again because ValidateCustomNodes returns null for an attribute
                    // path; this lookup finds the attribute itself, so setting InnerText sets its
                    // value.
                    xNode = xmlDoc.SelectSingleNode(xPath);
                    if (xNode == null)
                    {
                        throw new XmlException("xPath = " + xPath + ", xmlDoc = " + xmlDoc.InnerXml);
                    }

                    // InnerText replaces any child content of an element with the mapped value.
                    xNode.InnerText = pair.Value;
            }

            // The whole updated document replaces the patient's previous XML.
            patient.UserDefinedXml = xmlDoc.InnerXml;
        }


        /// <summary>
        /// Retrieves the root node from the first key-value pair of the provided mapping dictionary.
        /// </summary>
        /// <param name="mapping">The dictionary containing key-value pairs of XPath mappings.</param>
        /// <returns>The root node extracted from the first key in the mapping dictionary.</returns>
        private static string GetRootNode(Dictionary<string, string> mapping)
        {
            if (mapping == null || mapping.Count == 0)
            {
                throw new Exception("Mapping Dictionary is empty, validate FMT ZPD segment format");
            }
            
            var key = mapping.First().Key;
            
            // Index 2 is the first name after the leading double slash: //Root/Name splits into
            // two empty parts, then Root and Name.
            var rootNode = key.Split('/')[2]; 
            
            if (string.IsNullOrWhiteSpace(rootNode))
            {
                throw new Exception("Invalid rootNode in xPath: " + key);
            }

            // An empty element such as <Root/> is enough for LoadXml to give a document with that
            // root.
            return $"<{rootNode}/>";
        }
        
        private static XmlNode ValidateCustomNodes(ref XmlDocument xmlDoc, string xPath)
        {
            var tag = xPath.Split('/');
            var tagName = tag[tag.Length - 1];
            // Fewer than four parts means a top-level path such as //Root. If that node is
            // missing, it is appended to the document itself, which XmlDocument accepts only while
            // there is no root element yet.
            var basePathLength = tag.Length < 4;

            if (basePathLength)
            {
                XmlNode xmlNode = xmlDoc.SelectSingleNode(xPath);
                if (xmlNode != null)
                    return xmlNode;
                xmlNode = xmlDoc.CreateElement(tagName);
                xmlDoc.AppendChild(xmlNode);

                return xmlNode;
            }

            var parentPath = string.Join("/", tag.Take(tag.Count() - 1));
            // Recursing on the parent path first makes every ancestor exist before the last step
            // is added; for example, //Root/A/B ensures //Root/A, which in turn ensures //Root.
            var parentNode = ValidateCustomNodes(ref xmlDoc, parentPath);
            // A last step that starts with @ names an attribute on the parent element; the cast
            // assumes that parent is an element.
            var isAttribute = (tagName[0] == '@');

            if (isAttribute)
            {
                SetAttribute((XmlElement)parentNode, tagName.Substring(1));
                // Returns null for attributes, so the caller selects the node again.
                return null;
            }

            var xmlNode2 = xmlDoc.SelectSingleNode(xPath);
            if(xmlNode2 != null)
                return xmlNode2;

            xmlNode2 = xmlDoc.CreateElement(tagName);
            parentNode.AppendChild(xmlNode2);

            return xmlNode2;
        }

        private static void SetAttribute(XmlElement element, string attribute)
        {
            // An existing attribute keeps its value here; the caller then overwrites it with the
            // mapped value.
            if (element.Attributes[attribute] == null)
                element.SetAttribute(attribute, string.Empty);
        }

    }
}
