using System.Xml;

namespace cyviRix.FrameworkBO.Services.SMSMessaging.Interfaces
{
    /// <summary>
    /// Stores patients' SMS replies and their history (missing framework contract, written from its callers).
    /// </summary>
    public interface ISMSReplyHistoryRepository
    {
        void ConsumeSMSReply(XmlDocument smsReply);
        void CreateSMSReplyHistory();
    }
}
