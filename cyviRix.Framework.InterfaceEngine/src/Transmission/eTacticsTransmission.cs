using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Xml;
using Neo.Core;
using Newtonsoft.Json;
using cyviRix.Framework.InterfaceEngine.Transmission.eTactics;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
  /// <summary>
  /// Runs three calls in order: get a token, look up the statements service id, then upload. Each
  /// later call needs the result of the one before it.
  /// </summary>
  public class eTacticsTransmission : IInterfaceTransmission
  {
    private eTacticsConnection _connection = null;
    private ObjectContext _context = null;

    public eTacticsTransmission() { }
    public eTacticsTransmission(eTacticsConnection connection)
    {
      _connection = connection;
    }

    /// <summary>
    /// The processor function for a single send and receive transaction
    /// </summary>
    public HL7MessageStatus ProcessTransmission(MessageTransmission messageTransmission, MessagesToSend message)
    {
      _context = messageTransmission.Context;
      SetConnection();

      // If the partner row is missing, SetConnection leaves these fields empty, so the message
      // ends here and no web call is made.
      if (string.IsNullOrWhiteSpace(_connection.ClientId) || string.IsNullOrWhiteSpace(_connection.ClientSecret) || string.IsNullOrWhiteSpace(_connection.ApiKey))
      {
        return HL7MessageStatus.TransmissionMissingWebServiceInformation;
      }

      if (string.IsNullOrEmpty(message.RawMessage))
      {
        return HL7MessageStatus.TransmissionMissingWebServiceInformation;
      }

      // Network, JSON and lookup exceptions from any step all map to TransmissionMessageFailed.
      try
      {
        var token = Authenticate();
        var serviceId = GetServiceId(token);
        var status =Send(token, serviceId, message.RawMessage);
        if (!status)
        {
          return HL7MessageStatus.TransmissionMessageFailed;
        }
      }
      catch (Exception)
      {
        return HL7MessageStatus.TransmissionMessageFailed;
      }

      return HL7MessageStatus.TransmissionSuccess;
    }

    /// <summary>
    /// Sets the transmission connection object to make web service calls
    /// </summary>
    public virtual void SetConnection()
    {
      // A connection from the constructor or an earlier call is kept as is. Partner settings are
      // not re-read and the boundary is not regenerated.
      if (_connection != null)
      {
        return;
      }

      _connection = new eTacticsConnection();

      var hl7Partner = _context.GetObjectFromTable<HL7Partner>(SystemGuid.ETacticsHL7PartnerUid);

      if (hl7Partner != null)
      {
        var settingsDoc = new XmlDocument();
        settingsDoc.LoadXml(hl7Partner.TransmissionSettings);

        _connection.ApiKey = (settingsDoc.DocumentElement).GetAttribute("WSApiKey");
        _connection.ClientId = (settingsDoc.DocumentElement).GetAttribute("WSClientId");
        _connection.ClientSecret = (settingsDoc.DocumentElement).GetAttribute("WSClientSecret");
        // Basic credentials are built only when both parts are present, e.g. "abc:xyz" becomes
        // "YWJjOnh5eg==".
        if (!string.IsNullOrWhiteSpace(_connection.ClientId) && !string.IsNullOrWhiteSpace(_connection.ClientSecret))
        {
          var keyBytes = Encoding.UTF8.GetBytes($"{_connection.ClientId}:{_connection.ClientSecret}");
          _connection.AuthenticationToken = Convert.ToBase64String(keyBytes);
        }
        _connection.Username = (settingsDoc.DocumentElement).GetAttribute("WSUsername");
        _connection.Password = (settingsDoc.DocumentElement).GetAttribute("WSPassword");
        _connection.AuthenticateURL = (settingsDoc.DocumentElement).GetAttribute("WSAuthenticateURL");
        // The services URL is read from WSOrderURL and the upload URL from WSResultURL, so partner
        // settings must use these attribute names.
        _connection.ServicesURL = (settingsDoc.DocumentElement).GetAttribute("WSOrderURL");
        _connection.UploadStatementURL = (settingsDoc.DocumentElement).GetAttribute("WSResultURL");

        // The same boundary has to appear in the Content-Type header and in every part delimiter
        // of the body.
        _connection.Boundary = string.Format("----------{0:N}", Guid.NewGuid().ToString());
      }
    }

    /// <summary>
    /// Authenticate the web service call and return the access token value
    /// </summary>
    /// <returns>token if successful, else null</returns>
    public virtual string Authenticate()
    {
      var httpClient = new HttpClient();
      httpClient.BaseAddress = new Uri(_connection.AuthenticateURL);

      var tokenRequest = new HttpRequestMessage(HttpMethod.Post, _connection.AuthenticateURL);
      tokenRequest.Headers.Add("Authorization", $"Basic {_connection.AuthenticationToken}");
      tokenRequest.Headers.Add("api-key", _connection.ApiKey);
      tokenRequest.Headers.Add("grant_type", "client_credentials");
      var response = httpClient.SendAsync(tokenRequest).Result;

      // A null token makes GetServiceId return null, and Send then returns false.
      if (!response.IsSuccessStatusCode) { return null; }

      var json = response.Content.ReadAsStringAsync().Result;
      var token = JsonConvert.DeserializeObject<AuthenticationResponse>(json);

      // Combines type and value, e.g. "Bearer abc". Later calls send this string unchanged as the
      // Authorization header.
      return $"{token.token_type} {token.access_token}";
    }

    /// <summary>
    /// GET the service id for upload statements
    /// </summary>
    /// <param name="token">Authentication token</param>
    /// <returns>Service Id or null if failed</returns>
    public virtual string GetServiceId(string token)
    {
      if (string.IsNullOrWhiteSpace(token)) { return null; }

      var httpClient = new HttpClient();
      httpClient.BaseAddress = new Uri(_connection.ServicesURL);

      var tokenRequest = new HttpRequestMessage(HttpMethod.Get, _connection.ServicesURL);
      tokenRequest.Headers.Add("Authorization", $"{token}");
      tokenRequest.Headers.Add("api-key", _connection.ApiKey);
      var response = httpClient.SendAsync(tokenRequest).Result;

      if (!response.IsSuccessStatusCode) { return null; }

      var json = response.Content.ReadAsStringAsync().Result;

      return GetServiceIdFromResponse(json);
    }

    /// <summary>
    /// Gets the service id from the response to the webservice services GET call
    /// </summary>
    /// <param name="response">Response string in JSON format</param>
    /// <returns>Service ID or null</returns>
    public virtual string GetServiceIdFromResponse(string response)
    {
      var servicesResponse = JsonConvert.DeserializeObject<ServicesResponse>(response);
      if (servicesResponse.services != null && servicesResponse.services.Any())
      {
        // Find the first product line for services that is "statements"
        var statementService = servicesResponse.services.First(s => !string.IsNullOrWhiteSpace(s.productline) && s.productline.Equals("statements"));
        if (statementService.permitted != null && statementService.permitted.Any())
        {
          // Return the first service id found in the permitted list
          return statementService.permitted.First().serviceid;
        }
      }

      return null;
    }

    /// <summary>
    /// Uploads the message to the statement web service
    /// </summary>
    /// <param name="token">Authentication token</param>
    /// <param name="serviceId">Statement service id</param>
    /// <param name="document">XML document to be uploaded</param>
    /// <returns>True if successful</returns>
    public virtual bool Send(string token, string serviceId, string document)
    {
      // An empty document is still posted from here, but ProcessTransmission already stops empty
      // raw messages.
      if (string.IsNullOrWhiteSpace(serviceId) || string.IsNullOrWhiteSpace(token) || document == null)
      {
        return false;
      }

      var content = GetMultipartFormData(serviceId, document, "statement.xml");
      var request = BuildRequest(token, serviceId, content);
      // HttpWebRequest throws a WebException for error status codes, so those reach the catch in
      // ProcessTransmission rather than IsSuccessStatus.
      using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
      {
        bool success = IsSuccessStatus(response);

        return success;
      }
    }

    /// <summary>
    /// Builds an http upload request to the upload endpoint
    /// </summary>
    /// <param name="token">Authentication token</param>
    /// <param name="serviceId">Services api id</param>
    /// <param name="content">Request contents</param>
    /// <returns>web request object</returns>
    private HttpWebRequest BuildRequest(string token, string serviceId, byte[] content)
    {
      HttpWebRequest httpWebRequest = WebRequest.CreateHttp(_connection.UploadStatementURL);
      httpWebRequest.Method = "POST";
      httpWebRequest.ContentType = "multipart/form-data; boundary=" + _connection.Boundary;
      httpWebRequest.UserAgent = "Dralano";
      httpWebRequest.CookieContainer = new CookieContainer();
      // ContentLength must be set before GetRequestStream and must equal the bytes written below.
      httpWebRequest.ContentLength = content.Length;
      httpWebRequest.Headers.Add("Authorization", token);
      httpWebRequest.Headers.Add("api-key", _connection.ApiKey);

      // Writing the body does not send the request; the response is fetched later in Send.
      using (Stream requestStream = httpWebRequest.GetRequestStream())
      {
        requestStream.Write(content, 0, content.Length);
      }

      return httpWebRequest;
    }

    /// <summary>
    /// Builds the multipart request data
    /// </summary>
    /// <param name="serviceId">Service id</param>
    /// <param name="xmlDocument">XML document to be posted as a multipart message</param>
    /// <param name="fileName">File name to be used in the form data</param>
    /// <returns>The form data to be written to the stream request</returns>
    private byte[] GetMultipartFormData(string serviceId, string xmlDocument, string fileName)
    {
      var formData = default(byte[]);
      var documentBytes = Encoding.UTF8.GetBytes(xmlDocument);

      using (var stream = new MemoryStream())
      {
        // Part order is the serviceid field, then the file part. Each part opens with "--" plus
        // the boundary, and header lines end in CRLF.
        var serviceIdMultipartBytes = Encoding.UTF8.GetBytes($"--{_connection.Boundary}\r\nContent-Disposition: form-data; name=\"serviceid\"\r\n\r\n{serviceId}");
        stream.Write(serviceIdMultipartBytes, 0, serviceIdMultipartBytes.Length);
        var newlineBytes = Encoding.UTF8.GetBytes("\r\n");
        stream.Write(newlineBytes, 0, newlineBytes.Length);

        var filenameFormDataBytes = Encoding.UTF8.GetBytes($"--{_connection.Boundary}\r\nContent-Disposition: form-data; name=\"filename\"; filename=\"{fileName}\"\r\nContent-Type: application/octet-stream\r\n\r\n");
        stream.Write(filenameFormDataBytes, 0, filenameFormDataBytes.Length);

        stream.Write(documentBytes, 0, documentBytes.Length);

        // The CRLF before the closing delimiter belongs to the delimiter, not the file content.
        // The trailing "--" marks the end of the body.
        var requestBodyTerminationBytes = Encoding.UTF8.GetBytes($"\r\n--{_connection.Boundary}--\r\n");
        stream.Write(requestBodyTerminationBytes, 0, requestBodyTerminationBytes.Length);

        stream.Position = 0;
        formData = stream.ToArray();
      }

      return formData;
    }

    /// <summary>
    /// Determines success status of a response object
    /// </summary>
    /// <param name="response">HTTP response object</param>
    /// <returns>True if successful, else false</returns>
    private bool IsSuccessStatus(HttpWebResponse response)
    {
      if (response == null)
      {
        return false;
      }

      // Only 200 counts as success; other 2xx codes such as 201 or 204 return false.
      return response.StatusCode == HttpStatusCode.OK;
    }
  }
}
