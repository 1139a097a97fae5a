namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// JobHistory.Status values (business object constant, written from its callers): the engine writes 1 for a failed run.
	/// </summary>
	public enum JobHistoryStatus
	{
		Error = 1
	}
}
