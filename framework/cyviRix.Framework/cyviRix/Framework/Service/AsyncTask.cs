using System;
using cyviRix.Framework.Interfaces;

namespace cyviRix.Framework.Service
{
    /// <summary>
    /// A task the server runs in the background: a service task or job, with its arguments and contexts
    /// (missing framework class, written from its callers).
    /// </summary>
    public class AsyncTask
    {
        public AsyncTask(Guid id, object task, object[] parameters, IContext[] contexts)
        {
            ID = id;
            Task = task;
            Parameters = parameters;
            Contexts = contexts;
        }

        public Guid ID { get; private set; }
        public object Task { get; private set; }
        public object[] Parameters { get; private set; }
        public IContext[] Contexts { get; private set; }
        public Guid JobEngineID { get; set; }
        public string JobScheduleName { get; set; }
    }
}
