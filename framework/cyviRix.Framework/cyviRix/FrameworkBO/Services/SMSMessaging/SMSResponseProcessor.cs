using System.Xml;
using cyviRix.FrameworkBO.Services.SMSMessaging.Interfaces;

namespace cyviRix.FrameworkBO.Services.SMSMessaging
{
    /// <summary>
    /// Reads a patient's SMS reply as the texting service returns it (missing framework class, written from its caller
    /// TextingSMSCorepointDownloadProcessor): the reply's XML text as a document; text that is no XML throws.
    /// </summary>
    public class SMSResponseProcessor : ISMSResponseProcessor
    {
        public XmlDocument ProcessReplyResponse(string replyXml)
        {
            XmlDocument reply = new XmlDocument();
            reply.LoadXml(replyXml);
            return reply;
        }
    }
}
