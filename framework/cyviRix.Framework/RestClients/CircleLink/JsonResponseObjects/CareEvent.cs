namespace RestClients.CircleLink.JsonResponseObjects
{
    /// <summary>
    /// Time spent on a patient: when it started and how long, in lengthUnit ("seconds" or "minutes").
    /// (Missing framework class, written from its callers.)
    /// </summary>
    public class CareEvent
    {
        public string commentstring { get; set; }
        public string startingDateTime { get; set; }
        public double length { get; set; }
        public string lengthUnit { get; set; }
    }
}
