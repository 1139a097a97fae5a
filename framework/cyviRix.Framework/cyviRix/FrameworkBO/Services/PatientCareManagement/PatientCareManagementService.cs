using System;
using System.Collections.Generic;
using System.Globalization;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.FrameworkBO.Services.PatientCareManagement
{
    /// <summary>
    /// Care-management billing: the care types (CCM, CPO, BHI, APCM, GUIDE) and the superbill for a
    /// patient's approved minutes of one month, coded by the care type's base code (when the approved
    /// minutes reach its threshold) and add-on code (one unit for each further block of minutes).
    /// (Missing framework service, written from PatientCareManagementCreateSuperbill.)
    /// </summary>
    public static class PatientCareManagementService
    {
        private static readonly Dictionary<string, Guid> CareTypes = new Dictionary<string, Guid>
        {
            { "CCM", new Guid("6c1d8a40-3e0b-4f3a-9d51-0a7f3c2b1001") },
            { "CPO", new Guid("6c1d8a40-3e0b-4f3a-9d51-0a7f3c2b1002") },
            { "BHI", new Guid("6c1d8a40-3e0b-4f3a-9d51-0a7f3c2b1003") },
            { "APCM", new Guid("6c1d8a40-3e0b-4f3a-9d51-0a7f3c2b1004") },
            { "GUIDE", new Guid("6c1d8a40-3e0b-4f3a-9d51-0a7f3c2b1005") },
        };

        /// <summary>The care type's ListCareType key, Guid.Empty for an unknown name.</summary>
        public static Guid GetCareTypeUid(string careType)
        {
            Guid uid;
            return careType != null && CareTypes.TryGetValue(careType, out uid) ? uid : Guid.Empty;
        }

        /// <summary>
        /// Creates (unsaved) the superbill of one reviewed month in the batch: the base code for the
        /// approved minutes, then an add-on unit for each full block of the minutes not yet billed
        /// (minutesUnused) beyond the base threshold. Returns null with the reason in message when
        /// nothing can be billed.
        /// </summary>
        public static Superbill ProcessCcmCpo(ObjectContext objectContext, string careType, Guid patientUid, Guid providerUid, string logMonth,
            int approvedMinutes, int minutesUnused, bool isComplex, bool isCOCM, bool isGeneral, Guid arBatchUid, out string message)
        {
            Rule rule = GetRule(careType, isComplex, isCOCM, isGeneral);
            if (rule == null)
            {
                message = careType + ": unknown care type";
                return null;
            }
            if (approvedMinutes < rule.Minutes)
            {
                message = string.Format("{0} approved minutes do not reach the {1} minutes of {2}.", approvedMinutes, rule.Minutes, rule.Code);
                return null;
            }
            List<KeyValuePair<string, int>> codes = new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>(rule.Code, 1) };
            int addOnUnits = rule.AddOnCode == null ? 0 : Math.Min(rule.MaxAddOns, Math.Max(0, minutesUnused - rule.Minutes) / rule.AddOnMinutes);
            if (addOnUnits > 0)
            {
                codes.Add(new KeyValuePair<string, int>(rule.AddOnCode, addOnUnits));
            }

            ListProcedureFactory procedures = new ListProcedureFactory(objectContext);
            foreach (KeyValuePair<string, int> code in codes)
            {
                if (procedures.FindFirst("Code = {0} AND Inactive = 0", code.Key) == null)
                {
                    message = "Procedure code " + code.Key + " is not in the procedure list.";
                    return null;
                }
            }

            Superbill superbill = new SuperbillFactory(objectContext).CreateObject();
            superbill.PatientUid = patientUid;
            superbill.ClaimingProviderUid = providerUid;
            superbill.ARBatchUid = arBatchUid;
            DateTime month = DateTime.ParseExact(logMonth, "yyyy-MM", CultureInfo.InvariantCulture);
            superbill.DateOfService = month.AddMonths(1).AddDays(-1);
            superbill.CareTypeUid = GetCareTypeUid(careType);
            superbill.CareManagementLogMonth = logMonth;
            for (int i = 0; i < codes.Count; i++)
            {
                SuperbillProcedure procedure = new SuperbillProcedureFactory(objectContext).CreateObject();
                procedure.SuperbillUid = superbill.SuperbillUid;
                procedure.ProcedureUid = procedures.FindFirst("Code = {0} AND Inactive = 0", codes[i].Key).ProcedureUid;
                procedure.Units = codes[i].Value;
                procedure.DisplayOrder = i + 1;
            }
            message = null;
            return superbill;
        }

        private sealed class Rule
        {
            public string Code;
            public int Minutes;
            public string AddOnCode;
            public int AddOnMinutes;
            public int MaxAddOns = int.MaxValue;
        }

        private static Rule GetRule(string careType, bool isComplex, bool isCOCM, bool isGeneral)
        {
            switch (careType)
            {
                case "CCM":
                    return isComplex ? new Rule { Code = "99487", Minutes = 60, AddOnCode = "99489", AddOnMinutes = 30 }
                                     : new Rule { Code = "99490", Minutes = 20, AddOnCode = "99439", AddOnMinutes = 20, MaxAddOns = 2 };
                case "CPO":
                    return new Rule { Code = "G0181", Minutes = 30 };
                case "BHI":
                    return isCOCM && !isGeneral ? new Rule { Code = "99493", Minutes = 60, AddOnCode = "99494", AddOnMinutes = 30 }
                                                : new Rule { Code = "99484", Minutes = 20 };
                case "APCM":
                    return new Rule { Code = isComplex ? "G0557" : "G0556" };
                case "GUIDE":
                    return new Rule { Code = "G0524" };
                default:
                    return null;
            }
        }
    }
}
