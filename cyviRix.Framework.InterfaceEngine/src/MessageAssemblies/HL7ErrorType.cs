// Error codes ADTUpdatePatientID reports: keys of LogError's error text table.
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// These values must stay equal to the keys of LogError's error text table. Changing one
    /// changes the reported text.
    /// </summary>
    public static class HL7ErrorType
    {
        public const int InvalidGender = 3;
        public const int InvalidLanguage = 4;
        public const int InvalidMaritalStatus = 5;
        public const int InvalidEthnicity = 6;
        public const int InvalidRace = 7;
        public const int InvalidProviderExternalID = 9;
        public const int InvalidServiceSiteExternalID = 10;
        public const int InactiveEntity = 11;
        public const int InvalidPatientClass = 26;
    }
}
