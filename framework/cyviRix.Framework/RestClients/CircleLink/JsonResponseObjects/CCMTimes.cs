using System.Collections.Generic;

namespace RestClients.CircleLink.JsonResponseObjects
{
    /// <summary>
    /// Part of what the CircleLink service answers, as JSON (missing framework class, written from its callers).
    /// </summary>
    public class CCMTimes
    {
        public string patientId { get; set; }
        public string providerId { get; set; }
        public List<CareEvent> careEvents { get; set; }
    }
}
