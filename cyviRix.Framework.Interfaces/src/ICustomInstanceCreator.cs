/*
 * Creates an object of a given Type using a database context; disposable.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
    public interface ICustomInstanceCreator : IDisposable
    {
        object Create(IDBContext dbContext, Type type);
    }
}
