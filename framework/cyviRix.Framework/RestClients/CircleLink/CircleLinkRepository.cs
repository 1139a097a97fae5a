using System.Collections.Generic;
using System.Net.Http;
using RestClients.CircleLink.JsonObjects;
using RestClients.CircleLink.JsonResponseObjects;

namespace RestClients.CircleLink
{
    /// <summary>
    /// REST client of the CircleLink care-management service (missing framework class, written from its callers):
    /// Basic authentication; POST ccd exports a CCDA with its CCM provider; GET careplans, timespent and
    /// clinicalnotes list what changed between two times.
    /// </summary>
    public class CircleLinkRepository : JsonRestClient
    {
        public CircleLinkRepository(string baseUrl, string userName, string password) : base(baseUrl)
        {
            SetBasicAuthentication(userName, password);
        }

        public bool ExportCCD(string ccd, Provider provider)
        {
            string answer;
            return Send(HttpMethod.Post, "ccd", new { ccd, provider }, out answer).IsSuccessStatusCode;
        }

        public List<FileResponse> queryCarePlans(string start, string end, bool includeAll)
        {
            return Call<List<FileResponse>>(HttpMethod.Get, "careplans" + Query("start", start, "end", end, "all", includeAll.ToString().ToLower()));
        }

        public List<CCMTimes> queryTimeSpent(string start, string end, bool includeAll)
        {
            return Call<List<CCMTimes>>(HttpMethod.Get, "timespent" + Query("start", start, "end", end, "all", includeAll.ToString().ToLower()));
        }

        public List<FileResponse> queryClinicalNotes(string start, string end, bool includeAll)
        {
            return Call<List<FileResponse>>(HttpMethod.Get, "clinicalnotes" + Query("start", start, "end", end, "all", includeAll.ToString().ToLower()));
        }
    }
}
