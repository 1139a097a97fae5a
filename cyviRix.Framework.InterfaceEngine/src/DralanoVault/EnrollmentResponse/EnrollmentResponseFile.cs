using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault.EnrollmentResponse
{
    /// <summary>
    /// An enrollment response file, recorded on the patient's latest eEnrollmentsOutbound request (lost class,
    /// written from its caller).
    /// </summary>
    public class EnrollmentResponseFile : CorepointResponseFile<eEnrollmentsOutbound>
    {
        public EnrollmentResponseFile(TransmissionData transData, string transmissionType, string content, string parsedContent, string dateTimeCreated, string filename, int status, string requestID)
            : base(transData, transmissionType, content, parsedContent, dateTimeCreated, filename, status, requestID)
        {
        }
    }
}
