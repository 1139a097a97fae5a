/*
 * Cancels one appointment named by a consumed SIU S15 HL7 message, and all of the work happens
 * during construction: the constructor takes the mapping from the definition, runs ProcessMessage
 * and clears the context. ProcessMessage parses the mapping and the message XML and reads an XPath
 * from the second attribute of each mapping entry. It applies that XPath to the message to get the
 * ExternalID and the NTE reason, then finds the appointment by ExternalID, sets a cancelled status
 * and the reason, and marks the message Processed in one save. An unknown ExternalID instead marks
 * the message Failed and clears its XML before the error is logged.
 */
using System;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class SIUS15_DST
    {
        #region Variables
        private ObjectContext objectContext = null;
        /// <summary>
        /// Created in the constructor; every failure in ProcessMessage is written here.
        /// </summary>
        private LogError logErrors;
        /// <summary>
        /// Mapping XML taken from the definition; it must be set before ProcessMessage runs.
        /// </summary>
        string sFieldMappingTable = "";
        #endregion
        #region Constructor
        public SIUS15_DST(ObjectContext SIUS15ObjectContext, MessageXmlDefinition messageXmlDefination, MessagesToConsume message)
        {
            objectContext = SIUS15ObjectContext;
            logErrors = new LogError();
            
            sFieldMappingTable = messageXmlDefination.FieldMappingTable.ToString();
            // ProcessMessage catches its own exceptions, so the context is cleared afterwards even
            // when processing failed.
            ProcessMessage(message);
            objectContext.Clear();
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

        private void ProcessMessage(MessagesToConsume message)
        {
            // New documents for each call, so no parsed XML is carried between messages.
            XmlDocument xMapping = new XmlDocument();
            XmlDocument xMessage = new XmlDocument();
            try
            {
                if (message.XmlMessage != null)
                {
                    xMapping.LoadXml(sFieldMappingTable.Replace("\r", "").Replace("\n", ""));
                    xMessage.LoadXml(message.XmlMessage.ToString());
                }
                else
                {
                    throw new HL7InterfaceException(0, "XML Contains no data", "SIUS15", objectContext, message.HL7MessageUid);
                }

                // An ExternalID that is missing from the message comes back empty and is still
                // used for the lookup below.
                string strExternalID = GetHL7FieldValue(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type = 'SCH']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", xMapping), xMessage);

                // Looked up by ExternalID alone, with no patient scoping.
                Appointment objAppointment = new AppointmentFactory(objectContext).FindUnique("ExternalID={0}", strExternalID);

                // If no appoinment is found
                if (objAppointment == null)
                {
                    // On no match, the stored message is marked Failed, its XML is cleared and
                    // this is saved before code 14 is thrown. Those changes stay saved, even
                    // though the throw is caught and only logged below.
                    HL7Message objHL7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid={0}", message.HL7MessageUid);
                    objHL7Message.Status = HL7MessageStatus.Failed;
                    objHL7Message.LastModifiedDate = DateTime.UtcNow;
                    objHL7Message.XmlMessage = null;
                    objectContext.SaveChanges();
                    throw new HL7InterfaceException(14, strExternalID, "SIUS15", objectContext, message.HL7MessageUid);

                }

                // Appointment Canceled. Need to update Appointment Status to Canceled
                // Before inserting new Appointment

                string strNotesType = GetHL7AppointmentReason(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='NotesType']", xMapping), xMessage);
                // The reason is the text of the last node the XPath matches; with notes "A" and
                // "B" it is "B".
                string strReason = GetHL7AppointmentReason(GetHL7SecondAttributeValue("//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='Appointment.Reason']", xMapping), xMessage);

                // Empty becomes null, which clears the appointment's reason.
                if (strReason == "")
                {
                    strReason = null;
                }                

                //PatientSync# 294 - Fix Value in SIUS15 "Canceled" vs "Cancelled"
                objAppointment.AppointmentStatus = new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'") == null ?
                new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Canceled'")
                : new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'");

                // The status prefers Cancelled and falls back to Canceled; if neither is present,
                // code 16 is raised and nothing further is saved.
                if (objAppointment.AppointmentStatus == null)
                {
                    throw new HL7InterfaceException(16, "Canceled", "SIUS14", objectContext, message.HL7MessageUid);
                }

                objAppointment.Reason = strReason;

                HL7Message myHL7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid={0}", message.HL7MessageUid);

                // Update Message Status to Processed
                myHL7Message.Status = HL7MessageStatus.Processed;
                myHL7Message.LastModifiedDate = DateTime.UtcNow;
                // Appointment status, reason and message status are committed in one save.
                objectContext.SaveChanges();
            }
            catch (HL7InterfaceException ex)
            {
                logErrors.LogErrorMessage(ex);
            }
            catch (Exception ex)
            {
                string exMessage = "";
                // For Neo exceptions the inner message is logged when there is one; in every other
                // case the exception's own message is logged.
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

        /// <summary>
        /// Returns the InnerText of the last matching node, or "" when nothing matches.
        /// </summary>
        private string GetHL7AppointmentReason(string sXPath, XmlDocument xDocument)
        {
            string strReason = "";
            XmlNodeList appReasonNodeList = xDocument.SelectNodes(sXPath);
            if (appReasonNodeList.Count > 0)
            {
                strReason = appReasonNodeList.Item(appReasonNodeList.Count - 1).InnerText;
            }
            return strReason;
        }

        //Access the xml node and return the value
        private string GetHL7FieldValue(string sXPath, XmlDocument xDocument)
        {
            // The first match's InnerText is the value; if nothing matches, a path ending in ".1"
            // is retried without that suffix.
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
                // For "//OBX.3.1" the tail after the last dot is "1", so "//OBX.3" is tried, and
                // its text is used when its first child is text or CDATA; any other tail leaves
                // the value empty.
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
                                strValue = GetHL7FieldValue(sXPath, xDocument);
                            }

                        }
                    }
                }
            }// End Else
            return strValue;
        }

        //Access the 1st attribute value of current Node
        private string GetHL7AttributeValue(string sXPath, XmlDocument xDocument)
        {

            XmlElement AttributeValue = (XmlElement)xDocument.SelectSingleNode(sXPath);

            string strValue = "";
            if (AttributeValue != null)
            {
                strValue = (AttributeValue.Attributes[0].Value.ToString());
            }

            return strValue;
        }

        //Access the 2nd attribute value of current Node
        private string GetHL7SecondAttributeValue(string sXPath, XmlDocument xDocument)
        {

            // Attributes are read by position, so the result depends on the attribute order in the
            // mapping element. With FieldName first and the XPath second, the XPath is returned; a
            // missing element gives "".
            XmlElement AttributeValue = (XmlElement)xDocument.SelectSingleNode(sXPath);

            string strValue = "";
            if (AttributeValue != null)
            {
                strValue = (AttributeValue.Attributes[1].Value.ToString());
            }

            return strValue;
        }

    }
}
