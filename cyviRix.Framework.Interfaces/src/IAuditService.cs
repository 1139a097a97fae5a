using Neo.Core;
using System;

namespace cyviRix.Framework.Interfaces
{
    /// <summary>
    /// Audit writes keyed by user and patient uid, made through an ObjectContext.
    /// </summary>
    public interface IAuditService
    {
        /// <summary>
        /// Extended WriteAudit. 
        /// </summary>
        /// <exception cref="AuditException">When the audit text has been encoded.</exception>
        void WriteAuditExt(ObjectContext oc, string xmlChanges, Guid userUid, Guid patientUid, string type, string description, string workstation);

        /// <summary>
        /// Cloacal, Audit cannot be changed now, because it breaks the old client.
        /// WriteAudit. It returns an exception when audit text has been encoded.
        /// </summary>
        /// <exception cref="AuditException">When the audit text has been encoded.</exception>
        void WriteAudit(ObjectContext oc, string xmlChanges, Guid userUid, Guid patientUid, string type, string description, string workstation);

        /// <summary>
        /// Audit calls made from the middle tier using the stored procedure option
        /// of WriteAppServerAudit. ObjectContext may be null.
        /// </summary>
        void StoredProcedureAudit(string dbServer, string dbDatabase, ObjectContext objectContext,
            string storedProcedure, string tableName,
            Guid rowPrimaryUid, string changes,
            Guid userPRMUid, string workstation, string description);

        /// <summary>
        /// Same as the overload above, plus the original and new names for the audited row.
        /// </summary>
        void StoredProcedureAudit(string dbServer, string dbDatabase, ObjectContext objectContext,
            string storedProcedure, string tableName,
            Guid rowPrimaryUid, string changes,
            Guid userPRMUid, string workstation, string description,
            string originalName, string newName);

        void ResetAuditMessageRouting();

        /// <summary>
        /// Same parameter list as WriteAudit, but it takes changes where WriteAudit takes
        /// xmlChanges.
        /// </summary>
        void WriteAuditWithSave(ObjectContext oc, string changes, Guid userUid, Guid patientUid, string type, string description, string workstation);
    }
}
