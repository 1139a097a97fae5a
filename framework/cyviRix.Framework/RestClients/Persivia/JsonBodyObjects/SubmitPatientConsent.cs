namespace RestClients.Persivia.JsonBodyObjects
{
    /// <summary>
    /// Part of what the Persivia client sends, as JSON (missing framework class, written from its callers).
    /// </summary>
    public class SubmitPatientConsent
    {
        public Consent consent { get; set; }
    }
}
