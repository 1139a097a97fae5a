using System;
using System.Xml;

namespace AppService.Frameworks.Core.Extensions
{
    /// <summary>
    /// Extensions addressing coding needs for Xml Documents that pertain to all applications.
    /// </summary>
    public static class XmlNodeExtensions
    {
        /// <summary>
        /// A missing node and an empty node both give null.
        /// </summary>
        public static string FunnelString(this XmlNode doc, string xpath)
        {
            var node = doc.SelectSingleNode(xpath);
            if (node == null) return null;
            if (node.InnerText != "") return node.InnerText;
            return null;
        }

        public static Guid FunnelGuid(this XmlNode doc, string xpath)
        {
            var node = doc.SelectSingleNode(xpath);
            if (node == null) return Guid.Empty;
            // Text that is not a GUID throws FormatException.
            if (node.InnerText != "") return new Guid(node.InnerText);
            return Guid.Empty;
        }

        public static DateTime FunnelDateTime(this XmlNode doc, string xpath)
        {
            var node = doc.SelectSingleNode(xpath);

            //If no node is present, return min date
            if (node == null) return DateTime.MinValue;

            //If the node is present and blank return min date
            if (node.InnerText == "") return DateTime.MinValue;

            //If the date format is incorrect, the server assigns that format to the node, so assume min date 
            if (node.InnerText == "1/1/1900") return DateTime.MinValue;

            // The parse uses the current culture, so the same text can give different dates on
            // different hosts.
            return Convert.ToDateTime(node.InnerText);
        }

        public static bool FunnelBool(this XmlNode doc, string xpath)
        {
            var node = doc.SelectSingleNode(xpath);
            // An empty node makes Convert.ToBoolean throw; only a missing node gives false.
            return node != null && Convert.ToBoolean(node.InnerText);
        }

        public static int FunnelInt(this XmlNode doc, string xpath)
        {
            var node = doc.SelectSingleNode(xpath);
            if (node == null) return 0;
            if (node.InnerText != "") return Int32.Parse(node.InnerText);
            return 0;
        }

        public static void AppendDocument(this XmlNode xmlNode, XmlDocument doc)
        {
            if (xmlNode?.OwnerDocument == null || doc?.DocumentElement == null)
                return;

            // ImportNode copies the root into the owner document; appending a node from another
            // document directly would throw.
            xmlNode.AppendChild(xmlNode.OwnerDocument.ImportNode(doc.DocumentElement, true));
        }
    }
}
