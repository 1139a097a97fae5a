using System;
using System.Collections.Generic;

namespace cyviRix.Framework.Service
{
    /// <summary>
    /// The server's active background tasks by ID (missing framework class, written from its callers).
    /// </summary>
    public static class TaskManager
    {
        private static readonly Dictionary<Guid, AsyncTask> activeTasks = new Dictionary<Guid, AsyncTask>();

        /// <summary>
        /// Registers the task; false when a task with its ID is still active.
        /// </summary>
        internal static bool BeginTask(AsyncTask task)
        {
            lock (activeTasks)
            {
                if (activeTasks.ContainsKey(task.ID))
                {
                    return false;
                }
                activeTasks.Add(task.ID, task);
                return true;
            }
        }

        public static void EndTask(Guid id)
        {
            lock (activeTasks)
            {
                activeTasks.Remove(id);
            }
        }
    }
}
