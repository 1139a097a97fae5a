namespace cyviRix.Framework.Interfaces
{
    /// <summary>
    /// Marker for the contexts passed to server tasks (IServiceTask.Start); IDBContext is one.
    /// </summary>
    public interface IContext
    {
    }
}
