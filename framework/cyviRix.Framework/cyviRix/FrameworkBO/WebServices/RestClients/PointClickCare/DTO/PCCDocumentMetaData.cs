namespace cyviRix.FrameworkBO.WebServices.RestClients.PointClickCare.DTO
{
    /// <summary>
    /// One of the JSON objects of the PointClickCare client (missing framework class, written from its callers).
    /// </summary>
    public class PCCDocumentMetaData
    {
        public int documentCategory { get; set; }
        public string documentName { get; set; }
        public string effectiveDate { get; set; }
    }
}
