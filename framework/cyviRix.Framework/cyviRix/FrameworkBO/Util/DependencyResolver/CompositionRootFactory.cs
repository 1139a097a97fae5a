using System;
using System.Collections.Generic;
using ApplicationServer;
using ApplicationServer.Interfaces;
using cyviRix.Framework.Interfaces;
using cyviRix.FrameworkBO.Services.SMSMessaging;
using cyviRix.FrameworkBO.Services.SMSMessaging.Interfaces;
using Neo.Core;
using StructureMap;

namespace cyviRix.FrameworkBO.Util.DependencyResolver
{
    /// <summary>
    /// The application server's composition roots (missing framework class, written from its callers): one StructureMap
    /// container per database, holding that database (IDBContext, IAppServerDbContext), the SMS reply services, the root itself and the
    /// registries the server was given (e.g. the interface engine's).
    /// </summary>
    public class CompositionRootFactory : ICompositionRootFactory
    {
        private readonly Registry[] _registries;
        private readonly List<IContainer> _containers = new List<IContainer>();

        public CompositionRootFactory(params Registry[] registries)
        {
            // The same Registry instances are added to every container this factory creates.
            _registries = registries;
        }

        public ICompositionRoot CreateJobCompositionRoot(IDBContext dbContext)
        {
            // Jobs and WCF get the same kind of root, with a new container on each call.
            return CreateCompositionRoot(dbContext);
        }

        public ICompositionRoot CreateWcfCompositionRoot(IDBContext dbContext)
        {
            return CreateCompositionRoot(dbContext);
        }

        public ICompositionRoot CreateWebApiCompositionRoot(IServiceConfigurationRepository serviceConfigurationRepository)
        {
            // This throws rather than returning null, so callers learn at once that there is no
            // Web API root.
            throw new NotSupportedException("This application server has no Web API.");
        }

        private ICompositionRoot CreateCompositionRoot(IDBContext dbContext)
        {
            Container container = new Container(config =>
            {
                config.For<IDBContext>().Use(dbContext);
                // One AppServerDbContext is created per container and shared by everything the
                // container resolves.
                config.For<IAppServerDbContext>().Use(new AppServerDbContext(dbContext));
                config.For<ISMSResponseProcessor>().Use<SMSResponseProcessor>();
                config.For<ISMSReplyHistoryRepository>().Use<SMSReplyHistoryRepository>();
                // Registries are added after the defaults above, so a registry's own registration
                // of the same type becomes the default.
                foreach (Registry registry in _registries)
                {
                    config.AddRegistry(registry);
                }
            });
            StructureMapCompositionRoot compositionRoot = new StructureMapCompositionRoot(container);
            // The root is registered after the container is built, because it wraps that
            // container.
            container.Configure(config => config.For<ICompositionRoot>().Use(compositionRoot));
            // Roots may be created concurrently. The list keeps every container until Dispose.
            lock (_containers)
            {
                _containers.Add(container);
            }
            return compositionRoot;
        }

        public void Dispose()
        {
            // This disposes every container created so far, which makes the roots handed out
            // earlier unusable. Clearing the list makes a second Dispose do nothing.
            lock (_containers)
            {
                foreach (IContainer container in _containers)
                {
                    container.Dispose();
                }
                _containers.Clear();
            }
        }
    }
}
