using System;
using System.Xml;

namespace cyviRix.Framework.Xml
{
    /// <summary>
    /// Typed reads from XmlDocument settings (missing framework class, written from its callers).
    /// </summary>
    public static class XmlUtil
    {
        /// <summary>
        /// The text of the first node the XPath selects from element, converted to T (enums by name or number);
        /// defaultValue when there is no such node or it is empty.
        /// </summary>
        public static T GetElementValue<T>(XmlElement element, string xpath, T defaultValue)
        {
            XmlNode node = element == null ? null : element.SelectSingleNode(xpath);
            return node == null ? defaultValue : XUtil.ConvertValue(node.InnerText, defaultValue);
        }
    }
}
