using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.CCDAUtil
{
    /// <summary>
    /// An HL7 v3 coded value (CD) of a CDA document (lost 007 class, written from its callers): the
    /// code, its code system, display name and original text, read from a code or value element.
    /// </summary>
    public class CD
    {
        public string code;
        public string codeSystem;
        public string displayName;
        public ED originalText;

        /// <summary>The coded value of a CDA element (null for no element).</summary>
        public static CD FromXml(XmlNode node, XmlNamespaceManager nsmgr)
        {
            if (node == null)
                return null;
            XmlElement element = (XmlElement)node;
            XmlNode text = node.SelectSingleNode("HL7:originalText", nsmgr);
            return new CD
            {
                code = element.GetAttribute("code"),
                codeSystem = element.GetAttribute("codeSystem"),
                displayName = element.GetAttribute("displayName"),
                originalText = text == null ? null : new ED { Text = new[] { text.InnerText } }
            };
        }
    }

    /// <summary>HL7 v3 encapsulated data (ED): its text parts.</summary>
    public class ED
    {
        public string[] Text;
    }
}
