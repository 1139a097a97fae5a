using System;
using cyviRix.Framework.Interfaces;
using Neo.Core;

namespace cyviRix.Framework.Audit
{
    /// <summary>
    /// Server task that writes one AuditLog row (missing framework class, written from its callers), started through
    /// ServiceTaskManager with the arguments machine name, description, action, patient uid, details, user uid and
    /// the database context.
    /// </summary>
    public class Auditing : IServiceTask
    {
        public bool Cancel { get; set; }
        public int StatusPercentComplete { get; private set; }
        public string StatusMessage { get; private set; }

        public object Start(object[] parameters, IContext[] contexts)
        {
            using (ObjectContext oc = ((IDBContext)contexts[0]).GetObjectContext("Auditing.Start", false))
            {
                oc.ExecuteScalar("INSERT INTO AuditLog (AuditLogUid, AuditDate, MachineName, Description, AuditAction, PatientUid, Details, UserUid) " +
                    "VALUES (@AuditLogUid, @AuditDate, @MachineName, @Description, @AuditAction, @PatientUid, @Details, @UserUid)",
                    new object[] { "@AuditLogUid", Guid.NewGuid(), "@AuditDate", DateTime.Now, "@MachineName", parameters[0], "@Description", parameters[1],
                        "@AuditAction", parameters[2], "@PatientUid", parameters[3], "@Details", parameters[4], "@UserUid", parameters[5] });
            }
            StatusPercentComplete = 100;
            return null;
        }
    }
}
