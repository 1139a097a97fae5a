/*
 * Tags CallPointe messages from their content. Encode passes the input through and sets type CP,
 * with event MU when the text starts with the DralanoMUResults root tag and CP otherwise. Decode
 * returns the stored XML unchanged, and GetStartOfMessageString gives the root tag that marks such
 * messages.
 */
namespace cyviRix.Framework.InterfaceEngine
{
    using System;
    using cyviRix.Prm.BusinessObject;
    using ApplicationServer.Interfaces;

    /// <summary>
    /// Summary description for CallPointeTranslator.
    /// </summary>
    public class CallPointeTranslator : IInterfaceTranslator, ICustomTranslator
    {
        public TranslatorMessage Encode(HL7Partner partner, string input, ref string parseError)
        {
            TranslatorMessage msg = new TranslatorMessage();

            msg.Input = input;
            msg.Output = input;

            // Input starting with the <DralanoMUResults> root gets event MU. Everything else,
            // including empty input, gets event CP. Both keep type CP.
            if (input.StartsWith("<DralanoMUResults"))
            {
                msg.MessageEvent = "MU";
                msg.MessageType = "CP";
            }
            else
            {
                msg.MessageEvent = "CP";
                msg.MessageType = "CP";
            }

            return msg;
        }

        public string Decode(MessageTransmission messageTransmission, MessagesToSend message, int messageControlId)
        {
            return message.XmlMessage;
        }

        public string GenerateAck(string input, bool error, string errorMessage, byte[] header, byte[] footer)
        {
            throw new NotImplementedException();
        }


        public string GetStartOfMessageString()
        {
            // This value includes the closing '>', so it matches only a root tag written with no
            // attributes.
            return "<DralanoMUResults>";
        }
    }
}
