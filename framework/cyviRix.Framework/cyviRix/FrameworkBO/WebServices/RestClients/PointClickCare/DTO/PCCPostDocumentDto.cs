namespace cyviRix.FrameworkBO.WebServices.RestClients.PointClickCare.DTO
{
    /// <summary>
    /// One of the JSON objects of the PointClickCare client (missing framework class, written from its callers).
    /// </summary>
    public class PCCPostDocumentDto
    {
        public PCCDocumentMetaData documentMetaData { get; set; }
        public byte[] attachmentContent { get; set; }
    }
}
