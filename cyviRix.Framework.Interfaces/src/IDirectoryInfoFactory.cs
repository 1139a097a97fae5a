/*
 * Turns a path into an IDirectoryInfoWrapper, whose only operation creates subdirectories.
 */
namespace cyviRix.Framework.Interfaces
{
    public interface IDirectoryInfoFactory
    {
        IDirectoryInfoWrapper Create(string path);
    }
}
