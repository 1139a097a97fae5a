/*
 * A lazily created value that can be disposed, with a flag showing creation.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
    public interface IDisposableLazy<T> : IDisposable
    {
        T Value { get; }
        bool IsValueCreated { get; }
    }
}
