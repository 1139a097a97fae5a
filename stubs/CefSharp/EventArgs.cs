// Stand-in for CefSharp's event argument classes and DownloadItem.
using System;

namespace CefSharp
{
    public class LoadingStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Only IsLoading here; CefSharp's args also carry the browser, CanGoBack and CanGoForward.
        /// </summary>
        public LoadingStateChangedEventArgs(bool isLoading)
        {
            IsLoading = isLoading;
        }

        public bool IsLoading { get; private set; }
    }

    public class AddressChangedEventArgs : EventArgs
    {
        public AddressChangedEventArgs(string address)
        {
            Address = address;
        }

        public string Address { get; private set; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(CefErrorCode errorCode, string errorText)
        {
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        public CefErrorCode ErrorCode { get; private set; }
        public string ErrorText { get; private set; }
    }

    // Raised by a script engine, which the stand-in does not have.
    public class ConsoleMessageEventArgs : EventArgs
    {
        public string Message { get; private set; }
        public string Source { get; private set; }
        public int Line { get; private set; }
    }

    public class StatusMessageEventArgs : EventArgs
    {
        public string Value { get; private set; }
    }

    public class JavascriptMessageReceivedEventArgs : EventArgs { }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }
    }
}
