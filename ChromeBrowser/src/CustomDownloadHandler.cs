/*
 * Allows every download. If an override action is set, it runs that action and disposes the
 * callback without calling Continue, so no save location is chosen. Otherwise it continues the
 * download under the suggested file name with the save dialog shown. The override can be replaced
 * or cleared at any time through CallbackOverride, and each new download reads the current value.
 */
using CefSharp;
using System;

namespace ChromeBrowser
{
    public class CustomDownloadHandler : IDownloadHandler
    {
        private Action _callbackOverride;

        public CustomDownloadHandler()
        {
            _callbackOverride = null;
        }

        public CustomDownloadHandler(Action callbackOverride)
        {
            _callbackOverride = callbackOverride;
        }

        public bool CanDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod)
        {
            // All downloads are allowed.
            return true;
        }
        public void OnBeforeDownload(
            IWebBrowser chromiumWebBrowser,
            IBrowser browser,
            DownloadItem downloadItem,
            IBeforeDownloadCallback callback)
        {

            if (_callbackOverride != null)
            {
                // The callback is disposed after the action returns, even if the action throws.
                using (callback)
                {
                    //Perform action
                    _callbackOverride();
                }
            }
            else
            {
                // An already disposed callback can no longer be continued, so it is left alone.
                if (callback.IsDisposed)
                {
                    return;
                }

                using (callback)
                {
                    // Passing true shows the Save As dialog, prefilled with the suggested name.
                    callback.Continue(downloadItem.SuggestedFileName, true);
                }
            }

        }

        public void OnDownloadUpdated(
            IWebBrowser chromiumWebBrowser,
            IBrowser browser,
            DownloadItem downloadItem,
            IDownloadItemCallback callback)
        {
            // Not interested in the current download progress.
        }

        /// <summary>
        /// Setting this to null restores the default save dialog for later downloads.
        /// </summary>
        public Action CallbackOverride { get => _callbackOverride; set => _callbackOverride = value; }
    }
}
