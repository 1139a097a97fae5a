/*
 * Maps an ANSI reason code found in an eligibility request's error text to an eligibility status
 * Uid and writes that Uid onto the request. Reload must run first to build the code-to-status map
 * from the ListEligibilityAAAErrorCode rows; until then, lookups return null and requests are left
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyviRix.Framework.Interfaces;
using System.Text.RegularExpressions;
using Neo.Core;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine
{
    public class EligibilityAAAStatusSetter
    {
        private Dictionary<string, Guid> AnsiCodeToEligibilityStatusUidMap;
        /// <summary>
        /// Matches text such as "Reason Code = 42." or "Reason Code=42." and captures 1 to 10
        /// letters or digits, here "42". A period must follow the code.
        /// </summary>
        private Regex SearchPattern = new Regex(@"Reason Code ?= ?([A-Za-z0-9]{1,10})\.");
        public bool IsLoaded()
        {
            return (AnsiCodeToEligibilityStatusUidMap != null) ? true : false;
        }
        public void Reload(ObjectContext context)
        {
            IEntityObjectList<ListEligibilityAAAErrorCode> listAAA = new ListEligibilityAAAErrorCodeFactory(context).FindAllObjects();
            // An empty table leaves the current map as it is, so a map loaded earlier is kept and
            // an unloaded setter stays unloaded.
            if (listAAA == null || listAAA.Count == 0)
            {
                //If there are no entries, there's no reason to reload.  We'll wait until something gets loaded.
                return;
            }
            AnsiCodeToEligibilityStatusUidMap = new Dictionary<string, Guid>(listAAA.Count);
            foreach (ListEligibilityAAAErrorCode eo in listAAA)
            {
                // When the same ANSI code appears more than once, the row read last sets the
                // status Uid.
                if (AnsiCodeToEligibilityStatusUidMap.ContainsKey(eo.ANSICode))
                {
                    AnsiCodeToEligibilityStatusUidMap[eo.ANSICode] = eo.EligibilityStatusUid;
                }
                else
                {
                    AnsiCodeToEligibilityStatusUidMap.Add(eo.ANSICode, eo.EligibilityStatusUid);
                }
            }
        }
        public string ErrorContainsANSICode(string Error)
        {
            MatchCollection matches = SearchPattern.Matches(Error);
            if (matches == null || matches.Count == 0 || matches[0].Groups == null || matches[0].Groups.Count < 2 || 
                matches[0].Groups[0].Captures == null || matches[0].Groups[0].Captures.Count==0)
            {
                return null;
            }
            // Only the first match is used; later reason codes in the same text are ignored.
            return matches[0].Groups[1].Captures[0].ToString();
        }
        public Guid? MapAnsiCode(string ANSICode)
        {
            if (AnsiCodeToEligibilityStatusUidMap == null)
            {
                return null;
            }
            if (!AnsiCodeToEligibilityStatusUidMap.ContainsKey(ANSICode))
            {
                return null;
            }
            return AnsiCodeToEligibilityStatusUidMap[ANSICode];
        }
        public void SetEligibilityRequestStatus(EligibilityRequest request)
        {
            //This is legacy to support old A12 resposne messages.
            string ANSICode = ErrorContainsANSICode(request.Error);
            if (ANSICode == null)
            {
                return;
            }
            Guid? EligibilityStatus = MapAnsiCode(ANSICode);
            if (EligibilityStatus == null)
            {
                return;
            }
            // The status is changed only when a code is found in the error and is present in the
            // map; in all other cases the request keeps its current status.
            request.EligibilityStatusUid = EligibilityStatus.Value;
        }
    }
}
