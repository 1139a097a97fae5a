using System.Collections.Generic;

namespace RestClients.Persivia.JsonObjects
{
    /// <summary>
    /// Part of what the Persivia service answers, as JSON (missing framework class, written from its callers).
    /// </summary>
    public class TimeSpentPerPatient
    {
        public string patientId { get; set; }
        public string providerId { get; set; }
        public List<CareEvent> careEvents { get; set; }
    }
}
