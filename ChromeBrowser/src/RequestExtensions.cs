/*
 * Provides extension methods that CustomResourceRequestHandler calls before each resource load to
 * add headers to the request. Each method returns null for a null request and otherwise returns
 * the same request. Each reads the Headers collection, changes it and assigns it back through the
 * setter, so the changes reach the request.
 */
using CefSharp;
using Framework.WCFExtensions;
using cyviRix.Prm.Client.Data;
using System;
using System.Collections.Generic;

namespace ChromeBrowser
{
    public static class RequestExtensions
    {
        public static IRequest AddSessionIdIfNecessary(this IRequest request)
        {
            if (request == null)
            {
                return null;
            }
            // When there is no runtime context or mobile URL, no session header is added.
            var appPath = PrmApplication.RuntimeContext?.MobileUrl ?? null;
            var url = request.Url;
            if (!string.IsNullOrEmpty(appPath)
                && !string.IsNullOrEmpty(url)
                && url.StartsWith(appPath, StringComparison.CurrentCultureIgnoreCase))
            {
                var headers = request.Headers;
                // Overwrites any CustomSessionId value already on the request.
                headers["CustomSessionId"] = ExceptionMarshallingMessageInspector.CustomSessionId.ToString();
                request.Headers = headers;
            }
            return request;
        }

        public static IRequest AddHeaders(this IRequest request, IDictionary<string, IDictionary<string, string>> headersToAdd)
        {
            if (request == null)
            {
                return null;
            }

            // Add headers for resource loads
            foreach (var resourceUrl in headersToAdd)
            {
                var loadUrl = resourceUrl.Key;
                var currentUrl = request.Url;
                if (!string.IsNullOrEmpty(loadUrl)
                    && !string.IsNullOrEmpty(currentUrl)
                    && currentUrl.StartsWith(loadUrl, StringComparison.CurrentCultureIgnoreCase))
                {
                    var currentHeader = request.Headers;
                    foreach (var newHeader in resourceUrl.Value)
                    {
                        // When prefixes overlap, a key set by a later entry overwrites the same
                        // key from an earlier one.
                        currentHeader[newHeader.Key] = newHeader.Value;
                    }
                    request.Headers = currentHeader;
                }
            }
            return request;
        }
    }
}
