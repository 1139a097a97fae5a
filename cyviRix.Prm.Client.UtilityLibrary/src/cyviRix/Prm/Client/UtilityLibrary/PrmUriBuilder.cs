using System;
using System.Collections.Specialized;
using cyviRix.Framework.Util;

namespace cyviRix.Prm.Client.UtilityLibrary
{
    public class PrmUriBuilder : UriBuilder
    {
        private NameValueCollection _queryParameters;

        public PrmUriBuilder()
            : this("")
        {
        }

        /// <summary>
        /// Query parameters are parsed once here and again whenever Query is set.
        /// </summary>
        public PrmUriBuilder(string Uri)
            : base(Uri)
        {
            _queryParameters = GetQueryParameters();
        }

        /// <summary>
        /// Returns a copy, so changing it does not change the URI.
        /// </summary>
        public NameValueCollection QueryParameters
        {
            get
            {
                NameValueCollection nv = new NameValueCollection();
                foreach (string key in _queryParameters.Keys)
                {
                    nv.Add(key, _queryParameters[key]);
                }

                return nv;
            }
        }

        /// <summary>
        /// Hides the base property so setting it reparses the parameters.
        /// </summary>
        new public string Query
        {
            get
            {
                return base.Query;
            }
            set
            {
                base.Query = value;
                _queryParameters = GetQueryParameters();
            }
        }

        private NameValueCollection GetQueryParameters()
        {
            return StringLib.GetQueryParameters(Query);
        }
    }
}
