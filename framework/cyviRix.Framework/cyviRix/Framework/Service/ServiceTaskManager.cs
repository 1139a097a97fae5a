using System;
using System.Threading;
using Framework.Activation;
using cyviRix.Framework.Interfaces;
using cyviRix.Framework.Util;

namespace cyviRix.Framework.Service
{
    /// <summary>
    /// Starts service tasks in the background on the server (missing framework class, written from its callers).
    /// </summary>
    public class ServiceTaskManager
    {
        /// <summary>
        /// Registers the task with the TaskManager; false when an earlier task with its ID is still active.
        /// </summary>
        public static bool BeginTaskwithCheck(AsyncTask task)
        {
            return TaskManager.BeginTask(task);
        }

        /// <summary>
        /// Creates the IServiceTask named by typeName and runs its Start on a pool thread; with autoDispose a
        /// disposable task is disposed when it ends. Returns the task's ID.
        /// </summary>
        public Guid StartServerAsyncTask(string typeName, object[] args, bool autoDispose, params IContext[] contexts)
        {
            IServiceTask service = (IServiceTask)TypeResolver.CreateInstance(typeName);
            AsyncTask task = new AsyncTask(Guid.NewGuid(), service, args, contexts);
            BeginTaskwithCheck(task);
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    service.Start(args, contexts);
                }
                catch (Exception ex)
                {
                    Logging.LogException("Server task " + typeName + " failed: {0}", ex);
                }
                finally
                {
                    TaskManager.EndTask(task.ID);
                    if (autoDispose && service is IDisposable)
                    {
                        ((IDisposable)service).Dispose();
                    }
                }
            });
            return task.ID;
        }
    }
}
