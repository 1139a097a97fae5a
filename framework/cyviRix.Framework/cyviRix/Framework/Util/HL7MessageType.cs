namespace cyviRix.Framework.Util
{
	/// <summary>
	/// The HL7Message.MessageType names the interface engine selects by (missing class, written from MessageProcessor).
	/// </summary>
	public static class HL7MessageType
	{
		public const string ERA = "ERA";
	}
}
