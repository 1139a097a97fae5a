using cyviRix.Framework.Interfaces;

namespace FrameworkBO.Util
{
	/// <summary>
	/// Stands in for the licence counts the product gets from its licence server, which can't be had: it grants nothing, so
	/// every count is 0 and MessageProcessor's interface validation reports the failure as the code does.
	/// </summary>
	public class LicenseVerification
	{
		public int GetLicenseCount(IDBContext dbContext, string licenseCode)
		{
			return 0;
		}
	}
}
