/*
 * Records the outcome of a demographics transmission on its demographics outbound record. The
 * success and failure callbacks both funnel into one routine. That routine loads the
 * TransmissionOutbound row by Uid and skips messages that do not begin with a demographics root
 * element. It reads the demographics outbound Uid from the row's TransmissionControl XML, then
 * writes the raw message, send time, status text, error text and status ID, and saves in the same
 * object context. Lookup failures and save failures are rethrown as exceptions that name the
 * calling method and the Uid.
 */
using System;
using System.Xml;
using Neo.Core;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    public class DemographicsCorepointSender : GenericCorepointSender
    {
        /// <summary>
        /// Passed in by the two callbacks and compared against the upper-cased update type, so any
        /// value other than "SUCCESS" is handled as a failure.
        /// </summary>
        private string cSUCCESS = "SUCCESS";
        private string cFAILURE = "FAILURE";

        public string DemographicsSuccessfullySubmittedToCorepoint
        {
            get { return "Successfully transmitted Patient Demographics to DralanoVault"; }
        }

        public string DemographicsUnsuccessfullySubmittedToCorepoint
        {
            get { return "Error in transmiting Patient Demographics to DralanoVault"; }
        }

        public override void UpdateForeignObjectsForFailure(IDBContext dbContext, Guid transmissionOutboundUid, Exception exception)
        {
            UpdateDemographicsOutbound(cFAILURE, dbContext, transmissionOutboundUid);
        }

        public override void UpdateForeignObjectsForSuccess(IDBContext dbContext, Guid transmissionOutboundUid)
        {
            UpdateDemographicsOutbound(cSUCCESS, dbContext, transmissionOutboundUid);
        }

        private void UpdateDemographicsOutbound(string sUpdateType, IDBContext dbContext, Guid transmissionOutboundUid)
        {
            // For example, the failure path yields
            // "DemographicsCorepointSender.UpdateForeignObjectsForFAILURE", which names the object
            // context and prefixes every error message.
            string sMethod = "DemographicsCorepointSender.UpdateForeignObjectsFor" + sUpdateType;
            using (ObjectContext oc = dbContext.GetObjectContext(sMethod, true))
            {
                TransmissionOutboundFactory factory = new TransmissionOutboundFactory(oc);
                IEntityObjectList<TransmissionOutbound> txoList = factory.Find("TransmissionOutboundUid={0}", new object[] { transmissionOutboundUid });
                if (txoList == null || txoList.Count != 1)
                    throw new Exception(sMethod + " could not retrieve TransmissionOutbound entry for TransmissionOutboundUid = " + transmissionOutboundUid.ToString());

                #region Validate RawMessage Type
                // Only a non-empty raw message starting with neither tag (case-insensitive) causes
                // the early return; a null or empty raw message still goes on to update the
                // record.
                if (!txoList[0].IsDBNullValue(TransmissionOutbound.Columns.RawMessage)
                    && !string.IsNullOrEmpty(txoList[0].RawMessage)
                    && (!txoList[0].RawMessage.StartsWith("<DemographicPelsarex>", true, null) && !(txoList[0].RawMessage.StartsWith("<DemographicAlvidex>", true, null))))
                    return;
                #endregion Validate RawMessage Type

                string eDemographicsOutboundUid = string.Empty;
                TransmissionOutbound txo = null;
                eDemographicsOutbound entity = null;
                try
                {
                    txo = txoList[0];

                    // Retrieve eDemographicsOutbound entry from the TransmissionControlXML
                    XmlDocument doc = new XmlDocument();

                    if (!txo.IsDBNullValue(TransmissionOutbound.Columns.TransmissionControlXML) && !string.IsNullOrEmpty(txo.TransmissionControlXML))
                    {
                        doc.LoadXml(txo.TransmissionControlXML);
                        eDemographicsOutboundUid = GetTransmissionControlSetting(doc, "DemographicsOutboundUid");
                    }

                    // Reached with an empty Uid only when the control XML is absent or the
                    // setting's text is empty; a missing setting element instead throws inside
                    // GetTransmissionControlSetting and is reported by the catch below.
                    if (eDemographicsOutboundUid.Length <= 0) // May be from Test Console
                        return;

                    eDemographicsOutboundFactory eRxFactory = new eDemographicsOutboundFactory(oc);
                    IEntityObjectList<eDemographicsOutbound> eRxOutboundList = eRxFactory.Find("DemographicsOutboundUid={0}", new object[] { eDemographicsOutboundUid });
                    // An empty result list makes this index throw; the catch replaces that with
                    // the retrieval message and does not keep the original exception.
                    entity = eRxOutboundList[0];
                }
                catch
                {
                    throw new Exception(sMethod + " could not retrieve eDemographicsOutbound entry for DemographicsOutboundUid = " + eDemographicsOutboundUid);
                }

                try
                {
                    entity.RequestXML = txo.RawMessage;
                    entity.TransmitDate = DateTime.Now;
                    // ToUpper makes the check case-insensitive, e.g. "success" also takes the
                    // success branch.
                    if (sUpdateType.ToUpper() == cSUCCESS)
                    {
                        entity.TransmitStatus = DemographicsSuccessfullySubmittedToCorepoint;
                        // On success the error column is cleared to null.
                        entity.ErrorStatus = null;
                        entity.TransmitStatusID = Convert.ToInt32(eDemographicsOutbound.enumTransmitStatus.DelegateSuccess);
                    }
                    else
                    {
                        entity.TransmitStatus = DemographicsUnsuccessfullySubmittedToCorepoint;
                        // The failure text comes from the outbound row's LastError.
                        entity.ErrorStatus = txo.LastError;
                        entity.TransmitStatusID = Convert.ToInt32(eDemographicsOutbound.enumTransmitStatus.Exception);
                    }

                    oc.SaveChanges();
                }
                catch (Exception ex)
                {
                    string sMessage = string.Format(sMethod + " could not update eDemographicsOutbound entry for DemographicsOutboundUid = {0}.  Exception Message = {1}", eDemographicsOutboundUid, ex.Message);
                    throw new Exception(sMessage, ex);
                }
            }
        }

        private string GetTransmissionControlSetting(XmlDocument doc, string settingname)
        {
            // Matches the first TransmissionControl child with that name anywhere in the document;
            // with no match, node is null and InnerText throws NullReferenceException.
            XmlNode node = doc.SelectSingleNode("//TransmissionControl/" + settingname);
            return node.InnerText;
        }
    }
}
