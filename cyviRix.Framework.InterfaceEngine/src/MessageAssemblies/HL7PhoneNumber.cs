using System;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// this class prepares the HL7 Phone Number message for the Registerable Interface
    /// </summary>
    public class HL7PhoneNumber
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
        private ListPhoneType phoneType;
        /// <summary>
        /// This is stored as given and is null until it is set.
        /// </summary>
        public ListPhoneType PhoneType
        {
            get { return phoneType; }
            set { phoneType = value; }
        }

        private string phoneNumber = "";

        /// <summary>
        /// The value is trimmed on set, and assigning null throws. Unlike HL7Address, a blank
        /// number reads back as "" and not null.
        /// </summary>
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { phoneNumber = value.Trim(); }
        }
        
        /// <summary>
        /// Whitespace-only input counts as empty because the setter trims it.
        /// </summary>
        public bool IsPhoneNumberEmpty
        {
            get
            {
                if (string.IsNullOrEmpty(phoneNumber) )
                {
                    return true;
                }
                return false;
            }
        }
    }
}
