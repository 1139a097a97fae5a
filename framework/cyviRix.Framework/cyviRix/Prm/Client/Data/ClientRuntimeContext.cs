namespace cyviRix.Prm.Client.Data
{
    /// <summary>
    /// What the running client knows of its server (missing product class, written from its callers).
    /// </summary>
    public class ClientRuntimeContext
    {
        /// <summary>
        /// Base URL of the product's web application.
        /// </summary>
        public string MobileUrl { get; set; }
    }
}
