using System;
using System.Reflection;
using StructureMap;
using Neo.Core;
using Framework.Activation;
using cyviRix.Prm.BusinessObject;
using ApplicationServer.Interfaces;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    /// <summary>
    /// Builds download processors from an assembly qualified name.
    /// </summary>
    public class CorepointDownloadProcessorFactory : ICorepointDownloadProcessorFactory
    {
        readonly ICompositionRoot _compositionRoot;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="compositionRoot">Composition root used to resolve dependencies.</param>
        public CorepointDownloadProcessorFactory(ICompositionRoot compositionRoot)
        {
            _compositionRoot = compositionRoot;
        }

        /// <summary>
        /// Creates a download processor as per aqn.
        /// </summary>
        /// <param name="aqn">assembly qualified name</param>
        /// <returns>Returns a instance of download processor</returns>
        public ICorepointDownloadProcessor Create(string aqn)
        {
            object instance;
            {
                Type type = TypeResolver.GetTypeWithPartialName(aqn, true);

                // Types marked with JobDependencyInjectionAttribute come from the composition root
                // so their dependencies are injected. Other types are created by TypeResolver.
                var dependency = type.GetCustomAttribute<CustomAttributes.JobDependencyInjectionAttribute>();
                if (dependency != null)
                    instance = _compositionRoot.GetInstance(type);
                else
                    instance = TypeResolver.CreateInstance(aqn);
            }

            // A null instance passes through the cast and is returned as null. A type that does
            // not implement the interface throws InvalidCastException.
            return (ICorepointDownloadProcessor)instance;
        }
    }
}
