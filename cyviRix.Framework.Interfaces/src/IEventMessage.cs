namespace cyviRix.Framework.Interfaces
{
    /// <summary>
    /// Marker for the messages published through IEventAggregator.
    /// </summary>
    public interface IEventMessage
    {
    }
}
