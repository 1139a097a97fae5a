using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    /// <summary>
    /// Unzips an archive held in memory into its files (lost helper, written from PersiviaCCDA).
    /// </summary>
    public class UncompressFromMemoryFile
    {
        public class UncompressedFile
        {
            public string FileName { get; set; }
            public byte[] Bytes { get; set; }
        }

        private readonly string _password;

        /// <summary>
        /// password: of an encrypted archive, or null.
        /// </summary>
        public UncompressFromMemoryFile(string password)
        {
            _password = password;
        }

        public List<UncompressedFile> UncompressInMemory(byte[] zipped)
        {
            List<UncompressedFile> files = new List<UncompressedFile>();
            using (ZipFile zip = ZipFile.Read(new MemoryStream(zipped)))
            {
                // Set before the loop so every entry extracts with this password; it is null for a
                // plain archive.
                zip.Password = _password;
                foreach (ZipEntry entry in zip)
                {
                    // Only file entries reach the result. FileName keeps the path inside the
                    // archive, for example "a/b.txt". An empty archive gives an empty list.
                    if (entry.IsDirectory)
                        continue;
                    using (MemoryStream content = new MemoryStream())
                    {
                        entry.Extract(content);
                        files.Add(new UncompressedFile { FileName = entry.FileName, Bytes = content.ToArray() });
                    }
                }
            }
            return files;
        }
    }
}
