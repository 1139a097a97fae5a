using System.Collections.Generic;

namespace cyviRix.FrameworkBO.WebServices.RestClients.PointClickCare.DTO
{
    /// <summary>
    /// One of the JSON objects of the PointClickCare client (missing framework class, written from its callers).
    /// </summary>
    public class PCCErrorDetails
    {
        public List<PCCError> errors { get; set; }
    }
}
