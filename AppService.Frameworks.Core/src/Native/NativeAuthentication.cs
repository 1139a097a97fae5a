/*
 * Checks a Windows user name, password and domain by calling LogonUser with the network logon type
 * and the default provider. On success it reads the account SID from the resulting token. On
 * failure it reports the Win32 error text. The token handle is closed in a finally block on every
 * path that got one.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace AppService.Frameworks.Core.Native
{
	public class NativeAuthentication
	{
		/// <summary>
		/// SetLastError must stay true, or Marshal.GetLastWin32Error below would not return
		/// LogonUser's error.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern bool LogonUser(
			string lpszUsername,
			string lpszDomain,
			string lpszPassword,
			int dwLogonType,
			int dwLogonProvider,
			out IntPtr phToken);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool CloseHandle(IntPtr handle);

		public enum LogonProvider
		{
			LOGON32_PROVIDER_DEFAULT = 0,
			LOGON32_PROVIDER_WINNT35 = 1,
			LOGON32_PROVIDER_WINNT40 = 2,
			LOGON32_PROVIDER_WINNT50 = 3
		}

		public enum LogonType
		{
			LOGON32_LOGON_INTERACTIVE = 2,
			/// <summary>
			/// The three values that follow are implicitly 3, 4 and 5.
			/// </summary>
			LOGON32_LOGON_NETWORK,
			LOGON32_LOGON_BATCH,
			LOGON32_LOGON_SERVICE,
			LOGON32_LOGON_UNLOCK = 7,
			LOGON32_LOGON_NETWORK_CLEARTEXT = 8,
			LOGON32_LOGON_NEW_CREDENTIALS = 9
		}

		public static bool Validate(string userName, string password, string domain, out SecurityIdentifier sid, out string errorMessage)
		{
			var userToken = IntPtr.Zero;
			sid = null;
			errorMessage = string.Empty;

			try
			{
				const int logon32LogonNetwork = (int)LogonType.LOGON32_LOGON_NETWORK;
				const int logon32ProviderDefault = (int)LogonProvider.LOGON32_PROVIDER_DEFAULT;

				// A zero token is treated as a failure even if LogonUser returned true.
				if (!LogonUser(userName, domain, password, logon32LogonNetwork, logon32ProviderDefault, out userToken) || userToken == IntPtr.Zero)
				{
					// The error code has to be read right after LogonUser, before another native
					// call can overwrite it.
					var errorCode = Marshal.GetLastWin32Error();
					errorMessage = new Win32Exception(errorCode).Message;
					return false;
				}
				using (var userIdentity = new WindowsIdentity(userToken))
				{
					// The SID is copied out before the identity is disposed. The raw token is
					// still closed in finally.
					sid = userIdentity.User;
				}
				return true;
			}
			finally
			{
				// A failed logon leaves the token at zero, so nothing is closed in that case.
				if (userToken != IntPtr.Zero)
					CloseHandle(userToken);
			}
		}
	}
}
