/*
 * Pulls a batch of inbound HL7 text from a remote portal, records each message in it, and returns
 * acknowledgments to the same portal. ProcessTransmission fetches the batch with the given
 * credentials and strips any file header before the first MSH. It then loops, cutting one message
 * at a time off the front of strArg, translating it with the partner's translator, looking up the
 * matching HL7PartnerMessage, and saving an HL7Message with a status and any HL7MessageError. The
 * reused output value and errorMessage are reset at the top of each pass, and the gathered
 * acknowledgments go back in one cyviRixAK call after the loop.
 */
namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    using System;
    using System.Collections.Generic;
    using ApplicationServer.Interfaces;
    using Framework.Exceptions;
    using cyviRix.Framework.InterfaceEngine.Extensions;
    using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
    using cyviRix.Framework.Util;
    using cyviRix.Prm.BusinessObject;
    using log4net;
    using Neo.Core;
    using System.Text;

    public class Transmitter_Welvevio : CommonBase, IWebServiceListener
    {
        private char[] _segmentDelimiter = ((char[])(new char[] {
                        '\r'}));

        protected ILog logger = Logging.MyLogger;

        /// <summary>
        /// Per-message failures in translation, partner lookup or saving are caught into
        /// errorMessage and reported through the record's status and, when enabled, its
        /// acknowledgment, so one bad message does not stop the rest; failures of the portal calls
        /// themselves propagate.
        /// </summary>
        public virtual void ProcessTransmission(
            HL7Partner partner,
            ObjectContext objectContext,
            string mUserName,
            string mPassword)
        {
            TranslatorMessage output = default;
            com.eldelin.www.Portal port = new com.eldelin.www.Portal();
            port.Proxy = global::Framework.Net.PRMWebProxy.GetConfigWebProxy();
            // result holds the whole inbound batch; when it is null or only whitespace, nothing is
            // recorded and cyviRixAK is never called.
            string result = port.cyviRixRadiology(
                mUserName,
                mPassword);
            IInterfaceTranslator translator = default;
            if ((object)translator == null)
            {
                if ((logger.IsDebugEnabled == true))
                {
                    logger.Debug(((string)(("Using the translator " + partner.TranslatorAQN + (" for partner " + partner.Name)))));
                }

                // The as cast gives null for a type that is not an IInterfaceTranslator.
                translator =
                    global::Framework.Activation.TypeResolver.CreateInstance(partner.TranslatorAQN)
                        as ApplicationServer.Interfaces.IInterfaceTranslator;

            }

            List<string> strarrMessages = new List<string>();
            string errorMessage = "";
            string inputMessage = "";
            inputMessage = result;

            if ((inputMessage != null && inputMessage.Trim() != ""))
            {
                // With an FHS batch header present, everything before the first MSH is dropped so
                // splitting starts on a message. For example, "FHS|..\rBHS|..\rMSH|.." is kept
                // from "MSH|". A batch without any MSH is kept whole.
                int indexFHS = inputMessage.IndexOf("FHS|^~\\&|");
                if (indexFHS > -1)
                {
                    int Index = inputMessage.IndexOf("MSH|^~\\&|");
                    if (Index > -1)
                    {
                        inputMessage = inputMessage.Substring(
                            Index,
                            inputMessage.Length - Index);
                    }
                }

                // Removing every line feed leaves carriage returns as the only segment separator,
                // so "\r\n" endings become "\r".
                inputMessage = inputMessage.Replace("\n", "");
                FileMessageStream ms =
                    new FileMessageStream(inputMessage);

                string errorGenerateAck = "";
                // These byte sequences from the partner settings are handed to GenerateAck for
                // each acknowledgment.
                byte[] beginMsg =
                    HL7Partner.ConvertCommaByteListToByteArray(
                        partner.BeginMessage);
                byte[] endMsg =
                    HL7Partner.ConvertCommaByteListToByteArray(
                        partner.EndMessage);
                // strArg holds the text not yet split; each pass removes one message from its
                // front, and the loop ends once it is empty.
                string strArg = ms.Read();
                int initialIndexOfMSH = 0;
                while (true)
                {
                    // Clear field for new message
                    output.Output = null;
                    output.MessageType = null;
                    output.MessageEvent = null;
                    string hl7ErrorCode = null;
                    errorMessage = "";
                    string msgContents = "";
                    // Worked split: for "MSH|^~a\rMSH|^~b", the first pass takes "MSH|^~a\r" and
                    // leaves "MSH|^~b"; the second finds no further header, takes the rest and
                    // empties strArg.
                    initialIndexOfMSH = strArg.IndexOf("MSH|^~", initialIndexOfMSH);
                    // Searching from four characters past the current header keeps it from
                    // matching itself.
                    int nextIndexOfMSH = strArg.IndexOf(
                        "MSH|^~",
                        initialIndexOfMSH + 4);
                    if (nextIndexOfMSH > -1)
                    {
                        msgContents = strArg.Substring(
                            startIndex: initialIndexOfMSH,
                            length:
                                nextIndexOfMSH -
                                initialIndexOfMSH);

                        msgContents = formatcharacters(msgContents);
                        strArg = strArg.Substring(
                            nextIndexOfMSH,
                            strArg.Length - nextIndexOfMSH);
                    }
                    else if ((initialIndexOfMSH > -1) && (nextIndexOfMSH == -1))
                    {
                        msgContents = strArg.Substring(
                            startIndex: initialIndexOfMSH);

                        msgContents = formatcharacters(msgContents);
                        strArg = "";
                    }
                    else
                    {
                        // Text with no MSH header is passed on whole only when it begins with ISA,
                        // ignoring case, and is not run through formatcharacters; anything else
                        // leaves msgContents empty, yet it is still encoded, recorded and, with
                        // SendAck, acknowledged.
                        if ((strArg.StartsWith(
                                "ISA",
                                StringComparison.CurrentCultureIgnoreCase)))
                        {
                            msgContents = strArg;
                        }

                        strArg = "";
                    }

                    try
                    {
                        // Encode can also report a code through hl7ErrorCode without throwing;
                        // that code is used further down.
                        output = translator.Encode(
                            partner,
                            msgContents,
                            ref hl7ErrorCode);
                    }
                    catch (System.Exception ex)
                    {
                        // Once errorMessage holds text, the partner lookup below is skipped and
                        // the record ends with status Error.
                        errorMessage = ErrorMessage.FullErrorMessage(ex);
                    }

                    HL7PartnerMessage partnerMessage = null;
                    if (
                        (cyviRix.Framework.Util.StringLib.IsTrimmedStringEmpty(
                            output.Output) == false
                            &&
                            cyviRix.Framework.Util.StringLib.IsTrimmedStringEmpty(
                                errorMessage) == true))
                    {
                        HL7PartnerMessageFactory Proj_HL7PartnerMessageFactory =
                            new HL7PartnerMessageFactory(
                                objectContext);
                        // ORM and ORU are matched by active type and partner alone; other types
                        // also need the event and Receive = 1, so the Receive == false branch
                        // below can only be reached by an ORM or ORU entry.
                        if (output.MessageType != null &&
                            (output.MessageType == "ORM" ||
                                (output.MessageType == "ORU")))
                        {
                            partnerMessage =
                            Proj_HL7PartnerMessageFactory.FindFirst(
                                filterExpression:
                                    "Inactive = 0 AND MessageType = {0} AND HL7PartnerUid = {1}",
                                filterValues:
                                    new object[]
                                    {
                                        output.MessageType,
                                        partner.HL7PartnerUid
                                    });
                        }
                        else
                        {
                            partnerMessage =
                                Proj_HL7PartnerMessageFactory.FindFirst(
                                    filterExpression:
                                        "Inactive = 0 AND Receive = 1 AND MessageType = {0} AND MessageEvent = {1} AND HL7PartnerUid = {2}",
                                    filterValues:
                                        new object[]
                                        {
                                            output.MessageType,
                                            output.MessageEvent,
                                            partner.HL7PartnerUid
                                        });
                        }

                        if (partnerMessage == null)
                        {
                            errorMessage =
                                "The message type " + output.MessageType +
                                " with event " +
                                output.MessageEvent +
                                " could not be found for partner " +
                                partner.Name;
                        }
                        else if ((partnerMessage.Receive == false))
                        {
                            errorMessage =
                                "The message type " + output.MessageType +
                                " with event " +
                                output.MessageEvent +
                                " is not set to receive for partner " +
                                partner.Name;
                        }
                    }

                    HL7MessageFactory factory =
                        new HL7MessageFactory(objectContext);
                    // A record is made on every pass, failed or not, so the raw text of each
                    // message is kept; XmlMessage is set only when translation produced output.
                    HL7Message message =
                        (HL7Message)(factory.CreateObject());
                    message.RawMessage = msgContents;
                    if (
                        (cyviRix.Framework.Util.StringLib.IsTrimmedStringEmpty(
                            output.Output) == false))
                    {
                        if ((logger.IsDebugEnabled == true))
                        {
                            logger.Debug(
                                ((string)(("$$$$$$$$$$$$ " + output.Output))));
                        }

                        message.XmlMessage = output.Output;
                    }

                    // Without a partner entry the record is Error and gets no
                    // HL7PartnerMessageUid; with one, errorMessage decides between Processed and
                    // Error.
                    if ((partnerMessage == null))
                    {
                        message.Status = HL7MessageStatus.Error;
                    }
                    else
                    {
                        message.HL7PartnerMessageUid =
                            partnerMessage.HL7PartnerMessageUid;
                        message.Status =
                            ((cyviRix.Framework.Util.StringLib.IsTrimmedStringEmpty(
                                errorMessage) == true)
                                ? HL7MessageStatus.Processed
                                : HL7MessageStatus.Error);
                    }

                    // A non-empty code from the translator replaces any earlier errorMessage, so
                    // it becomes both the stored error text and the acknowledgment text.
                    if (((hl7ErrorCode != null)
                                && (hl7ErrorCode != "")))
                    {
                        errorMessage = hl7ErrorCode;
                    }

                    if (
                        (cyviRix.Framework.Util.StringLib.IsTrimmedStringEmpty(
                            errorMessage) == false))
                    {
                        // The error row is linked by HL7MessageUid, given ErrorStatus 1, and
                        // forces status Error even when a partner entry was found.
                        HL7MessageErrorFactory Proj_HL7MessageErrorFactory =
                            new HL7MessageErrorFactory(
                                objectContext);
                        HL7MessageError Proj_HL7MessageError =
                            (Proj_HL7MessageErrorFactory.CreateObject());
                        Proj_HL7MessageError.HL7MessageUid =
                            message.HL7MessageUid;
                        Proj_HL7MessageError.Error = errorMessage;
                        Proj_HL7MessageError.ErrorStatus = 1;
                        message.Status = HL7MessageStatus.Error;
                    }

                    try
                    {
                        // Saving happens per message inside the loop. A save failure is not
                        // rethrown: its text goes into errorMessage, so an enabled acknowledgment
                        // reports an error while the loop carries on.
                        objectContext.SaveChanges(
                            false,
                            30,
                            ((string)(null)),
                            new Guid?());
                    }
                    catch (Exception exc)
                    {
                        errorMessage = ErrorMessage.FullErrorMessage(exc);
                    }

                    if (
                        (partner.SendAck == true))
                    {
                        StringBuilder content =
                            new StringBuilder();
                        // The error flag is true whenever errorMessage has non-blank text, and the
                        // acknowledgment is built from this pass's raw message text.
                        content.Append(
                            translator.GenerateAck(
                                msgContents,
                                ((errorMessage.Trim().Length > 0)
                                    ? true
                                    : false),
                                errorMessage,
                                beginMsg,
                                endMsg));
                        strarrMessages.Add(content.ToString());
                    }

                    // Reset to 0 because strArg now starts at the next header.
                    initialIndexOfMSH = 0;
                    if ((strArg == ""))
                    {
                        break;
                    }
                }

                string[] strMessages = new string[strarrMessages.Count];
                strMessages = strarrMessages.ToArray();
                // All acknowledgments go back in one call; with SendAck off the array is empty but
                // the call is still made.
                port.cyviRixAK(strMessages);
            }
        }

        /// <summary>
        /// Drops characters with codes 26 and 16 one at a time, then removes vertical tabs and
        /// every "!", and collapses "\r\n\n" to "\r\n". When the original input starts with ISA,
        /// all carriage returns and line feeds are stripped too, so "ISA*00\r\nGS*" becomes
        /// "ISA*00GS*".
        /// </summary>
        private string formatcharacters(string input)
        {
            string newFormattedString = null;
            //Remove unwanted characters from input
            for (int i = 0; i < input.Length; i++)
            {
                int test = (int)input[i];
                if (((test != 26) && (test != 16)))
                {
                    newFormattedString = newFormattedString + input[i].ToString();
                }
            }

            newFormattedString = newFormattedString.Replace("\v", "");
            if (newFormattedString.Contains("!"))
            {
                newFormattedString = newFormattedString.Replace("!", "");
            }

            if (newFormattedString.Contains("\r\n\n"))
            {
                newFormattedString = newFormattedString.Replace("\r\n\n", "\r\n");
            }

            int indexISA = input.IndexOf("ISA");
            if (indexISA == 0)
            {
                newFormattedString = newFormattedString.Replace("\r", "");
                newFormattedString = newFormattedString.Replace("\n", "");
            }

            return newFormattedString;
        }
    }
}
