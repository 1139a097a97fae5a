/*
 * Prefixes folder file names with the patient's first and last name read from the message XML, so
 * "Ann", "Lee" and "x.hl7" give "Ann_Lee_x.hl7".
 */
using cyviRix.Prm.BusinessObject;
using System.IO;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    public class Transmitter_CriticalConnection : GenericTransmitter
    {
        protected override string GenerateFolderFilename(MessagesToSend message, string baseFilename)
        {
            string fileName = string.Empty;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(message.HL7Message.XmlMessage);
            string firstName = doc.DocumentElement.SelectSingleNode("//patient/name/firstName").InnerText;
            string lastName = doc.DocumentElement.SelectSingleNode("//patient/name/lastName").InnerText;
            fileName = string.Format("{0}_{1}_{2}", ToFileNamePart(firstName), ToFileNamePart(lastName), baseFilename);
            return fileName;
        }

        /// <summary>
        /// Each character that is invalid in a file name becomes "_", so "O/Neil" turns into
        /// "O_Neil".
        /// </summary>
        private static string ToFileNamePart(string value)
        {
            return string.Join("_", value.Split(Path.GetInvalidFileNameChars()));
        }

    }
}
