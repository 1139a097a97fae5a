using cyviRix.Framework.InterfaceEngine;
using cyviRix.Prm.BusinessObject;

namespace ApplicationServer.Interfaces
{
    /// <summary>
    /// A partner's message format: turns received text into the engine's XML message (Encode),
    /// an outbound message into the partner's text (Decode), and builds acknowledgements.
    /// (Missing interface, written from its implementers and the transmitters that call it.)
    /// </summary>
    public interface IInterfaceTranslator
    {
        TranslatorMessage Encode(HL7Partner partner, string input, ref string parseError);

        string Decode(MessageTransmission messageTransmission, MessagesToSend message, int messageControlId);

        string GenerateAck(string input, bool error, string errorMessage, byte[] header, byte[] footer);
    }
}
