using System;

namespace cyviRix.Framework.InterfaceEngine.Vim
{
    /// <summary>
    /// The processor the registry binds to IVimQueueProcessor (missing class). Nothing in this code
    /// base calls it, and the medication-history request queue, files and responses it worked on
    /// are not part of it, so each step reports that instead of doing work.
    /// </summary>
    public class VimQueueProcessor : IVimQueueProcessor
    {
        public void ProcessPendingRequests()
        {
            throw NotAvailable();
        }

        public void ZipAndSendRequestFileOutput()
        {
            throw NotAvailable();
        }

        public void GenerateAndSaveResponseFiles()
        {
            throw NotAvailable();
        }

        private static NotSupportedException NotAvailable()
        {
            return new NotSupportedException("The VIM medication-history request queue is not part of this build.");
        }
    }
}
