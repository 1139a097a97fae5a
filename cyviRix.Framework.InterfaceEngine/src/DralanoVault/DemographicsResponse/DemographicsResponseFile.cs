using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault.DemographicsResponse
{
    /// <summary>
    /// A demographics response file, recorded on the patient's latest eDemographicsOutbound request (lost class,
    /// written from its caller).
    /// </summary>
    public class DemographicsResponseFile : CorepointResponseFile<eDemographicsOutbound>
    {
        public DemographicsResponseFile(TransmissionData transData, string transmissionType, string content, string parsedContent, string dateTimeCreated, string filename, int status, string requestID)
            : base(transData, transmissionType, content, parsedContent, dateTimeCreated, filename, status, requestID)
        {
        }
    }
}
