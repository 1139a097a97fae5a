/*
 * Plugs into GenericCorepointDownloadProcessor by overriding its download hook. Each downloaded
 * TransmissionData is routed to a private handler, which returns at once when the raw message is
 * null or empty.
 */
using System.Xml;
using System.Transactions;
using Neo.Core;
using cyviRix.FrameworkBO.ServerLogging.NotificationLogging;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.DralanoVault.DemographicsResponse;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    public class DemographicsCorepointDownloadProcessor : GenericCorepointDownloadProcessor
    {
        #region Demographics Callbacks

        override protected void HandleProcessDownload(ObjectContext oc, TransmissionData transData)
        {
            ProcessEnrollmentDownloadMessage(oc, transData);
        }

        #endregion

        private void ProcessEnrollmentDownloadMessage(ObjectContext oc, TransmissionData transData)
        {
            if (string.IsNullOrEmpty(transData.RawMessage))
                return;
        }

        #region Helper Methods

        /// <summary>
        /// Returns the inner text of the first node matching the XPath, or an empty string when
        /// there is no match or the text is empty, so callers never get null.
        /// </summary>
        private string GetNodeData(string xpath, XmlDocument doc)
        {
            string sData = "";
            XmlNode node = doc.SelectSingleNode(xpath);
            if (node != null && !string.IsNullOrEmpty(node.InnerText))
                sData = node.InnerText;

            return sData;
        }

        /// <summary>
        /// Same contract as GetNodeData, but returns the node's full markup including its own tag.
        /// </summary>
        private string GetOuterXML(string xpath, XmlDocument doc)
        {
            string sData = "";
            XmlNode node = doc.SelectSingleNode(xpath);
            if (node != null && !string.IsNullOrEmpty(node.OuterXml))
                sData = node.OuterXml;

            return sData;
        }


        #endregion //Helper Methods
    }
}
