namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Kinds of receivable work a WorkflowLog records (business object enum, written from its callers).
	/// </summary>
	public enum SystemReceivableType : short
	{
		SystemBatch = 1
	}
}
