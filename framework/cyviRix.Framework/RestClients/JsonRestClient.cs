using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;

namespace RestClients
{
    /// <summary>
    /// Base of the product's REST clients (missing framework class, written from its subclasses' callers): JSON
    /// requests to paths under the partner's base URL, answers read with Newtonsoft.Json.
    /// </summary>
    public abstract class JsonRestClient
    {
        protected readonly HttpClient Http;

        protected JsonRestClient(string baseUrl, HttpMessageHandler handler = null)
        {
            Http = handler == null ? new HttpClient() : new HttpClient(handler);
            Http.BaseAddress = new Uri(baseUrl.TrimEnd('/') + "/");
        }

        protected void SetAuthorization(string scheme, string parameter)
        {
            Http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(scheme, parameter);
        }

        protected void SetBasicAuthentication(string username, string password)
        {
            SetAuthorization("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password)));
        }

        /// <summary>
        /// Sends the request (body as JSON when given) and returns the answer's status and text.
        /// </summary>
        protected HttpResponseMessage Send(HttpMethod method, string path, object body, out string answer)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, path.TrimStart('/'));
            if (body != null)
                request.Content = new StringContent(body as string ?? JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            HttpResponseMessage response = Http.SendAsync(request).Result;
            answer = response.Content.ReadAsStringAsync().Result;
            return response;
        }

        /// <summary>
        /// The answer as T; an error status throws with the answer's text.
        /// </summary>
        protected T Call<T>(HttpMethod method, string path, object body = null)
        {
            string answer;
            HttpResponseMessage response = Send(method, path, body, out answer);
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException(string.Format("{0} {1} answered {2}: {3}", method, path, (int)response.StatusCode, answer));
            return JsonConvert.DeserializeObject<T>(answer);
        }

        protected static string Query(params string[] nameValuePairs)
        {
            StringBuilder query = new StringBuilder();
            for (int i = 0; i < nameValuePairs.Length; i += 2)
                query.Append(i == 0 ? "?" : "&").Append(nameValuePairs[i]).Append('=').Append(Uri.EscapeDataString(nameValuePairs[i + 1] ?? string.Empty));
            return query.ToString();
        }
    }
}
