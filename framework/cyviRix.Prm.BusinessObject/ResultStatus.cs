namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ObservationOrder.ResultStatusID and UrgentTypeID values (business object enums, written from their callers; the same
	/// numbers as ObservationOrder.ResultStatusIDs and ListObservationOrder.UrgentType: 2 = sent / in process, 7 = final).
	/// </summary>
	public enum ResultStatus : short
	{
		Sent = 2,
		InProcess = 2,
		OrderReceived = 5,
		Final = 7
	}

	public enum UrgentType : short
	{
		STAT = 1,
		Routine = 2,
		Rush = 3
	}
}
