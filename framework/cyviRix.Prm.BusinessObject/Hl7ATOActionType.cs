namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HL7ActionTypeObject.ActionType values the code compares with (business object constants, written from their callers).
	/// </summary>
	public static class Hl7ATOActionType
	{
		public const string ORM = "ORM";
	}
}
