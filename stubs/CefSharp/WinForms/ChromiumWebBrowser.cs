// Stand-in for CefSharp.WinForms' ChromiumWebBrowser: a real WinForms control that draws nothing; the browser is created
// once the control has a window handle, and BrowserCore runs its navigations.
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly BrowserCore core;

        public ChromiumWebBrowser(string address)
        {
            core = new BrowserCore(this, address);
        }

        public IRequestHandler RequestHandler { get { return core.RequestHandler; } set { core.RequestHandler = value; } }
        public IContextMenuHandler MenuHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public IFocusHandler FocusHandler { get; set; }
        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();
        public string Address { get { return core.Address; } }
        public bool IsBrowserInitialized { get { return core.IsBrowserInitialized; } }

        public event EventHandler IsBrowserInitializedChanged { add { core.IsBrowserInitializedChanged += value; } remove { core.IsBrowserInitializedChanged -= value; } }
        public event EventHandler<AddressChangedEventArgs> AddressChanged { add { core.AddressChanged += value; } remove { core.AddressChanged -= value; } }
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged { add { core.LoadingStateChanged += value; } remove { core.LoadingStateChanged -= value; } }
        public event EventHandler<LoadErrorEventArgs> LoadError { add { core.LoadError += value; } remove { core.LoadError -= value; } }

        // Raised by page scripts, which do not run here.
        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;
        public event EventHandler<StatusMessageEventArgs> StatusMessage;
        public event EventHandler<JavascriptMessageReceivedEventArgs> JavascriptMessageReceived;

        public void Load(string url)
        {
            core.Load(url);
        }

        public void Reload(bool ignoreCache)
        {
            core.Reload(ignoreCache);
        }

        // Zoom and printing act on the rendered page, which the stand-in does not have.
        public void SetZoomLevel(double zoomLevel) { }

        public void Print() { }

        /// <summary>The text of the document last loaded.</summary>
        public Task<string> GetSourceAsync()
        {
            return Task.FromResult(core.Source);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            core.Create();
        }

        protected override void Dispose(bool disposing)
        {
            core.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace CefSharp.WinForms.Internals
{
    public class DefaultFocusHandler : IFocusHandler { }
}
