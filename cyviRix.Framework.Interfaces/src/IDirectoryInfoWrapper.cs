/*
 * Wraps one directory; its single operation creates a named subdirectory.
 */
namespace cyviRix.Framework.Interfaces
{
    public interface IDirectoryInfoWrapper
    {
        void CreateSubdirectory(string subDirectoryName);
    }
}
