using System;
using MySqlConnector;

namespace cyviRix.Framework.Exceptions
{
    /// <summary>
    /// Tells database errors worth retrying (lost connection, deadlock, timeout) from the rest
    /// (missing framework class, written from its callers; the database here is MariaDB).
    /// </summary>
    public static class RetryableSqlExceptionMapper
    {
        public static bool IsRetryableException(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                MySqlException sqlException = e as MySqlException;
                if ((sqlException != null && sqlException.IsTransient) || e is TimeoutException)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
