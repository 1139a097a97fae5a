using System;
using cyviRix.Framework.Interfaces;

namespace cyviRix.Framework.DisposableWrappers
{
    /// <summary>
    /// A Lazy&lt;T&gt; of a disposable value: disposing it disposes the value, if it was created.
    /// </summary>
    public sealed class DisposableLazy<T> : IDisposableLazy<T> where T : IDisposable
    {
        private readonly Lazy<T> _lazy;

        public DisposableLazy(Func<T> valueFactory, bool isThreadSafe)
        {
            // When isThreadSafe is true, the factory runs only once even if the first reads happen
            // concurrently. When it is false, there is no locking.
            _lazy = new Lazy<T>(valueFactory, isThreadSafe);
        }

        public T Value
        {
            get { return _lazy.Value; }
        }

        public bool IsValueCreated
        {
            get { return _lazy.IsValueCreated; }
        }

        public void Dispose()
        {
            // Checking IsValueCreated first keeps Dispose from creating the value only to dispose
            // it. A null value is skipped.
            if (_lazy.IsValueCreated)
                _lazy.Value?.Dispose();
        }
    }

    public static class DisposableLazy
    {
        public static DisposableLazy<T> Create<T>(Func<T> valueFactory, bool isThreadSafe) where T : IDisposable
        {
            return new DisposableLazy<T>(valueFactory, isThreadSafe);
        }
    }
}
