/*
 * Declares a per-path parse returning a bool, plus a parameterless void import.
 */
namespace cyviRix.Framework.InterfaceEngine.Vim
{
    public interface IVimRequestParser
    {
        bool ParseVimRequestFile(string filePath, bool skipHeader);
        void ImportFiles();
    }
}
