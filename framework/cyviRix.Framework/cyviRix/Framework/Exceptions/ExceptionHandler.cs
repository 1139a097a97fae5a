using System;

namespace cyviRix.Framework.Exceptions
{
    /// <summary>
    /// Looks through an exception chain (missing framework class, written from its callers).
    /// </summary>
    public static class ExceptionHandler
    {
        /// <summary>
        /// The first exception in the chain (the exception itself, then its inner exceptions) that is of the
        /// given type, or null.
        /// </summary>
        public static Exception GetExceptionOfType(Exception ex, Type type)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (type.IsInstanceOfType(e))
                {
                    return e;
                }
            }
            return null;
        }
    }
}
