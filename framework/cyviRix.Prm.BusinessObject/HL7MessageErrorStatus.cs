namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HL7MessageError.ErrorStatus / ErrorCode values and the processing kinds the code names (business object constants,
	/// written from their callers; 121 is the code the other processors write for "Error while processing").
	/// </summary>
	public static class HL7MessageErrorStatus
	{
		public const short MessageNotProcessed = 1;
	}

	public enum HL7MessageErrorCode : short
	{
		ErrorWhileProcessing = 121
	}

	public enum HL7MessagesConsumeErrorCode
	{
		SF_GenericAssemblyError = 121
	}

	public enum HL7ProcessingMessageType
	{
		IMPORTATION = 1
	}
}
