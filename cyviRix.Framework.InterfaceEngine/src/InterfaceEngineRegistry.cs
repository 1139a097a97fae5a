/*
 * Registers StructureMap defaults so that each of the four interfaces named here resolves to its
 * concrete class whenever the container built from this registry is asked for it.
 */
using ApplicationServer.Interfaces;
using cyviRix.Framework.InterfaceEngine.Vim;
using StructureMap;
using cyviRix.Framework.InterfaceEngine.DralanoVault;

namespace cyviRix.Framework.InterfaceEngine
{
    public class InterfaceEngineRegistry : Registry
    {
        public InterfaceEngineRegistry()
        {
            For<ICorepointDownloaderFactory>().Use<CorepointDownloaderFactory>();            
            For<ICorepointDownloadProcessorFactory>().Use<CorepointDownloadProcessorFactory>();
            For<ICorepointSenderFactory>().Use<CorepointSenderFactory>();
            For<IVimQueueProcessor>().Use<VimQueueProcessor>();
        }
    }
}
