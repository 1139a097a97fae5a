using CefSharp;

namespace ChromeBrowser
{
    public class CustomLifeSpanHandler : ILifeSpanHandler
    {
        /// <summary>
        /// Popups open with CEF's default behaviour in a new window, not inside this control.
        /// </summary>
        public bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            //Set newBrowser to null, return false to allow default behaviour
            newBrowser = null;
            return false;
        }

        public void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
        }

        // Called when we're closing, allow custom close logic, will be called on the CEF UI Thread
        // The default impl will allow windowless browsers to close (returns false)
        // and windowed browsers to call the default browser behaviour
        public bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            // Returning false lets the close proceed normally instead of cancelling it.
            return false;
        }

        public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
        }
    }
}
