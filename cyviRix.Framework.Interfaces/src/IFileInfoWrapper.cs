/*
 * One file's properties and operations, named as on System.IO.FileInfo: existence, size, names,
 * and move, copy or delete.
 */
namespace cyviRix.Framework.Interfaces
{
    public interface IFileInfoWrapper
    {
        bool Exists { get; }
        string Extension { get; }
        long Length { get; }
        string FullName { get; }
        string Name { get; }
        string DirectoryName { get; } 

        void MoveTo(string destFileName);

        void CopyTo(string destFileName, bool overwrite);

        void Delete();
    }
}
