/*
 * Appends query parameters to a URI string. The separator is '?' if the string has no '?' yet, and
 * '&' otherwise. The raw-string overload appends its text unescaped. The name/value and dictionary
 * overloads escape every name and value with Uri.EscapeDataString.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace AppService.Frameworks.Core
{
	public static class HttpUtilities
	{
		public static string AddQueryString(string uri, string queryString)
		{
			if (uri == null)
				throw new ArgumentNullException("uri");

			// A null or empty query string returns the uri unchanged, so no stray '?' is added.
			if (string.IsNullOrEmpty(queryString))
				return uri;

			// Any '?' anywhere in the string counts, even one inside a fragment.
			bool appendAmpersand = uri.IndexOf('?') != -1;

			return uri + (appendAmpersand ? "&" : "?") + queryString;
		}

		public static string AddQueryString(string uri, string name, string value)
		{
			if (uri == null)
				throw new ArgumentNullException("uri");

			if (name == null)
				throw new ArgumentNullException("name");

			if (value == null)
				throw new ArgumentNullException("value");

			bool appendAmpersand = uri.IndexOf('?') != -1;

			// For example, "/a" with ("x", "1 2") gives "/a?x=1%202", and "/a?y=0" with the same
			// pair gives "/a?y=0&x=1%202".
			return uri + (appendAmpersand ? "&" : "?") + Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value);
		}

		public static string AddQueryString(string uri, IDictionary<string, string> queryStringParams)
		{
			if (uri == null)
				throw new ArgumentNullException("uri");

			if (queryStringParams == null)
				throw new ArgumentNullException("queryStringParams");

			var uriBuilder = new StringBuilder();
			uriBuilder.Append(uri);

			bool appendAmpersand = uri.IndexOf('?') != -1;

			// An empty dictionary returns the uri unchanged. A null value in the dictionary makes
			// EscapeDataString throw ArgumentNullException.
			foreach (KeyValuePair<string, string> queryStringParam in queryStringParams)
			{
				uriBuilder.Append(appendAmpersand ? '&' : '?');
				uriBuilder.Append(Uri.EscapeDataString(queryStringParam.Key));
				uriBuilder.Append('=');
				uriBuilder.Append(Uri.EscapeDataString(queryStringParam.Value));

				// After the first pair the separator is always '&'. For example, "/a" with {p:1,
				// q:2} gives "/a?p=1&q=2".
				appendAmpersand = true;
			}

			return uriBuilder.ToString();
		}
	}
}
