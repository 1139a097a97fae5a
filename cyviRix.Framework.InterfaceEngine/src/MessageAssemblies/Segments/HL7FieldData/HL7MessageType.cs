// The message family a processor builds its outbound segments for (missing enum, written from its callers).
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.HL7FieldData
{
	public enum HL7MessageType
	{
		ADT
	}
}
