namespace RestClients.Persivia.JsonBodyObjects
{
    /// <summary>
    /// Part of what the Persivia client sends, as JSON (missing framework class, written from its callers).
    /// </summary>
    public class Provider
    {
        public string providerId { get; set; }
        public string lastName { get; set; }
        public string firstName { get; set; }
        public string phone { get; set; }
    }
}
