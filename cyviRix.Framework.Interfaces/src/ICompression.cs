namespace cyviRix.Framework.Interfaces
{
    /// <summary>
    /// Methods for compressing and decompressing data.
    /// </summary>
    public interface ICompression
    {
        byte[] Compress(byte[] data);
        /// <summary>
        /// Decompress should accept the output of Compress from the same implementation.
        /// </summary>
        byte[] Decompress(byte[] data);
    }
}
