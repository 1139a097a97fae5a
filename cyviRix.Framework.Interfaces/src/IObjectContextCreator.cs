/*
 * Gives a default ObjectContext for an application component, either at once or wrapped in an
 * IDisposableLazy.
 */
using Neo.Core;

namespace cyviRix.Framework.Interfaces
{
    public interface IObjectContextCreator
    {
        ObjectContext GetDefaultObjectContext(string applicationComponent, ICompositionRoot contextContainer = null);
        IDisposableLazy<ObjectContext> GetLazyDefaultObjectContext(string applicationComponent, ICompositionRoot contextContainer = null);
    }
}
