namespace RestClients.Persivia.JsonBodyObjects
{
    /// <summary>
    /// Part of what the Persivia client sends, as JSON (missing framework class, written from its callers).
    /// </summary>
    public class ConsentBy
    {
        public string dateTime { get; set; }
        public Name name { get; set; }
    }
}
