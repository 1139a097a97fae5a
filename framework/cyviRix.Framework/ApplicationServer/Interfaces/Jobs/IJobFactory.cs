using System;

namespace ApplicationServer.Interfaces.Jobs
{
    /// <summary>
    /// Creates the jobs of the classes that name it in their JobFactoryAttribute (missing application-server
    /// contract, written from its callers).
    /// </summary>
    public interface IJobFactory
    {
        IJobInstance CreateJob(Type jobType);
    }
}
