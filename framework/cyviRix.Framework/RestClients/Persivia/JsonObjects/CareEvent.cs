namespace RestClients.Persivia.JsonObjects
{
    /// <summary>
    /// Minutes spent on a patient from startingDateTime.
    /// (Missing framework class, written from its callers.)
    /// </summary>
    public class CareEvent
    {
        public string comment { get; set; }
        public string startingDateTime { get; set; }
        public double length { get; set; }
    }
}
