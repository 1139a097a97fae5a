// Error codes of the legacy ADT processors: keys of LogError's error text table (0 passes a ready-made text through).
namespace cyviRix.Framework.InterfaceEngine.HL7Interfaces
{
    public static class ErrorType
    {
        public const int GeneralError = 0;
        public const int GenderUnknown = 3;
        public const int MaritalStatusIDUnknown = 5;
        public const int PrimaryProviderNotFound = 9;
        public const int FindPatientFailed = 12;
        public const int DuplicatePatient = 13;
    }
}
