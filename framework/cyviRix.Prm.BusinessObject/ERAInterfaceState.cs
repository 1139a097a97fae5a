namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// States an ERA reaches in the interface engine (business object enum, written from its callers).
	/// </summary>
	public enum ERAInterfaceState
	{
		NotProcessed = 0,
		Finalized = 1
	}

	/// <summary>
	/// ListClaimClearingHouse.ERAStatus: how far received ERAs are taken (business object enum, written from its callers).
	/// </summary>
	public enum ERAStatusLevel
	{
		EraManual = 0,
		EraAutoPost = 1
	}
}
