/*
 * Defines one operation that takes a transmission and a message to send, and returns an HL7
 * message status.
 */
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine
{
    public interface IInterfaceTransmission
    {
        HL7MessageStatus ProcessTransmission(MessageTransmission messageTransmission, MessagesToSend message);
    }
}
