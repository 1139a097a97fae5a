/*
 * Holds the single process-wide initialization state of the PDF library, guarded by one
 * single-slot semaphore shared by the sync and async initialize paths and by release. Each
 * initialize checks the flag once without the lock to report a redundant call, then again inside
 * it so a racing caller returns success without initializing twice.
 */
using foxit.common;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Foxit.Common
{
	internal static class FoxitStatic
	{
		public static bool Initialized { get; private set; } = false;

		private static readonly SemaphoreSlim InitializeSemaphore = new SemaphoreSlim(1, 1);

		#region Default License

		private const string defaultSN = "YOUR_FOXIT_SN";
		private const string defaultKey = "YOUR_FOXIT_KEY";

		#endregion

		public static async Task<(bool success, string warningMessage)> InitializeAsync(Func<Task<(string sn, string key)>> getLicense)
		{
			if (Initialized)
			{
				return (success: false, $"Foxit is already initialized, this is probably a mistake.");
			}

			await InitializeSemaphore.WaitAsync().ConfigureAwait(false);
			try
			{
				// A caller that lost the race to another initializer ends here and reports success
				// rather than a warning.
				if (Initialized)
				{
					return (true, null);
				}

				var (sn, key) = await getLicense().ConfigureAwait(false);

				// A null serial or key from the callback falls back to the built-in constants; if
				// Library.Initialize fails, the flag stays false.
				_InitializeInternal(sn ?? defaultSN, key ?? defaultKey);
				Initialized = true;
				return (true, null);
			}
			finally
			{
				InitializeSemaphore.Release();
			}
		}

		public static (bool success, string warningMessage) Initialize(Func<(string sn, string key)> getLicense)
		{
			if (Initialized)
			{
				return (success: false, $"Foxit is already initialized, this is probably a mistake.");
			}

			InitializeSemaphore.Wait();
			try
			{
				if (Initialized)
				{
					return (true, null);
				}

				var (sn, key) = getLicense();

				_InitializeInternal(sn ?? defaultSN, key ?? defaultKey);
				Initialized = true;
				return (true, null);
			}
			finally
			{
				InitializeSemaphore.Release();
			}
		}

		private static void _InitializeInternal(string sn, string key)
		{
			var errorCode = Library.Initialize(sn, key);
			if (errorCode != foxit.common.ErrorCode.e_ErrSuccess)
			{
				throw new Exception($"Foxit Library.Initialize() ErrorCode: {errorCode}");
			}
		}

		public static bool Release(out string warningMsg, bool fromAppShutdown = true)
		{
			// During app shutdown, a release without prior initialization is accepted silently;
			// otherwise it is reported.
			if (!Initialized && !fromAppShutdown)
			{
				warningMsg = $"Foxit is NOT initialized, this is probably a mistake.";
				return false;
			}

			InitializeSemaphore.Wait();
			try
			{
				if (!Initialized)
				{
					warningMsg = null;
					return true;
				}

				Library.Release();
				Initialized = false;

				warningMsg = null;
				return true;
			}
			finally
			{
				InitializeSemaphore.Release();
			}
		}
	}
}
