/*
 * Replaces the page context menu. OnBeforeContextMenu clears the default items and adds DevTools,
 * Reload and Open in Default Browser when the parent allows debugging, only DevTools in support
 * mode, and no items otherwise. The command ids chosen there are handled in OnContextMenuCommand.
 * For Reload, that method reloads the page and subscribes OnLoadingStateChanged, which
 * unsubscribes itself and calls the parent's ReloadPage once loading finishes.
 */
using CefSharp;

namespace ChromeBrowser
{
    public class CustomMenuHandler : IContextMenuHandler
    {
        /// <summary>
        /// The custom ids sit inside CEF's reserved custom range, two from its start and one from
        /// its end.
        /// </summary>
        private const CefMenuCommand ShowDevToolsCommand = CefMenuCommand.CustomFirst + 1;
        private const CefMenuCommand ReloadPageCommand = CefMenuCommand.CustomFirst + 2;
        private const CefMenuCommand OpenInDefaultBrowserCommand = CefMenuCommand.CustomLast - 1;

        private PrmChromeBrowser _parent;
        /// <summary>
        /// With no parent, the menu is always cleared to nothing.
        /// </summary>
        public CustomMenuHandler() { }
        public CustomMenuHandler(PrmChromeBrowser parent)
        {
            _parent = parent;
        }

        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            model.Clear();
            // The debugging check takes precedence, so support mode only matters when debugging is
            // off.
            if (_parent != null && _parent.doesAllowDebuging())
            {
                model.AddItem(ShowDevToolsCommand, "Show DevTools");
                model.AddItem(ReloadPageCommand, "Reload Page");
                model.AddItem(OpenInDefaultBrowserCommand, "Open in Default Browser");
            }
            else if (_parent != null && _parent.IsCefSupportMode)
            {
                model.AddItem(ShowDevToolsCommand, "Show DevTools");
            }
        }

        public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            if (commandId == ShowDevToolsCommand)
            {
                browser.ShowDevTools();

            }
            else if (commandId == ReloadPageCommand)
            {
                // Passing false reloads without bypassing the cache. The handler is then hooked so
                // ReloadPage runs after this reload finishes.
                browser.Reload(false);
                ((IChromiumWebBrowserBase)browserControl).LoadingStateChanged += OnLoadingStateChanged;
            }
            else if (commandId == OpenInDefaultBrowserCommand)
            {
                // The debugging check is repeated when the command runs.
                if (_parent != null && _parent.doesAllowDebuging())
                {
                    _parent.launchDebug();
                }
            }
            // Returns false for every command, including the custom ones.
            return false;
        }

        private void OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            //Wait for the Page to finish loading
            if (!e.IsLoading)
            {
                var browser = sender as IWebBrowser;
                if (browser != null)
                {
                    // Unsubscribes so that later page loads do not call ReloadPage again.
                    browser.LoadingStateChanged -= OnLoadingStateChanged;
                }
                if (_parent != null)
                {
                    _parent.ReloadPage();
                }
            }
        }

        public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {
        }

        public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            // Returning false lets CEF show the menu built in OnBeforeContextMenu.
            return false;
        }
    }
}
