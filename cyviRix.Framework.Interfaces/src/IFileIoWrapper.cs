/*
 * Path-based file helpers for writing bytes or text, reading text and checking existence.
 */
namespace cyviRix.Framework.Interfaces
{
    public interface IFileIoWrapper
    {
        void ExportToFile(byte[] content, string exportToPath, string fileName);
        bool FileExists(string path, string fileName);
        /// <summary>
        /// Arguments here are file name then path, the reverse of FileExists.
        /// </summary>
        string CreateFullPath(string fileName, string path);
        void WriteContentToFile(byte[] content, string fileNameWithPath);
        bool Exists(string path);
        string ReadAllText(string path);
        void WriteAllText(string path, string text);

    }
}
