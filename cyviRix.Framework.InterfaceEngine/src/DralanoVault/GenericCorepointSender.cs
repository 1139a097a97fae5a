using System;
using ApplicationServer.Interfaces;
using cyviRix.Framework.Interfaces;
using cyviRix.FrameworkBO.Util;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    /// <summary>
    /// The default sender (lost with the rest of this folder; written from its callers and subclasses): posts the
    /// outbound message's RawMessage to the Corepoint mailbox of the transmission configuration of its type. Subclasses
    /// update the objects the message came from.
    /// </summary>
    public class GenericCorepointSender : ICorepointSender
    {
        public virtual void Send(IDBContext dbContext, Guid transmissionOutboundUid)
        {
            using (ObjectContext oc = dbContext.GetObjectContext("GenericCorepointSender.Send", true))
            {
                TransmissionOutbound outbound = new TransmissionOutboundFactory(oc).FindObject(transmissionOutboundUid);
                if (outbound == null)
                    throw new Exception("No TransmissionOutbound with TransmissionOutboundUid = " + transmissionOutboundUid);

                TransmissionConfiguration config = new TransmissionConfigurationFactory(oc).FindFirst(TransmissionConfiguration.PropertyNames.TransmissionType + " = {0}", outbound.TransmissionType);
                if (config == null)
                    throw new Exception("No TransmissionConfiguration for TransmissionType = " + outbound.TransmissionType);

                if (!CorepointUtil.SendCorepointMessage(dbContext, outbound.RawMessage, outbound.TransmissionType, CorepointUtil.GetTransmissionSettings(config)))
                    throw new Exception("Transmission to Corepoint mailbox failed");
            }
        }

        public virtual void UpdateForeignObjectsForFailure(IDBContext dbContext, Guid transmissionOutboundUid, Exception exception)
        {
        }

        public virtual void UpdateForeignObjectsForSuccess(IDBContext dbContext, Guid transmissionOutboundUid)
        {
        }
    }
}
