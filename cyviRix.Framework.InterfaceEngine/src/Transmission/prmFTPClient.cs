using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Renci.SshNet;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    /// <summary>
    /// The prmIFTP client (lost beside FTP.cs, written from its callers): SFTP through SSH.NET, FTP and FTP over SSL
    /// through FtpWebRequest. Remote names without a leading "/" are under RemotePath, local ones under LocalPath.
    /// </summary>
    public class prmFTPClient : prmIFTP
    {
        private SftpClient _sftp;
        private readonly List<prmFTPDirItem> _dirItems = new List<prmFTPDirItem>();

        public string hostName { get; set; }
        public string login { get; set; }
        public string password { get; set; }
        public int port { get; set; }
        public TransferProtocol Protocol { get; set; }
        public TransferModes TransferMode { get; set; } = TransferModes.BINARY;
        public string RemotePath { get; set; }
        public string LocalPath { get; set; }
        public States State { get; private set; } = States.Disconnected;
        public string ListItem { get; private set; }
        /// <summary>
        /// Milliseconds (120 s). It is the SFTP connect and operation timeout and the FtpWebRequest
        /// timeout.
        /// </summary>
        public int Timeout { get; set; } = 120 * 1000;
        public List<prmFTPDirItem> DirItems { get { return _dirItems; } }
        public bool Passive { get; set; }
        public string PrivateKey { get; set; }
        public string Passphrase { get; set; }

        public event DoneHandler Done;
        public event ConnectedHandler Connected;

        public void Connect()
        {
            // The key text goes in as ASCII bytes. A null or empty PrivateKey means SFTP logs on
            // with the password.
            ConnectPrivateKey(string.IsNullOrEmpty(PrivateKey) ? null : Encoding.ASCII.GetBytes(PrivateKey));
        }

        public void Connect(string hostName, int port)
        {
            this.hostName = hostName;
            this.port = port;
            Connect();
        }

        /// <summary>
        /// SFTP logs on with the key when one is given, else with the password; FTP logs on with each request.
        /// </summary>
        public void ConnectPrivateKey(byte[] key)
        {
            if (Protocol == TransferProtocol.SFTP)
            {
                // A port of zero or less means the SFTP default, 22.
                int sftpPort = port > 0 ? port : 22;
                AuthenticationMethod method = key == null
                    ? (AuthenticationMethod)new PasswordAuthenticationMethod(login, password)
                    : new PrivateKeyAuthenticationMethod(login, new PrivateKeyFile(new MemoryStream(key), string.IsNullOrEmpty(Passphrase) ? null : Passphrase));
                _sftp = new SftpClient(new ConnectionInfo(hostName, sftpPort, login, method) { Timeout = TimeSpan.FromMilliseconds(Timeout) });
                _sftp.OperationTimeout = TimeSpan.FromMilliseconds(Timeout);
                _sftp.Connect();
            }
            // Set to Unknown for FTP too, although FTP makes no network call here.
            State = States.Unknown;
            Connected?.Invoke(0, string.Empty);
        }

        public void Disconnect(bool WaitForLogoff)
        {
            if (_sftp != null)
            {
                _sftp.Disconnect();
                _sftp.Dispose();
                // Nulling the session makes a second Disconnect, or Dispose after Disconnect, do
                // nothing.
                _sftp = null;
            }
            State = States.Disconnected;
        }

        public void PutFile(string LocalFile, string RemotePath)
        {
            using (FileStream stream = File.OpenRead(LocalFile))
            {
                // SFTP is used only while a session from ConnectPrivateKey is open; otherwise each
                // call builds its own FtpWebRequest.
                if (_sftp != null)
                    _sftp.UploadFile(stream, RemotePath, true);
                else
                {
                    FtpWebRequest request = FtpRequest(RemotePath, WebRequestMethods.Ftp.UploadFile);
                    using (Stream requestStream = request.GetRequestStream())
                        stream.CopyTo(requestStream);
                    // The upload completes only once the response is read; closing it releases the
                    // connection.
                    request.GetResponse().Close();
                }
            }
            Done?.Invoke(0, string.Empty);
        }

        public void PutFile(string fileName)
        {
            PutFile(LocalName(fileName), RemoteName(fileName));
        }

        public void GetFile(string LocalPath, string RemoteFile)
        {
            // File.Create empties any existing local file before the download starts.
            using (FileStream stream = File.Create(LocalPath))
            {
                if (_sftp != null)
                    _sftp.DownloadFile(RemoteFile, stream);
                else
                    using (WebResponse response = FtpRequest(RemoteFile, WebRequestMethods.Ftp.DownloadFile).GetResponse())
                        response.GetResponseStream().CopyTo(stream);
            }
            Done?.Invoke(0, string.Empty);
        }

        public void GetFile(string fileName)
        {
            GetFile(LocalName(fileName), RemoteName(fileName));
        }

        public void DeleteFile(string RemoteFile)
        {
            // Unlike the two-argument PutFile and GetFile, the name here goes through RemoteName.
            if (_sftp != null)
                _sftp.DeleteFile(RemoteName(RemoteFile));
            else
                FtpRequest(RemoteName(RemoteFile), WebRequestMethods.Ftp.DeleteFile).GetResponse().Close();
        }

        /// <summary>
        /// Fills DirItems with the files and folders of the remote folder (RemotePath when null).
        /// </summary>
        public void ListDir(string RemotePath)
        {
            string folder = RemotePath ?? this.RemotePath ?? "/";
            _dirItems.Clear();
            if (_sftp != null)
            {
                // SFTP listings include "." and "..", which are dropped here.
                foreach (var file in _sftp.ListDirectory(folder).Where(f => f.Name != "." && f.Name != ".."))
                    _dirItems.Add(new prmFTPDirItem { Name = file.Name, Type = file.IsDirectory ? prmFTPDirItem.EnumTypes.DIRECTORY : prmFTPDirItem.EnumTypes.FILE });
                return;
            }
            // The trailing slash makes FTP list the folder itself: "/in" becomes "/in/".
            using (StreamReader reader = new StreamReader(FtpRequest(folder.TrimEnd('/') + "/", WebRequestMethods.Ftp.ListDirectoryDetails).GetResponse().GetResponseStream()))
            {
                string line;
                // Reading stops at the first empty line or at end of stream.
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                {
                    // UNIX listings ("drwxr-xr-x 1 u g 0 Jan 1 00:00 name") or Windows ones ("01-01-20 00:00AM <DIR> name").
                    bool windows = char.IsDigit(line[0]);
                    // The split limit keeps spaces in names, for example "01-01-20 00:00AM 1234 my
                    // file.txt" gives parts[3] = "my file.txt".
                    string[] parts = line.Split(new[] { ' ' }, windows ? 4 : 9, StringSplitOptions.RemoveEmptyEntries);
                    // In Windows listings the third field is "<DIR>" or the file size.
                    bool directory = windows ? parts[2] == "<DIR>" : line[0] == 'd';
                    _dirItems.Add(new prmFTPDirItem { Name = parts[parts.Length - 1], Type = directory ? prmFTPDirItem.EnumTypes.DIRECTORY : prmFTPDirItem.EnumTypes.FILE });
                }
            }
        }

        /// <summary>
        /// ListItem gets the names of the remote folder, one a line.
        /// </summary>
        public void ListNames(string RemotePath)
        {
            ListDir(RemotePath);
            ListItem = string.Join(Environment.NewLine, _dirItems.Select(i => i.Name));
        }

        public void ListNames()
        {
            ListNames(null);
        }

        public void Dispose()
        {
            Disconnect(false);
        }

        private string RemoteName(string name)
        {
            name = name.Replace('\\', '/');
            // With RemotePath "/out", "a\\b.txt" becomes "/out/a/b.txt" and "/x.txt" becomes
            // "/out/x.txt". An absolute name is kept only when RemotePath is empty.
            return name.StartsWith("/") && string.IsNullOrEmpty(RemotePath) ? name : (RemotePath ?? string.Empty).TrimEnd('/') + "/" + name.TrimStart('/');
        }

        private string LocalName(string name)
        {
            // The leading "/" is trimmed because Path.Combine drops LocalPath when the second part
            // is rooted.
            return Path.Combine(LocalPath ?? string.Empty, name.Replace('\\', '/').TrimStart('/'));
        }

        private FtpWebRequest FtpRequest(string remotePath, string method)
        {
            // A port of zero or less means the FTP default, 21.
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new UriBuilder("ftp", hostName, port > 0 ? port : 21, remotePath).Uri);
            request.Method = method;
            request.Credentials = new NetworkCredential(login, password);
            // SSL is on only for FTP_SSL.
            request.EnableSsl = Protocol == TransferProtocol.FTP_SSL;
            request.UsePassive = Passive;
            request.UseBinary = TransferMode == TransferModes.BINARY;
            request.Timeout = Timeout;
            return request;
        }
    }
}
