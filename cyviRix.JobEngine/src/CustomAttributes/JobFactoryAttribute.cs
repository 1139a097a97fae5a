/*
 * Marks a job class with the type of its job factory, which is resolved from a composition root
 * whenever it is requested.
 */
using ApplicationServer.Interfaces.Jobs;
using Neo.Core;
using System;

namespace cyviRix.JobEngine.CustomAttributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class JobFactoryAttribute : Attribute
    {
        private readonly Type _jobFactoryType;

        public JobFactoryAttribute(Type JobFactoryType)
        {
            _jobFactoryType = JobFactoryType;
        }

        public IJobFactory GetJobFactory(ICompositionRoot compositionRoot)
        {
            // The cast throws if the resolved instance does not implement IJobFactory.
            return (IJobFactory)compositionRoot.GetInstance(_jobFactoryType);
        }
    }
}
