using System.Collections.Generic;

namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Constants
{
    /// <summary>
    /// The Name values of the CSVSegment elements of a CSV payment mapping: each names one value of a
    /// payment row (missing class, written from its callers).
    /// </summary>
    public static class CSVSegmentAttribute_Name
    {
        /// <summary>
        /// Each value equals its field's name, so the constant and the text in a mapping read the
        /// same.
        /// </summary>
        public const string PatientExternalID = "PatientExternalID";
        public const string PatientFirstName = "PatientFirstName";
        public const string PatientLastName = "PatientLastName";
        public const string SuperbillID = "SuperbillID";
        public const string PaymentDate = "PaymentDate";
        public const string PaymentAmount = "PaymentAmount";
        public const string PaymentMethod = "PaymentMethod";
        public const string AccountType = "AccountType";
        public const string EntryMethod = "EntryMethod";
        public const string Reference = "Reference";
        public const string Notes = "Notes";
        public const string PlanID = "PlanID";
        public const string TransactionID = "TransactionID";
        public const string OriginalTransactionID = "OriginalTransactionID";
        public const string Action = "Action";
        public const string StatementAccountNumber = "StatementAccountNumber";
        public const string AccountName = "AccountName";

        /// <summary>
        /// Builds a new list on each call, in declaration order, so a caller may add to or remove
        /// from it without changing what later calls return.
        /// </summary>
        public static List<string> GetAll()
        {
            return new List<string> { PatientExternalID, PatientFirstName, PatientLastName, SuperbillID, PaymentDate, PaymentAmount,
                PaymentMethod, AccountType, EntryMethod, Reference, Notes, PlanID, TransactionID, OriginalTransactionID, Action,
                StatementAccountNumber, AccountName };
        }
    }
}
