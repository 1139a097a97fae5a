/*
 * Wraps CCD content without changing it. Encode copies the input into a TranslatorMessage labelled
 * as CCD generation, and Decode returns the stored XML of the outgoing message as it is.
 */
using System;
using cyviRix.Prm.BusinessObject;
using ApplicationServer.Interfaces;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// Summary description for CCDTranslator.
    /// </summary>
    public class CCDTranslator : IInterfaceTranslator
    {
        #region IInterfaceTranslator Members

        public TranslatorMessage Encode(HL7Partner partner, string input, ref string parseError)
        {
            TranslatorMessage msg = new TranslatorMessage();
            msg.Input = input;
            // Output is the same string as Input. The translator only adds the event and type
            // labels.
            msg.Output = input;
            msg.MessageEvent = "Generation";
            msg.MessageType = "CCD";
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


        #endregion
    }
}
