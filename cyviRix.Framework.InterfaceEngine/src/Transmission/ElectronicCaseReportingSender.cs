/*
 * Sends one stored outbound message to Corepoint using settings kept on the active
 * ElectronicCaseReporting integration partner. Send loads the transmission record by uid and finds
 * the partner. It parses the partner's AdditionalOutboundXML into a CorepointTransmissionSettings
 * through GetTransmissionSettings, then passes the raw message and those settings to SendMessage.
 * A missing transmission ends quietly, while a missing partner, unreadable XML or a false send
 * result becomes an exception that Send rewraps. The two UpdateForeignObjects hooks do nothing
 * here.
 */
using System;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using cyviRix.Framework.Context;
using Neo.Framework;
using ApplicationServer.Interfaces;
using cyviRix.Framework.InterfaceEngine.Util;
using System.Xml.Schema;
using Neo.Validation;
using System.Xml;
using cyviRix.FrameworkBO.Util;
using static ApplicationServer.Interfaces.GenericEDITransmissionInfo;
using static cyviRix.Prm.BusinessObject.SystemGuid;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    class ElectronicCaseReportingSender : ICorepointSender
    {
        public void Send(IDBContext dbContext, Guid transmissionOutboundUid)
        {
            try
            {
                using (ObjectContext objectContext = dbContext.GetObjectContext("ElectronicCaseReporting.Send"))
                {
                    // Sending goes through the PRM master database context rather than the
                    // dbContext passed in, which only supplies the object context used for the
                    // lookups.
                    IDBContext prmDBContext = PRMServerContext.CurrentMaster.PrmDatabase;

                    TransmissionOutboundFactory transmissionOutboundFactory = new TransmissionOutboundFactory(objectContext);
                    TransmissionOutbound transmissionOutbound = transmissionOutboundFactory.FindUnique("TransmissionOutboundUid = {0}", transmissionOutboundUid);
                    // A missing transmission record returns with nothing sent and no exception
                    // raised.
                    if (transmissionOutbound == null)
                    {
                        return;
                    }
                    //taking Integration Partner 
                    var integrationPartner = new ListIntegrationPartnerFactory(objectContext).FindFirst("Name = {0} and Inactive={1}",
                        "ElectronicCaseReporting", "0");
                    // Only an active partner named ElectronicCaseReporting is used, and without
                    // one the send fails before any XML is read.
                    if (integrationPartner == null)
                    {
                        throw new Exception("Integration Partner doesn't exist or inactive");
                    }

                    // The raw message goes out as stored, because nothing in this class rewrites
                    // or validates it.
                    string message = transmissionOutbound.RawMessage.ToString();

                    CorepointTransmissionSettings transSettings = null;

                    XmlDocument xmlDoc = new XmlDocument();
                    // AdditionalOutboundXML must be well-formed XML, since LoadXml throws
                    // otherwise and that exception is wrapped below.
                    xmlDoc.LoadXml(integrationPartner.AdditionalOutboundXML.ToString());
                    transSettings = GetTransmissionSettings(xmlDoc);
                    SendMessage(prmDBContext, transSettings, message); ;
                }
            }
            catch (Exception ex)
            {

                // Every failure inside, including the partner check and a false send result,
                // reaches the caller as one new exception whose text holds the inner exception's
                // full string.
                throw new Exception("Failed sending to Cloverleaf : " + ex.ToString());
            }
        }

        private void SendMessage(IDBContext dbContext, CorepointTransmissionSettings transSettings, String message)
        {
            String errorMsg = "";

            // CorepointUtil signals failure by returning false instead of throwing, so the result
            // is turned into an exception here for Send to wrap.
            bool val = CorepointUtil.SendCorepointMessage(dbContext, message, TransmissionType.MySubStance, transSettings);


            if (val == false)
            {
                if (String.IsNullOrEmpty(errorMsg)) errorMsg = "Transmission to Corepoint mailbox failed";
                throw new Exception(errorMsg);

            }
        }

        /// <summary>
        /// Each element is read with an absolute XPath, so a settings root element is required; for
        /// example, &lt;settings&gt;&lt;ClientID&gt;42&lt;/ClientID&gt;&lt;/settings&gt; sets
        /// ClientID to 42, leaves the other fields unset and falls back to the production URL.
        /// </summary>
        public CorepointTransmissionSettings GetTransmissionSettings(XmlDocument doc)
        {
            CorepointTransmissionSettings cts = new CorepointTransmissionSettings();
            XmlNode xmlnodeSetting = doc.SelectSingleNode("/settings");
            XmlNode nodeSetting = xmlnodeSetting.SelectSingleNode("/settings/ClientID");
            // A missing element leaves its property untouched, while an empty element sets it to
            // an empty string.
            if (nodeSetting != null)
            {
                cts.ClientID = xmlnodeSetting.SelectSingleNode("/settings/ClientID").InnerText;
            }
            nodeSetting = xmlnodeSetting.SelectSingleNode("/settings/MachineID");
            if (nodeSetting != null)
            {
                cts.MachineID = xmlnodeSetting.SelectSingleNode("/settings/MachineID").InnerText;
            }
            nodeSetting = xmlnodeSetting.SelectSingleNode("/settings/Username");
            if (nodeSetting != null)
            {
                cts.Username = xmlnodeSetting.SelectSingleNode("/settings/Username").InnerText;
            }
            nodeSetting = xmlnodeSetting.SelectSingleNode("/settings/Password");
            if (nodeSetting != null)
            {
                cts.Password = xmlnodeSetting.SelectSingleNode("/settings/Password").InnerText;
            }
            nodeSetting = xmlnodeSetting.SelectSingleNode("/settings/InboundID");
            if (nodeSetting != null)
            {
                cts.InboundConnID = xmlnodeSetting.SelectSingleNode("/settings/InboundID").InnerText;
            }
            nodeSetting = xmlnodeSetting.SelectSingleNode("/settings/OutboundID");
            if (nodeSetting != null)
            {
                cts.OutboundConnID = xmlnodeSetting.SelectSingleNode("/settings/OutboundID").InnerText;
            }
            nodeSetting = xmlnodeSetting.SelectSingleNode("/settings/EndpointUrl");
            // Only EndpointUrl is also checked for empty text, so both an absent and a blank
            // element fall back to the production URL constant.
            if (nodeSetting != null && !string.IsNullOrEmpty(nodeSetting.InnerText))
            {
                cts.DralanoURL = xmlnodeSetting.SelectSingleNode("/settings/EndpointUrl").InnerText;
            }
            else
            {
                cts.DralanoURL = CorepointTransmissionSettings.PRODUCTION_DRALANO_VAULT_URL;
            }
            return cts;
        }
        /// <summary>
        /// Both result hooks are empty, so a send here updates no other records on success or
        /// failure.
        /// </summary>
        public void UpdateForeignObjectsForFailure(IDBContext dbContext, Guid transmissionOutboundUid, Exception exception)
        {
        }

        public void UpdateForeignObjectsForSuccess(IDBContext dbContext, Guid transmissionOutboundUid)
        {
        }
    }
}
