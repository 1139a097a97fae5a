/*
 * Loads a single URL in an off-screen CefSharp browser created on a thread-pool thread, then
 * disposes that browser once loading ends. The returned task completes with true when loading
 * stops, or with false when a load error is raised. Both paths use TrySetResult, so whichever
 * event fires first decides the result. The nested request handler lets every navigation through
 * and gives each resource request a fresh CustomResourceRequestHandler, while the life-span
 * handler blocks popups.
 */
using System;
using System.Threading.Tasks;
using CefSharp;
using CefSharp.OffScreen;
using System.Security.Cryptography.X509Certificates;

namespace ChromeBrowser
{
    /// <summary>
    /// Helper methods for loading pages in an off-screen browser.
    /// </summary>
    public static class WindowlessBrowser
    {
        /// <summary>
        /// The task is returned at once; only the browser's event handlers complete it, never the
        /// Task.Run call itself.
        /// </summary>
        public static Task<bool> LoadSingleUrlThenClose(string url)
        {
            var resultTaskSource = new TaskCompletionSource<bool>();

            Task.Run(() =>
            {
                var browser = new ChromiumWebBrowser(url)
                {
                    RequestHandler = new SingleUrlRequestHandler(url),
                    LifeSpanHandler = new WindowlessLifeSpanHandler()
                };

                // LoadingStateChanged fires with IsLoading true when loading starts and false when
                // it ends; only the end triggers disposal.
                browser.LoadingStateChanged += async (sender, e) =>
                {
                    // Once loading has finished, close the browser...
                    if (!e.IsLoading)
                    {
                        // We need to run off of the main thread after dispatching our
                        // task queue in the LoadingStateChanged event 
                        await Task.Run(() =>
                        {
                            // The null-conditional call and the reset to null mean a later
                            // disposal attempt does nothing once the variable has been cleared.
                            browser?.Dispose();
                            browser = null;
                            resultTaskSource.TrySetResult(true);
                        });
                    }
                };

                browser.LoadError += async (sender, e) =>
                {
                    // The false result is set before disposal. If loading already completed the
                    // task with true, this call has no effect.
                    resultTaskSource.TrySetResult(false);
                    // We need to run off of the main thread after dispatching our
                    // task queue in the LoadError event so that the browser disposes
                    await Task.Run(() =>
                    {
                        browser?.Dispose();
                        browser = null;
                    });
                };
            });

            return resultTaskSource.Task;
        }

        private class SingleUrlRequestHandler : IRequestHandler
        {
            private readonly string _url;
            public SingleUrlRequestHandler(string url)
            {
                _url = url;
            }

            /// <summary>
            /// Returning false lets every navigation, including redirects, proceed.
            /// </summary>
            public bool OnBeforeBrowse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
            {
                return false;
            }

            public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser) { }

            public bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
            {
                return false;
            }

            public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
            {
                // A new handler is created for each request, so it carries no headers or content
                // set elsewhere, unlike PrmChromeBrowser's shared instance.
                return new CustomResourceRequestHandler();
            }

            public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
            {
                // To be used when you want to provide custom authentication for a Url
                return false;
            }

            public bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
            {
                // Returning false means no certificate error is overridden here.
                return false;
            }

            private static bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
            {
                callback?.Dispose();
                return false;
            }

            public void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath) { }

            /// <summary>
            /// The explicit interface member forwards to the private static method, which disposes
            /// the callback and selects no certificate.
            /// </summary>
            bool IRequestHandler.OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
            {
                return OnSelectClientCertificate(browserControl, browser, isProxy, host, port, certificates, callback);
            }

            public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status) { }

            public bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
            {
                return false;
            }

            public void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser) { }
        }

        public class WindowlessLifeSpanHandler : ILifeSpanHandler
        {
            /// <summary>
            /// Returning true cancels the popup, and newBrowser is set to null because the out
            /// parameter must be assigned.
            /// </summary>
            public bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
            {
                newBrowser = null;

                // Stop the new window from opening.
                return true;
            }

            public void OnAfterCreated(IWebBrowser browserControl, IBrowser browser) { }

            /// <summary>
            /// Returning false lets the default close sequence proceed.
            /// </summary>
            public bool DoClose(IWebBrowser browserControl, IBrowser browser)
            {
                return false;
            }

            public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser) { }
        }
    }
}
