/*
 * Cancels appointments named by SIUS15 HL7 messages. The field mapping XML gives the XPath
 * locations, and the message XML gives the appointment's external ID and any note text. The
 * matching Appointment is set to the cancelled status with that text as its reason, then the HL7
 * message row is marked Consumed and saved. The two-argument constructor with operation type 1
 * runs this over a batch through ProcessMessage; ConsumeMessage handles one message passed in by a
 * caller. Failures inside either path are caught and logged rather than rethrown.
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
    public class SIUS15_Dravaza : ProcessorMessageBase, IInterfaceProcessor
    {
        #region "DECLARATIVE VARIABLES"
        /// <summary>
        /// Set only by the two-argument constructor, so the parameterless constructor leaves it
        /// null; inside ConsumeMessage a parameter with the same name hides this field.
        /// </summary>
        ObjectContext objectContext;
        string strTempXml = "";
        /// <summary>
        /// Mapping XML text for the message currently in the batch; the constructor loop writes it
        /// just before each ProcessMessage call, and ProcessMessage reads it from here rather than
        /// from its argument, so that order must be kept.
        /// </summary>
        string sFieldMappingTable = "";
        #endregion

        #region "CONSTRUCTORS"

        public SIUS15_Dravaza()
        {
            logErrors = new LogError();
        }

        public SIUS15_Dravaza(int OperationType, ObjectContext SIUS15ObjectContext)
        {
            objectContext = SIUS15ObjectContext;
            logErrors = new LogError();

            // Operation type 1 processes every SIUS15 message not named VALNENIX in one pass; other
            // values only store the context.
            if (OperationType == 1)
            {
                HL7MessagesViewFactory hl7Message_View = new HL7MessagesViewFactory(objectContext);
                IEntityObjectList<HL7MessagesView> objHL7MessageViewList = hl7Message_View.Find("MessageType = 'SIUS15' and Name != 'VALNENIX'");
                foreach (HL7MessagesView objHL7MessageView in objHL7MessageViewList)
                {
                    sFieldMappingTable = objHL7MessageView.FieldMappingTable.ToString();
                    ProcessMessage(objHL7MessageView);
                    // Cleared after every message, whether it was saved or its error was logged,
                    // so the next message starts with an empty context.
                    objectContext.Clear();
                }
            }
        }
        #endregion

        #region "PROPERTIES"
        /// <summary>
        /// Returns true in every case; both processing paths log the exceptions from their own work
        /// instead of passing them on.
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
                // A null body skips parsing and raises HL7XMLContainsNoData, which the first catch
                // logs; otherwise carriage returns and line feeds are stripped from the mapping
                // text before it is parsed.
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

                // The SCH mapping entry for Appointment.ExternalID supplies the path, and the
                // value found there in the message is the key for the appointment; no match raises
                // HL7AppointmentNotFound carrying that ID.
                string sExternalID = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type = 'SCH']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", xField), xDocument);
                cyviRix.Prm.BusinessObject.Appointment oAppointment = new AppointmentFactory(objectContext).FindUnique("ExternalID={0}", sExternalID);
                if (oAppointment == null)
                {
                    throw new HL7InterfaceException((int)HL7ObjectModelsLocalResouces.HL7AppointmentNotFound, sExternalID, "SIUS15", objectContext, objHL7Message.HL7MessageUid);
                }
                string notesType = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='NotesType']", xField), xDocument);
                string reason = GetHL7FieldValueReason(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='Appointment.Reason']", xField), xDocument, xField);

                // An empty reason becomes null. A non-empty reason is kept only when the message
                // Name is IDXAppointment or the notes type is exactly Appointment Notes; e.g. Name
                // X with General Notes clears it, Name X with Appointment Notes keeps it.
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

                // Tries the status named Cancelled first and falls back to Canceled only when that
                // returns null, so either spelling in the status list works; if both are missing
                // the status stays null and HL7InvalidAppointmentStatus is raised.
                oAppointment.AppointmentStatus = new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'") == null ? new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Canceled'") : new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'");
                if (oAppointment.AppointmentStatus == null)
                {
                    throw new HL7InterfaceException((int)HL7ObjectModelsLocalResouces.HL7InvalidAppointmentStatus, "Canceled", "SIUS14", objectContext, objHL7Message.HL7MessageUid);
                }
                
                oAppointment.Reason = reason;
                // The HL7Message row is marked Consumed with a UTC time, and the one SaveChanges
                // writes it together with the appointment changes; an exception at any earlier
                // step leaves the save unreached.
                HL7Message oInterfaceHl7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid={0}", objHL7Message.HL7MessageUid);
                oInterfaceHl7Message.Status = HL7MessageStatus.Consumed;
                oInterfaceHl7Message.LastModifiedDate = System.DateTime.UtcNow;
                objectContext.SaveChanges();
            }
            catch (HL7InterfaceException ex)
            {
                this.logErrors.LogErrorMessage(ex);
            }
            catch (Exception ex)
            {
                // Other exceptions are wrapped as HL7UnknownProcessingException; when the source
                // is Neo and an inner exception exists, the inner message is logged instead of the
                // outer one.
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
        /// Processes one caller-supplied message, using the caller's context and the mapping from
        /// messageXmlDefination instead of the fields; the steps match the batch path except that
        /// the notes type never clears the reason.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefination, MessagesToConsume message)
        {
            XmlDocument xField = new XmlDocument();
            XmlDocument xDocument = new XmlDocument();

            try
            {

                // A null body is logged and the method returns before any parsing or lookup, so
                // nothing is changed or saved.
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

                // Only an empty reason becomes null here; any non-empty reason is stored whatever
                // the notes type or message name.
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

                // If no HL7Message row has this uid, the property set below throws and the generic
                // catch logs it, so the save is skipped.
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
            // Returns the note text at sXPath, or an empty string when the path is empty or
            // nothing usable is found.
            string strValue = "";
            if (sXPath == "")
            {
                return "";
            }
            XmlElement oEle = null;
            XmlNodeList xNodeList = xDocument.SelectNodes(sXPath);
            // When several nodes match, the mapping's NTE segment decides between joining them all
            // and taking only the last.
            if (xNodeList.Count > 1)
            {
                //check for append in usercfg
                XmlElement xEle = (System.Xml.XmlElement)xField.SelectSingleNode("//SIU/HL7Segment[@type='NTE']");
                // Joining needs exactly two attributes on that element with Append second and
                // valued true in any case; type='NTE' Append='True' qualifies, while Append first
                // or beside a third attribute falls to the last-node branch.
                if (xEle.Attributes.Count == 2 && xEle.Attributes[1].Name == "Append" && xEle.Attributes["Append"].InnerText.ToLower() == "true")
                {
                    // Each node's text gets a leading space and the result is trimmed, so 'Patient
                    // called' and 'will reschedule' give 'Patient called will reschedule'.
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
                oEle = (XmlElement)xDocument.SelectSingleNode(sXPath);
            }
            if (oEle != null)
            {
                return oEle.InnerText;
            }
            else
            {
                // With no element found, a path ending in a dot followed by exactly 1 is retried
                // without that suffix; a/b.1 becomes a/b.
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
                                // The shortened path is read through CommonBase.GetHL7FieldValue
                                // only when its node begins with text or CDATA rather than a child
                                // element.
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
