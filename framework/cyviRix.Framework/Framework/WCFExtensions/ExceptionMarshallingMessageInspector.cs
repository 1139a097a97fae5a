using System;

namespace Framework.WCFExtensions
{
    /// <summary>
    /// The WCF message inspector of the client's server calls (missing framework class, written from its callers):
    /// only the session id the client presents is used here.
    /// </summary>
    public class ExceptionMarshallingMessageInspector
    {
        /// <summary>
        /// The client's session with the application server, set at sign-in.
        /// </summary>
        public static Guid CustomSessionId { get; set; }
    }
}
