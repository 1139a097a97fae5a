/*
 * Reads typed values from an XElement's named attributes or from its own text, falling back to a
 * fixed value when the attribute or element is missing or, in most methods, empty. FunnelValue
 * falls back to null; the others fall back to an empty string, Guid.Empty, DateTime.MinValue,
 * false or 0. Non-empty text in the wrong format reaches the Guid constructor, Convert or
 * int.Parse and throws. The attribute overloads need a non-null element, while the text overloads
 * accept null.
 */
using System;
using System.Xml.Linq;

namespace AppService.Frameworks.Core.Extensions
{
    /// <summary>
    /// Extensions addressing coding needs for Xml Documents that pertain to all applications.
    /// </summary>
    public static class XElementExtensions
    {
        #region Funnelers
   
        public static string FunnelString(this XElement element, string attribute)
        {
            var stringValue = element.Attribute(attribute);
            if (stringValue != null) return stringValue.Value;
            return "";
        }
   
        public static Guid FunnelGuid(this XElement element, string attribute)
        {
            var guidValue = element.Attribute(attribute);
            if (guidValue != null)
            {
                if (guidValue.Value != "") return new Guid(guidValue.Value);
                return Guid.Empty;
            }
            return Guid.Empty;
        }
   
        public static DateTime FunnelDateTime(this XElement element, string attribute)
        {
            var dateTimeValue = element.Attribute(attribute);
            if (dateTimeValue != null)
            {
                // Convert.ToDateTime parses with the current culture, so the same text can read
                // differently under other regional settings.
                if (dateTimeValue.Value != "") return Convert.ToDateTime(dateTimeValue.Value);
                return DateTime.MinValue;
            }
            return DateTime.MinValue;
        }

        public static bool FunnelBool(this XElement element, string attribute)
        {
            var value = element.Attribute(attribute);
            // Empty text gives false; any other text must be "true" or "false" in any letter case,
            // or Convert.ToBoolean throws.
            return value != null && (value.Value != "" && Convert.ToBoolean(value.Value));
        }

        public static int FunnelInt(this XElement element, string attribute)
        {
            var value = element.Attribute(attribute);
            if (value != null)
            {
                if (value.Value != "") return Int32.Parse(value.Value);
                return 0;
            }
            return 0;
        }
   
        public static string FunnelValue(this XElement element)
        {
            if (element != null)
            {
                return element.Value;
            }
   
            // Unlike FunnelString, a missing element yields null here rather than an empty string.
            return null;
        }
        public static bool FunnelBool(this XElement element)
        {
            // Unlike the attribute overload, empty element text is not caught here and makes
            // Convert.ToBoolean throw.
            return element != null && Convert.ToBoolean(element.Value);
        }
        public static int FunnelInt(this XElement element)
        {
            if (element != null)
            {
                if (element.Value != "") return int.Parse(element.Value);
                return 0;
            }
            return 0;
        }
        public static string FunnelString(this XElement element)
        {
            if (element != null)
            {
                return String.IsNullOrEmpty(element.Value) ? "" : element.Value;
            }
            return "";
        }
        #endregion
    
    }
    
   
}
