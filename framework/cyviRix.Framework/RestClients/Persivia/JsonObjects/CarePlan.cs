using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RestClients.Persivia.JsonObjects
{
    /// <summary>
    /// A patient's care plan; the fields the service sends beyond these are kept, as the plan is stored as JSON.
    /// (Missing framework class, written from its callers.)
    /// </summary>
    public class CarePlan
    {
        public string patientId { get; set; }
        public string providerId { get; set; }
        public string comment { get; set; }

        [JsonExtensionData]
        public IDictionary<string, JToken> OtherFields { get; set; }
    }
}
