/*
 * Declares three parameterless void operations, so implementers report results only through side
 * effects.
 */
namespace cyviRix.Framework.InterfaceEngine.Vim
{
    public interface IVimQueueProcessor
    {
        void ProcessPendingRequests();
        void ZipAndSendRequestFileOutput();
        void GenerateAndSaveResponseFiles();
    }
}
