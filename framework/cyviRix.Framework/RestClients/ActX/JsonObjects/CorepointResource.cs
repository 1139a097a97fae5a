using System.Collections.Generic;

namespace RestClients.ActX.JsonObjects
{
    /// <summary>
    /// A request to the Corepoint gateway (missing framework class, written from its callers): the service it is
    /// for, the method, action (URL) and body to pass on, and the environment (TEST or PROD).
    /// </summary>
    public class CorepointResource
    {
        public string Service { get; set; }
        public string Method { get; set; }
        public string Action { get; set; }
        public string Body { get; set; }
        public string Async { get; set; }
        public string Environment { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public Dictionary<string, string> QueryParams { get; set; }
    }
}
