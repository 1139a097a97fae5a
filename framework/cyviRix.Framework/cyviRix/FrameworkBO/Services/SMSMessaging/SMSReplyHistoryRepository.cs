using System;
using System.Xml;
using cyviRix.Framework.Interfaces;
using cyviRix.FrameworkBO.Services.SMSMessaging.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.FrameworkBO.Services.SMSMessaging
{
    /// <summary>
    /// Patients' SMS replies (missing framework class, written from its caller TextingSMSCorepointDownloadProcessor):
    /// holds the reply consumed last and records it as an SMSReplyHistory row in the composition root's database.
    /// </summary>
    public class SMSReplyHistoryRepository : ISMSReplyHistoryRepository
    {
        private readonly IDBContext _dbContext;
        private XmlDocument _smsReply;

        public SMSReplyHistoryRepository(IDBContext dbContext)
        {
            _dbContext = dbContext;
        }

        public void ConsumeSMSReply(XmlDocument smsReply)
        {
            _smsReply = smsReply;
        }

        public void CreateSMSReplyHistory()
        {
            using (ObjectContext objectContext = _dbContext.GetObjectContext(GetType().Name, true))
            {
                SMSReplyHistory history = new SMSReplyHistoryFactory(objectContext).CreateObject();
                history.ReplyXml = _smsReply.OuterXml;
                history.CreatedDate = DateTime.Now;
                objectContext.SaveChanges();
            }
        }
    }
}
