using System.Collections.Generic;
using System.Xml;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Base of the SIU (scheduling) processors: the loaded mapping and message, the patient of the
    /// message's PID segment and the NTE reason text.
    /// </summary>
    public class SIUBase : ProcessorMessageBase
    {
        protected XmlDocument xMapping = new XmlDocument();
        protected XmlDocument xMessage = new XmlDocument();

        /// <summary>
        /// The patient named by the PID segment (external id, SSN, names, birth date: the matching pairs of
        /// ProcessorMessageBase.FindPatient), or null when none or several match.
        /// </summary>
        protected Patient FindPatient()
        {
            var targets = new PatientMatchTargets(new Dictionary<string, string>
            {
                { "ExternalID", PIDValue("Patient.Person.ExternalID") },
                { "SocialSecurityNumber", PIDValue("Patient.Person.SocialSecurityNumbe") },
                { "LastName", PIDValue("Patient.Person.LastName") },
                { "FirstName", PIDValue("Patient.Person.FirstName") },
                { "BirthDate", PIDValue("Patient.Person.Birthdate") }
            });
            Patient patient;
            string errorMessage;
            return FindPatient(targets, out patient, out errorMessage) ? patient : null;
        }

        private string PIDValue(string fieldName)
        {
            return GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='PID']/HL7FieldMapping[@FieldName='" + fieldName + "']", xMapping), xMessage);
        }

        /// <summary>
        /// The reason text. When several nodes match, they are joined with spaces if the mapping's NTE
        /// segment has Append="true" as its second attribute, else the last one is used; a missing
        /// ".1" path falls back to its parent's text.
        /// </summary>
        protected string GetHL7FieldValueReason(string sXPath, XmlDocument xDocument, XmlDocument xField)
        {
            if (sXPath == "")
            {
                return "";
            }

            XmlNodeList nodes = xDocument.SelectNodes(sXPath);
            XmlNode node = xDocument.SelectSingleNode(sXPath);
            if (nodes.Count > 1)
            {
                XmlElement segment = (XmlElement)xField.SelectSingleNode("//SIU/HL7Segment[@type='NTE']");
                if (segment.Attributes.Count == 2 && segment.Attributes[1].Name == "Append" && segment.Attributes["Append"].InnerText.ToLower() == "true")
                {
                    string reason = "";
                    foreach (XmlNode n in nodes)
                    {
                        reason = reason + " " + n.InnerText;
                    }
                    return reason.Trim();
                }
                node = nodes[nodes.Count - 1];
            }

            if (node != null)
            {
                return node.InnerText;
            }

            int j = sXPath.LastIndexOf(".");
            if (j > -1 && sXPath.Substring(j + 1) == "1")
            {
                XmlNode parent = xDocument.SelectSingleNode(sXPath.Substring(0, j));
                if (parent != null && parent.HasChildNodes && (parent.FirstChild.NodeType == XmlNodeType.Text || parent.FirstChild.NodeType == XmlNodeType.CDATA))
                {
                    return CommonBase.GetHL7FieldValue(sXPath.Substring(0, j), xDocument);
                }
            }
            return "";
        }
    }
}
