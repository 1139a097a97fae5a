using System;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// this class prepares the HL7 Address message for the Registerable Interface
    /// </summary>
    public class HL7Address
    {  
        /// <summary>
        /// returns True if Primary/Responsible is specified as part of the Carrier message 
        /// This method is only needed if the hospital sends out the Primary/Responsible as part of Carrier
        /// </summary>
        private bool hasPayerIndicatorSet = false;
        /// <summary>
        /// The flag is only stored here. Nothing in this class reads it.
        /// </summary>
        public bool HasPayerIndicatorSet
        {
            set { hasPayerIndicatorSet = value; }
            get { return hasPayerIndicatorSet; }
        }
        /// <summary>
        /// re side temp fields to accomadate Outside interface
        /// </summary>
        /// 

        private string address1 = "";
        private string address2 = "";
        private string city = "";
        private string state = "";
        private string zip = "";
        private string country = "";

        /// <summary>
        /// Getters return null for blank values and never return "".
        /// </summary>
        private string ConvertToNull(string value)
        {
            value = value.Trim();
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return value;
        }

        public string Address1
        {
            get { return ConvertToNull(address1); }
            // The setters call Trim, so assigning null throws NullReferenceException.
            set { address1 = value.Trim(); }
        }

        public string Address2
        {
            get { return ConvertToNull(address2); }
            set { address2 = value.Trim(); }
        }
        public string City
        {
            get { return ConvertToNull(city); }
            set { city = value.Trim(); }
        }
        public string State
        {
            get { return ConvertToNull(state); }
            set { state = value.Trim(); }
        }
        public string Zip
        {
            get { return ConvertToNull(zip); }
            set { zip = value.Trim(); }
        }
        public string Country
        {
            get { return ConvertToNull(country); }
            set { country = value.Trim(); }
        }
        /// <summary>
        /// It checks the backing fields, which are trimmed on set, so whitespace-only input counts
        /// as empty.
        /// </summary>
        public bool IsAddressEmpty
        {
            get
            {
                if (string.IsNullOrEmpty(address1) &&
                    string.IsNullOrEmpty(address2) &&
                    string.IsNullOrEmpty(city) &&
                    string.IsNullOrEmpty(state) &&
                    string.IsNullOrEmpty(zip) &&
                    string.IsNullOrEmpty(country) )
                {
                    return true;
                }
                return false;
            }
        }
    }
}
