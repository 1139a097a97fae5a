namespace ApplicationServer.Interfaces.Jobs
{
    /// <summary>
    /// Creates a job from its assembly-qualified name (missing application-server contract, written from its callers).
    /// </summary>
    public interface IJobInstanceCreator
    {
        IJobInstance CreateJobInstance(string jobInstanceAqn);
    }
}
