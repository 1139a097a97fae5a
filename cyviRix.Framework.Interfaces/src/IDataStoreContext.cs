using System;

namespace cyviRix.Framework.Interfaces
{
    /// <summary>
    /// This redeclares IContext, which is already inherited through IDBContext; the repeat has no
    /// effect.
    /// </summary>
    public interface IDataStoreContext : IDBContext, IContext
    {
        Guid LastModifiedByUid { get; }
        string ClientMachineName { get; }
        string DBServer { get; }

        /// <summary>
        /// Path to client side component
        /// </summary>
        /// <example>PRM.Appointments.AptMgr.Avail.AvailMainObjects</example>
        string AuditDescription { get; set; }
        Guid AuditPatientUid { get; set; }
        /// <summary>
        /// A flags value: AuditWrites | AuditReads (3) audits both, and NoAudit (0) audits neither.
        /// </summary>
        AuditModes AuditMode { get; set; }
        string AuditType { get; set; }
        /// <summary>
        /// Disables retrying WCF calls to prevent duplicate requests when 
        /// a long running request makes a second request to the server.
        /// </summary>
        bool DisableRetry { get; set; }
        IDataStoreProfiler DataStoreProfiler { get; }
    }

}
