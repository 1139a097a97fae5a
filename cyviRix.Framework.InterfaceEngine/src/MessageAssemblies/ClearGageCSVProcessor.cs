/*
 * Reads a comma-separated payment feed carried in a queued message and turns each data row into a
 * partner transaction record, plus deposits and ledger entries where the row's action calls for
 * them. ConsumeMessage loads the partner's XML field mapping, splits the message into lines, drops
 * the first line, and assigns each column to a named field by its position among the mapping
 * root's children. Each row that has a patient external ID and no FEE action is tied to a
 * superbill and patient and skipped if already recorded. Payments, credits and discounts then get
 * a deposit in one AR batch shared by the whole message, and the amount is spread over the
 * superbill's procedures. Rows whose patient cannot be matched are gathered in errorNames, which
 * changeHL7MessageStatus writes into a failure record and then clears, so it has to run after the
 * row loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Neo.Core; // for ObjectContext
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Reporting;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Methods to process ClearGage feeds
    /// </summary>
    /// <remarks>
    /// Message Consumer for ClearGage CSV feeds.
    /// </remarks>    
    public class ClearGageCSVProcessor : ProcessorMessageBase, IInterfaceProcessor
    {
        private LogError logErrors;
        /// <summary>
        /// Holds the text that FindPatient returns for the most recent failed lookup; it is
        /// appended to errorNames and reset in changeHL7MessageStatus.
        /// </summary>
        string errorMessage = "";
        /// <summary>
        /// Accumulates one tab-separated line per row whose patient could not be matched. It is
        /// instance state shared by ConsumeMessage and changeHL7MessageStatus, and it is only
        /// emptied when the status is changed.
        /// </summary>
        string errorNames = "";
        /// <summary>
        /// Splitting on both newline and tab means a tab inside a row also starts a new line. For
        /// example "h\nA,B\r\nC" gives "h", "A,B\r" and "C"; the stray carriage returns are removed
        /// per line further down.
        /// </summary>
        internal static readonly char[] separators = new char[] { '\n', '\t' };

        public ClearGageCSVProcessor()
        {
            this.logErrors = new LogError();
        }

        /// <summary>
        /// Always true, whatever the input.
        /// </summary>
        public bool HandleErrors
        {
            get { return true; }
        }
        /// <summary>
        /// Consumer Handler
        /// </summary>
        /// <param name="objectContext">Object context of Consumer transaction</param>
        /// <param name="messageXmlDefintion">messageXmlDefintion structure with the xml data element from datatable</param>
        /// <param name="message">named messageToConsume object</param>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            StringBuilder errors = new StringBuilder();
            _objContext = objectContext;
            string aXmlMessage = message.XmlMessage;
            
            List<String> lines = new List<String>();
            XmlDocument anXmlDocument=new XmlDocument();
            // Without a mapping table no column can be assigned to a field, so the method returns
            // before creating any batch and without touching the message status.
            if (message.HL7PartnerMessage == null || message.HL7PartnerMessage.FieldMappingTable == null || message.HL7PartnerMessage.FieldMappingTable == "")
                return;
            anXmlDocument.LoadXml(message.HL7PartnerMessage.FieldMappingTable.ToString());


            XmlNodeList segmentCount = anXmlDocument.SelectNodes("//CSVFieldMapping/CSVSegment");
            int rowcount = segmentCount.Count;

            // A trailing newline leaves a final empty element, whose single empty column leaves
            // pExtID blank, so that row is skipped by the check further down.
            lines = aXmlMessage.Split(separators).ToList();
            // The first element is dropped unconditionally. An empty message splits into one empty
            // element, so this still succeeds and the loop simply has no rows.
            lines.RemoveAt(0); //remove the first element as it is just the headers and not data

            // create a batch to group all AR Transactions inside consume message
            Guid arBatchOwnerUid = Guid.Empty;
            // The batch owner comes from the first practice settings record found and stays
            // Guid.Empty when there is none.
            PracticeSettingsFactory practiceSettings = new PracticeSettingsFactory(objectContext);
            IEntityObjectList<PracticeSettings> practiceSettingsList = practiceSettings.FindAllObjects();
            if (practiceSettingsList != null && practiceSettingsList.Count > 0)
            {
                arBatchOwnerUid = practiceSettingsList[0].DefaultSystemARBatchOwnerUid;
            }
            // One batch is created for each call, even when no row ends up producing a deposit;
            // every deposit and distribution made below is attached to it.
            ARBatch arBatch = ARBatch.CreateBatch(objectContext, "ClearGage Transactions", true,
           NeoDate.Today, "Nightly Automated ClearGage Collection Batch )", arBatchOwnerUid, null);

            //Lets process the lines
            foreach (String line in lines)
            {
                // Handles CRLF line endings, since only the newline was used to split lines.
                string eachLine = line.Replace("\r", ""); //to clean it from carriage return.

                //****** Map the XML and Individual row column data
                // Assumption is the consume Data (CSV) and the mapping table(XML attributes) will
                // always have the same order (relative position to each other)
                List<String> rowData = eachLine.Split(',').ToList();


                // Every field starts empty, so a column the mapping does not name, or a row
                // shorter than the mapping, leaves its field as an empty string rather than null.
                string pExtID = ""; //XML = PatientExternalID
                string pFirstName = ""; //XML = FirstName
                string pLastName = ""; //XML = LastName
                string planId = ""; //XML = PlanID
                string transactionID = ""; //XML = TransactionID
                string orgTransID = ""; //XML = OriginalTransactionID
                string transAmt = ""; //XML = Amount
                string payMethod = ""; //XML = PayMethod
                string action = ""; //XML = Action
                string timeStamp = ""; //XML = TimeStamp
                string encounterId = ""; //XML = EncounterID
                string serviceDate = ""; //XML
                string branchId = ""; //XML
                string clientId = ""; //XML = ClientID
                string origin = ""; //XML = Origin
                string user = ""; //XML = User
                string transType = ""; //XML = TransactionType
                string refNum = ""; //XML = ReferenceNumber
                string approvalCode = ""; //XML
                string nationalProvId = ""; //XML
                string entryMethod = ""; //XML = EntryMethod
                string accountType = ""; //XML = AccountType
                string accountNum = ""; //XML = AccountNumber
                string accountName = ""; //XML = AccountName

                //**Loading the Mapping table Element whose BusinessObject name = Column name from xml
                for (int i = 0; i < rowData.Count; i++)
                {
                    // Column i is matched to the i-th child of the mapping document's root element
                    // by position only. A mapping node without a BusinessObject attribute leaves
                    // its column unread, and columns past the last mapping node are ignored.
                    if (anXmlDocument.DocumentElement.ChildNodes[i] != null && anXmlDocument.DocumentElement.ChildNodes[i].Attributes["BusinessObject"] != null)
                    {
                        // The BusinessObject names are matched case-sensitively. An unknown name
                        // leaves its column unread, and Trim('"') removes only quotes at the ends
                        // of the value.
                        switch (anXmlDocument.DocumentElement.ChildNodes[i].Attributes["BusinessObject"].Value)
                        {
                            case "PatientExternalID":
                                pExtID = rowData[i].Trim('"'); break;
                            case "FirstName":
                                pFirstName = rowData[i].Trim('"'); break;
                            case "LastName":
                                pLastName = rowData[i].Trim('"'); break;
                            case "PlanID":
                                planId = rowData[i].Trim('"'); break;
                            case "TransactionID":
                                transactionID = rowData[i].Trim('"'); break;
                            case "OriginalTransactionID":
                                orgTransID = rowData[i].Trim('"'); break;
                            case "Amount":
                                transAmt = rowData[i].Trim('"'); break;
                            case "PayMethod":
                                payMethod = rowData[i].Trim('"'); break;
                            case "Action":
                                action = rowData[i].Trim('"'); break;
                            case "TimeStamp":
                                timeStamp = rowData[i].Trim('"'); break;
                            case "EncounterID":
                                encounterId = rowData[i].Trim('"'); break;
                            case "ServiceDate":
                                serviceDate = rowData[i].Trim('"'); break;
                            case "BranchID":
                                branchId = rowData[i].Trim('"'); break;
                            case "ClientID":
                                clientId = rowData[i].Trim('"'); break;
                            case "Origin":
                                origin = rowData[i].Trim('"'); break;
                            case "User":
                                user = rowData[i].Trim('"'); break;
                            case "TransactionType":
                                transType = rowData[i].Trim('"'); break;
                            case "ReferenceNumber":
                                refNum = rowData[i].Trim('"'); break;
                            case "ApprovalCode":
                                approvalCode = rowData[i].Trim('"'); break;
                            case "NationalProviderId":
                                nationalProvId = rowData[i].Trim('"'); break;
                            case "EntryMethod":
                                entryMethod = rowData[i].Trim('"'); break;
                            case "AccountType":
                                accountType = rowData[i].Trim('"'); break;
                            case "AccountNumber":
                                accountNum = rowData[i].Trim('"'); break;
                            case "AccountName":
                                accountName = rowData[i].Trim('"'); break;
                        }
                    }
                }//looping through the indidividual row_Values (eg: "Transaction1","EXTERNALCHECK"..etc)

                //Once these columns are populated successfully, time to save the entire transaction into cyviRix

                //1.First, save it to the Patient Partner Transaction if not there already
                if (!string.IsNullOrWhiteSpace(pExtID) && !action.Contains("FEE"))
                {
                    // ignoring the 'FEE' actions for now;
                    
                    // Step 1 of 5: 
                    // Identify the related Superbill & Patient
                    // Identify the SuperBill (if exists)
                    Guid superbillUid = Guid.Empty;
                    // Stays null when the row has no EncounterID or no superbill has that
                    // ExternalID; much of the later work depends on this.
                    Superbill aSuperBill = null;
                    // Holds the superbill's uid. Guid.Empty stands for "no superbill" both in the
                    // partner record and in the duplicate check.
                    Guid accUid = Guid.Empty;
                    Patient aPatient = null;
                    
                    string superbillStatusUid = string.Empty;

                    // The superbill is looked up by its ExternalID, using the row's EncounterID.
                    if (!string.IsNullOrEmpty(encounterId))
                    {
                        SuperbillFactory sbFactory = new SuperbillFactory(objectContext);
                        aSuperBill = sbFactory.FindUnique("ExternalID = {0}", encounterId);

                        if (aSuperBill != null)
                        {
                            accUid = aSuperBill.SuperbillUid;
                            aPatient = aSuperBill.Patient;
                            // A blank reference number is replaced with "cg" plus the superbill's
                            // ExternalID; for example "" with ExternalID "E100" becomes "cgE100".
                            refNum = GenerateReferenceNumber(refNum, aSuperBill.ExternalID);
                        }
                    }

                    // With a superbill, a duplicate must match both the transaction uid and that
                    // superbill; without one, the transaction uid alone is enough. A blank
                    // transaction ID is never treated as a duplicate.
                    if (!DuplicateTransaction(objectContext, transactionID, accUid))
                    {
                        // A patient taken from the superbill wins. Only when there is none is the
                        // patient matched by external ID and names.
                        if (aPatient == null)
                        {
                            bool found = false;
                            PatientMatchTargets criteria = new PatientMatchTargets();
                            criteria.KeyValuePairs["ExternalID"] = pExtID;
                            criteria.KeyValuePairs["LastName"] = pLastName;
                            criteria.KeyValuePairs["FirstName"] = pFirstName;
                            
                            // The lookup also gets the message's HL7 message. On failure
                            // errorMessage receives the reason, and only the null patient decides
                            // what happens next.
                            found = FindPatient(criteria, out aPatient, out errorMessage, message.HL7Message);
                            if (aPatient == null)
                            {
                                // The row is skipped without creating any record, and its name and
                                // reason are saved for the alert and failure record built after
                                // the loop.
                                errorNames += "\nName:\t" + pLastName + ", " + pFirstName + " \tError: " + errorMessage;
                                continue;
                            }
                        }

                        // Step 2 of 5: 
                        // From Clear Gage Data Column names, insert into cyviRix PatientPartnerTransaction columns
                        PatientPartnerTransaction partnertrans = (new PatientPartnerTransactionFactory(objectContext)).CreateObject();

                        // aPatient is non-null here, because every path that leaves it null has
                        // already skipped the row.
                        partnertrans.PatientUid = aPatient.PersonUid;
                        partnertrans.HL7PartnerUid = messageXmlDefintion.HL7PartnerUid;
                        // Guid.Empty when the row matched no superbill.
                        partnertrans.SuperbillUid = accUid;
                        partnertrans.PlanID = planId;

                        // Both IDs go through the same conversion. An ID of any length other than
                        // 35 or 36, including a blank one, becomes a new random Guid.
                        partnertrans.TransactionUid = FixTransactionId_And_OriginalTransactionId(transactionID);
                        partnertrans.OriginalTransactionUid = FixTransactionId_And_OriginalTransactionId(orgTransID);

                        // Convert.ToDecimal throws on an empty or non-numeric amount. That ends
                        // the whole call before the message status is set, while rows already
                        // saved stay saved.
                        partnertrans.Amount = Convert.ToDecimal(transAmt);
                        partnertrans.PaymentMethod = payMethod;
                        partnertrans.Action = action;
                       
                        // The timestamp is parsed with any offset it carries and stored in UTC; an
                        // empty or unparsable value throws, as for the amount.
                        partnertrans.TransactionTimeStamp = DateTimeOffset.Parse(timeStamp).UtcDateTime;

                        partnertrans.TransactionType = transType;
                        partnertrans.BranchID = branchId;
                        partnertrans.ClientID = clientId;
                        partnertrans.ReferenceNumber = refNum;
                        partnertrans.EntryMethod = entryMethod;
                        partnertrans.AccountType = accountType;
                        partnertrans.AccountNumber = accountNum;
                        partnertrans.AccountName = accountName;

                        // Both audit timestamps are written in UTC.
                        partnertrans.LastModifiedDate = DateTime.UtcNow;

                        partnertrans.Notes = "OriginalTransactionID is " + orgTransID + " and TransactionID is " + transactionID;
                        partnertrans.CreatedDateTime = DateTime.UtcNow;
                        
                        // adjusting the transaction
                        Guid paymentTypeUid = Guid.Empty;
                        // The payment type is chosen from the action and, for payments, from
                        // payMethod and entryMethod; every comparison is upper-cased, so case does
                        // not matter. A payment whose method is not CASH, ACH or CREDIT leaves
                        // Guid.Empty. A CREDIT action gets the same type as a credit payment with
                        // an unrecognised card code.
                        if (action.ToUpper() == "DISCOUNT")
                        {
                            paymentTypeUid = SystemGuid.PaymentTypePureAdjustmentUid;
                        }
                        else if (action.ToUpper() == "PAYMENT")
                        {
                            if (payMethod.ToUpper() == "CASH")
                            {
                                paymentTypeUid = new Guid("40814717-1DA2-47F4-B137-C7E685DD944B");

                            }
                            if (payMethod.ToUpper() == "ACH")
                            {
                                paymentTypeUid = new Guid("71728EC1-173C-45F2-AE99-C8515904F230");

                            }
                            if (payMethod.ToUpper() == "CREDIT")
                            {
                                if (entryMethod.ToUpper() == "VI")
                                    paymentTypeUid = new Guid("0B47F0A6-B8FE-4F1F-AEC0-769F26F87873");
                                else if (entryMethod.ToUpper() == "MC")
                                    paymentTypeUid = new Guid("9EA4C67F-27F7-41A3-B247-58DD712E5DA3");
                                else if (entryMethod.ToUpper() == "AE")
                                    paymentTypeUid = new Guid("5E0BE267-BCCF-4FED-B68A-3ADCD61C098C");
                                else
                                    paymentTypeUid = new Guid("95145AD5-0373-4CDD-90D5-7E3601C83680");
                            }
                        }
                        else if (action.ToUpper() == "CREDIT")
                            paymentTypeUid = new Guid("95145AD5-0373-4CDD-90D5-7E3601C83680");

                        // Both actions create a real deposit. ConvertAmountToCorrectSign makes a
                        // payment positive and a credit negative, whatever sign the feed used.
                        if (action.ToUpper() == "PAYMENT" || action.ToUpper() == "CREDIT")
                        {
                            // Step 3a of 4: 
                            // Figuring out how to distribute that payment to partial invoices
                            Deposit dep = (new DepositFactory(objectContext)).CreateObject();
                            dep.Amount = ConvertAmountToCorrectSign(transAmt, action);
                            dep.ReferenceNumber = refNum;
                            dep.DepositDate = NeoDate.Today; //gives just the date - without time
                            dep.PaymentTypeUid = paymentTypeUid;
                            dep.ARBatch = arBatch;
                            dep.ARBatchUid = arBatch.ARBatchUid;

                            // A patient without a main account cannot own the deposit.
                            dep.ResponsibleParty = GetAccountResponsibleParty(objectContext, aPatient);
                            if (dep.ResponsibleParty == null)
                            {
                                // The deposit and partner record are deleted and the row is
                                // skipped. It is not added to errorNames, so it does not make the
                                // message fail.
                                dep.Delete();
                                partnertrans.Delete();
                                continue;
                            }
                            // The payer is the person behind the account's responsible party.
                            dep.WhoPaidPersonUid = dep.ResponsibleParty.PersonUid;

                            // The deposit is linked to the superbill's appointment only when both
                            // exist.
                            if ((aSuperBill != null) && (null != aSuperBill.AppointmentUid))
                                dep.AppointmentUid = aSuperBill.AppointmentUid;

                            	// The deposit is synced to the ledger here, before the loop below
                            	// reads its credit detail through GetPaymentDetail.
                            	AR_Ledger ledger = AR_Ledger.SyncPayment(dep, false);


                                if (aSuperBill != null)
                                {
                                    // The per-superbill aggregate supplies the balance that is
                                    // still unassigned to any payer.
                                    AR_ViewSuperbillAggregate supMetrics = new AR_ViewSuperbillAggregateFactory(objectContext).FindUnique("SuperbillUid = {0}", aSuperBill.SuperbillUid);
                                // Auto-allocation only runs when some of that liability is still
                                // unassigned; otherwise the deposit stays unallocated.
                                if (supMetrics.UnAssignedLiabilityBalanceNull.GetValueOrDefault(0) > 0)
                                {
                                    

                                    // One AR transaction, tied to the superbill and the deposit,
                                    // groups every distribution the loop creates.
                                    AR_Transaction aTransaction = AR_Transaction.Create(objectContext, aSuperBill.SuperbillUid, dep.DepositUid);
                                    aTransaction.Notes = string.Format("ClearGage payment auto-allocated for deposit with {0}", refNum);
                                    // Example: 100 against procedure balances 30, 0 and 90 gives
                                    // 30 to the first, skips the second, caps the third at 70 and
                                    // stops at zero. For a CREDIT of 25, availableAmount is -25,
                                    // so the first positive balance is capped to -25 and the loop
                                    // then stops.
                                    decimal availableAmount = ConvertAmountToCorrectSign(transAmt, action);
                                    decimal paymentAmount = 0;

                                    decimal leftToPay = supMetrics.UnAssignedLiabilityBalanceNull.GetValueOrDefault(0);
                                    // Procedures are paid in ascending DisplayOrder, so earlier
                                    // lines are settled first.
                                    IEntityObjectList<SuperbillProcedure> procedures = aSuperBill.SuperbillProcedureSuperbill.GetSortedList("DisplayOrder", SortDirection.Ascending);
                                    foreach (SuperbillProcedure procedure in procedures)
                                    {
                                        paymentAmount = procedure.PatientBalance;
                                        if (paymentAmount <= 0)
                                            continue;

                                        if (paymentAmount > availableAmount)
                                            paymentAmount = availableAmount;
                                        
                                        // Null when the deposit has no credit ledger detail.
                                        AR_LedgerDetail pdetail = GetPaymentDetail(dep);
                                        AR_LedgerDetail detail = procedure.GetChargeDetail(dep);
                                        // Each slice is recorded as a patient-payment distribution
                                        // dated today, in the message's batch.
                                        AR_Ledger paymentRef = AR_Ledger.SyncDistribution(detail, pdetail, SystemGuid.ListCreditType_PatientPaymentType, NeoDate.Today,
                                            paymentAmount, aTransaction, arBatch, true);

                                        availableAmount -= paymentAmount;
                                        leftToPay -= paymentAmount;

                                        if (availableAmount <= 0)
                                            break;
                                    }
                                    // Saves the distributions for this row before the next row is
                                    // read.
                                    objectContext.SaveChanges();
                                  }
                                }
                            }
                        else if (action.ToUpper() == "DISCOUNT") // adjustment transaction
                        {
                            //adding the constant for Patient_Adjustment_Type
                            Guid adjustmentTypeUid = new Guid("07329074-3AF5-46CB-8A01-FAD56DE1BAAA");
                            // A discount deposit carries no money; the discounted amount is only
                            // applied through the adjustments below.
                            Deposit dep = (new DepositFactory(objectContext)).CreateObject();
                            dep.Amount = 0; // since the credit / debit will carry '0' in the credit/debit column
                            dep.ReferenceNumber = refNum;
                            dep.DepositDate = NeoDate.Today; //gives just the date - without time
                            // Always the pure-adjustment payment type chosen above.
                            dep.PaymentTypeUid = paymentTypeUid;
                            dep.ARBatch = arBatch;
                            dep.ARBatchUid = arBatch.ARBatchUid;

                            // Same rule as for payments: without a main account the deposit and
                            // partner record are deleted and the row is skipped silently.
                            dep.ResponsibleParty = GetAccountResponsibleParty(objectContext, aPatient);
                            if (dep.ResponsibleParty == null)
                            {
                                dep.Delete();
                                partnertrans.Delete();
                                continue;
                            }
                            dep.WhoPaidPersonUid = dep.ResponsibleParty.PersonUid;

                            if ((aSuperBill != null) && (null != aSuperBill.AppointmentUid))
                                dep.AppointmentUid = aSuperBill.AppointmentUid;

                            AR_Ledger ledger = AR_Ledger.SyncPayment(dep, false); // for adjustments too, we are assuming that the payment came first

                            if (aSuperBill != null)
                            {
                                // Discounts are applied only against a positive unassigned
                                // balance, as for payments.
                                AR_ViewSuperbillAggregate supMetrics = new AR_ViewSuperbillAggregateFactory(objectContext).FindUnique("SuperbillUid = {0}", aSuperBill.SuperbillUid);
                                if (supMetrics.UnAssignedLiabilityBalanceNull.GetValueOrDefault(0) > 0)
                                {
                                    

                                    AR_Transaction aTransaction = AR_Transaction.Create(objectContext, aSuperBill.SuperbillUid, dep.DepositUid);
                                    aTransaction.Notes = string.Format("ClearGage payment auto-allocated for deposit with {0}", refNum);
                                    // For DISCOUNT the amount is made positive, so the capping and
                                    // stopping work the same way as for a payment.
                                    decimal availableAmount = ConvertAmountToCorrectSign(transAmt, action);
                                    decimal paymentAmount = 0;

                                    decimal leftToPay = supMetrics.UnAssignedLiabilityBalanceNull.GetValueOrDefault(0);
                                    // The adjustment is spread over procedures in ascending
                                    // DisplayOrder.
                                    IEntityObjectList<SuperbillProcedure> procedures = aSuperBill.SuperbillProcedureSuperbill.GetSortedList("DisplayOrder", SortDirection.Ascending);
                                    foreach (SuperbillProcedure procedure in procedures)
                                    {
                                        paymentAmount = procedure.PatientBalance;
                                        if (paymentAmount <= 0)
                                            continue;

                                        if (paymentAmount > availableAmount)
                                            paymentAmount = availableAmount;

                                        AR_LedgerDetail pdetail = GetPaymentDetail(dep);
                                        AR_LedgerDetail detail = procedure.GetChargeDetail(dep);
                                        // Each slice is written as an adjustment of the fixed
                                        // adjustment type against the procedure's charge detail,
                                        // in the message's batch.
                                        AR_Ledger paymentRef = AR_Ledger.SyncAdjustment(detail, adjustmentTypeUid, NeoDate.Today,
                                            paymentAmount, aTransaction, arBatch, true);

                                        availableAmount -= paymentAmount;
                                        leftToPay -= paymentAmount;

                                        // Stops once the discount is used up; any remaining
                                        // procedure balances are left as they are.
                                        if (availableAmount <= 0)
                                            break;
                                    }
                                    objectContext.SaveChanges();
                                }
                            }
                        }
                    // Runs for every row that got this far, whatever its action. A superbill is
                    // marked complete once both its insurance and patient balances are zero.
                    if (aSuperBill != null)
                    {
                            if (aSuperBill.InsuranceBalance == 0 && aSuperBill.PatientBalance == 0)
                            {
                                aSuperBill.SuperbillStatusUid = SystemGuid.ListSuperbillStatus_Complete;
                            }
                    }
                    // Also persists the partner transaction. An action other than PAYMENT, CREDIT
                    // or DISCOUNT still saves that record, with no deposit.
                    objectContext.SaveChanges(); 
                }
                }
                    
            }//looping through each rows (Lines)

            // Step 4 of 4: Change the UI Stuff
            //Adjust UI - appearing as 'Consumed Messages' in the UI 'Consume Messages' Tab
            if (!string.IsNullOrWhiteSpace(errorNames))
            {
                // The alert goes out only when the partner names an alert user, but the message is
                // marked failed either way.
                string alertUserUid = message.HL7Partner.AlertUserUid;
                if (!string.IsNullOrWhiteSpace(alertUserUid))
                {
                    string alertText = "HL7Partner: " + message.HL7Partner.Name + " could not find match for the following names. See Notes.";
                    SendErrorMessageAlert(objectContext, alertUserUid, alertText, errorNames);
                }
                // Any unmatched patient marks the whole message failed, even if other rows were
                // posted. This call also clears errorNames.
                changeHL7MessageStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Failed);
            }
            else
            {
                changeHL7MessageStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Complete);
            }
            // A final save after the status change.
            objectContext.SaveChanges();
        }//consumeMessage

        /// <summary>
        /// Returns the first credit-side ledger detail of the deposit, or null when there is none.
        /// </summary>
        protected AR_LedgerDetail GetPaymentDetail(Deposit deposit)
        {
            IEntityObjectList<AR_LedgerDetail> detailList = deposit.AR_LedgerDetailDeposit.Find("IsCredit = {0}", true);
            if ((detailList == null) || (detailList.Count <= 0))
                return null;
            return detailList[0];
        }

        /// <summary>
        /// Example: ("25", "CREDIT") gives -25, ("-25", "PAYMENT") gives 25, and any other action
        /// gives 0. The amount is parsed before the action is checked, so a bad amount throws
        /// whatever the action is.
        /// </summary>
        protected decimal ConvertAmountToCorrectSign(string amountFromRow, string actionType)
        {
            decimal amount = Convert.ToDecimal(amountFromRow);
            // want to return an amount with correct sign
            // sign is based on credit or debit

            // if adjustment or payment, then retrun a positive value
            if (actionType.ToUpper() == "CREDIT")
            {
                return amount = -Math.Abs(amount);
            }
            else if (actionType.ToUpper() == "PAYMENT" || actionType.ToUpper() == "DISCOUNT")
            {
                return amount = Math.Abs(amount);
            }
            return 0;
        }

        //Dedical with Non129-Chrge (encounters without any charges - like co-pays) in ClearGage
        protected AccountResponsibleParty GetAccountResponsibleParty(ObjectContext _objectContext, Patient patient)
        {
            // Takes the first account marked as the person's main account; null means no
            // responsible party, and callers then skip the row.
            Account account = new AccountFactory(_objectContext).FindFirst("PersonUid = {0} AND IsMain = {1}", patient.PersonUid, 1);
            if (account == null)
                return null;
            return account.AccountResponsibleParty;
        }

        /// <summary>
        /// True only when a non-blank ID matches a stored partner transaction. The ID goes through
        /// the same conversion used when saving, so a 35-character ID matches its stored
        /// 36-character form.
        /// </summary>
        protected bool DuplicateTransaction(ObjectContext _objCt, string id, Guid superbillUid)
        {
            if (!string.IsNullOrWhiteSpace(id))
            {
                Guid transUid = FixTransactionId_And_OriginalTransactionId(id);
                PatientPartnerTransaction patTran;
                if (superbillUid != Guid.Empty)
                {
                    patTran = (new PatientPartnerTransactionFactory(_objCt)).FindUnique("TransactionUid = {0} AND SuperbillUid = {1}", transUid, superbillUid);
                }
                else
                {
                    patTran = (new PatientPartnerTransactionFactory(_objCt)).FindUnique("TransactionUid = {0}", transUid);
                }

                if (patTran != null)
                {
                    return true;
                }
               
            }
            return false;
        }
        /// <summary>
        /// Returns 36-character IDs as parsed Guids. A 35-character ID gets the hyphen at index 23
        /// that the usual 8-4-4-4-12 layout has there, and a blank ID or any other length gets a
        /// fresh random Guid. Invalid characters make the Guid constructor throw.
        /// </summary>
        protected Guid FixTransactionId_And_OriginalTransactionId(string transId)
        {
            if (!string.IsNullOrEmpty(transId))
            {
                if (transId.Length == 35)
                {
                    return new Guid(transId.Insert(23, "-"));
                }
                else if (transId.Length == 36)
                {
                    return new Guid(transId);
                }
            }
            return Guid.NewGuid();
        }

        /// <summary>
        /// Keeps a non-blank reference number and otherwise builds one from the superbill's
        /// ExternalID with a "cg" prefix.
        /// </summary>
        protected string GenerateReferenceNumber(string refNum, string superbillExternalId)
        {
            if (string.IsNullOrWhiteSpace(refNum))
            {
                return refNum = "cg" + superbillExternalId ;
            }
            return refNum;
        }

        /// <summary>  Function to changeHL7MessageStatus
        /// 
        /// </summary>
        /// <param name="objectContext"></param>
        /// <param name="hl7MessageUid"></param>

        public void changeHL7MessageStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
        {
            // The message's status and RetryMinutes are updated only if the message record exists.
            HL7Message hl7Message = (new HL7MessageFactory(objectContext)).FindUnique("HL7MessageUid = {0}", hl7MessageUid);
            if (hl7Message != null)
            {
                hl7Message.Status = status;
                hl7Message.RetryMinutes = 64;
            }

            //this code is for cleaning up  
            IEntityObjectList<HL7MessageError> errorList = (new HL7MessageErrorFactory(objectContext)).Find("HL7MessageUid = {0}", hl7MessageUid);
            // Earlier error records for this message are cleared first, so at most one new failure
            // record remains after this call.
            if (errorList != null)
            { ((IEntityObjectList)errorList).Clear(true); }

            if (status == HL7MessageStatus.Failed)
            {
                // The failure record lists every name gathered in errorNames, so errorNames has to
                // be read before it is reset below.
                HL7MessageError hl7MessageError = (new HL7MessageErrorFactory(objectContext)).CreateObject();
                hl7MessageError.HL7MessageUid = hl7MessageUid;
                hl7MessageError.Error = "CSV Consume - Could not process these patients: "+ errorNames;
                hl7MessageError.ErrorCode = 121;
                hl7MessageError.ErrorStatus = (int)HL7MessageStatus.Failed;
                hl7MessageError.LastModifiedDate = DateTime.Now;
            }
            objectContext.SaveChanges();
            // Resets the shared error fields, so the next message handled by this instance starts
            // with no names left over.
            errorMessage = "";
            errorNames = "";
        }
    }
}
