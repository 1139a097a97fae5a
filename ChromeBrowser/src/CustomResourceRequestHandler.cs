using CefSharp;
using CefSharp.Handler;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ChromeBrowser
{
    //http://cefsharp.github.io/api/51.0.0/html/T_CefSharp_IResourceHandler.htm
    public class CustomResourceRequestHandler : ResourceRequestHandler
    {
        /// <summary>
        /// Scheme names must match those registered in SetupCustomSchemes, or these URLs are never
        /// routed here.
        /// </summary>
        public static readonly string PdfScheme = "largepdf";

        public static readonly string HtmlScheme = "largehtml";

        private PrmChromeBrowser.SchemeType _currentDataType;

        private byte[] currentPdf;
        private string currentHtml;

        /// <summary>
        /// Base url key to dictionary key value pair of headers to add to the request. Use <see cref="AddHeader"/> to add headers.
        /// <para/>
        /// ex: "http://partner.example/special" -> {"key", "value"}.
        /// </summary>
        protected IDictionary<string, IDictionary<string, string>> _headerDictionary;

        public CustomResourceRequestHandler()
            : base()
        {
            // Outer key is a URL prefix; inner dictionary holds header names to values for
            // matching requests.
            _headerDictionary = new Dictionary<string, IDictionary<string, string>>();
        }

        // Runs before any resource is loaded.
        /// <summary>
        /// Called before a resource is loaded.
        /// </summary>
        /// <param name="chromiumWebBrowser">The chromium web browser.</param>
        /// <param name="request">The request.</param>
        /// <param name="callback">The callback. If not handled, should be <c>disposed</c> properly via a using.</param>
        /// <returns>Retval indicating whether a navigation is allowed. (Not currently in use)</returns>
        protected override CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            // Custom headers go on before the session id, so a custom CustomSessionId entry gets
            // overwritten for app URLs.
            request.AddHeaders(_headerDictionary);
            request.AddSessionIdIfNecessary();
            return CefReturnValue.Continue;
        }

        /// <summary>
        /// Adds a header to a particular url. The new header is applied before a resource is loaded.
        /// </summary>
        /// <param name="baseUrl"></param>
        /// <param name="headerKey"></param>
        /// <param name="headerValue"></param>
        public void AddHeader(string baseUrl, string headerKey, string headerValue)
        {
            if (_headerDictionary.ContainsKey(baseUrl))
            {
                IDictionary<string, string> dictionaryToModify;
                // A null inner dictionary falls through and calls Add on an existing key, which
                // throws.
                _headerDictionary.TryGetValue(baseUrl, out dictionaryToModify);
                if (dictionaryToModify != null)
                {
                    // An existing header key is overwritten rather than duplicated.
                    dictionaryToModify[headerKey] = headerValue;
                    return;
                }
            }

            IDictionary<string, string> newDictionary = new Dictionary<string, string>();
            newDictionary[headerKey] = headerValue;
            _headerDictionary.Add(new KeyValuePair<string, IDictionary<string, string>>(baseUrl, newDictionary));
        }

        /// <summary>
        /// Clears headers for a particular url.
        /// </summary>
        /// <param name="baseUrl"></param>
        public void ClearUrl(string baseUrl)
        {
            if (_headerDictionary.ContainsKey(baseUrl))
            {
                _headerDictionary.Remove(baseUrl);
            }
        }

        // Runs before the actual HTTP request is made.
        /// <summary>
        /// Called before the request hits HTTP, returning a handler that provides the response.
        /// </summary>
        /// <param name="chromiumWebBrowser">The chromium web browser.</param>
        /// <param name="request">The request.</param>
        /// <returns>A ResourceHandler that provides data to the request.</returns>
        protected override IResourceHandler GetResourceHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            var url = request.Url;
            var scheme = GetScheme(url);
            // Only the most recently set type is served; SetHtml and SetPdf replace each other's
            // mode.
            switch (_currentDataType)
            {
                case PrmChromeBrowser.SchemeType.Html:
                    if (!string.IsNullOrEmpty(currentHtml)
                        && scheme == HtmlScheme)
                    {
                        // Served only for the largehtml scheme, so other requests go through
                        // normal network loading.
                        return ResourceHandler.FromString(currentHtml, null, true, Cef.GetMimeType("html"));
                    }
                    break;

                case PrmChromeBrowser.SchemeType.Pdf:
                    if ((currentPdf != null)
                        && currentPdf.Any()
                        && scheme == PdfScheme)
                    {
                        return ResourceHandler.FromByteArray(currentPdf, Cef.GetMimeType("pdf"));
                    }
                    break;
            }

            // Null tells CEF to load the request normally.
            return null;
        }

        internal void SetHtml(string html)
        {
            _currentDataType = PrmChromeBrowser.SchemeType.Html;
            currentHtml = html;
        }

        internal void SetPdf(byte[] pdf)
        {
            _currentDataType = PrmChromeBrowser.SchemeType.Pdf;
            currentPdf = pdf;
        }

        private string GetScheme(string url)
        {
            var index = url.IndexOf("://", StringComparison.Ordinal);
            if (index == -1)
            {
                return string.Empty;
            }
            return url.Substring(0, index);
        }
    }
}
