// Stand-in for the Chromium engine behind both ChromiumWebBrowser flavours. It renders nothing and runs no script: it runs each
// navigation in turn on its own task, asking the handlers as CEF does, fetches http(s)/file content, serves registered custom
// schemes through the resource handler, follows redirects and raises the browser's events with the browser as sender.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace CefSharp
{
    internal sealed class BrowserCore : IBrowser
    {
        private static readonly string[] BuiltInSchemes = { "http", "https", "file", "about", "data" };

        private readonly IWebBrowser owner;
        private readonly object gate = new object();
        private Task queue = Task.FromResult(true);
        private bool created;
        private volatile bool disposed;

        public BrowserCore(IWebBrowser owner, string address)
        {
            this.owner = owner;
            Address = address;
        }

        public IRequestHandler RequestHandler { get; set; }
        public string Address { get; private set; }
        public bool IsBrowserInitialized { get; private set; }
        public string Source { get; private set; }

        public event EventHandler IsBrowserInitializedChanged;
        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<LoadErrorEventArgs> LoadError;

        public bool HasLoadHandlers { get { return LoadingStateChanged != null && LoadError != null; } }

        /// <summary>Creates the browser (once) and then loads the address it was given, as CEF does after creation.</summary>
        public void Create()
        {
            lock (gate)
            {
                if (created)
                {
                    return;
                }
                created = true;
            }
            Post(() =>
            {
                IsBrowserInitialized = true;
                IsBrowserInitializedChanged?.Invoke(owner, EventArgs.Empty);
                if (!string.IsNullOrEmpty(Address))
                {
                    Navigate(Address);
                }
            });
        }

        public void Load(string url)
        {
            if (!IsBrowserInitialized)
            {
                // Before creation the address is only remembered; creation loads it.
                Address = url;
                return;
            }
            Post(() => Navigate(url));
        }

        public void Reload(bool ignoreCache)
        {
            // ignoreCache is ignored here; in CEF, true reloads the page without using the cache.
            Load(Address);
        }

        // DevTools is a window of the real engine; there is none here.
        public void ShowDevTools() { }

        public void Dispose()
        {
            // This only stops queued work and later events; CEF also closes the browser itself.
            disposed = true;
        }

        private void Post(Action action)
        {
            lock (gate)
            {
                queue = queue.ContinueWith(t => { if (!disposed) action(); }, TaskScheduler.Default);
            }
        }

        private void Navigate(string url)
        {
            var request = new Request { Url = url, TransitionType = TransitionType.Explicit };
            if (RequestHandler != null && RequestHandler.OnBeforeBrowse(owner, this, null, request, false, false))
            {
                return;
            }
            LoadingStateChanged?.Invoke(owner, new LoadingStateChangedEventArgs(true));
            try
            {
                Fetch(request);
            }
            catch (Exception ex)
            {
                // A request cancelled in OnBeforeResourceLoad is reported as Failed here; CEF
                // reports Aborted.
                var code = ex is NotSupportedException ? CefErrorCode.UnknownUrlScheme : CefErrorCode.Failed;
                LoadError?.Invoke(owner, new LoadErrorEventArgs(code, ex.Message));
            }
            if (!disposed)
            {
                LoadingStateChanged?.Invoke(owner, new LoadingStateChangedEventArgs(false));
            }
        }

        private void Fetch(Request request)
        {
            var scheme = new Uri(request.Url).Scheme;
            var registered = Cef.Settings?.CefCustomSchemes.Any(s => string.Equals(s.SchemeName, scheme, StringComparison.OrdinalIgnoreCase)) == true;
            if (!registered && !BuiltInSchemes.Contains(scheme))
            {
                throw new NotSupportedException("Unknown URL scheme: " + scheme);
            }

            var disableDefaultHandling = false;
            var handler = RequestHandler?.GetResourceRequestHandler(owner, this, null, request, true, false, null, ref disableDefaultHandling);
            if (handler != null && handler.OnBeforeResourceLoad(owner, this, null, request, null) != CefReturnValue.Continue)
            {
                throw new WebException("Request cancelled: " + request.Url);
            }
            var resource = handler?.GetResourceHandler(owner, this, null, request) as ResourceHandler;
            if (resource != null)
            {
                Commit(request.Url, resource.Stream);
                return;
            }
            if (registered)
            {
                throw new NotSupportedException("Nothing serves " + request.Url);
            }

            var web = WebRequest.Create(request.Url);
            var headers = request.Headers;
            foreach (string key in headers)
            {
                web.Headers[key] = headers[key];
            }
            var http = web as HttpWebRequest;
            if (http != null)
            {
                http.AllowAutoRedirect = false;
                // With no UserAgent set, requests go without one; CEF sends its default Chromium
                // user agent.
                http.UserAgent = Cef.Settings?.UserAgent;
            }
            using (var response = GetResponse(web))
            {
                var status = (int?)(response as HttpWebResponse)?.StatusCode;
                var location = response.Headers["Location"];
                if (status >= 300 && status < 400 && location != null)
                {
                    var next = new Request { Url = new Uri(new Uri(request.Url), location).ToString(), ReferrerUrl = request.Url, TransitionType = request.TransitionType };
                    if (RequestHandler != null && RequestHandler.OnBeforeBrowse(owner, this, null, next, false, true))
                    {
                        throw new WebException("Redirect cancelled: " + next.Url);
                    }
                    Fetch(next);
                    return;
                }
                Commit(request.Url, response.GetResponseStream());
            }
        }

        private static WebResponse GetResponse(WebRequest web)
        {
            try
            {
                return web.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // An HTTP error status is still a loaded page.
                return ex.Response;
            }
        }

        private void Commit(string url, Stream content)
        {
            using (var reader = new StreamReader(content))
            {
                Source = reader.ReadToEnd();
            }
            if (Address != url)
            {
                Address = url;
                AddressChanged?.Invoke(owner, new AddressChangedEventArgs(url));
            }
        }
    }
}
