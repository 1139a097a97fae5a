/*
 * Turns a type name into a job instance. A JobFactoryAttribute on the resolved type hands creation
 * to a factory obtained from the composition root; otherwise the type is built through its
 * parameterless constructor.
 */
using System;
using System.Reflection;
using ApplicationServer.Interfaces.Jobs;
using Framework.Activation;
using cyviRix.JobEngine.CustomAttributes;
using Neo.Core;

namespace cyviRix.JobEngine.Jobs
{
    public class JobInstanceCreator: IJobInstanceCreator
    {
        private readonly ICompositionRoot _compositionRoot;

        public JobInstanceCreator(
            ICompositionRoot compositionRoot)
        {
            _compositionRoot = compositionRoot;
        }

        public IJobInstance CreateJobInstance(string jobInstanceAqn)
        {
            var reflectedType = TypeResolver.GetTypeWithPartialName(jobInstanceAqn, true);

            var customAttribute = reflectedType.GetCustomAttribute<JobFactoryAttribute>();
            if (customAttribute != null)
            {
                var jobFactory = customAttribute.GetJobFactory(_compositionRoot);
                return jobFactory.CreateJob(reflectedType);
            }

            Type type = reflectedType;
            const BindingFlags bindingAttr = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            object[] args = new object[0];
            // NonPublic in the binding flags lets a private or internal parameterless constructor
            // be used; the cast below throws InvalidCastException when the type is not an
            // IJobInstance.
            object instance = Activator.CreateInstance(type, bindingAttr, null, args, null);
            IJobInstance jobInstance = (IJobInstance) instance;
            return jobInstance;
        }
    }
}
