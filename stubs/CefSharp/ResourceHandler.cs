// Stand-in for CefSharp's ResourceHandler: a response served from memory.
using System.IO;
using System.Text;

namespace CefSharp
{
    public class ResourceHandler : IResourceHandler
    {
        public const string DefaultMimeType = "text/html";

        public string MimeType { get; set; }
        public Stream Stream { get; set; }

        /// <summary>
        /// Ignores fileExtension; CefSharp picks the MIME type from it.
        /// </summary>
        public static IResourceHandler FromString(string text, string fileExtension = null, bool includePreamble = true, string mimeType = DefaultMimeType)
        {
            var encoding = new UTF8Encoding(includePreamble);
            var stream = new MemoryStream();
            var preamble = encoding.GetPreamble();
            stream.Write(preamble, 0, preamble.Length);
            var bytes = encoding.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            stream.Position = 0;
            return new ResourceHandler { MimeType = mimeType, Stream = stream };
        }

        public static IResourceHandler FromByteArray(byte[] data, string mimeType = DefaultMimeType)
        {
            return new ResourceHandler { MimeType = mimeType, Stream = new MemoryStream(data) };
        }
    }
}
