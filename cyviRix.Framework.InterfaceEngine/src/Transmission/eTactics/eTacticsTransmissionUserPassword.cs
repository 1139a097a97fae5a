/*
 * Sends one message through the etFileTransfer component and returns its delivery status.
 * ProcessTransmission drives the whole path: InitConfiguration reads the XML settings into
 * _objConfig and picks the file type, then Receive pulls inbound files, and WriteFile puts the
 * message in its own folder. Send uploads that folder's contents, and DeleteFolder removes it. The
 * paths, _objConfig and the chosen source and file type live in fields, so InitConfiguration must
 * run before Receive or Send. Path overrides from one call stay in force for later calls on the
 * same instance.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using etFileTransfer;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Util;
using log4net;

namespace cyviRix.Framework.InterfaceEngine.Transmission.eTactics
{
    public class eTacticsTransmissionUserPassword
    {
        #region  Member variables

        private const string STATEMENT_SOURCE_TYPE = "STATEMENTS";
        private const string STATEMENT_FILE_TYPE = "STATEMENTS";

        private const string TEST_SOURCE_TYPE = "TESTFILE";
        private const string TEST_FILE_TYPE = "NoType";

        private clsTransferConfiguration _objConfig;
        private clsEtFileTransfer _objTransfer;
        private string _eTacticsPath;
        private string _outboundPath;
        private string _inboundPath;

        private string _sourceType;
        private string _fileType;

        #endregion

        protected ILog logger = Logging.GetDefaultLogger();

        /// <summary>
        /// Default constructor
        /// </summary>
        public eTacticsTransmissionUserPassword()
        {
            _objConfig = new clsTransferConfiguration();
            _objTransfer = new clsEtFileTransfer();

            // Strips the file name from the location of the assembly holding eTacticsTransmission,
            // so "C:\App\bin\x.dll" becomes "C:\App\bin".
            string filePath = System.Reflection.Assembly.GetAssembly(typeof(eTacticsTransmission)).Location;
            filePath = filePath.Substring(0, filePath.LastIndexOf("\\"));

            // Default layout beside that assembly is eTactics\Out for outgoing messages and
            // eTactics\In\ for received files. Only the inbound path ends with a backslash.
            _eTacticsPath = filePath + "\\eTactics";
            _outboundPath = _eTacticsPath + "\\Out";
            _inboundPath = _eTacticsPath + "\\In\\";
        }

        ~eTacticsTransmissionUserPassword()
        {
            _objConfig = null;
            _objTransfer = null;
        }

        /// <summary>
        /// Processes a generic EDI message.
        /// </summary>
        /// <param name="messageTransmission">The electonic information of where the message need to be sent.</param>
        /// <param name="message">The actual message to be sent</param>
        /// <returns>The status of the message that has been successfully sent.</returns>
        public HL7MessageStatus ProcessTransmission(MessageTransmission messageTransmission, MessagesToSend message)
        {
            // Settings are parsed and folders created first, because Receive reads
            // _objConfig.InboundPath and Send needs the chosen file type. A failed receive is only
            // logged, and sending still goes on.
            clsFileType objFileType = InitConfiguration(messageTransmission.TransmissionSettings, messageTransmission.TestMode);
            Receive();

            // Each message gets a folder named by its UID, so UID g is written to Out\g\g.xml and
            // Send is given Out\g\*, which sends every file in that folder.
            string filePath = _outboundPath + "\\" + message.HL7MessageUid.ToString();
            WriteFile(filePath, message.HL7MessageUid.ToString() + ".xml", message.RawMessage);

            HL7MessageStatus outputStatus = Send(filePath + "\\*", objFileType);
            DeleteFolder(filePath);

            return outputStatus;
        }

        /// <summary>
        /// Creates the outbound and inbound folders if they are missing. Runs after any path
        /// overrides, so the configured folders are the ones created.
        /// </summary>
        private void SetupFolder()
        {
            DirectoryInfo dir = new DirectoryInfo(_outboundPath);
            if (!dir.Exists)
            {
                dir.Create();
            }

            dir = new DirectoryInfo(_inboundPath);
            if (!dir.Exists)
            {
                dir.Create();
            }
        }

        /// <summary>
        /// Returns the entry from ValidFileTypes whose Source and FileType match the mode. If none
        /// matches, or the list is empty, it throws. It throws XmlException if transmissionSettings is not
        /// well-formed XML.
        /// </summary>
        private clsFileType InitConfiguration(string transmissionSettings, bool bTestMode)
        {
            clsFileType objFileType = new clsFileType();

            if (logger.IsDebugEnabled)
            {
                logger.Debug("Configuring File Transfer...");
            }

            // Test mode expects a TESTFILE/NoType entry and normal mode a STATEMENTS/STATEMENTS
            // entry. That pair must match an entry in ValidFileTypes, or the method throws.
            if (bTestMode == true)
            {
                _sourceType = TEST_SOURCE_TYPE;
                _fileType = TEST_FILE_TYPE;
            }
            else
            {
                _sourceType = STATEMENT_SOURCE_TYPE;
                _fileType = STATEMENT_FILE_TYPE;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(transmissionSettings);

            // XmlElement.GetAttribute returns an empty string for a missing attribute, so without
            // OutboundPath or InboundPath the current path is kept.
            string outboundPath = xmlDoc.DocumentElement.GetAttribute("OutboundPath");
            if (!StringLib.IsTrimmedStringEmpty(outboundPath))
            {
                _outboundPath = outboundPath;
            }

            string inboundPath = xmlDoc.DocumentElement.GetAttribute("InboundPath");
            if (!StringLib.IsTrimmedStringEmpty(inboundPath))
            {
                _inboundPath = inboundPath;
            }

            SetupFolder();

            _objConfig.InboundPath = _inboundPath;
            _objConfig.Username = xmlDoc.DocumentElement.GetAttribute("WSUsername");
            _objConfig.Password = xmlDoc.DocumentElement.GetAttribute("WSPassword");
            _objConfig.HttpAddress = xmlDoc.DocumentElement.GetAttribute("WSOrderURL");
            // The log file always goes under the eTactics folder beside the assembly, even when
            // the inbound or outbound path is overridden.
            _objConfig.LogFile = _eTacticsPath + "\\LogFile.txt";

            // On failure, the component's Status and StatusText are put into the exception
            // message.
            if (_objTransfer.SetConfiguration(ref _objConfig))
            {
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("File Transfer Configuration Successful!");
                    // These values are read back after SetConfiguration, so they show what the
                    // component holds, not only what was set here. The password is never written
                    // to the log.
                    logger.Debug("SendURL: " + _objConfig.SendURL);
                    logger.Debug("ReceiveURL: " + _objConfig.ReceiveURL);
                    logger.Debug("ConfigURL: " + _objConfig.ConfigURL);
                    logger.Debug("HttpAddress: " + _objConfig.HttpAddress);
                    logger.Debug("LogFile: " + _objConfig.LogFile);
                    logger.Debug("LogToFile: " + _objConfig.LogToFile.ToString());
                    logger.Debug("OverwriteLogFile: " + _objConfig.OverwriteLogFile.ToString());
                    logger.Debug("Username: " + _objConfig.Username);
                    logger.Debug("Password: ********");
                    logger.Debug("InboundPath: " + _objConfig.InboundPath);
                    logger.Debug("GetRemits: " + _objConfig.GetRemits.ToString());
                    logger.Debug("GetReports: " + _objConfig.GetReports.ToString());
                    logger.Debug("DeleteZip: " + _objConfig.DeleteZip.ToString());
                    logger.Debug("DeleteURL: " + _objConfig.DeleteURL);
                    logger.Debug("UseSSL: " + _objConfig.UseSSL.ToString());
                    logger.Debug("GetStatus: " + _objConfig.GetStatus.ToString());
                    logger.Debug("GetEligiblity: " + _objConfig.GetEligibility.ToString());
                }

                // The record counter only advances when debug logging is on, since it exists only
                // to number log entries.
                int nRecNum = 0;
                foreach (clsFileType itm in _objConfig.ValidFileTypes)
                {
                    // When no entry matches, objFileType is left holding the last entry, which is
                    // why the match is checked again after the loop.
                    objFileType = itm;
                    if (logger.IsDebugEnabled)
                    {
                        nRecNum++;
                        logger.Debug("Record: " + nRecNum.ToString());
                        logger.Debug("Source: " + objFileType.Source);
                        logger.Debug("OrgID: " + objFileType.OrgID);
                        logger.Debug("TaxID: " + objFileType.TaxID);
                        logger.Debug("FileType: " + objFileType.FileType);
                        logger.Debug("Description: " + objFileType.Description);
                    }

                    if (objFileType.Source == _sourceType &&
                        objFileType.FileType == _fileType)
                    {
                        break;
                    }
                }

                if (logger.IsDebugEnabled)
                {
                    if (objFileType.Source == _sourceType &&
                        objFileType.FileType == _fileType)
                    {
                        logger.Debug(_sourceType + " was found in the valid file types list.");
                    }
                    else
                    {
                        logger.Debug("Error: Unable to find " + _sourceType + " in the valid file types list!");
                    }
                }

                if (objFileType.Source != _sourceType ||
                    objFileType.FileType != _fileType)
                {
                    throw new Exception("Error: Unable to find " + _sourceType + " in the valid file types list!");
                }
            }
            else
            {
                throw new Exception("Error: File Transfer Configuration Failed: (" + _objTransfer.Status.ToString() + ") " + _objTransfer.StatusText.ToString());
            }

            return objFileType;
        }

        private HL7MessageStatus Send(string sOutboundFile, clsFileType objFile)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Sending " + sOutboundFile + "...");
            }

            // Only the component's "200" status counts as sent. A successful call with any other
            // status yields HL7Invalid, and a failed call yields HL7FailedToSend.
            if (_objTransfer.SendFiles(ref sOutboundFile, ref objFile, false))
            {
                if (logger.IsDebugEnabled)
                {
                    logger.Debug(sOutboundFile + " was sent successfully.");
                    logger.Debug("Status Code(" + _objTransfer.Status + "): " + _objTransfer.StatusText);
                }

                if(_objTransfer.Status == "200")
                    return HL7MessageStatus.HL7Sent;

                return HL7MessageStatus.HL7Invalid;
            }

            if (logger.IsDebugEnabled)
            {
                logger.Debug("Error: Unable to send " + sOutboundFile + "!");
                logger.Debug("Status Code(" + _objTransfer.Status + "): " + _objTransfer.StatusText);
            }

            return HL7MessageStatus.HL7FailedToSend;
        }

        private bool Receive()
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Receiving files...");
            }

            // Copied to a local because ReceiveFiles takes the path by ref. The value logged is
            // whatever the call leaves in it.
            string inboundPath = _objConfig.InboundPath;

            if (_objTransfer.ReceiveFiles(ref inboundPath))
            {
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Files were successfully received to " + inboundPath);
                    logger.Debug("Status Code(" + _objTransfer.Status + "): " + _objTransfer.StatusText);
                }

                return true;
            }

            if (logger.IsDebugEnabled)
            {
                logger.Debug("Error: Unable to receive files to " + inboundPath + "!");
                logger.Debug("Status Code(" + _objTransfer.Status + "): " + _objTransfer.StatusText);
            }

            return false;
        }

        private void WriteFile(string filePath, string fileName, string output)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Writing temp folder: " + filePath);
            }

            // Creates the per-message folder if needed. Its parent is the outbound folder that
            // SetupFolder already ensured.
            DirectoryInfo dir = new DirectoryInfo(filePath);
            if (!dir.Exists)
            {
                dir.Create();
            }

            FileInfo aFile = new FileInfo(filePath + "\\" + fileName);
            // CreateText replaces an existing file. If a folder from an earlier attempt with the
            // same UID was never deleted, only the new message is sent.
            using (StreamWriter sw = aFile.CreateText())
            {
                sw.Write(output);
            }
        }

        /// <summary>
        /// Recursive delete removes the written message file with its folder. If the folder is
        /// missing, nothing happens.
        /// </summary>
        private void DeleteFolder(string filePath)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Deleting temp folder: " + filePath);
            }

            DirectoryInfo dir = new DirectoryInfo(filePath);
            if (dir.Exists)
            {
                dir.Delete(true);
            }
        }
    }
}
