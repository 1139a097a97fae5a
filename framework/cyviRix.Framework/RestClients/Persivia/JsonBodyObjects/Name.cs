namespace RestClients.Persivia.JsonBodyObjects
{
    /// <summary>
    /// Part of what the Persivia client sends, as JSON (missing framework class, written from its callers).
    /// </summary>
    public class Name
    {
        public string prefix { get; set; }
        public string firstName { get; set; }
        public string middleName { get; set; }
        public string lastName { get; set; }
        public string suffix { get; set; }
    }
}
