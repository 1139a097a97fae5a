/*
 * Records the outcome of an enrollment transmission on its enrollment outbound record. The success
 * and failure callbacks share one routine. That routine loads the TransmissionOutbound row by Uid,
 * skips messages whose body does not start with <EnrollmentExport>, and reads the enrollment
 * outbound Uid from the row's TransmissionControl XML. It then writes the raw message, send time,
 * status text, error text and status ID, and saves within the same object context. Lookup and save
 * failures are rethrown with the method name and the Uid.
 */
using System;
using System.Xml;
using Neo.Core;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    public class EnrollmentCorepointSender : GenericCorepointSender
    {
        /// <summary>
        /// Both values are passed by the callbacks; only the upper-cased "SUCCESS" selects the
        /// success branch.
        /// </summary>
        private string cSUCCESS = "SUCCESS";
        private string cFAILURE = "FAILURE";

        public string EnrollmentSuccessfullySubmittedToCorepoint
        {
            get { return "Successfully transmitted Enrollment to DralanoVault"; }
        }

        public string EnrollmentUnsuccessfullySubmittedToCorepoint
        {
            get { return "Error in transmiting Enrollment to DralanoVault"; }
        }

        public override void UpdateForeignObjectsForFailure(IDBContext dbContext, Guid transmissionOutboundUid, Exception exception)
        {
            UpdateEnrollmentEDIRequest(cFAILURE, dbContext, transmissionOutboundUid);
        }

        public override void UpdateForeignObjectsForSuccess(IDBContext dbContext, Guid transmissionOutboundUid)
        {
            UpdateEnrollmentEDIRequest(cSUCCESS, dbContext, transmissionOutboundUid);
        }

        private void UpdateEnrollmentEDIRequest(string sUpdateType, IDBContext dbContext, Guid transmissionOutboundUid)
        {
            // For example, "EnrollmentCorepointSender.UpdateForeignObjectsForSUCCESS" names the
            // object context and prefixes every error message.
            string sMethod = "EnrollmentCorepointSender.UpdateForeignObjectsFor" + sUpdateType;
            using (ObjectContext oc = dbContext.GetObjectContext(sMethod, true))
            {
                TransmissionOutboundFactory factory = new TransmissionOutboundFactory(oc);
                IEntityObjectList<TransmissionOutbound> txoList = factory.Find("TransmissionOutboundUid={0}", new object[] { transmissionOutboundUid });
                // Zero rows and more than one row are both treated as not found.
                if (txoList == null || txoList.Count != 1)
                    throw new Exception(sMethod + " could not retrieve TransmissionOutbound entry for TransmissionOutboundUid = " + transmissionOutboundUid.ToString());

                #region Validate RawMessage Type
                // The prefix test ignores case; a null or empty raw message is not skipped and
                // still updates the record.
                if (!txoList[0].IsDBNullValue(TransmissionOutbound.Columns.RawMessage) 
                    && !string.IsNullOrEmpty(txoList[0].RawMessage) 
                    && !txoList[0].RawMessage.StartsWith("<EnrollmentExport>", true, null))
                    return;
                #endregion Validate RawMessage Type

                string eEnrollmentsOutboundUid = string.Empty;
                TransmissionOutbound txo = null;
                eEnrollmentsOutbound entity = null;
                try
                {
                    txo = txoList[0];

                    // Retrieve eEnrollmentsOutbound entry from the TransmissionControlXML
                    XmlDocument doc = new XmlDocument();

                    if (!txo.IsDBNullValue(TransmissionOutbound.Columns.TransmissionControlXML) && !string.IsNullOrEmpty(txo.TransmissionControlXML))
                    {
                        doc.LoadXml(txo.TransmissionControlXML);
                        eEnrollmentsOutboundUid = GetTransmissionControlSetting(doc, "EnrollmentOutboundUid");
                    }

                    // Only an absent control XML or an empty setting reaches this return; a
                    // missing EnrollmentOutboundUid element throws in
                    // GetTransmissionControlSetting and is reported by the catch.
                    if (eEnrollmentsOutboundUid.Length <= 0) // May be from Test Console
                        return;

                    eEnrollmentsOutboundFactory eRxFactory = new eEnrollmentsOutboundFactory(oc);
                    IEntityObjectList<eEnrollmentsOutbound> eRxOutboundList = eRxFactory.Find("EnrollmentOutboundUid={0}", new object[] { eEnrollmentsOutboundUid });
                    // No matching record makes this index throw; the catch below reports it
                    // without the original exception.
                    entity = eRxOutboundList[0];
                }
                catch
                {
                    throw new Exception(sMethod + " could not retrieve eEnrollmentsOutbound entry for EnrollmentOutboundUid = " + eEnrollmentsOutboundUid);
                }

                try
                {
                    entity.RequestXML = txo.RawMessage;
                    entity.TransmitDate = DateTime.Now;
                    if (sUpdateType.ToUpper() == cSUCCESS)
                    {
                        entity.TransmitStatus = EnrollmentSuccessfullySubmittedToCorepoint;
                        // On success the error column is set to an empty string.
                        entity.ErrorStatus = string.Empty;
                        entity.TransmitStatusID = Convert.ToInt32(eEnrollmentsOutbound.enumTransmitStatus.DelegateSuccess);
                    }
                    else
                    {
                        entity.TransmitStatus = EnrollmentUnsuccessfullySubmittedToCorepoint;
                        // The failure text is taken from the outbound row's LastError.
                        entity.ErrorStatus = txo.LastError;
                        entity.TransmitStatusID = Convert.ToInt32(eEnrollmentsOutbound.enumTransmitStatus.Exception);
                    }

                    oc.SaveChanges();
                }
                catch (Exception ex)
                {
                    string sMessage = string.Format(sMethod + " could not update eEnrollmentsOutbound entry for EnrollmentRequestUid = {0}.  Exception Message = {1}", eEnrollmentsOutboundUid, ex.Message);
                    throw new Exception(sMessage, ex);
                }
            }
        }

        private string GetTransmissionControlSetting(XmlDocument doc, string settingname)
        {
            // SelectSingleNode returns null when the setting is absent, and InnerText on null
            // throws NullReferenceException, which the caller's catch reports as a retrieval
            // failure.
            XmlNode node = doc.SelectSingleNode("//TransmissionControl/" + settingname);
            return node.InnerText;
        }
    }
}
