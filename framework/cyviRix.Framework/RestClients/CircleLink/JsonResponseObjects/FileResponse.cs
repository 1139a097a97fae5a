namespace RestClients.CircleLink.JsonResponseObjects
{
    /// <summary>
    /// A care plan or clinical note of a patient: the file as Base64 and its comment.
    /// (Missing framework class, written from its callers.)
    /// </summary>
    public class FileResponse
    {
        public string patientId { get; set; }
        public string providerId { get; set; }
        public string comment { get; set; }
        public string file { get; set; }
    }
}
