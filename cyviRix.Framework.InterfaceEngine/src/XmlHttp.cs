using System.IO;
using System.Net;
using System.Text;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// Posts an XML request to a partner's URL and returns the reply text (missing class of the
    /// AdvancedMD listeners, written from their calls).
    /// </summary>
    public static class XmlHttp
    {
        public static string Send(string xml, string url, Cookie cookie)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            if (cookie != null)
            {
                request.Headers.Add(HttpRequestHeader.Cookie, cookie.ToString());
            }
            byte[] body = Encoding.UTF8.GetBytes(xml);
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
