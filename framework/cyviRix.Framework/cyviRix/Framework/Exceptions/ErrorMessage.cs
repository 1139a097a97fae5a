using System;
using System.Text;

namespace cyviRix.Framework.Exceptions
{
    /// <summary>
    /// Texts for an exception and its inner exceptions (missing framework class, written from its callers).
    /// </summary>
    public static class ErrorMessage
    {
        /// <summary>
        /// The messages of the exception and of every inner exception, outermost first.
        /// </summary>
        public static string FullErrorMessage(Exception ex)
        {
            StringBuilder text = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (text.Length > 0)
                {
                    text.Append(Environment.NewLine);
                }
                text.Append(e.Message);
            }
            return text.ToString();
        }

        /// <summary>
        /// Each exception's type, message and stack trace, outermost first.
        /// </summary>
        public static string FullExceptionAndStack(Exception ex)
        {
            StringBuilder text = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                text.AppendLine(e.GetType().FullName + ": " + e.Message);
                text.AppendLine(e.StackTrace);
            }
            return text.ToString();
        }
    }
}
