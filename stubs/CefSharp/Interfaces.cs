// Stand-in for CefSharp's browser, handler and callback interfaces: the members the code calls or implements explicitly.
using System;
using System.Collections.Specialized;
using System.Security.Cryptography.X509Certificates;

namespace CefSharp
{
    public interface IChromiumWebBrowserBase
    {
        event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
    }

    public interface IWebBrowser : IChromiumWebBrowserBase { }

    public interface IBrowser
    {
        void Reload(bool ignoreCache);
        void ShowDevTools();
    }

    public interface IRequest
    {
        /// <summary>
        /// Read-only here; CefSharp's IRequest.Url can also be set.
        /// </summary>
        string Url { get; }
        string ReferrerUrl { get; }
        TransitionType TransitionType { get; }
        NameValueCollection Headers { get; set; }
    }

    public interface IRequestHandler
    {
        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect);
        IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling);
        bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback);
    }

    public interface IResourceRequestHandler
    {
        CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback);
        IResourceHandler GetResourceHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request);
    }

    /// <summary>
    /// Empty here; CefSharp's interface declares the methods that produce a response.
    /// </summary>
    public interface IResourceHandler { }

    public interface IRequestCallback
    {
        void Continue(bool allow);
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }

    public interface IMenuModel
    {
        bool AddItem(CefMenuCommand commandId, string label);
        bool Clear();
    }

    public interface ISslInfo
    {
        X509Certificate2 X509Certificate { get; }
    }

    public interface ISelectClientCertificateCallback : IDisposable { }

    public interface IFrame { }
    public interface IAuthCallback { }
    public interface IBrowserSettings { }
    public interface IContextMenuParams { }
    public interface IDownloadItemCallback { }
    public interface IPopupFeatures { }
    public interface IWindowInfo { }
    public interface IRunContextMenuCallback { }
    public interface IDownloadHandler { }
    public interface ILifeSpanHandler { }
    public interface IContextMenuHandler { }
    public interface IFocusHandler { }
}
