using System.Collections.Generic;

namespace cyviRix.Framework.InterfaceEngine.Transmission.eTactics
{
    /// <summary>
    /// The eTactics statement web service's addresses and credentials, read from the partner's TransmissionSettings
    /// (lost class, written from eTacticsTransmission).
    /// </summary>
    public class eTacticsConnection
    {
        public string ApiKey { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string AuthenticationToken { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string AuthenticateURL { get; set; }
        public string ServicesURL { get; set; }
        public string UploadStatementURL { get; set; }
        public string Boundary { get; set; }
    }

    /// <summary>
    /// The token answer of the authenticate call (JSON).
    /// </summary>
    public class AuthenticationResponse
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
    }

    /// <summary>
    /// The answer of the services call (JSON): each product line with the service ids the client may use.
    /// </summary>
    public class ServicesResponse
    {
        public List<Service> services { get; set; }

        public class Service
        {
            public string productline { get; set; }
            public List<PermittedService> permitted { get; set; }
        }

        public class PermittedService
        {
            public string serviceid { get; set; }
        }
    }
}
