/*
 * Adds string helpers for splitting at the last occurrence of a separator, nullable integer
 * parsing, Base64 conversion through a chosen or default encoding, and lowering a first character.
 * PartitionedString turns null into empty in every setter, so its parts are never null.
 * WholeString rejoins the parts, which gives back the input whenever PartitionByLastIndex found a
 * separator or found none.
 */
using System;
using System.Linq;
using System.Text;

namespace AppService.Frameworks.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Encoding.Default depends on platform and machine settings, so text encoded with it
        /// should be decoded under the same default.
        /// </summary>
        private static Encoding _defaultEncoding = Encoding.Default;

        #region string parsing extensions
        /// <summary>
        /// Splits a string into two sections at a separator.  The second string contains everything after the last index of the
        /// separator in case there are multiples.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="separator"></param>
        /// <param name="comparisonType"></param>
        /// <returns></returns>
        public static PartitionedString PartitionByLastIndex(this string str, string separator,
            StringComparison comparisonType = StringComparison.Ordinal)
        {
            if (string.IsNullOrEmpty(str))
                return new PartitionedString { Section1 = string.Empty, Section2 = string.Empty, Separator = string.Empty };

            // A null separator throws here. For "a.b.c" with ".", the index is 3, which gives
            // Section1 "a.b" and Section2 "c".
            var index = str.LastIndexOf(separator, comparisonType);

            if (index == -1)
            {
                return new PartitionedString {Section1 = str, Section2 = string.Empty, Separator = string.Empty};
            }

            return new PartitionedString
            {
                Section1 = str.Substring(0, index),
                Section2 = str.Substring(Math.Min(index + separator.Length, str.Length)),
                Separator = separator
            };
        }

        /// <summary>
        /// Same as PartitionByLastIndex, except it trims the space around the two sections.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="separator"></param>
        /// <param name="comparisonType"></param>
        /// <returns></returns>
        public static PartitionedString PartitionByLastIndexAndTrim(this string str, string separator,
            StringComparison comparisonType = StringComparison.Ordinal)
        {
            var partitionedString = PartitionByLastIndex(str, separator, comparisonType);
            // The sections are never null, so Trim cannot throw here; the separator itself is not
            // trimmed.
            partitionedString.Section1 = partitionedString.Section1.Trim();
            partitionedString.Section2 = partitionedString.Section2.Trim();
            return partitionedString;
        }

        public static int? ParseToInt(this string s)
        {
            // Parses with the current culture and allows surrounding whitespace; null, blank or
            // out-of-range text yields null.
            if (!int.TryParse(s, out var x)) return null;
            return x;
        }
        #endregion

        #region Base64 String Extensions
        public static string ToBase64Http(this string str)
        {
            // ASCII turns each non-ASCII character into '?', so such text does not survive a round
            // trip.
            return str.ToBase64(Encoding.ASCII);
        }

        public static string FromBase64Http(this string base64Str)
        {
            return base64Str.FromBase64(Encoding.ASCII);
        }

        public static string ToBase64(this string str, Encoding encoding = null)
        {
            if (str == null)
                return null;

            return Convert.ToBase64String((encoding ?? _defaultEncoding).GetBytes(str));
        }

        public static string FromBase64(this string base64Str, Encoding encoding = null)
        {
            if (base64Str == null)
                return null;

            // Throws FormatException when the text is not valid Base64; only null passes through
            // as null.
            var bytes = Convert.FromBase64String(base64Str);
            return (encoding ?? _defaultEncoding).GetString(bytes);
        }
        #endregion

        public static string SingleCamelCase(this string s)
        {
            // Only the first character changes, so "UserName" becomes "userName"; null, empty or
            // lowercase-initial input comes back unchanged.
            if (string.IsNullOrEmpty(s) || char.IsLower(s, 0))
                return s;

            return char.ToLowerInvariant(s[0]) + s.Substring(1);
        }
    }

    public class PartitionedString
    {
        private string _section1 = string.Empty;
        private string _section2 = string.Empty;
        private string _separator = string.Empty;

        public string Separator
        {
            get { return _separator; }
            set { _separator = value ?? string.Empty; }
        }

        public string Section1
        {
            get { return _section1; }
            set { _section1 = value ?? string.Empty; }
        }

        public string Section2
        {
            get { return _section2; }
            set { _section2 = value ?? string.Empty; }
        }

        public string WholeString
        {
            get { return Section1 + Separator + Section2; }
        }
    }
}
