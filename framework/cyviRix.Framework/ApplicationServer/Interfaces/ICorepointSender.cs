using System;
using cyviRix.Framework.Interfaces;

namespace ApplicationServer.Interfaces
{
    /// <summary>
    /// Sends one queued TransmissionOutbound message to its partner and updates the objects the message came from
    /// (missing application-server contract, written from its callers; chosen by ViewTransmissionOutbound.CorepointSenderAQN).
    /// </summary>
    public interface ICorepointSender
    {
        void Send(IDBContext dbContext, Guid transmissionOutboundUid);
        void UpdateForeignObjectsForFailure(IDBContext dbContext, Guid transmissionOutboundUid, Exception exception);
        void UpdateForeignObjectsForSuccess(IDBContext dbContext, Guid transmissionOutboundUid);
    }
}
