/*
 * Flag set for audit behavior; AuditWrites | AuditReads gives 3, auditing both.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
    [Serializable]
    [Flags]
    public enum AuditModes : short
    {
        NoAudit = 0,
        AuditWrites = 1,
        AuditReads = 2
    }
}
