/*
 * Prefixes folder file names with "UPD" when the partner message's send function is InsertPatient
 * or UpdatePatient, and with its message type otherwise; with no partner message or no type, the
 * base name stands alone.
 */
namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    using cyviRix.Prm.BusinessObject;

    public class Transmitter_NOVI : GenericTransmitter
    {
        protected override string GenerateFolderFilename(MessagesToSend message, string baseFilename)
        {
            string fileName = string.Empty;
            if (message.HL7Message.HL7PartnerMessage != null && message.HL7Message.HL7PartnerMessage.MessageType != null)
            {
                // Equals is exact and case-sensitive, so SendFunction "AddShot" with type "VXU"
                // gives "VXU" + baseFilename.
                if (message.HL7Message.HL7PartnerMessage.SendFunction.Equals("InsertPatient") || message.HL7Message.HL7PartnerMessage.SendFunction.Equals("UpdatePatient"))
                {
                    fileName = fileName + "UPD";
                }
                else
                {
                    fileName = fileName + message.HL7Message.HL7PartnerMessage.MessageType;
                }
            }
            
            fileName = fileName + baseFilename;
            return fileName;
        }
    }
}
