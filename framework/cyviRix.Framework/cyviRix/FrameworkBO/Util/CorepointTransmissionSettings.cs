using System.Configuration;

namespace cyviRix.FrameworkBO.Util
{
    /// <summary>
    /// Where and as whom a message goes to the Corepoint ("DralanoVault") mailbox service (missing framework class,
    /// written from its callers). The production service URL comes from the appSetting "DralanoVaultURL".
    /// </summary>
    public class CorepointTransmissionSettings
    {
        public static string PRODUCTION_DRALANO_VAULT_URL
        {
            get { return ConfigurationManager.AppSettings["DralanoVaultURL"] ?? "http://localhost/DralanoVault"; }
        }

        public string DralanoURL { get; set; }
        public string ClientID { get; set; }
        public string MachineID { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string InboundConnID { get; set; }
        public string OutboundConnID { get; set; }
    }
}
