using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using ApplicationServer.Interfaces.Util;
using cyviRix.FrameworkBO.WebServices.RestClients.PointClickCare.DTO;
using Newtonsoft.Json;
using RestClients;

namespace cyviRix.FrameworkBO.WebServices.RestClients.PointClickCare
{
    /// <summary>
    /// REST client of PointClickCare (missing framework class, written from its caller), with the Corepoint client
    /// certificate: a token from auth/token (client credentials, Basic key:secret), then under orgs/{orgUuid}/ the
    /// patient matched by its demographics (patients/match), the facility's document category of that name
    /// (documentcategories) and the document itself (patients/{patientId}/documents).
    /// </summary>
    public class PointClickCareRepository : JsonRestClient
    {
        private readonly string _key;
        private readonly string _secret;
        private readonly string _orgPath;
        private readonly string _facilityId;
        private readonly string _documentCategoryName;

        public PointClickCareRepository(string key, string secret, string pointClickCareUrl, Guid organizationUid, string facilityId, string documentCategoryName, CorepointCertificateUtil certificateUtil)
            : base(pointClickCareUrl, CreateHandler(certificateUtil))
        {
            _key = key;
            _secret = secret;
            _orgPath = "orgs/" + organizationUid + "/";
            _facilityId = facilityId;
            _documentCategoryName = documentCategoryName;
        }

        public PCCResponse<PCCDocumentRespDto> postDocument(PCCPatientDto patient, PCCPostDocumentDto document)
        {
            try
            {
                // A new token is requested on every postDocument. The token call is authenticated
                // with key:secret.
                SetBasicAuthentication(_key, _secret);
                // A token answer without "access_token" throws KeyNotFoundException, which is
                // turned into an error response below.
                SetAuthorization("Bearer", Call<Dictionary<string, string>>(HttpMethod.Post, "auth/token", "{\"grant_type\":\"client_credentials\"}")["access_token"]);

                // Only the first match is used. An empty list means the patient was not found.
                PCCPatientDto match = Call<List<PCCPatientDto>>(HttpMethod.Post, _orgPath + "patients/match", patient).FirstOrDefault();
                if (match == null || string.IsNullOrEmpty(match.patientId))
                    return PCCResponse<PCCDocumentRespDto>.Error("Patient not found", patient.lastName + ", " + patient.firstName + " is not a patient of facility " + _facilityId);

                // With no category name, the document is posted with whatever category it already
                // carries.
                if (!string.IsNullOrEmpty(_documentCategoryName))
                {
                    // Descriptions are compared without regard to case. If several match, the
                    // first one wins.
                    PCCDocumentCategoryDto category = Call<List<PCCDocumentCategoryDto>>(HttpMethod.Get, _orgPath + "documentcategories" + Query("facId", _facilityId))
                        .FirstOrDefault(c => string.Equals(c.description, _documentCategoryName, StringComparison.OrdinalIgnoreCase));
                    if (category == null)
                        return PCCResponse<PCCDocumentRespDto>.Error("Document category not found", _documentCategoryName);
                    // This changes the caller's document object.
                    document.documentMetaData.documentCategory = category.id;
                }

                string answer;
                HttpResponseMessage response = Send(HttpMethod.Post, _orgPath + "patients/" + match.patientId + "/documents", document, out answer);
                if (!response.IsSuccessStatusCode)
                {
                    // Structured errors are used only if the body parses and holds at least one
                    // error. Otherwise the reason phrase and the raw body are reported.
                    PCCErrorDetails errors = ReadErrors(answer);
                    return errors == null ? PCCResponse<PCCDocumentRespDto>.Error(response.ReasonPhrase, answer) : new PCCResponse<PCCDocumentRespDto> { hasError = true, errorDetails = errors };
                }
                return new PCCResponse<PCCDocumentRespDto> { data = JsonConvert.DeserializeObject<PCCDocumentRespDto>(answer) };
            }
            catch (Exception ex)
            {
                // Every failure, including network, JSON and missing-token failures, is returned
                // as an error response. The innermost message comes first, then the full exception
                // text.
                return PCCResponse<PCCDocumentRespDto>.Error(ex.GetBaseException().Message, ex.ToString());
            }
        }

        /// <summary>
        /// Returns null for a body that is not JSON or that holds no errors.
        /// </summary>
        private static PCCErrorDetails ReadErrors(string answer)
        {
            try
            {
                PCCErrorDetails details = JsonConvert.DeserializeObject<PCCErrorDetails>(answer);
                return details != null && details.errors != null && details.errors.Count > 0 ? details : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Without a util or a certificate, the handler sends no client certificate.
        /// </summary>
        private static HttpMessageHandler CreateHandler(CorepointCertificateUtil certificateUtil)
        {
            HttpClientHandler handler = new HttpClientHandler();
            X509Certificate2 certificate = certificateUtil == null ? null : certificateUtil.GetClientCertificate();
            if (certificate != null)
                handler.ClientCertificates.Add(certificate);
            return handler;
        }
    }
}
