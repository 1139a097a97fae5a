using System;

namespace cyviRix.Framework.Interfaces
{
    /// <summary>
    /// IDataStoreProfiler is an IDisposable component to insert into the server
    /// calling code of IDataStore instances deriving from the DataStoreContext base class.
    /// This interface is typically wired with a particular IDBContext instance because
    /// this profiler object must be reused throughout the client life. The statistics
    /// typically apply in sum to the profiler instance.
    /// </summary>
    public interface IDataStoreProfiler : IDisposable
    {
        void InitChannelCall();
        void Load();
        /// <summary>
        /// length is a long, so it can hold sizes beyond the Int32 range.
        /// </summary>
        void RemoteCall(long length);
        /// <summary>
        /// duration is an int, so callers must keep the value within the Int32 range.
        /// </summary>
        void SetDatabaseDuration(int duration);
    }
}
