// Stands in for the Foxit PDF SDK's foxit.common.Library: its licence check, which here accepts no key.
namespace foxit.common
{
	public static class Library
	{
		public static ErrorCode Initialize(string sn, string key)
		{
			// There is no licence for the stand-in: every serial and key is refused.
			return ErrorCode.e_ErrInvalidLicense;
		}

		public static void Release()
		{
		}
	}
}
