// Stand-in for CEF's request object, as the browsers build it for each navigation and redirect.
using System.Collections.Specialized;

namespace CefSharp
{
    public class Request : IRequest
    {
        private NameValueCollection headers = new NameValueCollection();

        public string Url { get; set; }
        public string ReferrerUrl { get; set; }
        public TransitionType TransitionType { get; set; }

        /// <summary>As in CEF, a copy: changes reach the request only when assigned back.</summary>
        public NameValueCollection Headers
        {
            get { return new NameValueCollection(headers); }
            set { headers = new NameValueCollection(value); }
        }
    }
}
