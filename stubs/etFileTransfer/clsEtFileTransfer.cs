// Stand-in for the eTactics etFileTransfer library's transfer client: configures, uploads and downloads files over HTTP(S).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace etFileTransfer
{
    /// <summary>
    /// The file exchange with the eTactics service at the configuration's HttpAddress, as the client's Basic-
    /// authenticated user: GET {HttpAddress}/config answers &lt;Configuration&gt; with one &lt;FileType Source OrgID
    /// TaxID FileType Description/&gt; per file type the user may send; POST {HttpAddress}/send?Source=&amp;FileType=
    /// &amp;OrgID=&amp;TaxID=&amp;FileName= takes one file; GET {HttpAddress}/receive answers &lt;Files&gt;&lt;File
    /// Name=""&gt;base64&lt;/File&gt;&lt;/Files&gt;, each removed by POST {HttpAddress}/delete?FileName= once saved.
    /// Status holds the last HTTP status code ("200") and StatusText its description.
    /// </summary>
    public class clsEtFileTransfer
    {
        private clsTransferConfiguration _config;

        public string Status { get; private set; } = string.Empty;
        public string StatusText { get; private set; } = string.Empty;

        public bool SetConfiguration(ref clsTransferConfiguration config)
        {
            string address = config.HttpAddress.TrimEnd('/');
            config.ConfigURL = address + "/config";
            config.SendURL = address + "/send";
            config.ReceiveURL = address + "/receive";
            config.DeleteURL = address + "/delete";
            config.UseSSL = address.StartsWith("https", StringComparison.OrdinalIgnoreCase);
            _config = config;

            XmlDocument answer = Call(config.ConfigURL, null);
            if (answer == null)
                return false;
            config.ValidFileTypes.Clear();
            foreach (XmlElement element in answer.SelectNodes("/Configuration/FileType"))
            {
                config.ValidFileTypes.Add(new clsFileType
                {
                    Source = element.GetAttribute("Source"),
                    OrgID = element.GetAttribute("OrgID"),
                    TaxID = element.GetAttribute("TaxID"),
                    FileType = element.GetAttribute("FileType"),
                    Description = element.GetAttribute("Description")
                });
            }
            return true;
        }

        /// <summary>
        /// Sends each file the path matches (a folder and a wildcard pattern, e.g. "C:\Out\123\*") as the file type;
        /// deleteAfterSend removes each file once sent.
        /// </summary>
        public bool SendFiles(ref string filePattern, ref clsFileType fileType, bool deleteAfterSend)
        {
            string folder = Path.GetDirectoryName(filePattern.Replace('\\', Path.DirectorySeparatorChar));
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(filePattern.Replace('\\', Path.DirectorySeparatorChar))))
            {
                string url = string.Format("{0}?Source={1}&FileType={2}&OrgID={3}&TaxID={4}&FileName={5}", _config.SendURL, Uri.EscapeDataString(fileType.Source ?? ""),
                    Uri.EscapeDataString(fileType.FileType ?? ""), Uri.EscapeDataString(fileType.OrgID ?? ""), Uri.EscapeDataString(fileType.TaxID ?? ""), Uri.EscapeDataString(Path.GetFileName(file)));
                if (Call(url, File.ReadAllBytes(file)) == null && Status != "200")
                    return false;
                if (deleteAfterSend)
                    File.Delete(file);
            }
            return true;
        }

        /// <summary>
        /// Saves each waiting file into the inbound folder and removes it from the service.
        /// </summary>
        public bool ReceiveFiles(ref string inboundPath)
        {
            XmlDocument answer = Call(_config.ReceiveURL, null);
            if (answer == null)
                return false;
            foreach (XmlElement element in answer.SelectNodes("/Files/File"))
            {
                string name = Path.GetFileName(element.GetAttribute("Name"));
                File.WriteAllBytes(Path.Combine(inboundPath.Replace('\\', Path.DirectorySeparatorChar), name), Convert.FromBase64String(element.InnerText));
                if (Call(_config.DeleteURL + "?FileName=" + Uri.EscapeDataString(name), new byte[0]) == null && Status != "200")
                    return false;
            }
            return true;
        }

        /// <summary>
        /// GET (body null) or POST; the XML answer, or null when there is none or the call failed.
        /// </summary>
        private XmlDocument Call(string url, byte[] body)
        {
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(_config.Username + ":" + _config.Password));
                try
                {
                    byte[] answer = body == null ? client.DownloadData(url) : client.UploadData(url, body);
                    Status = "200";
                    StatusText = "OK";
                    Log(url);
                    if (answer.Length == 0)
                        return null;
                    XmlDocument document = new XmlDocument();
                    document.LoadXml(Encoding.UTF8.GetString(answer));
                    return document;
                }
                catch (WebException ex)
                {
                    HttpWebResponse response = ex.Response as HttpWebResponse;
                    Status = response == null ? ex.Status.ToString() : ((int)response.StatusCode).ToString();
                    StatusText = response == null ? ex.Message : response.StatusDescription;
                    Log(url);
                    return null;
                }
            }
        }

        private void Log(string url)
        {
            if (_config.LogToFile && !string.IsNullOrEmpty(_config.LogFile))
                File.AppendAllText(_config.LogFile, DateTime.Now + " " + url + " (" + Status + ") " + StatusText + Environment.NewLine);
        }
    }
}
