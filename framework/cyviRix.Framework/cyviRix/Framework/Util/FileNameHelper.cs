using System;
using System.IO;

namespace cyviRix.Framework.Util
{
    /// <summary>
    /// File names made from free text (missing framework class, written from its callers).
    /// </summary>
    public static class FileNameHelper
    {
        /// <summary>
        /// The name with each character a file name may not hold (such as '/' and ':' of a date)
        /// replaced by '_', optionally followed by the current time, then the extension.
        /// </summary>
        public static string CreateFileName(string name, string extension, bool addTimeStamp)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            name = name.Replace(':', '_').Replace('\\', '_');
            if (addTimeStamp)
            {
                name += "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
            }
            return name + extension;
        }
    }
}
