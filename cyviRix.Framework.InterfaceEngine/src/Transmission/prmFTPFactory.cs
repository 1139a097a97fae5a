using System;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    /// <summary>
    /// Creates the file-transfer client of a protocol (lost beside FTP.cs, written from its callers).
    /// </summary>
    public static class prmFTPFactory
    {
        public static prmIFTP Create(TransferProtocol protocol)
        {
            return new prmFTPClient { Protocol = protocol };
        }
    }

    /// <summary>
    /// One entry of a remote folder listing.
    /// </summary>
    public class prmFTPDirItem
    {
        public enum EnumTypes
        {
            FILE,
            DIRECTORY
        }

        public string Name { get; set; }
        public EnumTypes Type { get; set; }
    }
}
