using System;
using System.Xml.Linq;
using System.Xml.XPath;

namespace cyviRix.Framework.Xml
{
    /// <summary>
    /// Typed reads from XDocument settings (missing framework class, written from its callers).
    /// </summary>
    public static class XUtil
    {
        /// <summary>
        /// The value of the first element the XPath selects, converted to T; defaultValue when there is none or it is
        /// empty.
        /// </summary>
        public static T GetElementValue<T>(XDocument document, string xpath, T defaultValue)
        {
            XElement element = document.XPathSelectElement(xpath);
            return element == null ? defaultValue : ConvertValue(element.Value, defaultValue);
        }

        internal static T ConvertValue<T>(string text, T defaultValue)
        {
            if (string.IsNullOrWhiteSpace(text))
                return defaultValue;
            text = text.Trim();
            if (typeof(T).IsEnum)
                return (T)Enum.Parse(typeof(T), text, true);
            return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
