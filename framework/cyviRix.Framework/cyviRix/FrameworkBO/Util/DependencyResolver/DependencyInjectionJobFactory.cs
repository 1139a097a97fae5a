using System;
using ApplicationServer.Interfaces.Jobs;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.FrameworkBO.Util.DependencyResolver
{
    /// <summary>
    /// The job factory of the dependency-injection jobs (missing framework class, written from its callers): its job
    /// instance resolves the IDependencyInjectionJob from the composition root at each run and starts it with the
    /// schedule's parameters.
    /// </summary>
    public class DependencyInjectionJobFactory : IJobFactory
    {
        private readonly ICompositionRoot _compositionRoot;

        public DependencyInjectionJobFactory(ICompositionRoot compositionRoot)
        {
            _compositionRoot = compositionRoot;
        }

        public IJobInstance CreateJob(Type jobType)
        {
            return new DependencyInjectionJobInstance(_compositionRoot, jobType);
        }

        private class DependencyInjectionJobInstance : IJobInstance, IJobHost
        {
            private readonly ICompositionRoot _compositionRoot;
            private readonly Type _jobType;

            public DependencyInjectionJobInstance(ICompositionRoot compositionRoot, Type jobType)
            {
                _compositionRoot = compositionRoot;
                _jobType = jobType;
            }

            public string JobParams { get; private set; }

            public string StatusMessage
            {
                get { return string.Empty; }
            }

            public void StartJob(JobHistory eo, IDBContext dbContext, string sParams)
            {
                JobParams = sParams;
                ((IDependencyInjectionJob)_compositionRoot.GetInstance(_jobType)).Start(this);
            }
        }
    }
}
