/*
 * Keeps CefSharp's default WinForms focus behaviour and only stores the owning browser.
 */
using CefSharp;

namespace ChromeBrowser
{
    public class CustomFocusHandler : CefSharp.WinForms.Internals.DefaultFocusHandler
    {
        private readonly PrmChromeBrowser _parent;

        public CustomFocusHandler(PrmChromeBrowser parent)
        {
            _parent = parent;
        }
    }
}
