/*
 * Spreads a patient payment from a deposit over the procedures of one superbill. DistributePayment
 * checks the superbill's unassigned liability balance, creates an AR transaction for the superbill
 * and deposit, and signs the amount by the row's action. It then takes procedures in display
 * order, allocating up to each one's patient balance through AR_Ledger.SyncDistribution between
 * the procedure's charge detail and the deposit's credit detail. Allocation stops once the payment
 * is used up.
 */
using cyviRix.Framework.InterfaceEngine.Processor.CSV;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Services
{
    class AutoAllocate
    {
        public void DistributePayment(ObjectContext objectContext, ARBatch arBatch, Deposit deposit, Dictionary<string,string> dataDict, string referenceNumber, string amount, Superbill superbill)
        {
            if (superbill != null)
            {
                AR_ViewSuperbillAggregate aggregate = new AR_ViewSuperbillAggregateFactory(objectContext).FindUnique("SuperbillUid = {0}", superbill.SuperbillUid);
                // A null or non-positive unassigned balance means nothing is allocated and no
                // transaction is created.
                if (aggregate.UnAssignedLiabilityBalanceNull.GetValueOrDefault() > 0)
                {
                    AR_Transaction transaction = AR_Transaction.Create(objectContext, superbill.SuperbillUid, deposit.DepositUid);
                    transaction.Notes = $"Payment auto-allocated for deposit with {referenceNumber}";
                    // The Action entry must be in dataDict; a missing key throws
                    // KeyNotFoundException.
                    decimal paymentAmount = ConvertAmountToCorrectSign(amount, dataDict[Constants.CSVSegmentAttribute_Name.Action]);
                    decimal allocatedAmount = 0;
                    decimal runningBalance = aggregate.UnAssignedLiabilityBalanceNull.GetValueOrDefault();
                    SuperbillProcedure[] sortedSuperbillProcedures = superbill.SuperbillProcedureSuperbill.GetSortedList("DisplayOrder", SortDirection.Ascending).ToArray();
                    foreach (SuperbillProcedure superbillProcedure in sortedSuperbillProcedures)
                    {
                        allocatedAmount = superbillProcedure.PatientBalance;
                        // Procedures with no positive patient balance are skipped. For example, a
                        // payment of 100 against balances 60, 0 and 70 gives 60 to the first,
                        // skips the second, gives 40 to the third and stops.
                        if (allocatedAmount > 0)
                        {
                            if (allocatedAmount > paymentAmount)
                            {
                                allocatedAmount = paymentAmount;
                            }
                            AR_LedgerDetail paymentDetail = GetPaymentDetail(deposit);
                            AR_LedgerDetail chargeDetail = superbillProcedure.GetChargeDetail(deposit);
                            AR_Ledger ledger = AR_Ledger.SyncDistribution(chargeDetail, paymentDetail, SystemGuid.ListCreditType_PatientPaymentType, NeoDate.Today, allocatedAmount, transaction, arBatch, true);
                            paymentAmount -= allocatedAmount;
                            runningBalance -= allocatedAmount;

                            // Stopping once the payment is spent leaves the later procedures
                            // untouched.
                            if (paymentAmount <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        protected decimal ConvertAmountToCorrectSign(string amountFromRow, string actionType)
        {
            // Convert.ToDecimal parses with the current culture and throws FormatException for
            // non-numeric text.
            decimal amount = Convert.ToDecimal(amountFromRow);
            // Actions are compared without case. CREDIT forces a negative amount, and PAYMENT and
            // DISCOUNT force a positive one: "25" as CREDIT gives -25, and "-25" as PAYMENT gives
            // 25. Any other action keeps the parsed sign.
            if (string.Equals(actionType, "CREDIT", StringComparison.OrdinalIgnoreCase))
            {
                return amount = -Math.Abs(amount);
            }
            else if (string.Equals(actionType, "PAYMENT", StringComparison.OrdinalIgnoreCase)
                || string.Equals(actionType, "DISCOUNT", StringComparison.OrdinalIgnoreCase))
            {
                return amount = Math.Abs(amount);
            }

            return amount;
        }

        protected AR_LedgerDetail GetPaymentDetail(Deposit deposit)
        {
            // Returns the first of the deposit's ledger details marked as credit, or null when
            // there is none.
            var matchedLedgerDetail = deposit.AR_LedgerDetailDeposit.Find("IsCredit = {0}", true);
            if(matchedLedgerDetail != null && matchedLedgerDetail.Count > 0)
            {
                return matchedLedgerDetail[0];
            }
            return null;
        }
    }
}
