using System;
using System.Linq;
using System.Xml;
using Framework.Activation;
using Neo.Core;
using cyviRix.Framework.Interfaces;
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    /// <summary>
    /// Job that sends the outbound messages of partner messages through a transmitter (the lost sending service's start,
    /// written from the transmitters). MethodParams: &lt;Control PartnerMessageUids='uid,uid' MessageTransmissionUid='uid'
    /// TransmitterAQN='...GenericTransmitter, InterfaceEngine'/&gt;. Each message waiting to go out (SAVED after
    /// MessageProcessor, ReadySend after eTacticsProcessor) is handed to ProcessTransmission in its own context, in
    /// control id order, and gets the status it returns; an exception sets ERROR with an HL7MessageError row.
    /// </summary>
    public class MessageTransmissionJob : JobBase
    {
        public override void StartJob(JobHistory eo, IDBContext dbCntx, string sParams)
        {
            XmlElement control = (XmlElement)GetXmlNodes(sParams).SelectSingleNode("Control");
            Guid transmissionUid = new Guid(control.GetAttribute("MessageTransmissionUid"));
            IInterfaceTransmission transmitter = (IInterfaceTransmission)TypeResolver.CreateInstance(control.GetAttribute("TransmitterAQN"));
            int sent = 0, failed = 0;
            foreach (string partnerMessageUid in control.GetAttribute("PartnerMessageUids").Split(','))
            {
                using (ObjectContext context = dbCntx.GetObjectContext(GetType().ToString(), true))
                {
                    foreach (MessagesToSend ready in new MessagesToSendFactory(context).Find("HL7PartnerMessageUid = {0} AND (Status = {1} OR Status = {2})",
                        new Guid(partnerMessageUid.Trim()), HL7MessageStatus.SAVED, HL7MessageStatus.ReadySend).OrderBy(m => m.MessageControlID))
                    {
                        try
                        {
                            using (ObjectContext newContext = dbCntx.GetObjectContext(GetType().ToString(), true))
                            {
                                MessagesToSend message = new MessagesToSendFactory(newContext).FindObject(ready.HL7MessageUid);
                                message.HL7Message.Status = transmitter.ProcessTransmission(new MessageTransmissionFactory(newContext).FindObject(transmissionUid), message);
                                newContext.SaveChanges();
                            }
                            sent++;
                        }
                        catch (Exception ex)
                        {
                            // A fresh context, so nothing the failed send changed is saved with the error.
                            failed++;
                            logger.Error("Could not send message " + ready.HL7MessageUid, ex);
                            using (ObjectContext newContext = dbCntx.GetObjectContext(GetType().ToString(), true))
                            {
                                new HL7MessageFactory(newContext).FindObject(ready.HL7MessageUid).GenerateError(HL7MessageStatus.ERROR, ex);
                                newContext.SaveChanges();
                            }
                        }
                    }
                }
            }
            _statusMsg = sent + " sent, " + failed + " failed";
        }
    }
}
