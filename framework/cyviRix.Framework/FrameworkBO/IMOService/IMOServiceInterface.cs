using System.ServiceModel;

namespace FrameworkBO.IMOService
{
    /// <summary>
    /// The IMO terminology service's contract: one XML query in, the XML result out (missing WCF
    /// client contract, written from its caller).
    /// </summary>
    [ServiceContract]
    public interface IMOServiceInterface
    {
        [OperationContract]
        string QueryIMO(string queryXml);
    }
}
