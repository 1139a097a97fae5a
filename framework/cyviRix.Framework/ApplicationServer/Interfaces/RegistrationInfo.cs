using System;

namespace ApplicationServer.Interfaces
{
    /// <summary>
    /// The customer's registration settings (missing application-server class, written from its callers).
    /// </summary>
    public class RegistrationInfo
    {
        public string URL { get; set; }
        public string CustomerName { get; set; }
        public string CustomerNumber { get; set; }
        public Guid CustomerUid { get; set; }
        public string CustomerLicense { get; set; }
        public bool TestLicense { get; set; }
        /// <summary>0 = a cache database.</summary>
        public int ReplicationMode { get; set; }
    }
}
