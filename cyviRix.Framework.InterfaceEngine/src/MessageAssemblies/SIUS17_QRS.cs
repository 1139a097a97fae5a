/*
 * Refines the SIUS17 appointment lookup: when one appointment matches an external ID but belongs
 * to a different patient, it retries under the ID prefixed with the message's patient ID and
 * adopts that ID only if it matches exactly one appointment.
 */
using System;
using System.Xml;
using cyviRix.Framework.InterfaceEngine.Constants;
using Neo.ApplicationFramework.Common.Cache;
using Neo.ApplicationFramework.Interfaces;
using Neo.Core;
using Neo.ApplicationFramework.Tools.QueryEngine;
using cyviRix.Prm.BusinessObject;
using Neo.ApplicationFramework.Common.CustomAttributes;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class SIUS17_QRS : SIUS17
    {
        public SIUS17_QRS()
        {
            // Gives the inherited logErrors field its own LogError instance.
            logErrors = new LogError();
        }
        protected override void getUniqueAppointmentID(
            ObjectContext objectContext, XmlDocument xField, XmlDocument xMessage,
            ref string sApptExternalId, ref  IEntityObjectList<Appointment> ApptList)
        {
            //handles appointment IDs whose patient ID carries leading zeros
            if (ApptList.Count == 1)
            {
                string sUHID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue(@"//SIU/HL7Segment[@type='PID']/HL7FieldMapping[@FieldName='Patient.Person.ExternalID']", xField), xMessage);
                // Leading zeros are stripped before comparison, so "000123" becomes "123".
                if (!string.IsNullOrEmpty(sUHID)) sUHID = sUHID.TrimStart(new char[] {'0'});
                Appointment appointment = ApptList[0];
                // A retry happens only when the single match carries exactly the requested ID yet
                // its patient's external ID differs from the trimmed one.
                if (!string.IsNullOrEmpty(appointment.ExternalID) && (string.Equals(appointment.ExternalID, sApptExternalId)) && (appointment.Patient.ExternalID != sUHID))
                {
                    // For patient "123" and appointment "A55", the key becomes "123-A55".
                    string newExternalID = sUHID + "-" + sApptExternalId;
                    // ApptList is replaced by this search result even when it returns zero or
                    // several appointments.
                    ApptList = (new AppointmentFactory(objectContext)).Find("ExternalID={0}", newExternalID);
                    if (ApptList.Count == 1) sApptExternalId = newExternalID;
                }
            }
        }
    }
}
