/*
 * Names outbound files for partners whose FTP paths carry the message type: GenerateFtpFilename
 * roots the name and prefixes the type, and GenerateFileName builds a unique base name.
 */
using cyviRix.Framework.Util;
using cyviRix.Prm.BusinessObject;
using System;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    public class Transmitter_MsgType: GenericTransmitter
    {
        /// <summary>
        /// Rooted FTP path with an optional type prefix, for example "/ORU_cyviRix_" +
        /// baseFilename. An empty type gives "/cyviRix_" + baseFilename.
        /// </summary>
        protected override string GenerateFtpFilename(MessagesToSend message, string baseFilename)
        {
            string assignMessageType = string.IsNullOrEmpty
                    (message.HL7PartnerMessage.MessageType)
                    ? string.Empty :
                    message.HL7PartnerMessage.MessageType.ToString() + "_";

            return "/" + assignMessageType + "cyviRix_" + baseFilename; 
        }

        /// <summary>
        /// Joins OutboundFilePrefix, the control ID, "_", a new GUID and the suffix; a blank or
        /// whitespace suffix becomes ".txt". Prefix "VXU" and ID 42 give "VXU42_&lt;guid&gt;.txt",
        /// and the GUID keeps names distinct when a control ID repeats.
        /// </summary>
        protected override string GenerateFileName(int messageControlId, MessageTransmission messageTransmission)
        {
            string suffix = messageTransmission.OutboundFileSuffix;
            if(StringLib.IsTrimmedStringEmpty(suffix))
            {
                suffix = ".txt";
            }
            Guid newGuid = Guid.NewGuid();
            string filenameWithSuffix = String.Format
                ("{0}{1}{2}{3}{4}", messageTransmission.OutboundFilePrefix, messageControlId.ToString(), "_", newGuid.ToString(), suffix);
            return filenameWithSuffix;
        }
    }
}
