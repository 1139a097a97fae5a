/*
 * Service host configuration combining the registered client identity, port and SSL, JWT settings,
 * gateway and relay settings, service naming and retry options; many members share names with
 * MobileApiSettings, but its relay flag is AzureRelayEnabled.
 */
namespace cyviRix.Framework.Interfaces
{
    public class ServiceConfiguration
    {
        public RegisteredClientId RegisteredClient { get; set; }

        public int Port { get; set; }

        public bool Ssl { get; set; }

        public string JwtPrivateKey { get; set; }

        public string JwtAudience { get; set; }

        public int JwtTimeoutDays { get; set; }

        public string DefaultDomain { get; set; }

        public string ApiKey { get; set; }

        public string ServiceDescription { get; set; }

        public string ServiceDisplayName { get; set; }

        public string ServiceName { get; set; }

        public string GatewayId { get; set; }

        public string GatewayUrl { get; set; }

        public string GatewayApiKey { get; set; }

        public int RenewalIntervalMinutes { get; set; }

        public string ServerHostName { get; set; }

        public string PracticeState { get; set; }

        /// <summary>
        /// RelayHostUrl and the issuer name and secret match RelayServerSettings by name.
        /// </summary>
        public bool AzureRelayEnabled { get; set; }

        public string RelayHostUrl { get; set; }

        public string RelayAuthIssuerName { get; set; }

        public string RelayAuthIssuerSecret { get; set; }

        public string RegisterCom { get; set; }

        public string ServiceBusConnectivityMode { get; set; }

        public bool AzureRelayMonitorEnabled { get; set; }

        /// <summary>
        /// Nullable so an absent value can be told apart from zero.
        /// </summary>
        public int? ServiceBusMaxRetries { get; set; }

        public string PrmWebOverrideUrl { get; set; }

        public bool EnableG3 { get; set; }

        /// <summary>
        /// Identifies the registered client by id, database, server and customer, with a flag for
        /// gateway registration.
        /// </summary>
        public class RegisteredClientId
        {
            public string ClientId { get; set; }

            public string DatabaseName { get; set; }

            public string ServerName { get; set; }

            public string CustomerName { get; set; }

            public bool ShouldRegisterWithGateway { get; set; }
        }
    }
}
