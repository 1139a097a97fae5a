namespace cyviRix.FrameworkBO.WebServices.RestClients.PointClickCare.DTO
{
    /// <summary>
    /// One of the JSON objects of the PointClickCare client (missing framework class, written from its callers).
    /// </summary>
    public class PCCDocumentRespDto
    {
        public string documentId { get; set; }
    }
}
