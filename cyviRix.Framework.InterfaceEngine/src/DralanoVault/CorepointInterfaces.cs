using System;
using ApplicationServer.Interfaces;
using cyviRix.Framework.Interfaces;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    // The contracts of the Corepoint ("DralanoVault") jobs' parts, each built from an AQN (lost with the rest of this
    // folder; written from their callers and implementers).

    public interface ICorepointSenderFactory
    {
        ICorepointSender Create(string aqn);
    }

    public interface ICorepointDownloaderFactory
    {
        ICorepointDownloader Create(Guid transmissionConfigurationUid);
    }

    public interface ICorepointDownloadProcessorFactory
    {
        ICorepointDownloadProcessor Create(string aqn);
    }

    /// <summary>
    /// Fetches the messages waiting in a transmission configuration's mailbox into TransmissionData rows.
    /// </summary>
    public interface ICorepointDownloader
    {
        void Download(IDBContext dbContext, Guid transmissionConfigurationUid);
    }

    /// <summary>
    /// Consumes one downloaded TransmissionData row.
    /// </summary>
    public interface ICorepointDownloadProcessor
    {
        void ProcessDownload(IDBContext dbContext, Guid transmissionDataUid);
    }

    /// <summary>
    /// Builds the message text of a TransmissionOutbound row queued without one; populateMessageDataOutboundMessageTable
    /// says the exporter stored the text itself.
    /// </summary>
    public interface ICorepointDataExporter
    {
        string GenerateExport(IDBContext dbContext, Guid transmissionOutboundUid, out bool populateMessageDataOutboundMessageTable);
    }

    /// <summary>
    /// Queues the TransmissionOutbound rows of one transmission configuration.
    /// </summary>
    public interface IOutboundQueueGenerator
    {
        void GenerateOutboundQueues(IDBContext dbContext, Guid transmissionConfigurationUid);
    }
}
