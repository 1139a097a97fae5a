namespace cyviRix.Prm.Client.Data
{
    /// <summary>
    /// Where the product's web application is (missing product class, written from its callers).
    /// </summary>
    public static class MobileSetup
    {
        /// <summary>
        /// URL of the web application's start page.
        /// </summary>
        public static string PrmWebIndexUrl { get; set; }
    }
}
