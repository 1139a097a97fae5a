// Stands in for the Foxit PDF SDK's foxit.common.ErrorCode: the codes the stand-in returns.
namespace foxit.common
{
	public enum ErrorCode
	{
		e_ErrSuccess = 0,
		e_ErrFormat = 2,
		e_ErrPassword = 3,
		e_ErrInvalidLicense = 7
	}
}
