namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ObjectType values of HL7ActionTypeObject/HL7MessageTracking rows: the entity's class name (business object constants,
	/// written from their callers).
	/// </summary>
	public static class ObjectType
	{
		public const string SuperbillProcedure = "SuperbillProcedure";
	}
}
