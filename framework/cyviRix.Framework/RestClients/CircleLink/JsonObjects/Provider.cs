namespace RestClients.CircleLink.JsonObjects
{
    /// <summary>
    /// Part of what the CircleLink client sends, as JSON (missing framework class, written from its callers).
    /// </summary>
    public class Provider
    {
        public string providerId { get; set; }
        public string lastName { get; set; }
        public string firstName { get; set; }
        public string phone { get; set; }
        public Address address { get; set; }
        public string clinic { get; set; }
    }
}
