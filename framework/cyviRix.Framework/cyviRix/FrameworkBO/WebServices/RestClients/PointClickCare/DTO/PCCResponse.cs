using System.Collections.Generic;

namespace cyviRix.FrameworkBO.WebServices.RestClients.PointClickCare.DTO
{
    /// <summary>
    /// A call's result: its data, or hasError with the service's errors.
    /// (Missing framework class, written from its callers.)
    /// </summary>
    public class PCCResponse<T>
    {
        public bool hasError { get; set; }
        public PCCErrorDetails errorDetails { get; set; }
        public T data { get; set; }

        public static PCCResponse<T> Error(string message, string detail)
        {
            return new PCCResponse<T> { hasError = true, errorDetails = new PCCErrorDetails { errors = new List<PCCError> { new PCCError { message = message, detail = detail } } } };
        }
    }
}
