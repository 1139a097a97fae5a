namespace RestClients.Persivia.JsonBodyObjects
{
    /// <summary>
    /// Part of what the Persivia client sends, as JSON (missing framework class, written from its callers).
    /// </summary>
    public class Consent
    {
        public string consentType { get; set; }
        public ConsentBy consentBy { get; set; }
        public string consentValue { get; set; }
    }
}
