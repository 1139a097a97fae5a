namespace cyviRix.Framework.InterfaceEngine.Transmission.MatrixcareObjects
{
    // The MatrixCare ProgressNote.API request and its answer as JSON objects (lost classes, written from
    // Matrixcare.cs, which turns the request into XML and reads the XML answer through JSON).

    public class MatrixcareDto
    {
        /// <summary>
        /// Property names and their casing are the element names of the serialized request, so
        /// renaming or recasing any member changes the message that is sent.
        /// </summary>
        public MDIAchieveAPIRequest MDIAchieveAPIRequest { get; set; }
    }

    public class MDIAchieveAPIRequest
    {
        public string Version { get; set; }
        public RequestData RequestData { get; set; }
    }

    public class RequestData
    {
        public string RequestType { get; set; }
        public RequestParams RequestParams { get; set; }
    }

    public class RequestParams
    {
        public string FacilityOID { get; set; }
        /// <summary>
        /// The lower-case camel names here and in ProgressNoteApi are the element names of the
        /// message, not a local convention, and must stay as they are.
        /// </summary>
        public ProgressNoteApi progressNoteApi { get; set; }
    }

    public class ProgressNoteApi
    {
        public string transactionDate { get; set; }
        public string transactionType { get; set; }
        public string transactionId { get; set; }
        public string residentId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string dob { get; set; }
        public string gender { get; set; }
        public string ssn { get; set; }
        public string disciplineDescription { get; set; }
        public string progressTypeDescription { get; set; }
        public string progressNoteBody { get; set; }
        public string dateTimeCreated { get; set; }
        public string dateTimeTaken { get; set; }
        public string dateTimeModified { get; set; }
        public string dateTimeMarkedLateEntry { get; set; }
        public string correctionNote { get; set; }
        public string correctionType { get; set; }
    }

    /// <summary>
    /// Shape of the answer as read back through JSON; only the status and message text of the
    /// service result are mapped.
    /// </summary>
    public class matrixResponse
    {
        public ServiceResult serviceResult { get; set; }
    }

    public class ServiceResult
    {
        public string Status { get; set; }
        public string MessageTxt { get; set; }
    }
}
