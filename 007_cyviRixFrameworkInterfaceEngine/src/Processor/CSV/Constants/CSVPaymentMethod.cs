namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Constants
{
    /// <summary>
    /// The ListPaymentType rows a CSV payment falls back to by its payment method or card type
    /// (missing class, written from its callers; the rows are seeded by db/30_jobs.sql).
    /// </summary>
    public static class CSVPaymentMethod
    {
        public const string Cash = "4f1f3c2e-8d0a-4a37-9e0b-1c5a7d2e3b01";
        public const string Check = "4f1f3c2e-8d0a-4a37-9e0b-1c5a7d2e3b02";
        public const string CreditCard = "4f1f3c2e-8d0a-4a37-9e0b-1c5a7d2e3b03";
        public const string Visa = "4f1f3c2e-8d0a-4a37-9e0b-1c5a7d2e3b04";
        public const string Mastercard = "4f1f3c2e-8d0a-4a37-9e0b-1c5a7d2e3b05";
        public const string Discover = "4f1f3c2e-8d0a-4a37-9e0b-1c5a7d2e3b06";
        public const string AmericanExpress = "4f1f3c2e-8d0a-4a37-9e0b-1c5a7d2e3b07";
    }
}
