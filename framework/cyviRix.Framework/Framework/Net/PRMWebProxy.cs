using System.Configuration;
using System.Net;

namespace Framework.Net
{
    /// <summary>
    /// The web proxy the server's outgoing web-service calls use (missing framework class, written from its callers).
    /// </summary>
    public static class PRMWebProxy
    {
        /// <summary>
        /// The proxy of the appSetting "PRMWebProxy" (a URL, local addresses bypass it), else the system default.
        /// </summary>
        public static IWebProxy GetConfigWebProxy()
        {
            string address = ConfigurationManager.AppSettings["PRMWebProxy"];
            return string.IsNullOrEmpty(address) ? WebRequest.DefaultWebProxy : new WebProxy(address, true);
        }
    }
}
