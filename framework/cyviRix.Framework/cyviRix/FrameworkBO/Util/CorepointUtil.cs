using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using ApplicationServer.Interfaces;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.Util;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.FrameworkBO.Util
{
    /// <summary>
    /// Client of the Corepoint ("DralanoVault") mailbox service (missing framework class, written from its callers):
    /// plain HTTP against the URL of the settings. POST {url}/CreateMailbox answers
    /// &lt;Mailbox&gt;&lt;ClientID/&gt;&lt;MachineID/&gt;&lt;/Mailbox&gt;; POST {url}/Send takes one message;
    /// GET {url}/Receive answers &lt;Messages&gt;&lt;Message Id="" Filename=""&gt;base64&lt;/Message&gt;&lt;/Messages&gt;;
    /// POST {url}/Acknowledge?Id= removes a received message from the mailbox.
    /// The mailbox is named by the ClientID and MachineID headers and the TransmissionType query value.
    /// </summary>
    public static class CorepointUtil
    {
        public class ReceivedMessage
        {
            public string Id { get; set; }
            public string Filename { get; set; }
            public byte[] Content { get; set; }
        }

        public static bool SendCorepointMessage(IDBContext dbContext, string message, GenericEDITransmissionInfo.TransmissionType transmissionType, CorepointTransmissionSettings settings)
        {
            return SendCorepointMessage(dbContext, message, transmissionType.ToString(), settings);
        }

        /// <summary>
        /// False when the service refuses the message; a service that can't be reached throws.
        /// </summary>
        public static bool SendCorepointMessage(IDBContext dbContext, string message, string transmissionType, CorepointTransmissionSettings settings)
        {
            using (WebClient client = CreateClient(settings))
            {
                try
                {
                    client.UploadString(ServiceUrl(settings.DralanoURL, "Send", transmissionType), message ?? string.Empty);
                    return true;
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse)
                {
                    Logging.LogException(Logging.MyLogger, "The Corepoint mailbox refused the " + transmissionType + " message", ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Registers a mailbox for the configuration's transmission type and stores the ClientID and MachineID the
        /// service gives it.
        /// </summary>
        public static void SyncCreateMailbox(IDBContext dbContext, ObjectContext oc, TransmissionConfiguration transConfig)
        {
            CorepointTransmissionSettings settings = GetTransmissionSettings(transConfig);
            string request = new XElement("CreateMailbox", new XElement("TransmissionType", transConfig.TransmissionType),
                new XElement("Database", dbContext.Database)).ToString();
            XmlDocument response = new XmlDocument();
            using (WebClient client = CreateClient(settings))
            {
                response.LoadXml(client.UploadString(ServiceUrl(settings.DralanoURL, "CreateMailbox", transConfig.TransmissionType), request));
            }
            transConfig.CorepointClientID = response.SelectSingleNode("/Mailbox/ClientID").InnerText;
            transConfig.CorepointMachineID = response.SelectSingleNode("/Mailbox/MachineID").InnerText;
            oc.SaveChanges();
        }

        public static List<ReceivedMessage> ReceiveCorepointMessages(CorepointTransmissionSettings settings, string transmissionType)
        {
            List<ReceivedMessage> messages = new List<ReceivedMessage>();
            XmlDocument response = new XmlDocument();
            using (WebClient client = CreateClient(settings))
            {
                response.LoadXml(client.DownloadString(ServiceUrl(settings.DralanoURL, "Receive", transmissionType)));
            }
            foreach (XmlElement element in response.SelectNodes("/Messages/Message"))
            {
                messages.Add(new ReceivedMessage { Id = element.GetAttribute("Id"), Filename = element.GetAttribute("Filename"), Content = Convert.FromBase64String(element.InnerText) });
            }
            return messages;
        }

        public static void AcknowledgeCorepointMessage(CorepointTransmissionSettings settings, string transmissionType, string messageId)
        {
            using (WebClient client = CreateClient(settings))
            {
                client.UploadString(ServiceUrl(settings.DralanoURL, "Acknowledge", transmissionType) + "&Id=" + Uri.EscapeDataString(messageId), string.Empty);
            }
        }

        /// <summary>
        /// The mailbox of a transmission configuration: its Corepoint IDs, and the registration URL (the test one in
        /// test mode when set); without one, the production service.
        /// </summary>
        public static CorepointTransmissionSettings GetTransmissionSettings(TransmissionConfiguration transConfig)
        {
            string url = transConfig.TestMode && !string.IsNullOrEmpty(transConfig.TestRegistrationURL) ? transConfig.TestRegistrationURL : transConfig.RegistrationURL;
            return new CorepointTransmissionSettings
            {
                DralanoURL = string.IsNullOrEmpty(url) ? CorepointTransmissionSettings.PRODUCTION_DRALANO_VAULT_URL : url,
                ClientID = transConfig.CorepointClientID,
                MachineID = transConfig.CorepointMachineID
            };
        }

        private static string ServiceUrl(string baseUrl, string operation, string transmissionType)
        {
            return baseUrl.TrimEnd('/') + "/" + operation + "?TransmissionType=" + Uri.EscapeDataString(transmissionType ?? string.Empty);
        }

        private static WebClient CreateClient(CorepointTransmissionSettings settings)
        {
            WebClient client = new WebClient { Encoding = Encoding.UTF8 };
            AddHeader(client, "ClientID", settings.ClientID);
            AddHeader(client, "MachineID", settings.MachineID);
            AddHeader(client, "InboundID", settings.InboundConnID);
            AddHeader(client, "OutboundID", settings.OutboundConnID);
            if (!string.IsNullOrEmpty(settings.Username))
            {
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(settings.Username + ":" + settings.Password));
            }
            return client;
        }

        private static void AddHeader(WebClient client, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
                client.Headers[name] = value;
        }
    }
}
