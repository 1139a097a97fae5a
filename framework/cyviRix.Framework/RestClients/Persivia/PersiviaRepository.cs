using System.Collections.Generic;
using System.Net.Http;
using RestClients.Persivia.JsonBodyObjects;
using RestClients.Persivia.JsonObjects;

namespace RestClients.Persivia
{
    /// <summary>
    /// REST client of the Persivia care-management service (missing framework class, written from its callers):
    /// Basic authentication, paths under enterprises/{enterpriseId}/practices/{practiceId}/.
    /// </summary>
    public class PersiviaRepository : JsonRestClient
    {
        /// <summary>
        /// The path ends in "/", so endpoint names are appended directly, e.g.
        /// "enterprises/E1/practices/P1/careplans".
        /// </summary>
        private readonly string _practicePath;

        public PersiviaRepository(string enterpriseId, string practiceId, string username, string password, string baseUrl) : base(baseUrl)
        {
            _practicePath = "enterprises/" + enterpriseId + "/practices/" + practiceId + "/";
            // Credentials are set once here and serve every call made by this client.
            SetBasicAuthentication(username, password);
        }

        public List<CarePlan> queryMultipleCarePlans(string startDate, string endDate, string patientId, string providerId)
        {
            // Query takes alternating parameter names and values.
            return Call<List<CarePlan>>(HttpMethod.Get, _practicePath + "careplans" + Query("startDate", startDate, "endDate", endDate, "patientId", patientId, "providerId", providerId));
        }

        public List<TimeSpentPerPatient> queryTimeSpentOnPatients(string startDate, string endDate, string patientId)
        {
            return Call<List<TimeSpentPerPatient>>(HttpMethod.Get, _practicePath + "timespent" + Query("startDate", startDate, "endDate", endDate, "patientId", patientId));
        }

        public List<ClinicalNotesReport> queryClinicalNotes(string startDate, string endDate, bool includeAddenda, string patientId, string providerId, string noteType)
        {
            // bool.ToString gives "True" or "False", so this sends "true" or "false".
            return Call<List<ClinicalNotesReport>>(HttpMethod.Get, _practicePath + "clinicalnotes" + Query("startDate", startDate, "endDate", endDate,
                "includeAddenda", includeAddenda.ToString().ToLower(), "patientId", patientId, "providerId", providerId, "noteType", noteType));
        }

        /// <summary>
        /// Records the patient's consent (with the consenting provider, when given); false with the service's answer
        /// in errorMessage when it refuses.
        /// </summary>
        public bool sumbitPatientConsent(SubmitPatientConsent patientConsent, string patientId, out string errorMessage, Provider provider)
        {
            // The body carries only the consent and the provider (which may be null). The patient
            // is identified by the path.
            bool success = Send(HttpMethod.Post, _practicePath + "patients/" + patientId + "/consent", new { patientConsent.consent, provider }, out errorMessage).IsSuccessStatusCode;
            // On success, whatever Send placed in errorMessage is dropped, so callers always get
            // an empty message.
            if (success)
                errorMessage = string.Empty;
            return success;
        }
    }
}
