using System.Xml;

namespace cyviRix.Framework.Xml
{
    /// <summary>
    /// An XML document with a current node that lookups and additions are relative to
    /// (missing framework class, written from its callers).
    /// </summary>
    public class XmlLib
    {
        private readonly XmlDocument document = new XmlDocument();
        private XmlNode current;

        public XmlLib()
        {
            current = document;
        }

        public XmlLib(string xml)
        {
            document.LoadXml(xml);
            current = document.DocumentElement;
        }

        /// <summary>
        /// Starts the document with a root element of that name, which becomes the current node.
        /// </summary>
        public void Create(string rootName)
        {
            document.RemoveAll();
            current = document.AppendChild(document.CreateElement(rootName));
        }

        /// <summary>
        /// Appends a new element of that name to the current node.
        /// </summary>
        public XmlElement Add(string name)
        {
            return (XmlElement)current.AppendChild(document.CreateElement(name));
        }

        public void SetNode(XmlNode node)
        {
            current = node;
        }

        public XmlNode GetNode(string xPath)
        {
            return current.SelectSingleNode(xPath);
        }

        public static XmlNode GetNode(XmlNode node, string xPath)
        {
            return node.SelectSingleNode(xPath);
        }

        public XmlNodeList GetNodes(string xPath)
        {
            return current.SelectNodes(xPath);
        }

        /// <summary>
        /// The element at the '/'-separated path below the segment element of the current node,
        /// reusing the elements that exist and creating the others.
        /// </summary>
        public XmlElement AddElement(string segment, string path)
        {
            return AddElement((XmlElement)null, segment, path);
        }

        /// <summary>
        /// As above, below parent (the current node when null); segment may be null.
        /// </summary>
        public XmlElement AddElement(XmlElement parent, string segment, string path)
        {
            XmlNode node = parent ?? current;
            string fullPath = string.IsNullOrEmpty(segment) ? path : segment + "/" + path;
            foreach (string name in fullPath.Split('/'))
            {
                XmlNode child = node.SelectSingleNode(name);
                node = child ?? node.AppendChild(document.CreateElement(name));
            }
            return (XmlElement)node;
        }

        /// <summary>
        /// Replaces the element's content (not its attributes) with the value as one CDATA section.
        /// </summary>
        public void SetElementCData(XmlElement element, string value)
        {
            element.InnerXml = string.Empty;
            element.AppendChild(document.CreateCDataSection(value));
        }

        public override string ToString()
        {
            return document.OuterXml;
        }
    }
}
