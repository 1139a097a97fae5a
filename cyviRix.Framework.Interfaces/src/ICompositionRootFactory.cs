/*
 * Builds a composition root per hosting kind; job and WCF roots take a database context, the web
 * API root takes service configuration.
 */
using System;
using Neo.Core;

namespace cyviRix.Framework.Interfaces
{
    public interface ICompositionRootFactory : IDisposable
    {
        ICompositionRoot CreateJobCompositionRoot(IDBContext dbContext);
        ICompositionRoot CreateWebApiCompositionRoot(IServiceConfigurationRepository serviceConfigurationRepository);
        ICompositionRoot CreateWcfCompositionRoot(IDBContext dbContext);
    }
}
