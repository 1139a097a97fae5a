namespace cyviRix.FrameworkBO.AddIns
{
    /// <summary>
    /// The IMO terminology add-in's service address and query kinds (missing framework class,
    /// written from its callers).
    /// </summary>
    public static class AddInIMO
    {
        /// <summary>Appended to a registration URL that does not name the service itself.</summary>
        public const string IMOSERVICE_URL_SUFFIX = "/IMOService/MOServiceInterface.svc";

        public enum QueryType
        {
            ICD10BillCodesToSuperDx
        }
    }
}
