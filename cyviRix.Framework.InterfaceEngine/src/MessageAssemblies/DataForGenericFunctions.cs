/*
 * Holds, as public mutable fields, the employment, insurance plan, subscriber, address, phone and
 * date values for one inbound message, so they can be filled in and read in any order without
 * accessors or checks.
 */
using System;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Every string field starts as an empty string rather than null, so a reader can test for a
    /// missing value without first guarding against null.
    /// </summary>
    public class DataForGenericFunctions
    {
        /// <summary>
        /// True if the inbound message has insurance plan info
        /// </summary>        
        public bool messageHasPlanInfo = false;

        //Employment variables
        public string employerID = "";
        public string insPerSSN = "";
        public string employerName = "";
        public string employmentStatusID = "";
        public string employmentOccupation = "";
        public string sPhoneType = "";

        //InsurancePlan variables
        public string insPlanID = "";
        public string insPlanName = "";
        public string corpExternalID = "";
        public string corpName = "";
        public string corpPrimaryContact = "";
        public string corpSecondaryContact = "";

        //Subscriber Profile variables
        public String sRelation = "";
        /// <summary>
        /// The copay starts as the text 0.0000 rather than blank, so a copay that is never set
        /// reads as a zero amount.
        /// </summary>
        public String sCopayPrimary = "0.0000";
        public String sPlanMemberID = "";
        public String sPlanGroupID = "";
        public String sLastName = "";
        public String sFirstName = "";
        public String sMiddleName = "";

        //addresses 
        public HL7Address corpAddress = new HL7Address();
        public HL7Address planAddress = new HL7Address();
        public HL7Address insuredPartyAddress = new HL7Address();
        public HL7Address employerAddress = new HL7Address();

        //phone numbers
        public HL7PhoneNumber corpPhoneNumber = new HL7PhoneNumber();
        public HL7PhoneNumber planPhoneNumber = new HL7PhoneNumber();
        public HL7PhoneNumber planPhoneNumber2 = new HL7PhoneNumber();
        public HL7PhoneNumber corpPhoneNumber2 = new HL7PhoneNumber();
        public HL7PhoneNumber employerPhoneNumber = new HL7PhoneNumber();

        //dates
        public string sEffDate = "";
        public string sExpirDate = "";
        public string sSuffix = "";
        public string sPrefix = "";
        public string sBirthDate = "";
        public string sGender = "";
    }
}
