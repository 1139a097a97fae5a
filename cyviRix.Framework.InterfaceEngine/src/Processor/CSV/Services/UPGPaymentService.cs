using System;
using System.Collections.Generic;
using cyviRix.Framework.InterfaceEngine.Processor.CSV.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Services
{
    /// <summary>
    /// Imports a CSV file of patient payments (header row first): each row becomes a deposit in
    /// today's batch for the row's patient, with a partner transaction against the row's superbill,
    /// allocated to its procedures when the mapping says IsSuperbillAutomated. A row that fails is
    /// listed in the message's error and the others go on; each row is saved on its own.
    /// (Missing class, written from UPGPaymentProcessor and BaseCsvPayment.)
    /// </summary>
    public class UPGPaymentService : BaseCsvPayment, ICsvPayment
    {
        public UPGPaymentService()
        {
            batchName = "UPG Payments";
        }

        public void ProcessCSV(ref ObjectContext objectContext, MessagesToConsume message, List<string> rows, string xmlString)
        {
            _objContext = objectContext;
            hl7mss.Message = message;
            Initialize(objectContext, message, rows, xmlString);
            foreach (string row in rows)
            {
                IncrementCurrentRowNumber();
                try
                {
                    ProcessRow(row);
                    _objContext.SaveChanges(true);
                }
                catch (Exception ex)
                {
                    _objContext.Clear();
                    hl7mss.addError(row, ex.Message, currentRowNumber);
                }
            }
            hl7mss.changeHL7MessageStatus(hl7mss.errorFlag ? HL7MessageStatus.MESSAGE_ERROR : HL7MessageStatus.Processed);
        }

        private void ProcessRow(string row)
        {
            SetCurrentRow(row);
            MapData();
            patient = null;
            GetPatient(dataDict[Constants.CSVSegmentAttribute_Name.SuperbillID]);
            if (superbill == null)
            {
                GetPatient();
            }
            if (patient == null)
            {
                throw new Exception("No patient matches the row.");
            }
            if (superbill != null && DuplicateTransaction())
            {
                return;
            }
            GetAccountResponsibleParty();
            FindOrCreateBatch();

            string paymentMethod = dataDict[Constants.CSVSegmentAttribute_Name.PaymentMethod];
            Guid paymentType = paymentMethod == "CREDIT"
                ? GetCardType(dataDict[Constants.CSVSegmentAttribute_Name.EntryMethod])
                : GetPaymentMethod(dataDict[Constants.CSVSegmentAttribute_Name.AccountType], paymentMethod);
            AddDeposit(_objContext, arBatch, dataDict, accountResponsibleParty, paymentType);

            if (superbill != null)
            {
                SetPatientPartnerTransaction();
                if (isSuperbillAutomated)
                {
                    new AutoAllocate().DistributePayment(_objContext, arBatch, deposit, dataDict, deposit.ReferenceNumber,
                        dataDict[Constants.CSVSegmentAttribute_Name.PaymentAmount], superbill);
                }
            }
        }
    }
}
