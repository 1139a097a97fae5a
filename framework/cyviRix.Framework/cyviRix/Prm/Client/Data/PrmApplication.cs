namespace cyviRix.Prm.Client.Data
{
    /// <summary>
    /// The running client application's state (missing product class, written from its callers).
    /// </summary>
    public static class PrmApplication
    {
        public static ClientRuntimeContext RuntimeContext { get; set; }

        /// <summary>
        /// Zoom level for the web application's pages (0 = 100%).
        /// </summary>
        public static double NewDralanoZoomFactor { get; set; }
    }
}
