namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HL7MessageError.ErrorStatus / ErrorCode values and the processing kinds the code names (business object constants,
	/// written from their callers).
	/// </summary>
	public static class HL7MessageErrorStatus
	{
		public const short MessageNotProcessed = 1;
	}

	public enum HL7MessageErrorCode : short
	{
		ErrorWhileProcessing = 1
	}

	public enum HL7MessagesConsumeErrorCode
	{
		SF_GenericAssemblyError = 1
	}

	public enum HL7ProcessingMessageType
	{
		IMPORTATION = 1
	}
}
