/*
 * Hosts a CefSharp Chromium browser inside a WinForms user control and serves as that browser's
 * own request handler. Setup builds the ChromiumWebBrowser from the constructor's
 * AdditionalParameters, attaches custom menu, life-span, download and focus handlers, and adds the
 * browser as a child control once the window handle exists. URL navigation and in-memory HTML or
 * PDF content both wait until the browser is initialized before loading. In-memory content and
 * extra headers are kept in one shared CustomResourceRequestHandler, which the browser then
 * fetches through that handler's custom schemes. Browser events are re-raised to outside
 * subscribers, and optional debug events write console, status and load-error messages to a log.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using CefSharp;
using CefSharp.WinForms;
using cyviRix.Prm.Client.UI.BaseControls;
using cyviRix.Prm.Client.Interfaces;
using cyviRix.Framework.Util;
using cyviRix.Prm.Client.Data;
using System.Security.Cryptography.X509Certificates;
using log4net.Core;

namespace ChromeBrowser
{
    public class PrmChromeBrowser : PrmDOUserControl, IRequestHandler, IControlPrmBrowser
    {
        public enum SchemeType
        {
            None,
            Html,
            Pdf
        }

        /// <summary>
        /// Created once in Setup, which the constructor always calls, and disposed in Dispose;
        /// Address and most methods dereference it without a null check.
        /// </summary>
        private ChromiumWebBrowser browser = null;
        /// <summary>
        /// Holds the last requested navigation target. LoadHtml and LoadPdf clear it, and the
        /// deferred load in Browser_IsBrowserInitializedChanged reads it, so the last NavigateToUrl
        /// call made before initialization is the URL that gets loaded.
        /// </summary>
        private string _url;

        /// <summary>
        /// Set together with _debugCallback by UpdateDebuging and read back through the
        /// IControlPrmBrowser debug methods.
        /// </summary>
        private bool _allowDebuging;
        private Action _debugCallback;

        // For storage of headers
        protected CustomResourceRequestHandler _requestHandler;

        /// <summary>
        /// Setup replaces a null value with a default instance, so its properties can be read
        /// safely after construction.
        /// </summary>
        public AdditionalParameters _additionalParameters; 

        private string _loggingName;

        /// <summary>
        /// These are public delegate fields rather than events, so outside code may assign them
        /// directly; the private Browser_* handlers forward to them.
        /// </summary>
        public EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public EventHandler<JavascriptMessageReceivedEventArgs> JavascriptMessageReceived;
        public bool IsCefSupportMode { get; set; }
        public IControlMobileBrowser MobileBrowser { get; set; }
        public event EventHandler Navigated;
        public event RedirectNotification Redirected;
        public event EventHandler AddressChanged;
        public string Address
        {
            get
            {
                return browser.Address;
            }
        }

        /// <summary>
        /// Options passed to the constructor. InitialUrl defaults to empty. A non-null
        /// PdfDownloadCallback selects the download handler constructor that takes a callback. A
        /// non-null OnBeforeBrowseCallback takes over OnBeforeBrowse entirely.
        /// </summary>
        public class AdditionalParameters
        {
            public Action PdfDownloadCallback { get; set; }
            public string InitialUrl { get; set; } = string.Empty;
            public Func<IWebBrowser, IBrowser, IFrame, IRequest, bool, bool, bool> OnBeforeBrowseCallback { get; set; }
        }

        /// <summary>
        /// Copies three properties from the request in its constructor, so subscribers to
        /// Redirected never need to hold the IRequest itself.
        /// </summary>
        public class RedirectArguments
        {
            public RedirectArguments(IRequest request)
            {
                ReferrerUrl = request.ReferrerUrl;
                Url = request.Url;
                TransitionType = request.TransitionType;
            }

            public string ReferrerUrl { get; private set; }
            public string Url { get; private set; }
            public TransitionType TransitionType { get; private set; }
        }

        public delegate void RedirectNotification(object sender, RedirectArguments re);

        public PrmChromeBrowser(AdditionalParameters additionalParameters = null)
        {
            InitializeComponent();
            _additionalParameters = additionalParameters;
            Setup();
        }

        /// <summary>
        /// Must run before any other member touches browser or _requestHandler; the constructor
        /// calls it right after InitializeComponent.
        /// </summary>
        private void Setup()
        {
            if (_additionalParameters == null)
            {
                _additionalParameters = new AdditionalParameters();
            }

            _url = _additionalParameters.InitialUrl;
            Dock = System.Windows.Forms.DockStyle.Fill;

            // One instance serves every request, because GetResourceRequestHandler returns it each
            // time. Headers from SetHeader and content from SetEncodedHtml and SetEncodedPdf
            // therefore all live here.
            _requestHandler = new CustomResourceRequestHandler();

            // RequestHandler = this routes every browse decision, certificate error and
            // resource-handler lookup to the IRequestHandler members of this class.
            browser = new ChromiumWebBrowser(_url)
            {
                RequestHandler = this,
                MenuHandler = new CustomMenuHandler(this),
                LifeSpanHandler = new CustomLifeSpanHandler(),
                DownloadHandler = _additionalParameters?.PdfDownloadCallback == null ? (IDownloadHandler)new CustomDownloadHandler() : new CustomDownloadHandler(_additionalParameters.PdfDownloadCallback),
                Dock = System.Windows.Forms.DockStyle.Fill,
                FocusHandler = new CustomFocusHandler(this)
            };

            // Permit JS Binding
            browser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;

            // Keep js identifiers as they are instead of the default camel case conversion
            browser.JavascriptObjectRepository.NameConverter = new NoConversionJavascriptNameConverter();
            browser.JavascriptMessageReceived += Browser_JavascriptMessageReceived;

            browser.LoadingStateChanged += Browser_LoadingStateChanged;

            // BeginInvoke needs a window handle. Without one, adding the browser is deferred to
            // HandleCreated; with one, the add is queued to the UI thread.
            if (!this.IsHandleCreated)
            {
                this.HandleCreated += Control_HandleCreated;
            }
            else
            {
                BeginInvoke(new Action(() => { Controls.Add(browser); }));
            }

            browser.AddressChanged += Browser_AddressChanged;
        }

        /// <summary>
        /// Zoom is reapplied on every loading state change, at both start and end, so each page
        /// picks up the current application zoom factor before the change is forwarded.
        /// </summary>
        private void Browser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            browser.SetZoomLevel(PrmApplication.NewDralanoZoomFactor);
            LoadingStateChanged?.Invoke(sender, e);
        }

        private void Browser_JavascriptMessageReceived(object sender, JavascriptMessageReceivedEventArgs e)
        {
            JavascriptMessageReceived?.Invoke(sender, e);
        }

        /// <summary>
        /// Set an additional header to be included during page requests to the matching base URL.
        /// </summary>
        /// <param name="baseUrl">The base URL used to test Url matches in order to apply the header</param>
        /// <param name="headerKey">Header to add</param>
        /// <param name="headerValue">Value for added header</param>
        public void SetHeader(string baseUrl, string headerKey, string headerValue)
        {
            // Delegates to the shared handler, so the header applies to every later request that
            // handler matches against baseUrl.
            _requestHandler.AddHeader(baseUrl, headerKey, headerValue);
        }

        public void ClearHeaderUrl(string baseUrl)
        {
            _requestHandler.ClearUrl(baseUrl);
        }

        /// <summary>
        /// The event is re-raised with this control as sender, whereas LoadingStateChanged passes
        /// on the inner browser's sender unchanged.
        /// </summary>
        private void Browser_AddressChanged(object sender, AddressChangedEventArgs e)
        {
            AddressChanged?.Invoke(this, e);
        }

        /// <summary>
        ///  This is being called by framework when Load method is called.
        ///  Override the base class, calling the base class first.
        /// </summary>
        public override void LoadData()
        {
            base.LoadData();
        }

        /// <summary>
        /// Does nothing before initialization, because Browser_LoadingStateChanged applies the zoom
        /// on the first load anyway. Reload(true) bypasses the cache.
        /// </summary>
        public void SetDralanoInterfaceZoom()
        {
            if (browser.IsBrowserInitialized)
            {
                browser.SetZoomLevel(PrmApplication.NewDralanoZoomFactor);
                browser.Reload(true);
            }
        }

        /// <summary>
        /// The handler unsubscribes itself, so the browser is added only for the first handle
        /// creation and not again if the handle is recreated.
        /// </summary>
        private void Control_HandleCreated(object sender, EventArgs e)
        {
            BeginInvoke(new Action(() => { Controls.Add(browser); }));
            this.HandleCreated -= Control_HandleCreated;
        }

        /// <summary>
        /// From another thread the action is queued with BeginInvoke and may run after this method
        /// returns; on the UI thread it runs synchronously.
        /// </summary>
        public void InvokeOnUiThreadIfRequired(Action action)
        {
            if (InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        public ChromiumWebBrowser Browser
        {
            get { return this.browser; }
        }

        /// <summary>
        /// Delegates to MobileBrowser and does nothing when that is unset; the inner Chromium
        /// browser is never touched here.
        /// </summary>
        public void ReloadPage()
        {
            if (this.MobileBrowser == null)
                return;

            MobileBrowser.ReloadCurrentPage();
        }

        /// <summary>
        /// Load a chunk of HTML into the browser for display
        /// </summary>
        /// <param name="html">The HTML to load</param>
        /// <returns></returns>
        public async Task<bool> LoadHtml(string html)
        {
            // The URL is cleared so a pending deferred navigation loads an empty address instead
            // of overriding this content.
            _url = string.Empty;
            return await LoadEncodedData(() => { SetEncodedHtml(html); });
        }

        /// <summary>
        /// Load PDF data into the browser for display
        /// </summary>
        /// <param name="pdf">The PDF data to render</param>
        /// <returns></returns>
        public async Task<bool> LoadPdf(byte[] pdf)
        {
            _url = string.Empty;
            return await LoadEncodedData(() => { SetEncodedPdf(pdf); });
        }

        public void Print()
        {
            browser.Print();
        }

        /// <summary>
        /// Returns a task that completes with true once loadCallback has run; no false result is
        /// ever set. When the browser is not yet initialized, the handler ignores change
        /// notifications where initialization is still false. On the first true notification it
        /// unsubscribes itself, which is why the variable is declared as null first, and then runs
        /// the callback.
        /// </summary>
        protected async Task<bool> LoadEncodedData(Action loadCallback)
        {
            var resultTaskSource = new TaskCompletionSource<bool>();

            if (!browser.IsBrowserInitialized)
            {
                EventHandler initializedHandler = null;
                initializedHandler = (s, e) =>
                {
                    if (!browser.IsBrowserInitialized)
                    {
                        return;
                    }

                    browser.IsBrowserInitializedChanged -= initializedHandler;
                    loadCallback();

                    resultTaskSource.TrySetResult(true);
                };
                browser.IsBrowserInitializedChanged += initializedHandler;
            }
            else
            {
                loadCallback();
                resultTaskSource.TrySetResult(true);
            }

            return await resultTaskSource.Task;
        }

        /// <summary>
        /// The content is stored before Load so it is already in place when the custom-scheme
        /// request arrives. Unlike LoadHtml, this method does not wait for initialization.
        /// </summary>
        public void SetEncodedHtml(string htmlData)
        {
            _requestHandler.SetHtml(htmlData);
            browser.Load($"{CustomResourceRequestHandler.HtmlScheme}://x");
        }

        public void SetEncodedPdf(byte[] pdfData)
        {
            _requestHandler.SetPdf(pdfData);
            browser.Load($"{CustomResourceRequestHandler.PdfScheme}://x");
        }

        /// <summary>
        /// Enhanced console logging for further diagnostics.
        /// </summary>
        /// <param name="name">Name used when logging</param>
        public void SetupBrowserDebugEvents(string name)
        {
            // Each call adds another subscription, so calling it twice logs every message twice.
            // The name is used as a prefix on each log line.
            _loggingName = name;
            this.Browser.ConsoleMessage += Browser_ConsoleMessage;
            this.Browser.LoadError += Browser_LoadError;
            this.Browser.StatusMessage += Browser_StatusMessage;
        }

        private void Browser_StatusMessage(object sender, StatusMessageEventArgs e)
        {
            // Every failure is swallowed, so logging problems never escape into CefSharp's event
            // dispatch.
            try
            {
                if (!string.IsNullOrEmpty(e.Value))
                {
                    var message = _loggingName + "  Status Message: " + e.Value;
                    Logging.GetLogger("CefConsole", Level.Info).Info(message);
                }
            }
            catch { }
        }

        private void Browser_LoadError(object sender, LoadErrorEventArgs e)
        {
            try
            {
                var message = _loggingName + "  ERROR CODE: " + e.ErrorCode.ToString() + " (" + e.ErrorText + ")";
                Logging.GetLogger("CefConsole", Level.Info).Info(message);
            }
            catch { }
        }

        private void Browser_ConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
            try
            {
                // This exact console message is dropped without being logged.
                if (e.Message == "DralanoCache-Lists-Http")
                    return;

                var message = "";
                // A bare "[object Object]" is logged with the source line number added and tagged
                // as a possible load error; all other messages are logged with the source only.
                if (e.Message == "[object Object]")
                    message = _loggingName + "[Possible load error]  Message: " + e.Message + " (" + e.Source + ":" + e.Line.ToString() + ")";
                else
                    message = _loggingName + "  Message: " + e.Message + " (" + e.Source + ")";

                Logging.GetLogger("CefConsole", Level.Info).Info(message);
            }
            catch { }
        }

        /// <summary>
        /// Updates both the stored option and the live download handler. If the browser's handler
        /// is not a CustomDownloadHandler, the cast yields null and only the stored option changes.
        /// </summary>
        public void UpdatePdfDownloadCallback(Action callback)
        {
            _additionalParameters.PdfDownloadCallback = callback;

            var downloadHandler = browser.DownloadHandler as CustomDownloadHandler;
            if (downloadHandler != null)
            {
                downloadHandler.CallbackOverride = _additionalParameters.PdfDownloadCallback;
            }
        }

        /// <summary>
        /// Returns false when the load is deferred until initialization and true when it loads
        /// immediately.
        /// </summary>
        public bool NavigateToUrl(string url)
        {
            _url = url;

            if (!browser.IsBrowserInitialized)
            {
                browser.IsBrowserInitializedChanged += Browser_IsBrowserInitializedChanged;
                return false;
            }
            else
            {
                browser.Load(url);
            }

            return true;
        }

        /// <summary>
        /// Change notifications that still report an uninitialized browser are ignored; only the
        /// first initialized one loads _url.
        /// </summary>
        private void Browser_IsBrowserInitializedChanged(object sender, EventArgs e)
        {
            if (!browser.IsBrowserInitialized)
            {
                return;
            }
            else
            {
                browser.IsBrowserInitializedChanged -= Browser_IsBrowserInitializedChanged;
                browser.Load(this._url);
                // Navigated is raised only on this deferred path, not when NavigateToUrl loads
                // immediately.
                OnNavigated(new EventArgs());
            }
        }

        protected virtual void OnNavigated(EventArgs e)
        {
            // The delegate is copied to a local so that an unsubscribe between the null check and
            // the call cannot make it null.
            EventHandler handler = Navigated;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #region Debug 

        public void UpdateDebuging(bool allowDebugging, Action callback)
        {
            _allowDebuging = allowDebugging;
            _debugCallback = callback;
        }

        // IControlPrmBrowser interface
        public bool doesAllowDebuging()
        {
            return _allowDebuging;
        }

        // IControlPrmBrowser interface
        public void launchDebug()
        {
            // UpdateDebuging must already have supplied a callback, because it is invoked without
            // a null check.
            _debugCallback();
        }

        #endregion

        #region IControlPrmBrowser Interface
        /// <summary>
        /// The setter uses an as-cast, so any IPrmForm that is not a PrmForm is stored as null.
        /// </summary>
        public IPrmForm ParentForm
        {
            get { return base.ParentForm; }
            set { base.ParentForm = value as PrmForm; }
        }
        #endregion

        #region IRequestHandler
        /// <summary>
        /// Returning false lets the navigation continue. When OnBeforeBrowseCallback is set, its
        /// result decides and Redirected is not raised. Otherwise Redirected is raised only for
        /// redirects, and it cannot cancel them.
        /// </summary>
        public virtual bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            if (_additionalParameters?.OnBeforeBrowseCallback != null)
            {
                return _additionalParameters.OnBeforeBrowseCallback.Invoke(chromiumWebBrowser, browser, frame, request, userGesture, isRedirect);
            }
            else if (isRedirect && Redirected != null)
            {
                this.Redirected(this, new RedirectArguments(request));
            }

            return false;
        }

        public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser) { }

        public bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            return false;
        }

        /// <summary>
        /// The same shared handler is returned for every request, whether it is a navigation, a
        /// download or a subresource.
        /// </summary>
        public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return _requestHandler;
        }

        public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            return false;
        }

        /// <summary>
        /// A certificate error is overridden only when the code is CertAuthorityInvalid, the
        /// request host matches PrmWebIndexUrl, and the certificate's chain builds locally. Every
        /// other case returns false. A URL that cannot be parsed shows a message box and returns
        /// false.
        /// </summary>
        public bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            Uri requestUri;
            try
            {
                requestUri = new Uri(requestUrl);
            }
            catch
            {
                string msg = "Error converting request Url to Uri: " + requestUrl;
                Logging.GetLogger("CefConsole", Level.Info).Info(msg);
                Logging.GetLogger("Prm.Client", Level.Info).Info(msg);
                System.Windows.Forms.MessageBox.Show(msg);
                return false;
            }

            Uri expectedUri;
            try
            {
                expectedUri = new Uri(MobileSetup.PrmWebIndexUrl);
            }
            catch
            {
                string msg = "Error converting expected Url to Uri: " + MobileSetup.PrmWebIndexUrl;
                Logging.GetLogger("CefConsole", Level.Info).Info(msg);
                Logging.GetLogger("Prm.Client", Level.Info).Info(msg);
                System.Windows.Forms.MessageBox.Show(msg);
                return false;
            }

            bool isTheRequestTarget = Uri.Compare(requestUri, expectedUri, UriComponents.Host, UriFormat.SafeUnescaped, StringComparison.InvariantCulture) == 0;

            if (errorCode == CefErrorCode.CertAuthorityInvalid && isTheRequestTarget)
            {
                // Revocation checking is switched off, so Build judges only the chain against the
                // machine's trust stores.
                X509Chain x509Chain = new X509Chain()
                {
                    ChainPolicy = { RevocationMode = X509RevocationMode.NoCheck }
                };
                if (x509Chain.Build(sslInfo.X509Certificate))
                {
                    callback.Continue(allow: true);
                    return true;
                }
            }

            Logging.GetLogger("CefConsole", Level.Info).Info(String.Format("OnCertificateError errorCode: {0}", errorCode));
            return false;
        }

        /// <summary>
        /// The explicit interface member forwards to a protected virtual method, so subclasses can
        /// override client certificate selection.
        /// </summary>
        bool IRequestHandler.OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            return OnSelectClientCertificate(browserControl, browser, isProxy, host, port, certificates, callback);
        }

        /// <summary>
        /// The callback is disposed and false is returned, so this handler selects no client
        /// certificate.
        /// </summary>
        protected virtual bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            callback?.Dispose();
            return false;
        }

        public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status) { }
        public void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser) { }
        #endregion

        #region IControlPrmBrowser Interface

        /// <summary>
        /// The browser is removed from Controls before it is disposed. This happens even when
        /// disposing is false, whereas components are released only on an explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (browser != null)
            {
                if (this.Controls != null)
                {
                    this.Controls.Remove(browser);
                }

                browser.Dispose();
            }

            base.Dispose(disposing);
        }

        bool IControlPrmBrowser.IsDisposed { get { return IsDisposed; } }

        void IControlPrmBrowser.CreateControl()
        {
            CreateControl();
        }
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PrmChromeBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "PrmChromeBrowser";
            this.ResumeLayout(false);

        }
    }
}
