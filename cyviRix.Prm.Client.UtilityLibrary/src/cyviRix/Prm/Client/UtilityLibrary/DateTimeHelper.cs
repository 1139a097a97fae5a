using System;
using System.Globalization;
using Neo.ApplicationFramework.Interfaces;
using Neo.ApplicationFramework.Common;
using Neo.Core;

namespace cyviRix.Prm.Client.UtilityLibrary
{
    /// <summary>
    /// Converts minutes after midnight to and from a time of day, using a fixed reference date.
    /// </summary>
    public static class DateTimeHelper
    {
        /// <summary>
        /// Only the time part matters; the fixed date makes minute offsets line up.
        /// </summary>
        static DateTime _dummyDate = new DateTime(2005, 1, 21);
        public static string ConvertToTime(Int16 minutes)
        {
            // 12-hour format, e.g. 90 minutes gives "01:30 AM".
            return ConvertToDateTime(minutes).ToString("hh:mm tt");
        }

        public static DateTime ConvertToDateTime(Int16 minutes)
        {
            return _dummyDate.AddMinutes(minutes);
        }

        /// <summary>
        /// Builds a full date string so DateTime.Parse reads the time on the reference date;
        /// results over 32767 overflow Int16.
        /// </summary>
        public static Int16 ConvertToMinutes(string time)
        {
            return Convert.ToInt16(DateTime.Parse(_dummyDate.ToString("d") + " " + time).Subtract(_dummyDate).TotalMinutes);
        }

        public static Int16 ConvertToMinutes(DateTime newDt)
        {
            return Convert.ToInt16(newDt.Hour * 60 + newDt.Minute);
        }

        static string _sortableShortDatePattern = GetSortableShortDatePattern();
        public static string SortableShortDatePattern { get { return _sortableShortDatePattern; } }
        /// <summary>
        /// Widens single-letter day and month parts to two letters, e.g. "M/d/yyyy" becomes
        /// "MM/dd/yyyy", so dates sort as text.
        /// </summary>
        private static string GetSortableShortDatePattern()
        {
            try
            {
                string[] components = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.Split(CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator.ToCharArray());

                string pattern = "";
                foreach (string s in components)
                {
                    pattern += s;

                    string s1 = s.Substring(0, 1).ToLower();
                    if (s1 == "d" || s1 == "m")
                    {
                        if (s.Length == 1)
                            pattern += s;
                    }

                    pattern += CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;
                }
                int len = CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator.Length;
                // Drops the separator added after the last part.
                if (pattern.Substring(pattern.Length - len, len) == CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator)
                    pattern = pattern.Substring(0, pattern.Length - len);

                return pattern;
            }
            catch (Exception)
            {
                return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            }
        }
    }
}
