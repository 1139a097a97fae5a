namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// The permission bits a SecurityUserGroup row grants on a secured object (business object helper, written from its
	/// callers); kept in the row's Permission column as a number.
	/// </summary>
	public class SecurityMask
	{
		public enum SecurityMaskValues
		{
			ExecuteSecurityValue = 4
		}

		public SecurityMask(SecurityMaskValues values) : this((int)values)
		{
		}

		public SecurityMask(int value)
		{
			Value = value;
		}

		public int Value { get; private set; }

		public bool Allows(SecurityMaskValues values)
		{
			return (Value & (int)values) == (int)values;
		}
	}
}
