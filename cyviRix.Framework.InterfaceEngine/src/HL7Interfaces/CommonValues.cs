// The message type names the legacy ADT processors filter HL7MessagesView on and report in their errors.
namespace cyviRix.Framework.InterfaceEngine.HL7Interfaces
{
    public static class CommonValues
    {
        public const string ADTA28 = "ADTA28";
        public const string ADTA29 = "ADTA29";
        public const string ADTA31 = "ADTA31";
    }
}
