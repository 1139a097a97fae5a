using System;
using System.IO;

namespace cyviRix.Framework.Util
{
    /// <summary>
    /// The user's own storage for the product (missing framework class, written from its callers).
    /// </summary>
    public static class PersonalStorageLib
    {
        /// <summary>
        /// The user's product folder under local application data, ending in a directory separator.
        /// </summary>
        public static string BaseFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "cyviRix") + Path.DirectorySeparatorChar; }
        }
    }
}
