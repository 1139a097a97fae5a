/*
 * Supplies an IFileIoWrapper; Create takes no path, since each call passes its own.
 */
namespace cyviRix.Framework.Interfaces
{
    public interface IFileIoFactory
    {
        IFileIoWrapper Create();
    }
}
