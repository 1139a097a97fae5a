using System;
using System.Collections.Specialized;

namespace cyviRix.Framework.Util
{
    /// <summary>
    /// String helpers of the product framework (missing framework class, written from its callers).
    /// </summary>
    public static class StringLib
    {
        public static bool IsTrimmedStringEmpty(string value)
        {
            return value == null || value.Trim().Length == 0;
        }

        /// <summary>
        /// The name=value pairs of a URI query ("?a=1&amp;b=2" or "a=1&amp;b=2"), URL-decoded.
        /// </summary>
        public static NameValueCollection GetQueryParameters(string query)
        {
            NameValueCollection parameters = new NameValueCollection();
            if (string.IsNullOrEmpty(query))
            {
                return parameters;
            }
            foreach (string pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                parameters.Add(Uri.UnescapeDataString(name.Replace('+', ' ')), Uri.UnescapeDataString(value.Replace('+', ' ')));
            }
            return parameters;
        }
    }
}
