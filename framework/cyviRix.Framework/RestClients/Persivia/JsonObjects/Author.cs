namespace RestClients.Persivia.JsonObjects
{
    /// <summary>
    /// Part of what the Persivia service answers, as JSON (missing framework class, written from its callers).
    /// </summary>
    public class Author
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
    }
}
