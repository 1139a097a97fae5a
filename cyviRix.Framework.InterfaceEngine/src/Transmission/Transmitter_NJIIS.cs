using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Prm.BusinessObject;
using System.IO;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    public class Transmitter_NJIIS:GenericTransmitter
    {
        /// <summary>
        /// Rooted FTP path of sending facility (MSH-4.1), "_" and the base name, for example
        /// "/FAC1_" + baseFilename.
        /// </summary>
        protected override string GenerateFtpFilename(MessagesToSend message, string baseFilename)
        {
            //Create a new XML Parser
            XmlDocument doc = new XmlDocument();
            //Load the Message in the Parser
            doc.LoadXml(message.HL7Message.XmlMessage);
            string ftpFileName = "/";
            //Getting the sendingFacility id from the HL7 message
            string sendingFacility = CommonBase.GetHL7FieldValue("//MSH.4.1", doc);
            // Without a sending facility only "/" and the base name are returned.
            if (!string.IsNullOrEmpty(sendingFacility))
            {
                ftpFileName = ftpFileName + ToFileNamePart(sendingFacility) + "_" + baseFilename;
            }
            else
            {
                ftpFileName = ftpFileName + baseFilename;
            }
            return ftpFileName;
        }

        private static string ToFileNamePart(string value)
        {
            // Each invalid file name character becomes "_".
            return string.Join("_", value.Split(Path.GetInvalidFileNameChars()));
        }

    }
}
