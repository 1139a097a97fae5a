namespace RestClients.CircleLink.JsonObjects
{
    /// <summary>
    /// Part of what the CircleLink client sends, as JSON (missing framework class, written from its callers).
    /// </summary>
    public class Address
    {
        public string line1 { get; set; }
        public string line2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string zip { get; set; }
    }
}
