namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HL7Message.Status values (business object enum, written from its callers). Names that differ only in case are the
	/// same state; a received message waits at Received (= 0, the "Status = 0" the code queries for unsent messages), as do the
	/// messages the code stores to be consumed next (a routed copy, InProcess; a CSV row's A04, A01).
	/// </summary>
	public enum HL7MessageStatus
	{
		Received = 0,
		RECEIVED = Received,
		NotProcessed = Received,
		Unprocessed = Received,
		Pending = 1,
		ReadySend = 2,
		ReadyForInterfaceEngine = 3,
		QueuedForDBTransmission = 4,
		Resend = 5,
		InProcess = Received,
		SAVED = 7,
		VALIDATED = 8,
		Processed = 10,
		HL7PROCESSED = 11,
		MessageProcessed = 12,
		ProcessedCompleted = 13,
		Consumed = 14,
		Complete = 15,
		Completed = 16,
		Success = 17,
		Successful = 18,
		OK = 19,
		Accepted = 20,
		GoodNoResponseSent = 21,
		HL7Sent = 22,
		TransmissionOk = 23,
		TransmissionSuccess = 24,
		A01 = Received,
		Error = 100,
		ERROR = Error,
		Inerror = 101,
		MESSAGE_ERROR = 102,
		ErrorInProcessing = 103,
		ErrorRetrying = 104,
		ProcessorError = 105,
		OtherError = 106,
		Failed = 107,
		Failed_2 = 108,
		HL7FailedToSend = 109,
		HL7Invalid = 110,
		HL7PROCESSING_FAILED_SEGMENT = 111,
		IncompleteMessage = 112,
		InvalidMessagesStructure = 113,
		NoPatientFound = 114,
		ServiceUnavailable = 115,
		TransmissionMessageFailed = 116,
		TransmissionMissingWebServiceInformation = 117,
		TransmissionStatusUnknown = 118
	}
}
