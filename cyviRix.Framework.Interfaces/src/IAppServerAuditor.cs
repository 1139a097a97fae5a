/*
 * Contract for server-side audit writing, with entry points that take an open IDBContext, a
 * caller's SqlTransaction, or a server and database name pair.
 */
using System;
using System.Data.SqlClient;

namespace cyviRix.Framework.Interfaces
{
    public interface IAppServerAuditor
    {
        void SecurityAudit(IDBContext db, Guid userUid, string message, string workstation);

        /// <summary>
        /// A synchronous audit save
        /// </summary>
        bool SaveAudit(SqlTransaction xact, System.Data.DataSet ds,
            string auditType, Guid byUserUid, string machine,
            string auditDescription, Guid auditPatientUid);

        /// <summary>
        /// Takes the host and database by name instead of a context or transaction, and returns no
        /// status, unlike SaveAudit.
        /// </summary>
        void SaveAuditDataSet(System.Data.DataSet ds, string dbHost, string db,
            string auditType, Guid byUserUid, string machine,
            string auditDescription, Guid auditPatientUid);

        /// <summary>
        /// WriteAuditAsync returns void rather than a Task, so callers cannot await its completion;
        /// WriteAudit takes the same arguments.
        /// </summary>
        void WriteAuditAsync(IDBContext dbContext, string workstation,
            string message, string auditType, Guid patientUid, string changes,
            Guid currentUid, string tableName, Guid uid);
        void WriteAudit(IDBContext dbContext, string workstation, string message,
            string auditType, Guid patientUid, string changes,
            Guid currentUid, string tableName, Guid uid);

        void StartSyncTask(IDBContext dbContext, string workstation, string message,
            string auditType, Guid patientUid, string changes, Guid currentUid);
        /// <summary>
        /// This overload adds the table name and row uid that WriteAudit also takes.
        /// </summary>
        void StartSyncTask(IDBContext dbContext, string workstation, string message,
            string auditType, Guid patientUid, string changes, Guid currentUid, string tableName, Guid uid);
    }

}
