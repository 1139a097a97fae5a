using cyviRix.Framework.Interfaces;

namespace ApplicationServer.Interfaces
{
    /// <summary>
    /// The database a dependency-injection job works on, with its object contexts (missing application-server
    /// contract, written from its callers).
    /// </summary>
    public interface IAppServerDbContext : IObjectContextCreator
    {
        IDBContext DBContext { get; }
    }
}
