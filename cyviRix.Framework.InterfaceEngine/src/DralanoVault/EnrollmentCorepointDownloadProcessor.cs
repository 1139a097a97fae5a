/*
 * Handles downloaded response files for enrollment and demographics. Each TransmissionData raw
 * message is parsed as XML under a Response root. Its fields are read into strings, and the
 * transmit status is converted to an int. The transmission type's prefix then decides whether an
 * EnrollmentResponseFile or a DemographicsResponseFile is built. That object processes the
 * response using the same object context and the parsed document. Parse errors and unknown types
 * raise exceptions carrying a summary of the fields read so far.
 */
using System;
using System.Xml;
using System.Transactions;
using System.Text;
using Neo.Core;
using cyviRix.FrameworkBO.ServerLogging.NotificationLogging;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.DralanoVault.EnrollmentResponse;
using cyviRix.Framework.InterfaceEngine.DralanoVault.DemographicsResponse;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    public class EnrollmentCorepointDownloadProcessor : GenericCorepointDownloadProcessor
    {
        #region Enrollment Callbacks
        public const string TRANSMISSION_TYPE_PRILEZO_ENROLLMENT = "ENROLL_PRILEZO";
        public const string TRANSMISSION_TYPE_PRILEZO_DEMOGRAPHICS = "DEMOGRAPHICS_PRILEZO";
        public const string TRANSMISSION_TYPE_VALNOTIX_ENROLLMENT = "ENROLL_VALNOTIX";
        public const string TRANSMISSION_TYPE_VALNOTIX_DEMOGRAPHICS = "DEMOGRAPHICS_VALNOTIX";

        override protected void HandleProcessDownload(ObjectContext oc, TransmissionData transData)
        {
            ProcessEnrollmentDownloadMessage(oc, transData);
        }

        #endregion //Enrollment Callbacks

        private void ProcessEnrollmentDownloadMessage(ObjectContext oc, TransmissionData transData)
        {
            // Empty downloads are ignored without error.
            if (string.IsNullOrEmpty(transData.RawMessage))
                return;
            
            // Parse File
            XmlDocument doc = new XmlDocument();
            string sType = string.Empty;
            string sTransmissionType = string.Empty;
            string sContent = string.Empty;
            string sParsedContent = string.Empty;
            string sDateTimeCreated = string.Empty;
            string sClientID = string.Empty;
            string sFilename = string.Empty;
            string sStatus = string.Empty;
            int iStatus = -1;
            string sRequestFacilityExternalID = string.Empty;

            try
            {
                // Every path is absolute under /Response, so a document with a different root
                // yields empty strings for all fields.
                doc.LoadXml(transData.RawMessage);
                sType = GetNodeData("/Response/Type", doc);
                sTransmissionType = GetNodeData("/Response/TransmissionType", doc);
                sContent = GetNodeData("/Response/Content", doc);
                sParsedContent = GetNodeData("/Response/ParsedContent", doc);
                sDateTimeCreated = GetNodeData("/Response/DateTime_Created", doc);
                sClientID = GetNodeData("/Response/ClientID", doc);
                sFilename = GetNodeData("/Response/Filename", doc);
                sStatus = GetNodeData("/Response/TransmitStatus", doc);
                // GetNodeData returns "" for a missing or blank TransmitStatus, and
                // Convert.ToInt32("") throws FormatException, so that case fails parsing;
                // RequestID, read afterwards, then stays empty in the summary.
                iStatus = Convert.ToInt32(sStatus);
                sRequestFacilityExternalID = GetNodeData("/Response/RequestID", doc);
            }
            catch (Exception ex)
            {
                // The summary holds only the fields assigned before the failure; if LoadXml itself
                // fails, every field shows empty.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}Exception thrown processing enrollment response file.  Could not parse RawMessage.", Environment.NewLine);
                sb.AppendFormat("  Exception thrown by DralanoVault.EnrollmentCorepointDownloadProcessor.HandleProcessDownload.{0}{1}", Environment.NewLine, Environment.NewLine);
                sb.AppendFormat("TransmissionDataUid : {0}{1}", transData.TransmissionDataUid.ToString(), Environment.NewLine);
                sb.AppendFormat("Type : {0}{1}", sType, Environment.NewLine);
                sb.AppendFormat("Content : {0}{1}", sContent, Environment.NewLine);
                sb.AppendFormat("DateTime_Created : {0}{1}", sDateTimeCreated, Environment.NewLine);
                sb.AppendFormat("Filename : {0}{1}", sFilename, Environment.NewLine);
                sb.AppendFormat("TransmitStatus : {0}{1}", sStatus, Environment.NewLine);
                sb.AppendFormat("RequestID (PatientExternalID) : {0}{1}", sRequestFacilityExternalID, Environment.NewLine);
                throw new Exception(sb.ToString(), ex);
            }

            // Process Response File
            if (sTransmissionType.ToUpper().IndexOf("ENROLL") == 0)
            {
                // The response file object gets the parsed fields and the whole document, so it
                // can read more nodes from the same parse.
                EnrollmentResponseFile rfile = new EnrollmentResponseFile(transData, sTransmissionType, sContent, sParsedContent, sDateTimeCreated, sFilename, iStatus, sRequestFacilityExternalID);
                rfile.ProcessResponse(oc, doc);
            }
            else if (sTransmissionType.ToUpper().IndexOf("DEMO") == 0)
            {
                DemographicsResponseFile rfile = new DemographicsResponseFile(transData, sTransmissionType, sContent, sParsedContent, sDateTimeCreated, sFilename, iStatus, sRequestFacilityExternalID);
                rfile.ProcessResponse(oc, doc);
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}An unknown Transmission Type has been received.  Response file cannot be processed.", Environment.NewLine);
                sb.AppendFormat("  Exception thrown by DralanoVault.EnrollmentCorepointDownloadProcessor.HandleProcessDownload.{0}{1}", Environment.NewLine, Environment.NewLine);
                sb.AppendFormat("TransmissionDataUid : {0}{1}", transData.TransmissionDataUid.ToString(), Environment.NewLine);
                sb.AppendFormat("Transmission Type   : {0}{1}", sTransmissionType, Environment.NewLine);
                sb.AppendFormat("Filename            : {0}{1}", sFilename, Environment.NewLine);
                throw new Exception(sb.ToString());
            }
        }

        #region Helper Methods

        /// <summary>
        /// Returns the inner text of the first XPath match, or "" when there is no match or the
        /// text is empty, so the parse step never stores null.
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
        /// Same contract as GetNodeData, but returns the node's full markup instead of its text.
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
