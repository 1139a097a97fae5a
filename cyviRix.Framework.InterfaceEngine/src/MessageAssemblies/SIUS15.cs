/*
 * Cancels appointments from stored SIU S15 HL7 messages. When asked, the constructor walks the
 * matching message views; for each one it copies the mapping into sFieldMappingTable, calls
 * ProcessMessage and then clears the shared ObjectContext. ProcessMessage parses the mapping and
 * the message XML and uses values from the mapping as XPaths into the message to read the
 * appointment uid, the ExternalID and the NTE fields. It requires exactly one matching
 * appointment, sets its status to cancelled and its reason, marks the message Processed and saves
 * once. Failures are logged rather than thrown, so one bad message does not stop the loop.
 */
using System;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class SIUS15 : SIUBase
    {
        #region Variables
        /// <summary>
        /// The constructor sets this context; every lookup and SaveChanges uses it, and it is
        /// cleared after each message.
        /// </summary>
        private ObjectContext objectContext = null;
        /// <summary>
        /// Mapping XML of the message being handled. The loop sets it from the message view before
        /// ProcessMessage reads it, so each message is parsed with its own mapping.
        /// </summary>
        string sFieldMappingTable = "";
        #endregion

        #region Constructor
        /// <summary>
        /// OperationType 1 processes every SIUS15 message whose Name is not VALNENIX. Any other value
        /// only sets the context and the error logger.
        /// </summary>
        public SIUS15(int OperationType, ObjectContext SIUS15ObjectContext)
        {
            objectContext = SIUS15ObjectContext;
            logErrors = new LogError();
            if (OperationType == 1)
            {
                HL7MessagesViewFactory objMessageFactory = new HL7MessagesViewFactory(objectContext);
                IEntityObjectList<HL7MessagesView> objMessageCollection = objMessageFactory.Find("MessageType = 'SIUS15' and Name != 'VALNENIX'");
                foreach (HL7MessagesView objMessage in objMessageCollection)
                {
                    // Process Message
                    sFieldMappingTable = objMessage.FieldMappingTable.ToString();
                    ProcessMessage(objMessage);
                    // ProcessMessage catches its own exceptions, so Clear runs after every
                    // message, failed or not, and the loop moves on to the next one.
                    objectContext.Clear();
                }
            }
        }
        
        #endregion

        #region Generate XML Message
        private void GenerateXMLMessage()
        {
        }
        #endregion

        #region Update Database
        private void UpdateDB()
        {
        }
        #endregion       

        /// <summary>
        /// All steps run inside one try block, so any failure is written to the error log instead
        /// of escaping to the constructor loop.
        /// </summary>
        private void ProcessMessage(HL7MessagesView objHL7Message)
        {
            _objContext = objHL7Message.Context;
            try
            {
                // A message with no XML raises code 0, which the first catch logs; the message
                // status is left unchanged.
                if (objHL7Message.XmlMessage != null)
                {
                    // Line breaks are stripped from the mapping before parsing; for example
                    // "<SIU>\r\n<HL7Segment/>" becomes "<SIU><HL7Segment/>".
                    xMapping.LoadXml(sFieldMappingTable.Replace("\r", "").Replace("\n", ""));
                    xMessage.LoadXml(objHL7Message.XmlMessage);
                }
                else
                {
                    throw new HL7InterfaceException(0, "XML Contains no data", "SIUS15", objectContext, objHL7Message.HL7MessageUid);
                }

                // The value read from the mapping is passed to GetHL7FieldValue as an XPath into
                // the message, so a field absent from the message gives an empty string.
                string strExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type = 'SCH']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", xMapping), xMessage);
                string appointmentUid = GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='SCH']/HL7FieldMapping[@FieldName='Appointment.AppointmentUid']", xMapping), xMessage);

                // An empty uid becomes null so that the ExternalID fallback below can run; the uid
                // lookup then receives an empty string instead.
                if (string.IsNullOrEmpty(appointmentUid))
                {
                    appointmentUid = null;
                }

                Patient objPatient = FindPatient();
                
                Appointment oAppointmentExisting = null;
                
                IEntityObjectList<Appointment> objAppointmentCollection = new AppointmentFactory(objectContext).Find("AppointmentUid={0}", appointmentUid ?? "");

                // The patient's appointments are searched by ExternalID only when the message
                // carried no uid. A uid that matches nothing is not retried this way and ends in
                // code 14.
                if (objAppointmentCollection.Count == 0 && appointmentUid == null)
                {
                    objAppointmentCollection = objPatient.AppointmentPatient.Find("ExternalID", strExternalID);
                }

                // If no appoinment is found
                if (objAppointmentCollection.Count == 0)
                {
                    throw new HL7InterfaceException(14, strExternalID, "SIUS15", objectContext, objHL7Message.HL7MessageUid);

                }

                // Code 14 means no match and code 15 means more than one, so exactly one
                // appointment must remain to go on.
                if (objAppointmentCollection.Count > 1)
                {
                    throw new HL7InterfaceException(15, strExternalID, "SIUS15", objectContext, objHL7Message.HL7MessageUid);
                }

                oAppointmentExisting = objAppointmentCollection[0];

                if (oAppointmentExisting == null)
                {
                    throw new HL7InterfaceException(14, strExternalID, "SIUS15", objectContext, objHL7Message.HL7MessageUid);
                }

                // Appointment Canceled. Need to update Appointment Status to Canceled
                // Before inserting new Appointment

                string strNotesType = GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='NotesType']", xMapping), xMessage);
                string strReason = GetHL7FieldValueReason(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='Appointment.Reason']", xMapping), xMessage, xMapping);

                // An empty reason is stored as null, which clears any earlier Reason on the
                // appointment.
                if (strReason == "")
                {
                    strReason = null;
                }
                // For messages with any other Name, the reason survives only when NotesType is
                // exactly "Appointment Notes"; an empty or different notes type drops it to null.
                if (objHL7Message.Name != "IDXAppointment")
                {
                    if (strNotesType != "Appointment Notes" || strNotesType == "")
                    {
                        strReason = null;
                    }
                }

                //PatientSync# 294 - Fix Value in SIUS15 "Canceled" vs "Cancelled"
                oAppointmentExisting.AppointmentStatus = new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'") == null ?
                new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Canceled'")
                : new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'");

                // The status prefers a list entry named Cancelled and falls back to Canceled; when
                // neither exists it is null, and code 16 is raised before this method saves
                // anything.
                if (oAppointmentExisting.AppointmentStatus == null)
                {
                    throw new HL7InterfaceException(16, "Canceled", "SIUS14", objectContext, objHL7Message.HL7MessageUid);
                }

                // Reason is assigned even when null, so a cancellation without usable notes clears
                // the reason.
                oAppointmentExisting.Reason = strReason;

                HL7Message myHL7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid={0}", objHL7Message.HL7MessageUid);

                // Update Message Status to Processed
                myHL7Message.Status = HL7MessageStatus.Processed;
                myHL7Message.LastModifiedDate = DateTime.UtcNow;
                // One SaveChanges writes the new appointment status, the reason and the message
                // status together; an exception before this line skips the save.
                objectContext.SaveChanges();
            }
            catch (HL7InterfaceException ex)
            {
                // Logged, not rethrown, so the caller carries on.
                logErrors.LogErrorMessage(ex);
            }
            catch (Exception ex)
            {
                string exMessage = "";
                // For exceptions raised by Neo, the inner exception's message, when present, is
                // logged instead of the outer one.
                if (ex.Source == "Neo")
                {
                    exMessage = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                }
                else
                {
                    exMessage = ex.Message;
                }
                // Other exceptions are wrapped with code 0 and the message uid, so they are logged
                // in the same form as interface errors.
                logErrors.LogErrorMessage(new HL7InterfaceException(0, exMessage, "SIUS15", objectContext, objHL7Message.HL7MessageUid));
            }



        }

        //Access the xml node and return the value
        private string GetHL7FieldValue(string sXPath, XmlDocument xDocument)
        {
            // The first node matching the XPath is cast to an element, and its InnerText, which
            // joins the text of all its descendants, is the value.
            XmlElement invoiceElement = (XmlElement)xDocument.SelectSingleNode(sXPath);

            string strValue = "";
            if (invoiceElement != null)
            {
                strValue = (invoiceElement.InnerText);
            }
            // This is to cater for cases when the xml has some structure
            // but no data. e.g in <Obx.3>E11.9</Obx.3> NTE. If the value in 11.9
            // is to be appended to Obx the xpth will be like Obx.3.1 . In
            // this case we should first check if the data exists without .1
            // if data exists i.e doesnt return null, use that else put .1
            else
            {
                // Worked case: "//OBX.3.1" finds nothing and the text after the last dot is "1",
                // so "//OBX.3" is tried, and its text is returned if its first child is text or
                // CDATA. Any other tail, such as "//OBX.3.2", leaves the result empty.
                int j = sXPath.LastIndexOf(".");
                if (j > -1)
                {
                    string strLastInPath = sXPath.Substring(j + 1);
                    if (strLastInPath == "1")
                    {
                        sXPath = sXPath.Substring(0, j);
                        XmlNode xNode = xDocument.SelectSingleNode(sXPath);
                        if (xNode != null && xNode.HasChildNodes == true)
                        {
                            if (xNode.FirstChild.NodeType == XmlNodeType.Text || xNode.FirstChild.NodeType == XmlNodeType.CDATA)
                            {
                                // The shortened path has just matched a node, so this call returns
                                // that node's text rather than shortening again.
                                strValue = GetHL7FieldValue(sXPath, xDocument);
                            }

                        }
                    }
                }
            }// End Else
            // Returns "" when no value is found, never null.
            return strValue;
        }
    }
}
