namespace ApplicationServer.Interfaces
{
    /// <summary>
    /// JobHistory.Status values a job sets on its run (missing application-server class, written from its callers).
    /// </summary>
    public static class JobStatus
    {
        public const short Success = 0;
        public const short Error = 1;
    }
}
