using Neo.Core;
using cyviRix.Framework.Context;

namespace cyviRix.Framework.Interfaces
{
    /// <summary>
    /// Interface for instantiating IDataStore instances that have access to the environment
    /// configuration data from the both the client and the server.  Instantiating an object
    /// that implements this interface on the client will likely result in a run-time exception
    /// as client-side configuration is generally restricted.
    /// </summary>
    public interface IFrontEndDbDataStore : IDbDataStore
    {
        CurrentUserDto LoggedInUser { get; }

        /// <summary>
        /// A settable int hash code of an ObjectContext, held instead of a reference to the
        /// context.
        /// </summary>
        int ObjectContextHashCode { get; set; }
    }
}
