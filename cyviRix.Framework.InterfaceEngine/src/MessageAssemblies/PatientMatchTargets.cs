using System;
using System.Collections.Generic;
using System.Linq;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// class used to manage the incoming transformation data from a incomingTemplateTransform with a TemplateType of incomingPatientMatch
    ///raw data is fed to KeyValuePairs as KVP
    ///</summary>
    public class PatientMatchTargets
    {
        public Dictionary<string, string> KeyValuePairs = new Dictionary<string, string>();
        public PatientMatchTargets()
        { }
        // key value pair<transform Element>Value</transform element>

        public PatientMatchTargets(Dictionary<string, string> incomingValues)
        {
            // Keeps the caller's dictionary itself, not a copy, so later changes to it show
            // through GetValue.
            this.KeyValuePairs = incomingValues;
        }
        public string GetValue(string key)
        {
            string GetValue;
            // A missing key leaves null here; a null key throws.
            KeyValuePairs.TryGetValue(key, out GetValue);

            if(GetValue==null)
            {
                GetValue="";
            }
            GetValue = GetValue.Trim();

            // Key matches are exact and case-sensitive; any other key comes back only trimmed.
            if (key=="SocialSecurityNumber")
            {
                ProcessorMessageBase.CleanSSN(ref GetValue);
            }

            if (key == "BirthDate")
            {
                ProcessorMessageBase.CleanBirthDate(ref GetValue);
            }

            if (key == "MedicalRecordNumber")
            {
                ProcessorMessageBase.CleanMRN(ref GetValue);
            }

            return GetValue;

        }
    }
}
