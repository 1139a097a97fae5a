/*
 * Looks up the appointment for an object uid and its patient. Message generation is handed to
 * ProcessorMessageBase only when both exist; otherwise an empty string comes back. Private helpers
 * do four jobs: read HL7 field values from a parsed message through XPath paths, map an inbound
 * status word to a ListAppointmentStatus row, work out an end time from a start and a duration,
 * and flatten a formatted date-time into digits. GetEndDate and ConvertDateToString fit together:
 * the first yields yyyy-MM-dd HH:mm:ss, and the second strips that to yyyyMMddHHmmss.
 */
using System;
using Neo;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using System.Xml;
using System.Web;
using System.Web.Services;
using System.Data.Common;
using System.Runtime.Serialization.Json;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class SIUS15_Soltaro : ProcessorMessageBase, IInterfaceProcessor
    {
        public SIUS15_Soltaro()
        {
            logErrors = new LogError();
        }

        #region IInterfaceProcessor Members

        public bool HandleErrors
        {
            get { return true; }
        }

        private void GenerateXMLMessage()
        {

        }


        private void UpdateDB()
        {

        }


        public override string GenerateMessage( Neo.Core.ObjectContext parentObjectContext, cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid )
        {
            // The appointment is matched by its primary uid. A missing appointment, or one with no
            // patient, returns an empty string before the base class is called, so base generation
            // never runs for it.
            Appointment appointment = new AppointmentFactory(parentObjectContext).FindFirst("AppointmentUid = {0}", objectUid);
            if(appointment == null)
            {
                return "";
            }

            Patient patient = appointment.Patient;
            if (patient == null)
            {
                return "";
            }

            Person person = appointment.Patient.Person;

            return base.GenerateMessage(parentObjectContext, messageXmlDefinition, objectUid, objectType, actionType, messageContextXML, hL7ActionTypeObjectUid);
        }

        public void ConsumeMessage(Neo.Core.ObjectContext objectContext, cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {

        }

        /// <summary>
        /// Reads a value for an XPath that may match several nodes. With more than one match, the
        /// mapping's first NTE HL7Segment element decides: if its second attribute is Append with
        /// value true, all matches are joined with spaces and trimmed, so "Pain" and "in knee" give
        /// "Pain in knee". Otherwise the last match wins. With zero or one match a single node is
        /// read, and an empty path returns an empty string.
        /// </summary>
        private string GetHL7FieldValueReason(string sXPath, XmlDocument xDocument, XmlDocument xField)
        {
            string strMessage = "";

            if (sXPath == "")
            {
                return "";
            }


            XmlElement e = null;

            XmlNodeList elementList = xDocument.SelectNodes(sXPath);

            if (elementList.Count > 1)
            {
                //Get //SIU/HL7Segement[@type = 'NTE']/HL7FieldMapping[@FieldName='NotesType'] so that we can look at the attribute for "Append" to see if all the nodes shoud be put together when multiple segments for 1 field.

                XmlElement eField = (XmlElement)xField.SelectSingleNode(@"//SIU/HL7Segment[@type='NTE']");
                // Attributes are checked by position, so Append must be the second of exactly two
                // attributes, or the nodes are not joined.
                if (eField.Attributes.Count == 2 && eField.Attributes[1].Name == "Append" && eField.Attributes["Append"].InnerText.ToLower() == "true")
                {
                    for (int i = 0; i < elementList.Count; i++)
                    {
                        e = (XmlElement)elementList[i];
                        strMessage = strMessage + " " + e.InnerText;
                    }
                    // The loop ran at least twice, so e is set and the trimmed join is returned;
                    // Trim also drops the leading space added on the first pass.
                    if (e != null)
                    {
                        return strMessage.Trim();
                    }
                }
                else
                {
                    // Without Append, earlier repeats are ignored and only the last matching node
                    // supplies the value.
                    e = (XmlElement)elementList[elementList.Count - 1];
                }

            }
            else
            {
                e = (XmlElement)xDocument.SelectSingleNode(sXPath);
            }



            if (e != null)
            {
                strMessage = e.InnerText;
            }
            else
            {
                //Try to remove .1 at the end then see if the element exist
                //I did this because in the case where there were only 1 name.
                //The field mapping was appending .1 at the end of the attribute ex: NAMExGIVENNAME.1
                int nIndex = sXPath.LastIndexOf(".");
                if (nIndex > -1)
                {
                    string sIndex = sXPath.Substring((nIndex + 1));
                    // Only a final segment of exactly "1" triggers the retry; any other suffix, or
                    // a path with no dot, leaves the result empty.
                    if (sIndex == "1")
                    {
                        sXPath = sXPath.Substring(0, nIndex);
                        XmlNode eCheck = xDocument.SelectSingleNode(sXPath);
                        if (eCheck != null && eCheck.HasChildNodes)
                        {
                            // The shortened path is read only when its node starts with text or
                            // CDATA, so an element holding child elements is not flattened into
                            // one value; for example, NAMExGIVENNAME.1 falls back to
                            // NAMExGIVENNAME.
                            if (eCheck.FirstChild.NodeType == XmlNodeType.Text || eCheck.FirstChild.NodeType == XmlNodeType.CDATA)
                            {
                                strMessage = CommonBase.GetHL7FieldValue(sXPath, xDocument);
                            }
                        }
                    }
                }
            }

            return strMessage;
        }

        /// <summary>
        /// Maps an inbound status word to a status row. "booked" or an empty string, in any case,
        /// means Scheduled, looked up by ExternalID first and by name second. "arrived" means a
        /// name of CheckedIn, then Checked In. Any other word is tried as an ExternalID, then as a
        /// name. Null comes back when no row matches, and a found row is fetched by a second
        /// identical query.
        /// </summary>
        private ListAppointmentStatus getAppointmentStatus(string apptStatus, Guid messageUid, ObjectContext objectContext)
        {
            ListAppointmentStatus appointmentStatus = null;
            if (apptStatus.ToLower() == "booked" || apptStatus == "")
            {
                apptStatus = "Scheduled";
                appointmentStatus = new cyviRix.Prm.BusinessObject.ListAppointmentStatusFactory(objectContext).FindFirst("ExternalID = {0}", "Scheduled") == null ?
                    new ListAppointmentStatusFactory(objectContext).FindFirst("Name like {0}", "Scheduled") : new ListAppointmentStatusFactory(objectContext).FindFirst("ExternalID = {0}", "Scheduled");
            }
            else
            {
                if (apptStatus.ToLower() == "arrived")
                {
                    apptStatus = "CheckedIn";
                    appointmentStatus = new ListAppointmentStatusFactory(objectContext).FindFirst("Name like {0}", "CheckedIn") == null ?
                        new ListAppointmentStatusFactory(objectContext).FindFirst("Name like {0}", "Checked In") : new ListAppointmentStatusFactory(objectContext).FindFirst("Name like {0}", "CheckedIn");
                }
                else
                {
                    appointmentStatus = new cyviRix.Prm.BusinessObject.ListAppointmentStatusFactory(objectContext).FindFirst("ExternalID = {0}", apptStatus) == null ?
                        new ListAppointmentStatusFactory(objectContext).FindFirst("Name like {0}", apptStatus) : new ListAppointmentStatusFactory(objectContext).FindFirst("ExternalID = {0}", apptStatus);
                }
            }
            return appointmentStatus;
        }

        /// <summary>
        /// Adds Duration to the parsed start according to Units. Hour, H or h adds hours; Second, S
        /// or s adds seconds; any other value, including empty, adds minutes. For example, a start
        /// of 10:00:00 with 90 and "M" gives 11:30:00. The "u" format ends in Z, which is removed.
        /// An unparsable start throws from DateTime.Parse.
        /// </summary>
        private string GetEndDate(string sApptStart, int Duration, string Units)
        {
            string SApptEnd = "";
            DateTime tdt = DateTime.Parse(sApptStart);

            if (Units == "Hour" || Units == "H" || Units == "h")
            {
                tdt = tdt.AddHours(Convert.ToDouble(Duration));
            }
            else if (Units == "Second" || Units == "S" || Units == "s")
            {
                tdt = tdt.AddSeconds(Convert.ToDouble(Duration));
            }
            else
            {
                tdt = tdt.AddMinutes(Convert.ToDouble(Duration));
            }

            SApptEnd = tdt.ToString("u", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            return SApptEnd.Replace("Z", "");
        }

        /// <summary>
        /// Removes dashes, colons and spaces, so yyyy-MM-dd HH:mm:ss from GetEndDate becomes the
        /// compact yyyyMMddHHmmss HL7 timestamp shape.
        /// </summary>
        private string ConvertDateToString(string strDate)
        {
            strDate = strDate.Replace("-", "");
            strDate = strDate.Replace(":", "");
            strDate = strDate.Replace(" ", "");
            strDate = strDate.Trim();
            return strDate;
        }



        #endregion
    }
}
