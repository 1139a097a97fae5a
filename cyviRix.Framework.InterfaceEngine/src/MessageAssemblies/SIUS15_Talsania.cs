/*
 * Cancels an appointment named by an SIU S15 HL7 message, through two entry points. When asked,
 * the constructor that takes an operation type polls the stored message views, runs ProcessMessage
 * on each one and clears the context after each. ConsumeMessage handles a single message with a
 * given mapping definition and context. Both paths parse the mapping and the message XML, find the
 * appointment by ExternalID, set a cancelled status and the reason, mark the HL7 message Processed
 * and save once, and both log failures of these steps instead of throwing them.
 * GetHL7FieldValueReason reads the reason and joins repeated matches when the mapping's NTE
 * segment asks for it.
 */
using System;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class SIUS15_Talsania : ProcessorMessageBase, IInterfaceProcessor
    {
        #region Variables
        private ObjectContext objectContext = null;
        /// <summary>
        /// Mapping text used only by ConsumeMessage, with CR and LF stripped before parsing.
        /// </summary>
        private string strTempXml;
        /// <summary>
        /// Mapping text for the polling path, set per message before ProcessMessage reads it.
        /// </summary>
        string sFieldMappingTable = "";
        #endregion

        //Default Constructor to avoid Abstract Errors
        public SIUS15_Talsania()
        {
            // Leaves objectContext null; ConsumeMessage works with the context passed to it
            // instead.
            logErrors = new LogError();
        }

        #region Constructor
        public SIUS15_Talsania(int OperationType, ObjectContext SIUS15ObjectContext)
        {
            objectContext = SIUS15ObjectContext;
            logErrors = new LogError();
            // OperationType 1 processes every SIUS15 message not named VALNENIX. Other values do
            // nothing further.
            if (OperationType == 1)
            {
                HL7MessagesViewFactory objMessageFactory = new HL7MessagesViewFactory(objectContext);
                IEntityObjectList<HL7MessagesView> objMessageCollection = objMessageFactory.Find("MessageType = 'SIUS15' and Name != 'VALNENIX'");
                foreach (HL7MessagesView objMessage in objMessageCollection)
                {
                    // Process Message
                    sFieldMappingTable = objMessage.FieldMappingTable.ToString();
                    ProcessMessage(objMessage);
                    // ProcessMessage catches its own failures, so the context is cleared after
                    // every message and the loop continues.
                    objectContext.Clear();
                }
            }
        }
        #endregion

        #region IInterfaceProcessor Members

        public bool HandleErrors
        {
            // Always true; ConsumeMessage and ProcessMessage catch exceptions from their
            // processing steps and log them rather than passing them to the caller.
            get { return true; }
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

        private void ProcessMessage(HL7MessagesView objHL7Message)
        {
            // New documents for each call, so no parsed state is shared between messages.
            XmlDocument xMapping = new XmlDocument();
            XmlDocument xMessage = new XmlDocument();
            try
            {
                if (objHL7Message.XmlMessage != null)
                {
                    xMapping.LoadXml(sFieldMappingTable.Replace("\r", "").Replace("\n", ""));
                    xMessage.LoadXml(objHL7Message.XmlMessage);
                }
                else
                {
                    throw new HL7InterfaceException(0, "XML Contains no data", "SIUS15", objectContext, objHL7Message.HL7MessageUid);
                }

                // The value from the mapping is used as an XPath into the message, and the
                // ExternalID found there is the only key used to find the appointment.
                string strExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type = 'SCH']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", xMapping), xMessage);

                Appointment objAppointment = new AppointmentFactory(objectContext).FindUnique("ExternalID={0}", strExternalID);

                // If no appoinment is found
                if (objAppointment == null)
                {
                    // Code 14 is thrown before any change is made, so the message status stays as
                    // it was.
                    throw new HL7InterfaceException(14, strExternalID, "SIUS15", objectContext, objHL7Message.HL7MessageUid);                    
                    
                }

                // Appointment Canceled. Need to update Appointment Status to Canceled
                // Before inserting new Appointment

                string strNotesType = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='NotesType']", xMapping), xMessage);
                // The reason may join several NTE values, depending on the mapping's Append
                // setting.
                string strReason = GetHL7FieldValueReason(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='Appointment.Reason']", xMapping), xMessage, xMapping);

                // An empty reason becomes null, which clears any earlier reason on the
                // appointment.
                if (strReason == "")
                {
                    strReason = null;
                }
                // For messages with any other Name, the reason is kept only when NotesType is
                // exactly "Appointment Notes"; otherwise it is dropped.
                if (objHL7Message.Name != "IDXAppointment")
                {
                    if (strNotesType != "Appointment Notes" || strNotesType == "")
                    {
                        strReason = null;
                    }
                }
               
                //PatientSync# 294 - Fix Value in SIUS15 "Canceled" vs "Cancelled"
                objAppointment.AppointmentStatus = new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'") == null ? 
                new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Canceled'")
                : new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'");

                // The status prefers Cancelled and falls back to Canceled; when neither exists,
                // code 16 is raised before anything is saved.
                if (objAppointment.AppointmentStatus == null)
                {
                    throw new HL7InterfaceException(16, "Canceled", "SIUS14", objectContext, objHL7Message.HL7MessageUid);
                }

                // Assigned even when null, so an earlier reason is cleared.
                objAppointment.Reason = strReason;

                HL7Message myHL7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid={0}", objHL7Message.HL7MessageUid);

                // Update Message Status to Processed
                myHL7Message.Status = HL7MessageStatus.Processed;
                myHL7Message.LastModifiedDate = DateTime.UtcNow;
                // Status, reason and message status are saved together; any earlier exception
                // skips the save.
                objectContext.SaveChanges();
            }
            catch (HL7InterfaceException ex)
            {
                logErrors.LogErrorMessage(ex);
            }
            catch (Exception ex)
            {
                string exMessage = "";
                // Neo exceptions log their inner message when they have one; all other exceptions
                // log their own message, wrapped with code 0.
                if (ex.Source == "Neo" && ex.InnerException != null)
                {
                    exMessage = ex.InnerException.Message;
                }
                else
                {
                    exMessage = ex.Message;
                }
                logErrors.LogErrorMessage(new HL7InterfaceException(0, exMessage, "SIUS15", objectContext, objHL7Message.HL7MessageUid));
            }



        }
        #region IInterfaceProcessor Members

        /// <summary>
        /// The objectContext parameter hides the field, so every lookup and save in this method
        /// uses the caller's context.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefination, MessagesToConsume message)
        {
            XmlDocument xMapping = new XmlDocument();
            XmlDocument xMessage = new XmlDocument();
            try
            {
                // A message without XML is logged, and the method returns without throwing or
                // changing any status.
                if (message.XmlMessage == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, "XML Contains no data", "SIUS12", objectContext, message.HL7MessageUid));
                    return;
                }

                // Line breaks are stripped before parsing; for example "<SIU>\r\n<HL7Segment/>"
                // becomes "<SIU><HL7Segment/>".
                strTempXml = messageXmlDefination.FieldMappingTable.ToString();
                strTempXml = strTempXml.Replace("\r", "");
                strTempXml = strTempXml.Replace("\n", "");

                xMapping.LoadXml(strTempXml);
                xMessage.LoadXml(message.XmlMessage.ToString());

                string strExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type = 'SCH']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", xMapping), xMessage);

                // Looked up by ExternalID only; no match raises code 14 and nothing is changed.
                Appointment objAppointment = new AppointmentFactory(objectContext).FindUnique("ExternalID={0}", strExternalID);

                // If no appoinment is found
                if (objAppointment == null)
                {
                    throw new HL7InterfaceException(14, strExternalID, "SIUS15", objectContext, message.HL7MessageUid);
                }

                // Appointment Canceled. Need to update Appointment Status to Canceled
                // Before inserting new Appointment

                string strNotesType = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='NotesType']", xMapping), xMessage);
                // No notes-type check follows on this path, so any non-empty reason that is found
                // is kept.
                string strReason = GetHL7FieldValueReason(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='Appointment.Reason']", xMapping), xMessage, xMapping);

                if (strReason == "")
                {
                    strReason = null;
                }

                //PatientSync# 294 - Fix Value in SIUS15 "Canceled" vs "Cancelled"
                objAppointment.AppointmentStatus = new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'") == null ?
                new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Canceled'")
                : new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'");

                // Same status choice as in ProcessMessage: Cancelled first, then Canceled, and
                // code 16 when neither exists.
                if (objAppointment.AppointmentStatus == null)
                {
                    throw new HL7InterfaceException(16, "Canceled", "SIUS14", objectContext, message.HL7MessageUid);
                }

                objAppointment.Reason = strReason;

                HL7Message myHL7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid={0}", message.HL7MessageUid);

                // Update Message Status to Processed
                myHL7Message.Status = HL7MessageStatus.Processed;
                myHL7Message.LastModifiedDate = DateTime.UtcNow;
                // One save commits the appointment and the message status together.
                objectContext.SaveChanges();
            }
            catch (HL7InterfaceException ex)
            {
                // Interface errors are logged as raised, and nothing is rethrown to the caller.
                logErrors.LogErrorMessage(ex);
            }
            catch (Exception ex)
            {
                string exMessage = "";
                if (ex.Source == "Neo" && ex.InnerException != null)
                {
                    exMessage = ex.InnerException.Message;
                }
                else
                {
                    exMessage = ex.Message;
                }
                logErrors.LogErrorMessage(new HL7InterfaceException(0, exMessage, "SIUS15", objectContext, message.HL7MessageUid));
            }
        }

        #endregion

        //Overloaded function to get Reason Value
        private string GetHL7FieldValueReason(string sXPath, XmlDocument xDocument, XmlDocument xField)
        {
            // Several matches are either joined or reduced to the last one; a single match or no
            // match is read like an ordinary field.
            string reasonValue = "";
            // An empty XPath returns "" before any query is made.
            if (sXPath == "")
            {
                return "";
            }
            XmlElement newReasonElement = null;

            XmlNodeList newReasonNodeList = xDocument.SelectNodes(sXPath);

            // With more than one match, the NTE segment in the mapping decides between joining all
            // values and taking the last one.
            if (newReasonNodeList.Count > 1)
            {
                XmlElement newSegmentElement = (XmlElement)xField.SelectSingleNode("//SIU/HL7Segment[@type='NTE']");
                // Joining requires exactly two attributes on the segment, the second named Append
                // with the text "true" in any letter case. For example, type="NTE" Append="True"
                // joins, but Append placed first does not.
                if ((newSegmentElement.Attributes.Count == 2) && (newSegmentElement.Attributes[1].Name == "Append") && (newSegmentElement.Attributes["Append"].InnerText.ToLower() == "true"))
                {
                    for (int i = 0; i < newReasonNodeList.Count; i++)
                    {
                        newReasonElement = (XmlElement)newReasonNodeList[i];
                        // Each value is prefixed by a space and the whole is trimmed; the matches
                        // "Patient" and "ill" give " Patient ill", which is returned as "Patient
                        // ill".
                        reasonValue = reasonValue + " " + newReasonElement.InnerText;
                    }
                    if (newReasonElement != null)
                    {
                        return reasonValue.Trim();
                    }
                }
                else
                {
                    // Without Append, only the last match is used; the matches "A" and "B" give
                    // "B".
                    newReasonElement = (XmlElement)newReasonNodeList[newReasonNodeList.Count - 1];
                }
            }
            else
            {
                // With zero or one match, this is the only match, or null.
                newReasonElement = (XmlElement)xDocument.SelectSingleNode(sXPath);
            }
            if (newReasonElement != null)
            {
                reasonValue = newReasonElement.InnerText;
            }
            else
            {
                // When nothing matches, a path ending in ".1" is retried without it. For example,
                // "//NTE.3.1" becomes "//NTE.3", whose value is used when its first child is text
                // or CDATA; any other tail returns "".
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
                                reasonValue = CommonBase.GetHL7FieldValue(sXPath, xDocument);
                            }

                        }
                    }
                }
            }
            return reasonValue;
        }
    }
}
