using Neo.Core;
using System.Runtime.Serialization;

namespace cyviRix.Framework.Interfaces
{
    /// <summary>
    /// IDBContext is the master DatabaseContext interface.
    /// Objects sent to and from the server via WCF implement this
    /// interface.
    /// This interface is implemented by:
    /// DataStoreContext
    /// DirectDBContext
    /// </summary>
    public interface IDBContext : IContext
    {
        /// <summary>
        /// Security checks run unless performSecurityChecks is false, and contextContainer is
        /// optional.
        /// </summary>
        ObjectContext GetObjectContext(string applicationComponent, bool performSecurityChecks = true, ICompositionRoot contextContainer = null);
        /// <summary>
        /// Same as above, but the context is returned typed as T, which must derive from
        /// ObjectContext.
        /// </summary>
        T GetObjectContext<T>(string applicationComponent, bool performSecurityChecks = true, ICompositionRoot contextContainer = null) where T : ObjectContext;

        [DataMember]
        string Server { get; }
        [DataMember]
        string Database { get; }
        [DataMember]
        int Port { get; }
        [DataMember]
        string ConnectString { get; }
        [DataMember]
        string DBContextString { get; }
        [DataMember]
        string CommonDatabase { get; }
    }
}
