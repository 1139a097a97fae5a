namespace ApplicationServer.Interfaces.Jobs
{
    /// <summary>
    /// A job built by the composition root with its dependencies, started by DependencyInjectionJobFactory's job
    /// instance (missing application-server contract, written from its callers).
    /// </summary>
    public interface IDependencyInjectionJob
    {
        void Start(IJobHost jobHost);
    }
}
