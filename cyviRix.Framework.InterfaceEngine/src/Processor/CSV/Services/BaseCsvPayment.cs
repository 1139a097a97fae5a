/*
 * Turns rows of a delimited payment file into batch, patient, deposit and partner-transaction
 * records, and gives the subclasses that drive processing the state and steps they share.
 * Initialize must run first: it reads the delimiter and field mappings from the mapping XML,
 * removes the header line from the row list and caches the default batch owner. For each row,
 * SetCurrentRow splits the text and MapData rebuilds dataDict. The patient lookups, AddDeposit,
 * SetPatientPartnerTransaction and DuplicateTransaction all read dataDict. Patient, superbill,
 * batch and deposit results are kept in fields, so each later step sees whatever an earlier step
 * last set.
 */
using Framework.Util;
using Neo.Core;
using Neo.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Enumerable = System.Linq.Enumerable;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Services
{
    public abstract class BaseCsvPayment : ProcessorMessageBase
    {
        #region Fields
        protected CSVFieldData csvFieldData;
        protected PracticeSettingsFactory psf;
        protected IEntityObjectList<PracticeSettings> psl;
        /// <summary>
        /// Status and error collector for the message being processed; Initialize hands it the
        /// inherited _objContext before any status change can use it.
        /// </summary>
        protected HL7MessageStatusService hl7mss;
        protected AccountResponsibleParty accountResponsibleParty;
        protected ARBatch arBatch;
        protected Patient patient;
        protected Deposit deposit;
        protected Superbill superbill;
        /// <summary>
        /// Root CSVFieldMapping node, keyed by its name attribute; filled in Initialize.
        /// </summary>
        protected Dictionary<string, XmlNode> xmlFieldMappingDict;
        /// <summary>
        /// Each CSVSegment mapping node, keyed by its name attribute; MapData uses it to find which
        /// CSV header feeds each data field.
        /// </summary>
        protected Dictionary<string, XmlNode> csvSegmentNodeDict;
        /// <summary>
        /// The current row's values keyed by header text; rebuilt by MapData.
        /// </summary>
        protected Dictionary<string, string> csvRowDict;
        /// <summary>
        /// Holds every known segment attribute name, mapped either to the current row's value or to
        /// an empty string when the mapping has no segment for it; rebuilt by MapData for each row.
        /// </summary>
        protected Dictionary<string, string> dataDict;
        protected PatientPartnerTransaction patientPartnerTransaction;
        protected List<string> currentRow;
        protected string ArBatchName;
        protected int currentRowNumber;
        /// <summary>
        /// Set by subclasses; FindOrCreateBatch uses it both in the lookup name and as the name of
        /// a new batch.
        /// </summary>
        protected string batchName;
        protected string xmlString;
        /// <summary>
        /// The same list instance the caller passed to Initialize, with the header line already
        /// removed.
        /// </summary>
        protected List<string> rows;
        protected List<string> headers;
        /// <summary>
        /// True only when the root mapping attribute parses as a boolean true, such as "true" or
        /// "True"; a missing attribute or other text leaves it false.
        /// </summary>
        protected bool isSuperbillAutomated;
        /// <summary>
        /// Owner given to batches created by FindOrCreateBatch; stays Guid.Empty when no practice
        /// settings exist.
        /// </summary>
        private Guid defaultBatchOwnerUid;
        /// <summary>
        /// Default column separator; Initialize replaces it when the mapping root names a
        /// delimiter.
        /// </summary>
        protected char delimiter = '|';
        internal static readonly char[] separators = new char[] { '\n', '\t' };
        #endregion

        #region Constructors
        protected BaseCsvPayment()
        {
            hl7mss = new HL7MessageStatusService();
            csvFieldData = new CSVFieldData();
        }
        #endregion


        #region Initialize

        protected void Initialize(ObjectContext objContext, MessagesToConsume message, List<string> rows, string xmlString)
        {
            // The service's queries and save go through this context, so it must be set before
            // changeHL7MessageStatus is called.
            hl7mss.ObjContext = _objContext;
            this.xmlString = xmlString;

            var document = new XmlDocument();
            // Malformed mapping XML throws XmlException here; a missing CSVFieldMapping root makes
            // the next lookup throw NullReferenceException.
            document.LoadXml(xmlString);
            var delimiterParam = document.SelectSingleNode("/CSVFieldMapping")
                    .Attributes[Constants.RootFieldMappingAttribute.Delimiter]?.Value;

            if (!string.IsNullOrEmpty(delimiterParam))
            {
                // Only the first character counts, so an attribute of ";;" yields ';'. An empty or
                // missing attribute keeps the '|' default.
                delimiter = delimiterParam.ToCharArray()[0];
            }

            this.rows = rows;
            // The first row is the header line; with '|', the header "ID|Last|First\r" becomes ID,
            // Last and First. An empty row list throws ArgumentOutOfRangeException here.
            this.headers = rows[0].Replace("\r", "").Split(delimiter).ToList();
            // Because this.rows is the caller's list, removing the header also changes what the
            // caller holds; afterwards the list contains only data rows.
            rows.RemoveAt(0);

            defaultBatchOwnerUid = Guid.Empty;
            psf = new PracticeSettingsFactory(_objContext);
            psl = psf.FindAllObjects();
            if (psl != null && psl.Count > 0)
            {
                // Only the first practice settings record supplies the owner.
                defaultBatchOwnerUid = psl[0].DefaultSystemARBatchOwnerUid;
            }

            // Both dictionaries parse the same XML again; if two nodes share a name value,
            // CSVFieldMappingToDictionary throws.
            xmlFieldMappingDict = csvFieldData.CSVFieldMappingToDictionary(xmlString, "//CSVFieldMapping", Constants.RootFieldMappingAttribute.Name);
            csvSegmentNodeDict = csvFieldData.CSVFieldMappingToDictionary(xmlString, "//CSVFieldMapping/CSVSegment", Constants.CSVSegmentAttribute.Name);
            string isAutomated = document.SelectSingleNode("/CSVFieldMapping")
            .Attributes[Constants.RootFieldMappingAttribute.IsSuperbillAutomated]?.Value;

            bool.TryParse(isAutomated, out isSuperbillAutomated); // Inits as false if null
        }
        #endregion

        #region Row Operations

        protected void SetCurrentRow(string row)
        {
            //remove "\r" and split the row
            currentRow = row.Replace("\r", "").Split(delimiter).ToList();
        }
        protected void IncrementCurrentRowNumber()
        {
            currentRowNumber++;
        }

        #endregion

        #region Data Operations

        protected void MapData()
        {
            // Needs SetCurrentRow first. It throws when the row's column count differs from the
            // header count.
            csvRowDict = csvFieldData.CSVRowToDictionary(headers, currentRow);
            // dataDict is replaced with a fresh dictionary of empty strings, so no value carries
            // over from the previous row.
            dataDict = csvFieldData.InitializeSegmentAttributeNames();
            csvFieldData.MappedCSVDataToCSVSegment(csvSegmentNodeDict, csvRowDict, ref dataDict);
        }
        #endregion
        #region FindOrCreateObject Methods
        protected virtual void FindOrCreateBatch()
        {
            // Looks for a batch named with today's date text, a space and batchName; if none
            // matches, it creates a batch with batchName, today's date and the default owner.
            arBatch = new ARBatchFactory(_objContext).FindFirst("Name = {0}", NeoDate.Today.ToString() + " " + batchName);

            if (arBatch == null)
            {
                arBatch = ARBatch.CreateBatch(_objContext, batchName, true, NeoDate.Today, "", defaultBatchOwnerUid, null);
            }
        }

        protected virtual void GetPatient()
        {
            // Reads from dataDict, so MapData must already have run for the current row.
            string externalID = dataDict[Constants.CSVSegmentAttribute_Name.PatientExternalID];
            string firstName = dataDict[Constants.CSVSegmentAttribute_Name.PatientFirstName];
            string lastName = dataDict[Constants.CSVSegmentAttribute_Name.PatientLastName];

            Patient p = null;
            string newPatientKey = "";

            // When both names are present, FindPatient matches on the external ID and both names.
            // Otherwise only the external ID is searched and the first match, if any, is taken.
            if (!string.IsNullOrEmpty(firstName) && !string.IsNullOrEmpty(lastName))
            {
                PatientMatchTargets pmt = new PatientMatchTargets();

                pmt.KeyValuePairs["ExternalID"] = externalID;
                pmt.KeyValuePairs["LastName"] = lastName;
                pmt.KeyValuePairs["FirstName"] = firstName;

                FindPatient(pmt, out p, out newPatientKey, null);
            }
            else
            {
                p = new PatientFactory(_objContext).FindFirst("ExternalID = {0}", externalID);
            }
            // patient is overwritten with the result, which is null when nothing matched.
            patient = p;
        }

        protected virtual void GetPatient(string superbillId)
        {

            // Finds the superbill whose ExternalID equals superbillId and takes its patient;
            // superbill is null when none matches.
            superbill = new SuperbillFactory(_objContext).FindUnique("ExternalID = {0}", superbillId);
            if (superbill != null)
            {
                patient = superbill.Patient;
            }
        }

        protected virtual void GetAccountResponsibleParty()
        {
            if (patient != null)
            {
                // Only the patient's main account (IsMain = 1) is used; accountResponsibleParty
                // becomes null when no such account exists.
                Account account = new AccountFactory(_objContext).FindFirst("PersonUid = {0} AND IsMain = {1}", patient.PersonUid, 1);
                accountResponsibleParty = account != null ? account.AccountResponsibleParty : null;
            }
        }


        protected void AddDeposit(ObjectContext objectContext, ARBatch arb, Dictionary<string, string> dataDict, AccountResponsibleParty arp, Guid paymentTypeGuid)
        {
            // A date containing a slash or dash that cannot be parsed throws here, before any
            // deposit object is created.
            string paymentDate = FormatDate(dataDict[Constants.CSVSegmentAttribute_Name.PaymentDate]);

            deposit = new DepositFactory(objectContext).CreateObject();
            // Convert.ToDecimal throws FormatException on an empty or non-numeric amount, for
            // example when the amount column is unmapped and still holds its initial empty string.
            deposit.Amount = Convert.ToDecimal(dataDict[Constants.CSVSegmentAttribute_Name.PaymentAmount]);
            // An empty reference is stored as the literal text "default".
            deposit.ReferenceNumber = !string.IsNullOrEmpty(dataDict[Constants.CSVSegmentAttribute_Name.Reference]) ? dataDict[Constants.CSVSegmentAttribute_Name.Reference] : "default";
            // The deposit date is today, not the date given in the CSV.
            deposit.DepositDate = NeoDate.Today;
            deposit.PaymentTypeUid = paymentTypeGuid;
            deposit.ARBatch = arb;
            deposit.ARBatchUid = arb.ARBatchUid;
            deposit.ResponsibleParty = arp;
            deposit.Comment = dataDict[Constants.CSVSegmentAttribute_Name.Notes];
            // The finished deposit is passed to AR_Ledger.SyncPayment with true.
            AR_Ledger.SyncPayment(deposit, true);
        }

        /// <summary>
        /// Only text containing '/' or '-' is parsed and rewritten as eight digits: year, then
        /// month, then day. Empty, null or separator-free text is returned unchanged.
        /// DateTime.TryParse follows the current culture, which decides whether the day or the
        /// month comes first. Separated text that fails to parse throws.
        /// </summary>
        private string FormatDate(string stringDate)
        {
            if (!string.IsNullOrEmpty(stringDate))
            {
                if (stringDate.Contains("/") || stringDate.Contains("-"))
                {
                    DateTime dateValue;
                    bool success = DateTime.TryParse(stringDate, out dateValue);

                    if (success)
                    {
                        try
                        {
                            stringDate = dateValue.ToString("yyyyMMdd");
                        }
                        catch
                        {
                            throw new Exception("Could not convert date " + stringDate + " to yyyyMMdd format");
                        }
                    }
                    else
                    {
                        throw new Exception("Could not parse date " + stringDate);
                    }
                }
            }
            return stringDate;
        }

        /// <summary>
        /// An account type that exactly matches a payment type name wins. Otherwise paymentMethod
        /// selects a constant: an empty accountType with "CREDIT" returns the CreditCard uid.
        /// Matching is case-sensitive, so "credit", null or any unknown value falls through to
        /// Cash.
        /// </summary>
        protected virtual Guid GetPaymentMethod(string accountType, string paymentMethod)
        {
            //if csv contains acountType, search for matching type
            if (!string.IsNullOrEmpty(accountType))
            {
                ListPaymentType pt = new ListPaymentTypeFactory(_objContext).FindUnique("Name = {0}", accountType);

                if (pt != null)
                {
                    return pt.PaymentTypeUid;
                }
            }

            //if no match, default to payment method type
            switch (paymentMethod)
            {
                case "CHECK":
                    return new Guid(Constants.CSVPaymentMethod.Check);
                case "CASH":
                    return new Guid(Constants.CSVPaymentMethod.Cash);
                case "CREDIT":
                    return new Guid(Constants.CSVPaymentMethod.CreditCard);
                default:
                    return new Guid(Constants.CSVPaymentMethod.Cash);
            }
        }

        /// <summary>
        /// Maps two-letter card codes to card type uids. Any other code, including lowercase codes
        /// or null, returns the generic CreditCard uid.
        /// </summary>
        protected virtual Guid GetCardType(string entryMethod)
        {
            switch (entryMethod)
            {
                case "DI":
                    return new Guid(Constants.CSVPaymentMethod.Discover);
                case "VI":
                    return new Guid(Constants.CSVPaymentMethod.Visa);
                case "AE":
                    return new Guid(Constants.CSVPaymentMethod.AmericanExpress);
                case "MC":
                    return new Guid(Constants.CSVPaymentMethod.Mastercard);
                default:
                    return new Guid(Constants.CSVPaymentMethod.CreditCard);
            }
        }

        /// <summary>
        /// Needs patient and superbill to be set, or it throws NullReferenceException. It fills a
        /// new factory-created transaction from the current dataDict and returns it.
        /// </summary>
        public PatientPartnerTransaction SetPatientPartnerTransaction()
        {
            patientPartnerTransaction = new PatientPartnerTransactionFactory(_objContext).CreateObject();
            patientPartnerTransaction.PatientUid = patient.PersonUid;
            patientPartnerTransaction.SuperbillUid = superbill.SuperbillUid;

            patientPartnerTransaction.PlanID = dataDict[Constants.CSVSegmentAttribute_Name.PlanID];
            // An empty transaction id or original id gets a freshly generated Guid; non-empty text
            // that is not a Guid throws FormatException.
            patientPartnerTransaction.TransactionUid = !string.IsNullOrEmpty(dataDict[Constants.CSVSegmentAttribute_Name.TransactionID]) ? new Guid(dataDict[Constants.CSVSegmentAttribute_Name.TransactionID]) : Guid.NewGuid();
            patientPartnerTransaction.OriginalTransactionUid = !string.IsNullOrEmpty(dataDict[Constants.CSVSegmentAttribute_Name.OriginalTransactionID]) ? new Guid(dataDict[Constants.CSVSegmentAttribute_Name.OriginalTransactionID]) : Guid.NewGuid();
            // Uses the same amount rule as AddDeposit: an empty or non-numeric value throws.
            patientPartnerTransaction.Amount = Convert.ToDecimal(dataDict[Constants.CSVSegmentAttribute_Name.PaymentAmount]);
            patientPartnerTransaction.PaymentMethod = dataDict[Constants.CSVSegmentAttribute_Name.PaymentMethod];
            patientPartnerTransaction.Action = dataDict[Constants.CSVSegmentAttribute_Name.Action];
            patientPartnerTransaction.ReferenceNumber = dataDict[Constants.CSVSegmentAttribute_Name.Reference];
            patientPartnerTransaction.AccountNumber = dataDict[Constants.CSVSegmentAttribute_Name.StatementAccountNumber];
            patientPartnerTransaction.CreatedDateTime = DateTime.Now;
            patientPartnerTransaction.AccountName = dataDict[Constants.CSVSegmentAttribute_Name.AccountName];
            return patientPartnerTransaction;
        }


        // Within the SuperbillUid, optional run selecting instance of a transaction id if it exists

        public bool DuplicateTransaction()
        {
            // superbill must already be set, or the next line throws NullReferenceException.
            string transactionID = dataDict[Constants.CSVSegmentAttribute_Name.TransactionID];

            Guid superbillUid = superbill.SuperbillUid;

            // An empty or whitespace-only id always counts as not a duplicate.
            if (!string.IsNullOrWhiteSpace(transactionID))
            {
                // Text that is not a Guid throws FormatException.
                Guid transactionUid = new Guid(transactionID);
                PatientPartnerTransaction pt;

                if (superbillUid != Guid.Empty)
                {

                    // if superbill is present checks for duplicate transaction ids
                    pt = new PatientPartnerTransactionFactory(_objContext).FindUnique("TransactionUid = {0} AND SuperbillUid = {1}", transactionUid, superbillUid);

                }
                else
                {
                    // Without a superbill uid, any stored transaction with this id counts as a
                    // duplicate.
                    pt = new PatientPartnerTransactionFactory(_objContext).FindUnique("TransactionUid = {0}", transactionUid);

                }

                if (pt != null)
                {
                    //skip this row
                    return true;
                }

            }
            return false;

        }
        #endregion
    }
}
