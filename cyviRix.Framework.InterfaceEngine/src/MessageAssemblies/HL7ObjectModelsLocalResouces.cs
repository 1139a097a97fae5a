// Error codes of the SIU^S15 processors: keys of LogError's error text table (0 passes the exception text through).
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public enum HL7ObjectModelsLocalResouces
    {
        HL7UnknownProcessingException = 0,
        HL7XMLContainsNoData = 1,
        HL7AppointmentNotFound = 14,
        HL7InvalidAppointmentStatus = 16
    }
}
