using System;
using System.Data;
using System.Text;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.CustomAttributes;
using cyviRix.FrameworkBO.Services.SMSMessaging.Interfaces;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault.CustomClasses
{
    /// <summary>
    /// SMS Corepoint Download Processor
    /// </summary>
    [JobDependencyInjection]
    public class TextingSMSCorepointDownloadProcessor : GenericCorepointDownloadProcessor
    {
        #region Fields
        private readonly ISMSReplyHistoryRepository _smsReplyHistoryRepository;
        private readonly ISMSResponseProcessor _smsResponseProcessor;
        #endregion

        #region Constructors
        /// <summary>
        /// TextingSMSCorepointDownloadProcessor
        /// </summary>
        /// <param name="smsReplyHistoryRepository"></param>
        /// <param name="smsResponseProcessor"></param>
        public TextingSMSCorepointDownloadProcessor(ISMSReplyHistoryRepository smsReplyHistoryRepository,
            ISMSResponseProcessor smsResponseProcessor)
        {
            _smsReplyHistoryRepository = smsReplyHistoryRepository;
            _smsResponseProcessor = smsResponseProcessor;
        }
        #endregion 

        /// <summary>
        /// Handle Process Downloaded Inbound Texting Messages
        /// </summary>
        /// <param name="oc"></param>
        /// <param name="transData"></param>
        protected override void HandleProcessDownload(ObjectContext oc, TransmissionData transData)
        {
            // The base download handling runs first, before the reply is decoded.
            base.HandleProcessDownload(oc, transData);

            string resultXML = null;

            // DataContent may be Base64 of UTF-8 text or the reply text itself. Content that fails
            // to decode is passed on unchanged.
            try
            {
                // Establish Transmission Data Binary Byte Array from Content
                byte[] binaryData = System.Convert.FromBase64String(transData.DataContent);
                
                // Get the reply XML as a String
                resultXML = System.Text.Encoding.UTF8.GetString(binaryData);
            }
            catch (Exception)
            {
               resultXML = transData.DataContent;
            }

            // Process SMS Reply from Corepoint Handler
            var smsResult = _smsResponseProcessor.ProcessReplyResponse(resultXML);

            // Consume SMSReply Response XML
            _smsReplyHistoryRepository.ConsumeSMSReply(smsResult);

            // Create SMS Reply History to Track Kiosk/Website Patient Registrations
            _smsReplyHistoryRepository.CreateSMSReplyHistory();
        }
    }
}
