using ApplicationServer.Interfaces;
using cyviRix.Framework.DisposableWrappers;
using cyviRix.Framework.Interfaces;
using Neo.Core;

namespace ApplicationServer
{
    /// <summary>
    /// The application server's IAppServerDbContext over one database: the object contexts the jobs open are
    /// the database's (missing application-server class, written from its callers).
    /// </summary>
    public class AppServerDbContext : IAppServerDbContext
    {
        public AppServerDbContext(IDBContext dbContext)
        {
            DBContext = dbContext;
        }

        public IDBContext DBContext { get; private set; }

        public ObjectContext GetDefaultObjectContext(string applicationComponent, ICompositionRoot contextContainer = null)
        {
            return DBContext.GetObjectContext(applicationComponent, true, contextContainer);
        }

        public IDisposableLazy<ObjectContext> GetLazyDefaultObjectContext(string applicationComponent, ICompositionRoot contextContainer = null)
        {
            return DisposableLazy.Create(() => GetDefaultObjectContext(applicationComponent, contextContainer), true);
        }
    }
}
