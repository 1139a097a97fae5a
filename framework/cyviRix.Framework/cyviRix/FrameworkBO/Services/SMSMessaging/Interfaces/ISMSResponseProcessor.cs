using System.Xml;

namespace cyviRix.FrameworkBO.Services.SMSMessaging.Interfaces
{
    /// <summary>
    /// Reads a patient's SMS reply as it comes back from the texting service (missing framework contract, written
    /// from its callers).
    /// </summary>
    public interface ISMSResponseProcessor
    {
        XmlDocument ProcessReplyResponse(string replyXml);
    }
}
