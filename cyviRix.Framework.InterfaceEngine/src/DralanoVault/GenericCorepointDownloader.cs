using System;
using System.Text;
using cyviRix.Framework.Interfaces;
using cyviRix.FrameworkBO.Util;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    /// <summary>
    /// The default downloader (lost with the rest of this folder; written from its callers): stores each message
    /// waiting in the configuration's Corepoint mailbox as an unprocessed TransmissionData row (text in RawMessage,
    /// the bytes as Base64 in DataContent), then acknowledges it so the mailbox drops it.
    /// </summary>
    public class GenericCorepointDownloader : ICorepointDownloader
    {
        public virtual void Download(IDBContext dbContext, Guid transmissionConfigurationUid)
        {
            using (ObjectContext oc = dbContext.GetObjectContext("GenericCorepointDownloader.Download", true))
            {
                TransmissionConfiguration config = new TransmissionConfigurationFactory(oc).FindObject(transmissionConfigurationUid);
                if (config == null)
                    throw new Exception("No TransmissionConfiguration with TransmissionConfigurationUid = " + transmissionConfigurationUid);

                CorepointTransmissionSettings settings = CorepointUtil.GetTransmissionSettings(config);
                foreach (CorepointUtil.ReceivedMessage message in CorepointUtil.ReceiveCorepointMessages(settings, config.TransmissionType))
                {
                    TransmissionData data = new TransmissionDataFactory(oc).CreateObject();
                    data.TransmissionType = config.TransmissionType;
                    data.Filename = message.Filename;
                    data.RawMessage = Encoding.UTF8.GetString(message.Content);
                    data.DataContent = Convert.ToBase64String(message.Content);
                    data.TransmissionReceivedDate = DateTime.Now;
                    data.IsError = false;
                    data.MessageProcessed = false;
                    oc.SaveChanges();

                    CorepointUtil.AcknowledgeCorepointMessage(settings, config.TransmissionType, message.Id);
                }
            }
        }
    }
}
