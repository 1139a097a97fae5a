/*
 * Carries an outgoing request: its body, resource, method, service and environment, query
 * parameters and headers, and patient, client and phone identifiers.
 */
using System.Collections.Generic;
 
namespace AppService.Core.Models.NotificationService
{
    public class RequestDto
    {
        /// <summary>
        /// Leaves every property unset, so both lists stay null until assigned.
        /// </summary>
        public RequestDto()
        {
        }
 
        public string Body { get; set; }
        public string CorepointId { get; set; }
        public string Resource { get; set; }
        public string Method { get; set; }
        public bool Async { get; set; }
        public string Enviroment { get; set; }
        public string Service { get; set; }
        /// <summary>
        /// A list of pairs, not a dictionary, so the same key may appear more than once.
        /// </summary>
        public List<KeyValuePair<string, string>> QueryParams { get; set; }
        public string PatientUid { get; set; }
        public string ClientId { get; set; }
        public string PhoneNumber { get; set; }
        public string CorepointClientId { get; set; }
        public List<KeyValuePair<string, string>> Headers { get; set; }
    }
}
