/*
 * Picks the downloader for one transmission configuration. It loads the configuration row by its
 * Uid inside a short-lived object context. If the row names no downloader type, a
 * GenericCorepointDownloader is returned. Otherwise the named assembly-qualified type is resolved.
 * Types marked with JobDependencyInjectionAttribute come from the composition root, so their
 * constructor dependencies are injected. Any other type is constructed through TypeResolver.
 */
using System;
using System.Reflection;
using StructureMap;
using Neo.Core;
using Framework.Activation;
using cyviRix.Prm.BusinessObject;
using ApplicationServer.Interfaces;


namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    public class CorepointDownloaderFactory : ICorepointDownloaderFactory
    {
        readonly IAppServerDbContext _dbContextProvider;
        readonly ICompositionRoot _compositionRoot;

        public CorepointDownloaderFactory( IAppServerDbContext dbContextProvider, ICompositionRoot compositionRoot )
        {
            _dbContextProvider = dbContextProvider;
            _compositionRoot = compositionRoot;
        }

        public ICorepointDownloader Create(Guid transmissionConfigurationUid)
        {
            ICorepointDownloader downloader;

            // The context is only needed to read the configuration and is disposed before the
            // downloader is returned, so the downloader must not rely on it.
            using (ObjectContext oc = _dbContextProvider.GetDefaultObjectContext("CorepointDownloaderFactory.Create", null))
            {
                TransmissionConfiguration transmissionConfiguration = new TransmissionConfigurationFactory(oc).FindObject(transmissionConfigurationUid);

                // Null and empty both count as "not configured" and lead to the generic
                // downloader.
                if (string.IsNullOrEmpty(transmissionConfiguration.CorepointDownloaderAQN))
                    downloader = CreateDefault();
                else
                    downloader = CreateCustom(transmissionConfiguration);
            }

            return downloader;
        }

        private ICorepointDownloader CreateCustom(TransmissionConfiguration transmissionConfiguration)
        {
            string typeName = transmissionConfiguration.CorepointDownloaderAQN;

            object instance;
            Type type = TypeResolver.GetTypeWithPartialName(typeName, true);

            var dependency = type.GetCustomAttribute<CustomAttributes.JobDependencyInjectionAttribute>();
            if (dependency != null)
                instance = _compositionRoot.GetInstance(type);
            else
                instance = TypeResolver.CreateInstance(typeName);

            // A null instance is turned into an exception that names the type, so the caller never
            // gets a null downloader.
            if (instance == null)
                throw new Exception("Unable to create Downloader object with AQN = " + typeName);

            return (ICorepointDownloader)instance;
        }

        private ICorepointDownloader CreateDefault()
        {
            return new GenericCorepointDownloader();
        }
    }
}
