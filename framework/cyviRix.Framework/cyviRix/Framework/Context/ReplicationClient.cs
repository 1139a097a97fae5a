namespace cyviRix.Framework.Context
{
    /// <summary>
    /// A server this application server replicates to (missing framework class, written from its callers).
    /// </summary>
    public class ReplicationClient
    {
        public PRMServerContext Server { get; set; }
    }
}
