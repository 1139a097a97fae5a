namespace cyviRix.FrameworkBO.WebServices.RestClients.PointClickCare.DTO
{
    /// <summary>
    /// A patient's demographics to match; the service's match answers carry patientId.
    /// (Missing framework class, written from its callers.)
    /// </summary>
    public class PCCPatientDto
    {
        public string patientId { get; set; }
        public int? facId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string birthDate { get; set; }
        public string gender { get; set; }
        public string socialBeneficiaryIdentifier { get; set; }
    }
}
