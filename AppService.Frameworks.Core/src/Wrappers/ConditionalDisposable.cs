/*
 * Wraps a disposable so callers can always use a using block, while Dispose is passed on to the
 * value only when shouldDispose is true.
 */
using System;

namespace AppService.Frameworks.Core.Wrappers
{
	public class ConditionalDisposable<T> : IDisposable where T : IDisposable
	{
		public readonly T Value;
		private readonly bool _shouldDispose;

		public ConditionalDisposable(T disposableValue, bool shouldDispose)
		{
			Value = disposableValue;
			_shouldDispose = shouldDispose;
		}

		public void Dispose()
		{
			// When shouldDispose is false the value is left open for its owner to dispose.
			if (_shouldDispose)
				Value?.Dispose();
		}
	}
}
