namespace cyviRix.Prm.Client.Interfaces
{
    /// <summary>
    /// A browser control of the client (missing product interface, written from its implementer).
    /// </summary>
    public interface IControlPrmBrowser
    {
        IPrmForm ParentForm { get; set; }
        bool IsDisposed { get; }
        void CreateControl();
        bool doesAllowDebuging();
        void launchDebug();
    }
}
