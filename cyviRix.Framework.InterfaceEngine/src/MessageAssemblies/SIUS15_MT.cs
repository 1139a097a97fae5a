/*
 * Turns SIUS15 HL7 messages into appointment cancellations. Paths from the field mapping XML
 * locate the external appointment ID and the note text in the message XML; the appointment found
 * by that ID gets the cancelled status and the text as its reason. The HL7 message row is then set
 * to Consumed and everything is saved in one call. A batch runs from the two-argument constructor
 * when the operation type is 1, through ProcessMessage; a caller can also pass single messages to
 * ConsumeMessage. Errors in either path are logged instead of escaping.
 */
using System;
using System.ServiceModel;
using System.Xml;
using Neo.Core;
using Neo.ApplicationFramework.Interfaces;
using Neo.ApplicationFramework.Common;
using Neo.ApplicationFramework.Interfaces.DAT;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Prm.BusinessObject;


namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class SIUS15_MT : ProcessorMessageBase, IInterfaceProcessor
    {
        #region "DECLARATIVE VARIABLES"
        /// <summary>
        /// Assigned only in the two-argument constructor and left null by the parameterless one;
        /// ConsumeMessage works through its own parameter of the same name.
        /// </summary>
        ObjectContext objectContext;
        string strTempXml = "";
        /// <summary>
        /// Holds the mapping text of the batch message being processed; the constructor sets it
        /// right before calling ProcessMessage, which takes the mapping from here and not from the
        /// view it receives.
        /// </summary>
        string sFieldMappingTable = "";
        #endregion

        #region "CONSTRUCTORS"

        public SIUS15_MT()
        {
            logErrors = new LogError();
        }

        public SIUS15_MT(int OperationType, ObjectContext SIUS15ObjectContext)
        {
            objectContext = SIUS15ObjectContext;
            logErrors = new LogError();

            // Operation type 1 runs a batch over every SIUS15 message not named VALNENIX; any other
            // value only sets up the context.
            if (OperationType == 1)
            {
                HL7MessagesViewFactory hl7Message_View = new HL7MessagesViewFactory(objectContext);
                IEntityObjectList<HL7MessagesView> objHL7MessageViewList = hl7Message_View.Find("MessageType = 'SIUS15' and Name != 'VALNENIX'");
                foreach (HL7MessagesView objHL7MessageView in objHL7MessageViewList)
                {
                    sFieldMappingTable = objHL7MessageView.FieldMappingTable.ToString();
                    ProcessMessage(objHL7MessageView);
                    // Clearing after each message, successful or logged, keeps one message's
                    // loaded entities out of the next message's work.
                    objectContext.Clear();
                }
            }
        }
        #endregion

        #region "PROPERTIES"
        /// <summary>
        /// Returns true unconditionally; both processing paths catch and log their own exceptions.
        /// </summary>
        public bool HandleErrors
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region "PRIVATE MEMBERS"
        private void GenerateXMLMessage()
        {
        }

        private void UpdateDB()
        {
        }

        private void ProcessMessage(HL7MessagesView objHL7Message)
        {
            XmlDocument xField = new XmlDocument();
            XmlDocument xDocument = new XmlDocument();
            try
            {
                // With no body the method raises HL7XMLContainsNoData for the catch below;
                // otherwise the mapping text loses its carriage returns and line feeds and both
                // documents are parsed.
                if (objHL7Message.XmlMessage != null)
                {
                    sFieldMappingTable = sFieldMappingTable.Replace("\r", "").Replace("\n", "");
                    xField.LoadXml(sFieldMappingTable);
                    xDocument.LoadXml(objHL7Message.XmlMessage);
                }
                else
                {

                    throw new HL7InterfaceException((int)HL7ObjectModelsLocalResouces.HL7XMLContainsNoData, "XML Contains no data", "SIUS15", objectContext, objHL7Message.HL7MessageUid);

                }

                // The path stored for Appointment.ExternalID under the SCH segment is evaluated
                // against the message, and the result must match exactly one appointment or
                // HL7AppointmentNotFound is raised with that ID.
                string sExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type = 'SCH']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", xField), xDocument);
                cyviRix.Prm.BusinessObject.Appointment oAppointment = new AppointmentFactory(objectContext).FindUnique("ExternalID={0}", sExternalID);
                if (oAppointment == null)
                {
                    throw new HL7InterfaceException((int)HL7ObjectModelsLocalResouces.HL7AppointmentNotFound, sExternalID, "SIUS15", objectContext, objHL7Message.HL7MessageUid);
                }
                string notesType = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='NotesType']", xField), xDocument);
                string reason = GetHL7FieldValueReason(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='Appointment.Reason']", xField), xDocument, xField);

                // An empty reason turns into null; a non-empty one survives only for messages
                // named IDXAppointment or when the notes type equals Appointment Notes, so Name Y
                // with notes type Other drops it and Name Y with Appointment Notes keeps it.
                if (reason == "")
                {
                    reason = null;
                }
                else if (objHL7Message.Name != "IDXAppointment")
                {
                    if (notesType != "Appointment Notes" || notesType == "")
                    {
                        reason = null;
                    }
                }

                // Cancelled is looked up first and Canceled is used only when Cancelled is
                // missing, which supports either spelling; if neither exists, the null status
                // triggers HL7InvalidAppointmentStatus.
                oAppointment.AppointmentStatus = new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'") == null ? new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Canceled'") : new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'");
                if (oAppointment.AppointmentStatus == null)
                {
                    throw new HL7InterfaceException((int)HL7ObjectModelsLocalResouces.HL7InvalidAppointmentStatus, "Canceled", "SIUS14", objectContext, objHL7Message.HL7MessageUid);
                }

                oAppointment.Reason = reason;
                // The message row gets the Consumed status and a UTC modified time; a single
                // SaveChanges then stores this and the appointment edits together, and any earlier
                // exception skips it.
                HL7Message oInterfaceHl7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid={0}", objHL7Message.HL7MessageUid);
                oInterfaceHl7Message.Status = HL7MessageStatus.Consumed;
                oInterfaceHl7Message.LastModifiedDate = System.DateTime.UtcNow;
                objectContext.SaveChanges();
            }
            catch (HL7InterfaceException ex)
            {
                // These already hold their code, text and message uid, so they are logged as they
                // are; the message keeps its previous status.
                this.logErrors.LogErrorMessage(ex);
            }
            catch (Exception ex)
            {
                // Any other exception becomes HL7UnknownProcessingException, taking the inner
                // exception's message when the source is Neo and one exists, else the exception's
                // own message.
                String strException = "";
                if (ex.Source == "Neo" && ex.InnerException != null)
                {
                    strException = ex.InnerException.Message;
                }
                else
                {
                    strException = ex.Message;
                }
                this.logErrors.LogErrorMessage(new HL7InterfaceException((int)HL7ObjectModelsLocalResouces.HL7UnknownProcessingException, strException, "SIUS15", objectContext, objHL7Message.HL7MessageUid));
            }
        }


        #endregion

        #region IInterfaceProcessor Members

        /// <summary>
        /// Handles one message given by the caller with the caller's context and
        /// messageXmlDefination's mapping; it follows the batch steps, but the notes type has no
        /// effect on the reason.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefination, MessagesToConsume message)
        {
            XmlDocument xField = new XmlDocument();
            XmlDocument xDocument = new XmlDocument();

            try
            {

                // With no body the error is logged and the method returns at once, before anything
                // is parsed, looked up or saved.
                if (message.XmlMessage == null)
                {
                    logErrors.LogErrorMessage(new HL7InterfaceException((int)HL7ObjectModelsLocalResouces.HL7XMLContainsNoData, "XML Contains no data", "SIUS12", objectContext, message.HL7MessageUid));
                    return;
                }

                strTempXml = messageXmlDefination.FieldMappingTable.ToString();
                strTempXml = strTempXml.Replace("\r", "");
                strTempXml = strTempXml.Replace("\n", "");
                xField.LoadXml(strTempXml);
                xDocument.LoadXml(message.XmlMessage.ToString());
                string sExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type = 'SCH']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", xField), xDocument);

                cyviRix.Prm.BusinessObject.Appointment oAppointment = new AppointmentFactory(objectContext).FindUnique("ExternalID={0}", sExternalID);
                if (oAppointment == null)
                {
                    throw new HL7InterfaceException((int)HL7ObjectModelsLocalResouces.HL7AppointmentNotFound, sExternalID, "SIUS15", objectContext, message.HL7MessageUid);
                }

                string notesType = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='NotesType']", xField), xDocument);
                string reason = GetHL7FieldValueReason(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='Appointment.Reason']", xField), xDocument, xField);

                // Here only the empty string is mapped to null; a non-empty reason is stored
                // regardless of notes type or message name.
                if (reason == "")
                {
                    reason = null;
                }


                oAppointment.AppointmentStatus = new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'") == null ? new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Canceled'") : new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'");
                if (oAppointment.AppointmentStatus == null)
                {
                    throw new HL7InterfaceException((int)HL7ObjectModelsLocalResouces.HL7InvalidAppointmentStatus, "Canceled", "SIUS14", objectContext, message.HL7MessageUid);
                }
                oAppointment.Reason = reason;

                // A missing HL7Message row makes the next line throw; the generic catch logs it
                // and SaveChanges is never reached.
                HL7Message oHL7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid={0}", message.HL7MessageUid);
                oHL7Message.Status = HL7MessageStatus.Consumed;
                oHL7Message.LastModifiedDate = System.DateTime.UtcNow;

                objectContext.SaveChanges();
            }
            catch (HL7InterfaceException ex)
            {
                logErrors.LogErrorMessage(ex);
            }

            catch (Exception ex)
            {
                String strException = "";
                if (ex.Source == "Neo" && ex.InnerException != null)
                {
                    strException = ex.InnerException.Message;
                }
                else
                {
                    strException = ex.Message;
                }
                logErrors.LogErrorMessage(new HL7InterfaceException((int)HL7ObjectModelsLocalResouces.HL7UnknownProcessingException, strException, "SIUS15", objectContext, message.HL7MessageUid));
            }
        }
        #endregion

        #region "Helper Methods"
        /// <summary>
        /// Some sites need all notes appended together.  
        /// This function looks to see if usercfg/field has append = true if it is it splices the text together
        /// </summary>
        private string GetHL7FieldValueReason(string sXPath, XmlDocument xDocument, XmlDocument xField)
        {
            // Produces the note text at sXPath, or an empty string when the path is empty or no
            // usable value is found.
            string strValue = "";
            if (sXPath == "")
            {
                return "";
            }
            XmlElement oEle = null;
            XmlNodeList xNodeList = xDocument.SelectNodes(sXPath);
            // For more than one match, the NTE segment element of the mapping chooses between
            // joining every match and keeping the last one.
            if (xNodeList.Count > 1)
            {
                //check for append in usercfg
                XmlElement xEle = (System.Xml.XmlElement)xField.SelectSingleNode("//SIU/HL7Segment[@type='NTE']");
                // The element must carry exactly two attributes, the second named Append, valued
                // true in any letter case; type='NTE' Append='TRUE' passes, Append listed first
                // does not.
                if (xEle.Attributes.Count == 2 && xEle.Attributes[1].Name == "Append" && xEle.Attributes["Append"].InnerText.ToLower() == "true")
                {
                    // Every match contributes a space plus its text and the total is trimmed;
                    // matches 'Call back' and 'next week' yield 'Call back next week'.
                    for (int i = 0; i < xNodeList.Count; i++)
                    {
                        oEle = (XmlElement)xNodeList[i];
                        strValue += " " + oEle.InnerText;
                    }
                    if (oEle != null)
                    {
                        return strValue.Trim();
                    }
                }
                else
                {
                    oEle = (XmlElement)xNodeList[xNodeList.Count - 1];
                }
            }
            else
            {
                // For zero or one match, the single-node lookup returns that match, or null when
                // there is none.
                oEle = (XmlElement)xDocument.SelectSingleNode(sXPath);
            }
            if (oEle != null)
            {
                return oEle.InnerText;
            }
            else
            {
                // When nothing was found and the path ends in a dot followed by 1 alone, that
                // suffix is dropped and the shorter path tried; x/y.1 becomes x/y.
                int iPos = sXPath.LastIndexOf(".");
                if (iPos > -1)
                {
                    string sAttibute = sXPath.Substring(iPos + 1);
                    if (sAttibute == "1")
                    {
                        sXPath = sXPath.Substring(0, iPos);
                        XmlNode xTemp = xDocument.SelectSingleNode(sXPath);
                        if (xTemp != null)
                        {
                            if (xTemp.HasChildNodes)
                            {
                                // The shorter path's value is taken through
                                // CommonBase.GetHL7FieldValue only if its node's first child is
                                // text or CDATA.
                                if (xTemp.FirstChild.NodeType == XmlNodeType.Text || xTemp.FirstChild.NodeType == XmlNodeType.CDATA)
                                {
                                    strValue = CommonBase.GetHL7FieldValue(sXPath, xDocument);
                                }
                            }
                        }
                    }
                }
            }
            return strValue;
        }
        #endregion
        
    }
}
