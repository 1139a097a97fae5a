/*
 * Defines a file-transfer client contract covering FTP, FTP over SSL and SFTP, with its supporting
 * enums and callback delegates; connection and completion outcomes are raised as events carrying
 * an error code and text.
 */
using System;
using System.Collections.Generic;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
  /// <summary>
  /// Values are explicit, so the numeric code of each protocol stays fixed even if members are
  /// added or reordered.
  /// </summary>
  public enum TransferProtocol
  {
    FTP = 0,
    FTP_SSL = 1, 
    SFTP = 2
  }

  /// <summary>
  /// Extends IDisposable, so callers can release a client with a using block.
  /// </summary>
  public interface prmIFTP: IDisposable
  {
    string hostName { get; set; }
    string login { get; set; }
    string password { get; set; }
    int port { get; set; }
    TransferProtocol Protocol { get; set; }
    TransferModes TransferMode { get; set; }
    string RemotePath { get; set; }
    string LocalPath { get; set; }
    States State { get; }
    string ListItem { get; }
    int Timeout { get; set; }
    List<prmFTPDirItem> DirItems { get; }
    bool Passive { get; set; }
    string PrivateKey { get; set; }
    string Passphrase { get; set; }

    void Connect();
    void Connect(string hostName, int port);
    void Disconnect(bool WaitForLogoff);
    void PutFile(string LocalFile, string RemotePath);
    void PutFile(string fileName);
    void GetFile(string LocalPath, string RemoteFile);
    void GetFile(string fileName);
    void ListNames(string RemotePath);
    void ListNames();
    void DeleteFile(string RemoteFile);
    void ListDir(string RemotePath);
    void ConnectPrivateKey(byte[] key);

    event DoneHandler Done;
    event ConnectedHandler Connected;
  }

  /// <summary>
  /// Both event delegates share this signature of an error code and error text.
  /// </summary>
  public delegate void ConnectedHandler(int ErrorCode, string ErrorText);
  public delegate void DoneHandler(int ErrorCode, string ErrorText);

  public enum States
  {
    Disconnected,
    Unknown,
  }

  public enum DirectoryFormat
  {
    AUTO,
    UNIX,
    WINDOWS
  }

  public enum TransferModes
  {
    ASCII,
    BINARY,
  }
}
