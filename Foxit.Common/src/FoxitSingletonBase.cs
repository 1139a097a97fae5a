/*
 * Exposes the process-wide library setup and teardown to subclasses, passing the warning from a
 * refused attempt to a logging delegate. Release is static and takes its own logger.
 */
using System;
using System.Threading.Tasks;

namespace Foxit.Common
{
	public abstract class FoxitSingletonBase
	{
		private readonly Action<string> _logErrorFn;

		protected FoxitSingletonBase(Action<string> logErrorFn)
		{
			_logErrorFn = logErrorFn;
		}

		public async Task InitializeAsync(Func<Task<(string sn, string key)>> getLicense, bool logWarning)
		{
			var (success, warningMessage) = await FoxitStatic.InitializeAsync(getLicense).ConfigureAwait(false);
			// Success is false only when the library was already initialized; exceptions from the
			// license callback or initialization propagate instead.
			if (!success && logWarning)
			{
				_logErrorFn(warningMessage);
			}
		}

		public void Initialize(Func<(string sn, string key)> getLicense, bool logWarning)
		{
			var (success, warningMessage) = FoxitStatic.Initialize(getLicense);
			if (!success && logWarning)
			{
				_logErrorFn(warningMessage);
			}
		}

		protected static void Release(Action<string> logErrorFn, bool fromAppShutdown = true)
		{
			if (!FoxitStatic.Release(out var warningMsg, fromAppShutdown))
			{
				logErrorFn(warningMsg);
			}
		}
	}
}
