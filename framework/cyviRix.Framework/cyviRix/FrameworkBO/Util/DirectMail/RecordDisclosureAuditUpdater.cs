using System;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.FrameworkBO.Util.DirectMail
{
    /// <summary>
    /// Keeps the disclosure audit of a Direct message in step with its outbound transmission (missing framework class,
    /// written from its callers).
    /// </summary>
    public class RecordDisclosureAuditUpdater
    {
        /// <summary>
        /// Sets the status of the RecordDisclosureAudit rows of the outbound message, in its object context, which
        /// the caller saves.
        /// </summary>
        public void UpdateStatusFromTransmissionOutboundRecord(TransmissionOutbound transmissionOutbound, RecordDisclosureAudit.Statuss status)
        {
            foreach (RecordDisclosureAudit audit in new RecordDisclosureAuditFactory(transmissionOutbound.Context).Find("TransmissionOutboundUid = {0}", transmissionOutbound.TransmissionOutboundUid))
            {
                audit.Status = status;
                audit.StatusDate = DateTime.Now;
            }
        }
    }
}
