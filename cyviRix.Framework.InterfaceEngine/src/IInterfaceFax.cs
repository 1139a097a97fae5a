/*
 * A contract for sending prescription and document fax queue entries. Its status check takes no
 * queue entry, only the contexts.
 */
using Neo.Core;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine
{
    public interface IInterfaceFax
    {
        void SendRxFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext);

        void SendDocumentFax(FaxQueue fq, IDBContext dbContext, ObjectContext objectContext);

        void CheckFaxStatus(IDBContext dbContext, ObjectContext objectContext);
    }
}
