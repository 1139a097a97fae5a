namespace ApplicationServer.Interfaces.Jobs
{
    /// <summary>
    /// What a dependency-injection job gets from the engine that runs it (missing application-server contract,
    /// written from its callers).
    /// </summary>
    public interface IJobHost
    {
        /// <summary>The schedule's MethodParams.</summary>
        string JobParams { get; }
    }
}
