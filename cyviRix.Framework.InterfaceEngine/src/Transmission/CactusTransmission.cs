/*
 * Sends an outbound HL7 message to a web endpoint as a URL-encoded form POST and maps the
 * acknowledgement in the reply to an HL7MessageStatus. ProcessTransmission has the configured
 * translator produce the message text and reads credentials and URL from the transmission settings
 * XML. It then posts them through postData and hands the response text to ParseAcknowledge.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Web;
using System.Xml;
using Framework.Activation;
using ApplicationServer.Interfaces;
using cyviRix.Framework.Util;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Interfaces;
using System.Net.Security;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    public class CactusTransmission : IInterfaceTransmission
    {
        private const string FIELD_USERID = "USERID";
        private const string FIELD_PASSWORD = "PASSWORD";
        private const string FIELD_FACILITY = "FACILITY";
        private const string FIELD_MESSAGEDATA = "MESSAGEDATA";
        protected log4net.ILog logger = cyviRix.Framework.Util.Logging.GetDefaultLogger();
        /// <summary>
        /// Carriage return, the HL7 segment separator, used to split the reply into segments.
        /// </summary>
        private char[] _segmentDelimiter = { '\x000D' };

        public CactusTransmission()
        {
        }
        /// <summary>
        /// Process the transmission
        /// </summary>
        /// <param name="messageTransmission">the message transmission</param>
        /// <param name="message">The message to send</param>
        /// <returns>HL7 message status</returns>
        public HL7MessageStatus ProcessTransmission(MessageTransmission messageTransmission, MessagesToSend message)
        {
            // The type named by TranslatorAQN must implement IInterfaceTranslator; otherwise the
            // as-cast gives null and the Decode call throws.
            IInterfaceTranslator translator = TypeResolver.CreateInstance(messageTransmission.TranslatorAQN) as IInterfaceTranslator;
            int messageControlID = message.MessageControlID;
            string strMessageData = null;
            string strUserName = null;
            string strPassword = null;
            string strOrderURL = null;

            strMessageData = translator.Decode(messageTransmission, message, messageControlID);

			XmlDocument xd = new XmlDocument();
            if (messageTransmission.TransmissionSettings != null)
            {
                // The settings are attributes on the root element; a missing attribute reads as an
                // empty string.
                xd.LoadXml(messageTransmission.TransmissionSettings);
                strUserName = xd.DocumentElement.GetAttribute("WSUsername");
                strPassword = xd.DocumentElement.GetAttribute("WSPassword");
                strOrderURL = xd.DocumentElement.GetAttribute("WSOrderURL");

                // URL-encoding keeps '&', '=', '|' and carriage returns in the HL7 text from
                // breaking the form fields, and leaves only ASCII characters.
                string strPostData = FIELD_USERID + "=" + System.Web.HttpUtility.UrlEncode(strUserName) + "&" +
                                     FIELD_PASSWORD + "=" + System.Web.HttpUtility.UrlEncode(strPassword) + "&" +
                                     FIELD_MESSAGEDATA + "=" + System.Web.HttpUtility.UrlEncode(strMessageData);

                WebRequest webReq = WebRequest.Create(strOrderURL);

                webReq.Method = "POST";
                webReq.ContentType = "application/x-www-form-urlencoded";
                // Send Https post
                try
                {
                    // The body must be written before GetResponse sends the request and waits for
                    // the reply.
                    postData(webReq, strPostData);

                    // Retrieving response
                    WebResponse wr = webReq.GetResponse();
                    string strAckMessage = "";

                    using (StreamReader sr = new StreamReader(wr.GetResponseStream()))
                    {
                        strAckMessage = sr.ReadToEnd();
                        wr.Close();

                        return ParseAcknowledge(strAckMessage);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
				throw new Exception("The Transmission Settings is null. while posting the Https post");
		}

		/// <summary>
		/// ASCII is enough because the data is already URL-encoded. ContentLength is set before the
		/// request stream is opened.
		/// </summary>
		public void postData(WebRequest webRequest, string data)
		{
			byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);
			webRequest.ContentLength = buffer.Length;
			Stream sw = webRequest.GetRequestStream();
			sw.Write(buffer, 0, buffer.Length);
            sw.Close();
		}

        /// <summary>
        /// Reads the acknowledgement code from the second field of the second segment. For a reply
        /// "MSH|...\rMSA|AA|123", that segment splits into "MSA", "AA" and "123", giving "AA" and
        /// so Accepted. CA and AA mean Accepted and CR means Error. AE, AR, an unknown code, a
        /// blank reply, a single segment or fewer than three fields all give ServiceUnavailable.
        /// </summary>
        protected HL7MessageStatus ParseAcknowledge(string strAckMsg)
        {
            char[] fieldDelimiter = { '|' };

            if (StringLib.IsTrimmedStringEmpty(strAckMsg))
            { return HL7MessageStatus.ServiceUnavailable; }

            string[] messages = strAckMsg.Split(_segmentDelimiter);

            if (messages.Length >= 2)                      // If one or more messages found
            {
                string messageHeader = messages[0];
                string acknoledgement = messages[1];

                string[] messageHeaderFields = messageHeader.Split(fieldDelimiter);
                string[] acknowledgementFields = acknoledgement.Split(fieldDelimiter);

                string acknowledge = "";

                if (acknowledgementFields.Length >= 3)
                    acknowledge = acknowledgementFields[1];

                // process acknowledge
                switch (acknowledge)
                {
                    case "CA":
                        {
                            return HL7MessageStatus.Accepted;
                        }
                    case "AA":
                        {
                            return HL7MessageStatus.Accepted;
                        }
                    case "CR":
                        {
                            return HL7MessageStatus.Error;
                        }
                    case "AE":
                        {
                            return HL7MessageStatus.ServiceUnavailable;
                        }
                    case "AR":
                        {
                            return HL7MessageStatus.ServiceUnavailable;
                        }
                }
            }
            return HL7MessageStatus.ServiceUnavailable;
        }
    }

}
