/*
 * Collects row-level error messages during CSV payment processing and records the final outcome on
 * the HL7 message being consumed. Each addError call appends a formatted line to errorMessages,
 * logs it and sets errorFlag. changeHL7MessageStatus later sets the message status and clears the
 * message's existing error list. For MESSAGE_ERROR it also writes all collected lines into one
 * error record before saving. Message and ObjContext must be set before that call; BaseCsvPayment
 * sets ObjContext in Initialize.
 */
using cyviRix.Prm.BusinessObject;
using log4net;
using Neo.Core;
using Neo.Framework;
using System;
using System.Collections.Generic;
using System.Text;
using Framework.Util;
using cyviRix.Framework.Util;
using cyviRix.Framework.Reporting;
using Enumerable = System.Linq.Enumerable;

namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Services
{

    public class HL7MessageStatusService
    {
        /// <summary>
        /// Filled by addError and emptied by changeHL7MessageStatus, whatever status is set.
        /// </summary>
        public List<string> errorMessages = new List<string>();
        private ILog logger = Logging.MyLogger;
        private MessagesToConsume message;
        private ObjectContext objContext;
        /// <summary>
        /// Set to true by addError; changeHL7MessageStatus does not reset it.
        /// </summary>
        public bool errorFlag;

        public MessagesToConsume Message { get => message; set => message = value; }
        public ObjectContext ObjContext { get => objContext; set => objContext = value;  }

        public HL7MessageStatusService()
        {
        }

        #region HL7MessageStatus

        /// <summary>
        /// Does nothing while Message is null. For example, after addError for rows 3 and 5, a call
        /// with MESSAGE_ERROR stores the header text followed by both lines, each on its own line,
        /// in one error record.
        /// </summary>
        public void changeHL7MessageStatus(HL7MessageStatus status)
        {
            if (message != null)
            {
                objContext.Clear();
                Guid HL7MessageUid = message.HL7MessageUid;
                HL7Message hl7Message = new HL7MessageFactory(ObjContext).FindUnique("HL7MessageUid = {0}", new Object[] { HL7MessageUid });
                if (hl7Message != null)
                {
                    hl7Message.Status = status;
                    hl7Message.RetryMinutes = 64;
                }

                IEntityObjectList<HL7MessageError> messageErrorList = new HL7MessageErrorFactory(ObjContext).Find("HL7MessageUid = {0}", new Object[] { HL7MessageUid });
                if (messageErrorList != null)
                {
                    // Existing error records for this message are cleared with Clear(true) before
                    // any new record is added.
                    messageErrorList.Clear(true);
                }

                if (status == HL7MessageStatus.MESSAGE_ERROR)
                {

                    HL7MessageError messageError = new HL7MessageErrorFactory(ObjContext).CreateObject();
                    messageError.HL7MessageUid = HL7MessageUid;
                    StringBuilder sb = new StringBuilder("CSV Deposit - Could not process these payments:");

                    foreach (string error in errorMessages)
                    {
                        sb.Append(error);
                    }
                    
                    messageError.Error = sb.ToString();
                    messageError.ErrorCode = 121;
                    messageError.ErrorStatus = (long)HL7MessageStatus.MESSAGE_ERROR;
                    messageError.LastModifiedDate = DateTime.Now;
                }
                // Collected messages are dropped even for non-error statuses, so they do not reach
                // a later call.
                errorMessages.Clear();
                objContext.SaveChanges(true, 30);
            }
        }



        /// <summary>
        /// Needs dataDict to hold the external ID and both name keys. Row 4 gives a line starting
        /// with a newline, then "Row:", 4, and tab-separated ExternalID, LastName, FirstName and
        /// Error fields.
        /// </summary>
        public void addError(Dictionary<string, string> dataDict, string errorMessage, int rowNumber)
        {
            string fullMessage = "\nRow:\t " + rowNumber + " \t" +
                "ExternalID: " + dataDict[Constants.CSVSegmentAttribute_Name.PatientExternalID] + " \t" +
                "LastName: " + dataDict[Constants.CSVSegmentAttribute_Name.PatientLastName] + ", " +
                "FirstName: " + dataDict[Constants.CSVSegmentAttribute_Name.PatientFirstName] + " \t" +
                "Error:  \t" + errorMessage;

            errorMessages.Add(fullMessage);
            logger.Error(fullMessage);
            errorFlag = true;
        }
        /// <summary>
        /// For rows that cannot be read through dataDict. A row longer than 20 characters is cut to
        /// its first 25 characters and "..." is appended, so a 22-character row keeps all 22
        /// characters plus "...". Shorter or null rows are used unchanged.
        /// </summary>
        public void addError(string row, string errorMessage, int rowNumber)
        {
            string externalIDLastNameFirstName;

            if (row != null && row.Length > 20)
            {
                externalIDLastNameFirstName = row.Substring(0, Math.Min(25, row.Length)) + "...";
            }
            else
            {
                externalIDLastNameFirstName = row;
            }


            string fullMessage = "\nRow:\t " + rowNumber + " " + externalIDLastNameFirstName + " \tError:  \t" + errorMessage;

            errorMessages.Add(fullMessage);
            logger.Error(fullMessage);
            errorFlag = true;
        }
        #endregion
    }
}
