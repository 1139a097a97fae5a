namespace RestClients.Persivia.JsonObjects
{
    /// <summary>
    /// Part of what the Persivia service answers, as JSON (missing framework class, written from its callers).
    /// </summary>
    public class ClinicalNote
    {
        public string note { get; set; }
        public string dateTime { get; set; }
        public Author author { get; set; }
    }
}
