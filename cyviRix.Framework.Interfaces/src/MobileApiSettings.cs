/*
 * Flat settings bag for a mobile API host: API key and default domain, JWT signing key, audience
 * and lifetime in days, port and SSL, gateway URL, key and id with a renewal interval in minutes,
 * relay options, database target and the service's naming.
 */
namespace cyviRix.Framework.Interfaces
{
    public class MobileApiSettings
    {
        public string ApiKey { get; set; }

        public string DefaultDomain { get; set; }

        public string JwtPrivateKey { get; set; }

        public string JwtAudience { get; set; }

        public int JwtTimeoutDays { get; set; }

        public int Port { get; set; }

        public string GatewayUrl { get; set; }

        public string GatewayApiKey { get; set; }

        /// <summary>
        /// Named EnableAzureRelay here but AzureRelayEnabled in ServiceConfiguration.
        /// </summary>
        public bool EnableAzureRelay { get; set; }

        public bool Ssl { get; set; }

        public int RenewalIntervalMinutes { get; set; }

        public string PracticeState { get; set; }

        public string ServerHostName { get; set; }

        public string GatewayId { get; set; }

        public string Server { get; set; }

        public string Database { get; set; }

        public string ServiceDescription { get; set; }

        public string ServiceDisplayName { get; set; }

        public string ServiceName { get; set; }

        public string ServiceBusConnectivityMode { get; set; }

        public bool AzureRelayMonitorEnabled { get; set; }

        public string PrmWebOverrideUrl { get; set; }

        public bool EnableG3 { get; set; }
    }
}
