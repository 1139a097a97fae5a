using System;
using System.IO;
using System.Xml;
using ApplicationServer.Interfaces;
using Framework.Activation;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    /// <summary>
    /// Delivers an outbound message, decoded by the transmission's translator, as a file (lost base of the
    /// Transmitter_* classes, written from them): to the folder of the TransmissionSettings attribute OutboundPath, or,
    /// when FTPServer is set, to that server (FTPProtocol FTP, FTP_SSL or SFTP; FTPPort, FTPUsername, FTPPassword, and
    /// the remote folder FTPPath). Subclasses choose the file names.
    /// </summary>
    public class GenericTransmitter : IInterfaceTransmission
    {
        public virtual HL7MessageStatus ProcessTransmission(MessageTransmission messageTransmission, MessagesToSend message)
        {
            IInterfaceTranslator translator = (IInterfaceTranslator)TypeResolver.CreateInstance(messageTransmission.TranslatorAQN);
            string data = translator.Decode(messageTransmission, message, message.MessageControlID);

            XmlDocument settingsDocument = new XmlDocument();
            settingsDocument.LoadXml(messageTransmission.TransmissionSettings);
            XmlElement settings = settingsDocument.DocumentElement;
            string baseFilename = GenerateFileName(message.MessageControlID, messageTransmission);

            if (string.IsNullOrEmpty(settings.GetAttribute("FTPServer")))
            {
                File.WriteAllText(Path.Combine(settings.GetAttribute("OutboundPath"), GenerateFolderFilename(message, baseFilename)), data);
                return HL7MessageStatus.TransmissionSuccess;
            }

            string localFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "_" + baseFilename);
            File.WriteAllText(localFile, data);
            try
            {
                string protocol = settings.GetAttribute("FTPProtocol");
                using (prmIFTP ftp = prmFTPFactory.Create(string.IsNullOrEmpty(protocol) ? TransferProtocol.FTP : (TransferProtocol)Enum.Parse(typeof(TransferProtocol), protocol, true)))
                {
                    ftp.hostName = settings.GetAttribute("FTPServer");
                    if (!string.IsNullOrEmpty(settings.GetAttribute("FTPPort")))
                        ftp.port = int.Parse(settings.GetAttribute("FTPPort"));
                    ftp.login = settings.GetAttribute("FTPUsername");
                    ftp.password = settings.GetAttribute("FTPPassword");
                    ftp.Connect();
                    try
                    {
                        ftp.PutFile(localFile, settings.GetAttribute("FTPPath").TrimEnd('/') + GenerateFtpFilename(message, baseFilename));
                    }
                    finally
                    {
                        ftp.Disconnect(true);
                    }
                }
            }
            finally
            {
                File.Delete(localFile);
            }
            return HL7MessageStatus.TransmissionSuccess;
        }

        /// <summary>
        /// Prefix, message control ID and suffix (".txt" when blank), e.g. "ADT" + 123 + ".hl7".
        /// </summary>
        protected virtual string GenerateFileName(int messageControlId, MessageTransmission messageTransmission)
        {
            string suffix = string.IsNullOrEmpty(messageTransmission.OutboundFileSuffix) ? ".txt" : messageTransmission.OutboundFileSuffix;
            return messageTransmission.OutboundFilePrefix + messageControlId + suffix;
        }

        protected virtual string GenerateFolderFilename(MessagesToSend message, string baseFilename)
        {
            return baseFilename;
        }

        /// <summary>
        /// The file's path under the FTP folder, rooted ("/" + name).
        /// </summary>
        protected virtual string GenerateFtpFilename(MessagesToSend message, string baseFilename)
        {
            return "/" + baseFilename;
        }
    }
}
