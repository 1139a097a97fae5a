/*
 * Directory queries by path: list files matching a pattern, or test existence.
 */
namespace cyviRix.Framework.Interfaces
{
    public interface IDirectoryWrapper
    {
        string[] GetFiles(string path, string searchPattern);
        bool Exists(string path);
    }
}
