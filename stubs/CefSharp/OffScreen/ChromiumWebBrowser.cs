// Stand-in for CefSharp.OffScreen's ChromiumWebBrowser: the same engine without a window. The browser is created
// asynchronously, as the real engine's is: creation, and the first load of the address, wait until the creator has attached
// its LoadingStateChanged and LoadError handlers (a second at most), so handlers attached right after the constructor see it.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CefSharp.OffScreen
{
    public class ChromiumWebBrowser : IWebBrowser, IDisposable
    {
        private readonly BrowserCore core;

        public ChromiumWebBrowser(string address = "")
        {
            core = new BrowserCore(this, address);
            Task.Run(() => { SpinWait.SpinUntil(() => core.HasLoadHandlers, 1000); core.Create(); });
        }

        public IRequestHandler RequestHandler { get { return core.RequestHandler; } set { core.RequestHandler = value; } }
        public ILifeSpanHandler LifeSpanHandler { get; set; }

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged { add { core.LoadingStateChanged += value; } remove { core.LoadingStateChanged -= value; } }
        public event EventHandler<LoadErrorEventArgs> LoadError { add { core.LoadError += value; } remove { core.LoadError -= value; } }

        public void Dispose()
        {
            core.Dispose();
        }
    }
}
