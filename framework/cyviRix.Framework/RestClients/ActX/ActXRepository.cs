using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using RestClients.ActX.JsonObjects;

namespace RestClients.ActX
{
    /// <summary>
    /// REST client of the ActX service, reached through the Corepoint gateway (missing framework class, written
    /// from its caller): each request goes to the gateway as a CorepointResource naming the ActX URL and the
    /// entity's and partner's credentials as headers.
    /// </summary>
    public class ActXRepository : JsonRestClient
    {
        private readonly string _actXUrl;
        private readonly bool _testMode;
        private readonly UserInfo _userInfo;

        public ActXRepository(string corepointUrl, string actXUrl, bool testMode, UserInfo userInfo, IWebProxy proxy)
            : base(corepointUrl, new HttpClientHandler { Proxy = proxy, UseProxy = proxy != null })
        {
            _actXUrl = actXUrl;
            _testMode = testMode;
            _userInfo = userInfo ?? new UserInfo();
        }

        /// <summary>
        /// The observation results waiting at ActX, each a raw HL7 ORU message.
        /// </summary>
        public List<string> requestORUPatientResults()
        {
            CorepointResource resource = new CorepointResource
            {
                Service = "ActX",
                Method = "GET",
                Action = _actXUrl.TrimEnd('/') + "/results/oru",
                Async = "false",
                Environment = _testMode ? "TEST" : "PROD",
                Headers = new Dictionary<string, string>
                {
                    { "EntityID", _userInfo.EntityID }, { "EntitySecret", _userInfo.EntitySecret },
                    { "PartnerID", _userInfo.PartnerID }, { "PartnerSecret", _userInfo.PartnerSecret }
                }
            };
            return Call<List<string>>(HttpMethod.Post, string.Empty, resource) ?? new List<string>();
        }
    }
}
