namespace cyviRix.Prm.Client.Interfaces
{
    /// <summary>
    /// A client form (missing product interface, written from its callers).
    /// </summary>
    public interface IPrmForm
    {
    }
}
