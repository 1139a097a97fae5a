using System;

namespace cyviRix.Framework.Util
{
    /// <summary>
    /// Date and time texts (missing framework class, written from its callers).
    /// </summary>
    public static class PrmDateTimeUtil
    {
        /// <summary>
        /// A duration as "[d days ]hh:mm:ss".
        /// </summary>
        public static string GetDurationToString(TimeSpan duration)
        {
            string time = string.Format("{0:00}:{1:00}:{2:00}", duration.Hours, duration.Minutes, duration.Seconds);
            return duration.Days > 0 ? duration.Days + " days " + time : time;
        }
    }
}
