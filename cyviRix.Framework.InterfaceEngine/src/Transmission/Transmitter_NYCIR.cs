/*
 * Submits one queued outbound message to an immunization web service over a SOAP client and turns
 * the HL7 acknowledgment in the reply into a message status. ProcessTransmission skips messages
 * with no XML, gives the stored HL7Message a control ID when it has none, converts the XML to raw
 * HL7 through the partner's translator, and reads credentials, facility and endpoint from the
 * settings XML. After submitSingleMessage, ProcessResponse reads the code via GetAckCode and, for
 * anything but AA, adds an HL7MessageError through GenerateHL7Error.
 */
using System;
using System.Xml;
using ApplicationServer.Interfaces;
using Framework.Activation;
using cyviRix.Framework.Context;
using cyviRix.Framework.Exceptions;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Framework.InterfaceEngine.NYCIRImmunization;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.Service;
using cyviRix.Framework.Util;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.Transmission 
{
    public class Transmitter_NYCIR : IInterfaceTransmission
    {
        protected log4net.ILog logger;
        private char[] _segmentDelimiter = new char[] { '\r' };
        public Transmitter_NYCIR()
        {
            logger = Logging.GetLogger("NYCIRTransmitter");
        }
        
        private void Log(String msg)
        {
            Logging.LogMessage(logger, msg);
        }
        
        private void Log(String msg, Exception e)
        {
            Logging.LogException(msg, e);
        }

        /// <summary>
        /// XmlMessage null or empty returns QueuedForDBTransmission and leaves the message
        /// untouched. Decode failures are rethrown tagged as DecodeError; later failures are
        /// rethrown with a generic message and no tag.
        /// </summary>
        public HL7MessageStatus ProcessTransmission(MessageTransmission messageTransmission, MessagesToSend message)
        {
            if (string.IsNullOrEmpty(message.XmlMessage))
            {
                return HL7MessageStatus.QueuedForDBTransmission;
            }

            Log("NYCIRTransmission.ProcessTransmission HL7MessageUid = " + message.HL7MessageUid.ToString());
            ObjectContext objectContext = message.Context;

            // We need to decode to raw message
            Log("Creating translator of type " + messageTransmission.TranslatorAQN);
            // A resolved type that is not an IInterfaceTranslator becomes null through the as
            // cast, and the raw-message fallback below is used instead.
            IInterfaceTranslator translator =
                TypeResolver.CreateInstance(messageTransmission.TranslatorAQN) as IInterfaceTranslator;
                        
            HL7MessageFactory factory = new HL7MessageFactory(objectContext);
            HL7MessageErrorFactory errorFactory = new HL7MessageErrorFactory(objectContext);
            int externalId;
            string messageData = "";
            try
            {
                IDBContext dmsDbContext = PRMServerContext.CurrentMaster.PrmDatabase;
                // Always retrieve a new number for MessageControlID
                if (message.HL7Message.IsDBNullValue("MessageControlID") || message.HL7Message.MessageControlID == 0)
                {
                    // Only a null or 0 control ID gets a new one, so a resent message keeps its
                    // earlier ID; the ID in use is passed to the translator.
                    GetExternalId getMessageControlId = new GetExternalId();
                    externalId =
                        (int)getMessageControlId.Start(dmsDbContext, new object[] {"HL7Message", "MessageControlID"});
                    message.HL7Message.MessageControlID = externalId;
                }
                else
                {
                    externalId = message.HL7Message.MessageControlID;
                }

                // Without a translator the stored RawMessage is kept; if that is empty too,
                // RawMessage is set to an empty string and that is what gets submitted.
                if (translator != null)
                {
                    messageData = translator.Decode(messageTransmission, message, externalId);
                }
                else if (!string.IsNullOrEmpty(message.HL7Message.RawMessage))
                {
                    messageData = message.HL7Message.RawMessage;
                }
                message.HL7Message.RawMessage = messageData;
            }
            catch (Exception ex)
            {
                String msg = "An exception occurred while decoding the message " + message.HL7Message.MessageControlID.ToString() + " for partner " + messageTransmission.Name;
                Log(msg, ex);
                // Keeps the original as InnerException and tags Data so this decode failure can be
                // told apart from send failures.
                Exception wrappedEx = new Exception(msg, ex);
                wrappedEx.Data["TransmissionErrorType"] = CommonBase.TransmissionErrorType.DecodeError;

                throw wrappedEx;
            }

            string rawMessage = message.HL7Message.RawMessage;

            //Load web service parameter
            XmlDocument doc = new XmlDocument();
            // This parse sits outside the try below, so malformed settings XML surfaces as an
            // XmlException without the wrapping.
            doc.LoadXml(messageTransmission.TransmissionSettings);

            // Load the general web service parameter
            try
            {
                // The root element must be named settings; absent attributes come back from
                // GetAttribute as empty strings.
                XmlElement settings = ((XmlElement)(doc.SelectSingleNode("settings")));
                String userId = settings.GetAttribute("WSUsername");
                String password = settings.GetAttribute("WSPassword");
                String WSUrl = "";
                if (messageTransmission.TestMode)
                {
                    WSUrl = settings.GetAttribute("WSTestModeURL");

                }
                else
                {
                    WSUrl = settings.GetAttribute("WSProdModeURL");
                }
                String facility = settings.GetAttribute("FacilityCode");

                // Uses the endpoint configuration named client_Binding_Soap12, with the URL chosen
                // by TestMode as its address.
                IS_PortTypeClient client = new IS_PortTypeClient("client_Binding_Soap12", WSUrl);
                var connectivityTest = client.connectivityTest("message"); 
                String serviceResponse = client.submitSingleMessage(userId, password, facility, rawMessage);
                return ProcessResponse(objectContext, message, serviceResponse);
            }
            catch (System.Exception ex)
            {
                String msg = "An exception occurred while connecting to webservice ";
                Log(msg, ex);
                Exception wrappedEx = new Exception(msg, ex);
                throw wrappedEx;
            }

            
        }

        /// <summary>
        /// AA gives TransmissionOk. AE records the text from MSA onward as the error; any other
        /// code, including an empty one, records the whole reply. Both return
        /// TransmissionStatusUnknown.
        /// </summary>
        private HL7MessageStatus ProcessResponse(ObjectContext objectContext, MessagesToSend message, String response)
        {
            string acknowledge = "";
            string ackCode = GetAckCode(response, ref acknowledge);
            switch (ackCode)
            {
                case "AA":
                    return (HL7MessageStatus.TransmissionOk);
                case "AE":
                    GenerateHL7Error(objectContext, message, "Rejected by partner.", acknowledge);
                    return (HL7MessageStatus.TransmissionStatusUnknown);
                default:
                    GenerateHL7Error(objectContext, message, "Unrecognized response from partner.", response);
                    return (HL7MessageStatus.TransmissionStatusUnknown);
            }
        }

        /// <summary>
        /// Adds an error to the context tied to the message, such as "Unrecognized response from
        /// partner.  Response from partner: &lt;reply&gt;"; nothing is saved here.
        /// </summary>
        private void GenerateHL7Error(ObjectContext objectContext, MessagesToSend message, String reason, String extraInfo)
        {
            HL7MessageErrorFactory factory = new HL7MessageErrorFactory(objectContext);
            HL7MessageError error = (HL7MessageError)factory.CreateObject();
            error.HL7Message = message.HL7Message;
            error.Error = reason + "  Response from partner: " + extraInfo;
        }

        /// <summary>
        /// With "MSA|AA|7" starting at 20, msaData becomes the text from 20 on and the code is the
        /// characters at 24 and 25, "AA". msaData changes only when "MSA|" is found past position
        /// 0.
        /// </summary>
        private String GetAckCode(String message, ref String msaData)
        {
            String ackCode = "";

            int index = -1;

            index = message.IndexOf("MSA|");

            if (index > 0)
            {
                msaData = message.Substring(index);
            }

            // Ackcode is at MSA.1 so the field index should start at MSA| then skip over 'MSA|'
            if (message.Length > (index + 7))
            {
                // Reached only when at least eight characters start at index, e.g. "MSA|AA|7", so
                // the two-character read stays inside the string.
                ackCode = message.Substring(index + 4, 2);
            }

            return ackCode;
        }
    }
}
