namespace cyviRix.Framework.InterfaceEngine.Processor.CSV.Constants
{
    /// <summary>
    /// The ListPaymentType rows a CSV payment falls back to by its payment method or card type
    /// (missing class, written from its callers; the rows are seeded by db/30_jobs.sql). Cash and the cards have the
    /// fixed uids ClearGageCSVProcessor gives them.
    /// </summary>
    public static class CSVPaymentMethod
    {
        public const string Cash = "40814717-1da2-47f4-b137-c7e685dd944b";
        public const string Check = "4f1f3c2e-8d0a-4a37-9e0b-1c5a7d2e3b02";
        public const string CreditCard = "95145ad5-0373-4cdd-90d5-7e3601c83680";
        public const string Visa = "0b47f0a6-b8fe-4f1f-aec0-769f26f87873";
        public const string Mastercard = "9ea4c67f-27f7-41a3-b247-58dd712e5da3";
        public const string Discover = "4f1f3c2e-8d0a-4a37-9e0b-1c5a7d2e3b06";
        public const string AmericanExpress = "5e0be267-bccf-4fed-b68a-3adcd61c098c";
    }
}
