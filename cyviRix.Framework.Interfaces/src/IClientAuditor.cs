/*
 * Client-side audit calls, each adding arguments to the previous one: first the changes, then a
 * table name and row uid.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
    public interface IClientAuditor
    {
        void WriteAudit(string message, string auditType, Guid patientUid);

        void WriteAuditWithChanges(string message, string auditType, Guid patientUid, string changes);

        void WriteAuditWithChangesAndTable(string message, string auditType, Guid patientUid, string changes, string tableName, Guid uid);
    }
}
