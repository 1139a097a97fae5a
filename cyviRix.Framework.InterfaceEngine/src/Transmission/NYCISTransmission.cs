/*
 * Sends one queued outbound message to an immunization web service and turns the partner's HL7
 * acknowledgment into a message status. ProcessTransmission returns early for messages with no
 * XML, gives the stored HL7Message a control ID if it lacks one, and converts the XML to raw HL7
 * with the partner's translator. It then reads credentials, endpoint and identity key from the
 * transmission's settings XML and submits through VaccineService. ProcessResponse reads the MSA
 * code through GetAckCode and, for anything but AA, adds an HL7MessageError via GenerateHL7Error
 * in the message's own object context.
 */
using System;
using System.Xml;
using ApplicationServer.Interfaces;
using Framework.Activation;
using cyviRix.Framework.Context;
using cyviRix.Framework.Exceptions;
using cyviRix.Framework.InterfaceEngine.CIRImmunization;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.Service;
using cyviRix.Framework.Util;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using System.Net;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    public class NYCISTransmission : IInterfaceTransmission
    {
        protected log4net.ILog logger;
        private char[] _segmentDelimiter = new char[] { '\r' };

        private const String FIELD_USERID = "USERID";
        private const String FIELD_PASSWORD = "PASSWORD";
        private const String FIELD_FACILITY = "FACILITY";
        private const String FIELD_MESSAGEDATA = "MESSAGEDATA";

        public NYCISTransmission()
        {
            logger = Logging.GetLogger("CIRTransmitter");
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
        /// Returns QueuedForDBTransmission without touching the message when XmlMessage is null or
        /// empty; otherwise the status comes from ProcessResponse. Only decode failures are wrapped
        /// and tagged; errors while reading settings or calling the service propagate unchanged.
        /// </summary>
        public HL7MessageStatus ProcessTransmission(MessageTransmission messageTransmission, MessagesToSend message)
        {
            if (string.IsNullOrEmpty(message.XmlMessage))
            {
                return HL7MessageStatus.QueuedForDBTransmission;
            }

            Log("NYCISTransmission.ProcessTransmission HL7MessageUid = " + message.HL7MessageUid.ToString());
            ObjectContext objectContext = message.Context;

            // We need to decode to raw message
            Log("Creating translator of type " + messageTransmission.TranslatorAQN);
            // The as cast yields null when the resolved type is not an IInterfaceTranslator, which
            // sends the code down the raw-message fallback below.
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
                    // A new ID is fetched only when the stored one is null or 0, so a message sent
                    // again keeps its earlier control ID, and that ID is what the translator
                    // receives.
                    GetExternalId getMessageControlId = new GetExternalId();
                    externalId =
                        (int)getMessageControlId.Start(dmsDbContext, new object[] {"HL7Message", "MessageControlID"});
                    message.HL7Message.MessageControlID = externalId;
                }
                else
                {
                    externalId = message.HL7Message.MessageControlID;
                }

                // With no translator an existing RawMessage is reused as is; with neither,
                // RawMessage is overwritten with an empty string, which is then what gets
                // submitted.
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
                // The original exception stays as InnerException, and the Data tag marks this as a
                // decode failure rather than a send failure.
                Exception wrappedEx = new Exception(msg, ex);
                wrappedEx.Data["TransmissionErrorType"] = CommonBase.TransmissionErrorType.DecodeError;

                throw wrappedEx;
            }

            string rawMessage = message.HL7Message.RawMessage;
            
            //Load web service parameter
            XmlDocument doc = new XmlDocument();
            // TransmissionSettings must be XML whose root element is named settings; attributes
            // missing from it come back from GetAttribute as empty strings.
            doc.LoadXml(messageTransmission.TransmissionSettings);

            // Load the general web service parameter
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
            String identityKey = settings.GetAttribute("IdentityKey");
            String facility = settings.GetAttribute("FacilityCode");

            VaccineService service = new VaccineService();
            service.Url = WSUrl;
            service.Credentials = new NetworkCredential(userId, password);

            SubmitPatientImmRequest request = new SubmitPatientImmRequest();

            MessageWithIdentityKey messageAttribute = new MessageWithIdentityKey();

            messageAttribute.identityKey = identityKey; 
            messageAttribute.message = rawMessage; 
            request.vxuInMessage = messageAttribute;

            // Exceptions from the web call are not caught here; the reply is handed on as its
            // vxuOutMessage.message text.
            SubmitPatientImmResponse response = service.SubmitPatientImmRecord(request);
            String responseMessage = response.vxuOutMessage.message;
            return ProcessResponse(objectContext, message, response.vxuOutMessage.message);
        }

        /// <summary>
        /// AA maps to TransmissionOk. AE records an error holding the text from MSA onward; any
        /// other code, including an empty one, records the whole reply. Both failure cases return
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
        /// Creates the error in the given context, linked to the message, for example "Rejected by
        /// partner.  Response from partner: MSA|AE|..."; nothing is saved here.
        /// </summary>
        private void GenerateHL7Error(ObjectContext objectContext, MessagesToSend message, String reason, String extraInfo)
        {
            HL7MessageErrorFactory factory = new HL7MessageErrorFactory(objectContext);
            HL7MessageError error = (HL7MessageError)factory.CreateObject();
            error.HL7Message = message.HL7Message;
            error.Error = reason + "  Response from partner: " + extraInfo;
        }

        /// <summary>
        /// For "MSH|...\rMSA|AE|42" with "MSA|" at 30, msaData becomes "MSA|AE|42" and the code is
        /// the characters at 34 and 35, "AE". msaData is set only when "MSA|" lies past position 0.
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
                // Reached only when at least eight characters start at index, such as "MSA|AA|1",
                // so the two-character read stays in range.
                ackCode = message.Substring(index + 4, 2);
            }

            return ackCode;
        }
    }
}
