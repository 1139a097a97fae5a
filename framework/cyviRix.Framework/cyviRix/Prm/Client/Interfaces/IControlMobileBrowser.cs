namespace cyviRix.Prm.Client.Interfaces
{
    /// <summary>
    /// The web application's page shown in a browser control (missing product interface, written from its callers).
    /// </summary>
    public interface IControlMobileBrowser
    {
        void ReloadCurrentPage();
    }
}
