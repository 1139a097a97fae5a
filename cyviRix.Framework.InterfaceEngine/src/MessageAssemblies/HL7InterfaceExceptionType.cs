// Error codes ADTA31 reports: keys of LogError's error text table.
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public static class HL7InterfaceExceptionType
    {
        public const int GenderNotFound = 3;
        public const int MaritalStatusNotFound = 5;
        public const int ProviderNotFound = 9;
        public const int InActivePersonExist = 11;
    }
}
