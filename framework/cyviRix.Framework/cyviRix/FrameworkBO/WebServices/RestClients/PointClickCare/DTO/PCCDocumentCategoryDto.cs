namespace cyviRix.FrameworkBO.WebServices.RestClients.PointClickCare.DTO
{
    /// <summary>
    /// One of the JSON objects of the PointClickCare client (missing framework class, written from its callers).
    /// </summary>
    public class PCCDocumentCategoryDto
    {
        public int id { get; set; }
        public string description { get; set; }
    }
}
