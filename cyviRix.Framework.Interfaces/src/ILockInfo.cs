/*
 * Read-only description of one lock: locked object id, holder, instance, host and LockType, start
 * and last-read times, and validity, refresh and group flags.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
    public interface ILockInfo
    {
        Guid OidToLock { get; }
        Guid LockBy { get; }
        Guid LockInstance { get; }
        string HostName { get; }
        LockType LockType { get; }
        Nullable<DateTime> LockDateStart { get; }
        bool ValidLock { get; }
        Nullable<DateTime> LastReadDate { get; }
        bool RefreshNeeded { get; }
        bool IsGroup { get; }
    }
}
