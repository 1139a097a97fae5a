/*
 * Turns a path into an IFileInfoWrapper for querying and moving that file.
 */
namespace cyviRix.Framework.Interfaces
{
    public interface IFileInfoFactory
    {
        IFileInfoWrapper Create(string path);
    }
}
