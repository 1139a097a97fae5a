/*
 * WCF service contract for locks; each operation takes an ILockInfo and the caller's IDBContext,
 * and SessionMode.Required demands a session-capable binding.
 */
using System.ServiceModel;

namespace cyviRix.Framework.Interfaces
{
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface ILockManager
    {
        /// <summary>
        /// IsLocked and Lock return an ILockInfo; the other operations return only a bool.
        /// </summary>
        [OperationContract]
        [NetDataContract]
        ILockInfo IsLocked(ILockInfo lockInfo, IDBContext dbContext);
        [OperationContract]
        [NetDataContract]
        ILockInfo Lock(ILockInfo lockInfo, IDBContext dbContext);
        [OperationContract]
        [NetDataContract]
        bool Unlock(ILockInfo lockInfo, IDBContext dbContext);
        [OperationContract]
        [NetDataContract]
        bool DeleteLock(ILockInfo lockInfo, IDBContext dbContext);
        [OperationContract]
        [NetDataContract]
        bool CreateResolvedLock(ILockInfo lockInfo, IDBContext dbContext);
    }
}
