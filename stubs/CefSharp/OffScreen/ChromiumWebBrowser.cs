// Stand-in for CefSharp.OffScreen's ChromiumWebBrowser: the same engine without a window; the browser is created at once.
using System;

namespace CefSharp.OffScreen
{
    public class ChromiumWebBrowser : IWebBrowser, IDisposable
    {
        private readonly BrowserCore core;

        public ChromiumWebBrowser(string address = "")
        {
            core = new BrowserCore(this, address);
            core.Create();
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
