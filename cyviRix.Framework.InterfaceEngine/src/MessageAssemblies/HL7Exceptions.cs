// Error codes of the ADT processors (ADT18, ADT38, ADTA23): keys of LogError's error text table.
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public enum HL7Exceptions
    {
        ErrorGenderUid = 3,
        ErrorLanguageUid = 4,
        ErrorMaritalStatus = 5,
        ErrorEthnicityUid = 6,
        ErrorRaceUid = 7,
        NoExistingPatient = 12,
        AppointmentStatusNameNotAvail = 16,
        ErrorPatientClass = 26
    }
}
