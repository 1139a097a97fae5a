using System.ServiceModel;

namespace FrameworkBO.IMOService
{
    /// <summary>
    /// WCF client of the IMO terminology service (missing generated client, written from its
    /// caller). The endpoint is a basic HTTP(S) binding at the address given, so no client section
    /// in the .config file is needed.
    /// </summary>
    public class MOServiceInterfaceClient : ClientBase<IMOServiceInterface>, IMOServiceInterface
    {
        public MOServiceInterfaceClient(string endpointConfigurationName, string remoteAddress)
            : base(new BasicHttpBinding(remoteAddress.StartsWith("https:", System.StringComparison.OrdinalIgnoreCase)
                       ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None) { MaxReceivedMessageSize = 16 * 1024 * 1024 },
                   new EndpointAddress(remoteAddress))
        {
        }

        public string QueryIMO(string queryXml)
        {
            return Channel.QueryIMO(queryXml);
        }
    }
}
