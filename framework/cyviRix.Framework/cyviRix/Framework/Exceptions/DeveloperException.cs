using System;

namespace cyviRix.Framework.Exceptions
{
    /// <summary>
    /// A fault for developers (bad set-up or parameters); the job engine records it without logging it
    /// (missing framework class, written from its callers).
    /// </summary>
    [Serializable]
    public class DeveloperException : Exception
    {
        public DeveloperException()
        {
        }

        public DeveloperException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
