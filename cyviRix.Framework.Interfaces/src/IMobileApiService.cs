/*
 * Startup service that issues a JSON Web Token string for a user, device and database target.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
    public interface IMobileApiService : IStartupService
    {
        string GetJsonWebToken(Guid userPrmUid, string deviceId, string workstation, string databaseServer, string databaseName, bool isReplicationDb);
        string ClientId { get; }
    }
}
