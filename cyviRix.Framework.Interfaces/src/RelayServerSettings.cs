/*
 * Relay host settings: an enable flag, URL, issuer name and secret, and an optional maximum
 * received message size, null when unset.
 */
namespace cyviRix.Framework.Interfaces
{
    public class RelayServerSettings
    {
        public bool ServiceBusHostEnabled { get; set; }

        public string RelayHostUrl { get; set; }

        public string RelayAuthIssuerName { get; set; }

        public string RelayAuthIssuerSecret { get; set; }

        public long? MaxReceivedMessageSize { get; set; }
    }
}
