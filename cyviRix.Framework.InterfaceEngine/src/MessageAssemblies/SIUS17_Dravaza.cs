/*
 * Handles an inbound SIU message that removes an appointment. The mapping and message are parsed
 * into local XmlDocuments, and the appointment is matched by ExternalID across all appointments.
 * Its status is set to an active Deleted row, or else Canceled, and the NTE reason is stored. The
 * HL7 message is then marked Complete and its error record removed. GenerateMessage returns an
 * empty string for every call. GetHL7FieldValue reads one node, while GetHL7FieldValueReason can
 * join repeated NTE nodes and falls back to GetHL7FieldValue for a path ending in .1.
 */
using System;
using Neo;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class SIUS17_Dravaza : CommonBase, IInterfaceProcessor
    {
        public SIUS17_Dravaza()
        {
            logErrors = new LogError();
        }

        #region IInterfaceProcessor Members

        public bool HandleErrors
        {
            get { return true; }
        }

        string strTempXml;
        /// <summary>
        /// This class declares its own logErrors, set in the constructor; ConsumeMessage logs every
        /// failure through it.
        /// </summary>
        LogError logErrors;

        public string GenerateMessage(Neo.Core.ObjectContext objectContext, cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefintion, Guid objectUid, string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {
            return "";
        }

        public void ConsumeMessage(Neo.Core.ObjectContext objectContext, cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
            // The documents are local to this call, so nothing parsed here carries over to another
            // message.
            XmlDocument xMapping = new XmlDocument();
            XmlDocument xMessage = new XmlDocument();

            if (message.XmlMessage == null)
            {
                // Errors here are logged under the source name SIUS17. An empty XML message logs
                // code 0 and stops with nothing saved.
                logErrors.LogErrorMessage(new HL7InterfaceException(0, @"XML Contains no data", "SIUS17", objectContext, message.HL7MessageUid));
                return;
            }

            strTempXml = messageXmlDefintion.FieldMappingTable.ToString();

            xMapping.LoadXml(strTempXml.Replace("\r", "").Replace("\n", ""));
            xMessage.LoadXml(message.XmlMessage.ToString());

            string sApptExternalId = GetHL7FieldValue(GetHL7SecondAttributeValue(@"//SIU/HL7Segment[@type = 'SCH']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", xMapping), xMessage);

            Appointment appointment = null;
            // The lookup is not scoped to a patient, so the external id must be unique across all
            // appointments. It runs even for an empty id, which is rejected right after.
            IEntityObjectList<Appointment> ApptCollection = new AppointmentFactory(objectContext).Find("ExternalID={0}", sApptExternalId);

            // An empty id or no match logs code 14; several matches log code 15. Both return
            // before any save.
            if (string.IsNullOrEmpty(sApptExternalId) || ApptCollection.Count == 0)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(14, sApptExternalId, "SIUS17", objectContext, message.HL7MessageUid));
                return;
            }

            if (ApptCollection.Count > 1)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(15, sApptExternalId, "SIUS17", objectContext, message.HL7MessageUid));
                return;
            }

            appointment = ApptCollection[0];

            // Deleted is preferred and Canceled is the fallback, each only when not inactive. With
            // neither, code 16 is logged and the method returns before SaveChanges.
            appointment.AppointmentStatus =
                new ListAppointmentStatusFactory(objectContext).FindFirst("Name like'Deleted' and Inactive != 1", null) ==
                null ? new ListAppointmentStatusFactory(objectContext).FindFirst("Name like'Canceled' and Inactive != 1", null)
                : new ListAppointmentStatusFactory(objectContext).FindFirst("Name like'Deleted' and Inactive != 1", null);

            if (appointment.AppointmentStatus == null)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(16, "Deleted", "SIUS17", objectContext, message.HL7MessageUid));
                return;
            }

            string sReasonNotesType = GetHL7FieldValue(GetHL7SecondAttributeValue(@"//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='NotesType']", xMapping), xMessage);

            string sApptReason = GetHL7FieldValueReason(GetHL7SecondAttributeValue(@"//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='Appointment.Reason']", xMapping), xMessage, xMapping);
            // An empty reason is stored as null rather than as an empty string.
            if (sApptReason == "")
            {
                sApptReason = null;
            }
            appointment.Reason = sApptReason;

            HL7Message message1 = new HL7MessageFactory(objectContext).FindFirst("HL7MessageUid={0}", message.HL7MessageUid);
            message1.Status = HL7MessageStatus.Complete;
            message1.LastModifiedDate = DateTime.UtcNow;

            // Status, reason and the Complete message state are committed in one save. A leftover
            // error row is then deleted in a second save, only if one exists.
            objectContext.SaveChanges();

            HL7MessageError messageError = new HL7MessageErrorFactory(objectContext).FindFirst("HL7MessageUid = {0}", message.HL7MessageUid);

            if (messageError != null)
            {
                messageError.Delete();
                objectContext.SaveChanges();
            }

        }

        #endregion

        ///It cannot appended the nodes.
        private string GetHL7FieldValue(string sXPath, XmlDocument xDocument)
        {

            // Reads the text of the first node matching the path. If nothing matches and the path
            // ends in ".1", the suffix is dropped. If that node starts with text or CDATA, it is
            // read by calling this method again, which finds it at once; for example,
            // NAMExGIVENNAME.1 becomes NAMExGIVENNAME.
            if (sXPath == "")
            {
                return "";
            }

            XmlElement e = (XmlElement)xDocument.SelectSingleNode(sXPath);
            string strMessage = "";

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
                    if (sIndex == "1")
                    {
                        sXPath = sXPath.Substring(0, nIndex);
                        XmlNode eCheck = xDocument.SelectSingleNode(sXPath);
                        if (eCheck != null && eCheck.HasChildNodes)
                        {
                            if (eCheck.FirstChild.NodeType == XmlNodeType.Text || eCheck.FirstChild.NodeType == XmlNodeType.CDATA)
                            {
                                strMessage = GetHL7FieldValue(sXPath, xDocument);
                            }
                        }
                    }
                }
            }

            return strMessage;
        }

        /// <summary>
        /// Joins repeated matches with spaces only when the mapping's first NTE HL7Segment element
        /// has exactly two attributes and the second is Append with value true in any case. For
        /// example, "Follow up" and "in two weeks" give "Follow up in two weeks". Without that flag
        /// the last match is used; zero or one match reads a single node.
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
                // Attributes are checked by index, so Append placed first, or a third attribute on
                // the element, turns joining off.
                if (eField.Attributes.Count == 2 && eField.Attributes[1].Name == "Append" && eField.Attributes["Append"].InnerText.ToLower() == "true")
                {
                    for (int i = 0; i < elementList.Count; i++)
                    {
                        e = (XmlElement)elementList[i];
                        strMessage = strMessage + " " + e.InnerText;
                    }
                    // After at least two passes e is set, so the trimmed join is returned and the
                    // fallback below is skipped.
                    if (e != null)
                    {
                        return strMessage.Trim();
                    }
                }
                else
                {
                    // Earlier repeats are ignored and only the last match supplies the value.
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
                            if (eCheck.FirstChild.NodeType == XmlNodeType.Text || eCheck.FirstChild.NodeType == XmlNodeType.CDATA)
                            {
                                strMessage = GetHL7FieldValue(sXPath, xDocument);
                            }
                        }
                    }
                }
            }

            return strMessage;
        }
    }
}
