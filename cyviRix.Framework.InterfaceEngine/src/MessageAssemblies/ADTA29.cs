/*
 * Handles an HL7 ADT A29 message by deleting the matching patient. ConsumeMessage reads the
 * patient identifiers through the field-mapping XML and requires exactly one active patient. It
 * runs the HL7_DeletePatient stored procedure for that patient, then marks the HL7 message
 * consumed and removes its first recorded error. A missing message, a missing identifier, a
 * duplicate or no match is logged through LogError and ends the call early.
 */
using System;
using System.Xml;
using Neo.Core;
using Neo.Context;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.HL7Interfaces;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Reports HandleErrors as true and builds no outbound messages, since GenerateMessage returns
    /// an empty string.
    /// </summary>
    public class ADTA29 : CommonBase, IInterfaceProcessor
    {
        private LogError logErrors;

        public ADTA29()
        {
            logErrors = new LogError();
        }

        public bool HandleErrors
        {
            get
            {
                return true;
            }
        }

        public String GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, Guid ObjectUid, String ObjectType, String ActionType, String MessageContextXML, Guid HL7ActionTypeObjectUid)
        {
            return "";
        }

        /// <summary>
        /// The field mapping comes from the message definition, not from the message row. Every
        /// early return leaves the message status unchanged.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
        {
            XmlDocument FieldMappingXml = new XmlDocument();
            XmlDocument HL7MessageXml = new XmlDocument();
            String ExternalID = "";
            String SocialIdentifier = "";
            Guid HL7MessageUid = Guid.Empty;
            if (message.XmlMessage != null)
            {
                HL7MessageXml.LoadXml(message.XmlMessage);
                FieldMappingXml.LoadXml(messageXmlDefinition.FieldMappingTable);
            }
            else
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(ErrorType.GeneralError, "XML Message contains no data", CommonValues.ADTA29, objectContext, message.HL7MessageUid));
                return;
            }
            HL7MessageUid = message.HL7MessageUid;
            ExternalID = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", FieldMappingXml), HL7MessageXml);
            // Leading zeros are stripped, so 000123 is searched as 123 and 000 counts as missing.
            // Unlike the alternate ID, the external ID gets no PT prefix here.
            ExternalID = ExternalID.TrimStart(new Char[] { '0' });
            if (ExternalID == "")
            {
                ExternalID = "PT" + GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AlternateId']", FieldMappingXml), HL7MessageXml);
                // A value of "PT" alone means the alternate ID was empty, so the social security
                // number becomes the only lookup key.
                if (ExternalID == "PT")
                {
                    ExternalID = "";
                    SocialIdentifier = GetHL7FieldValue(GetHL7AttValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", FieldMappingXml), HL7MessageXml);
                }
            }
            IEntityObjectList<ViewFindPatient> Persons = null;
            if (ExternalID != "")
            {
                // Only active patients are considered, so an inactive record with the same ID does
                // not count as a duplicate.
                Persons = new ViewFindPatientFactory(objectContext).Find("ExternalID={0} and Inactive={1}", new object[] { ExternalID ,false});
            }
            else if (SocialIdentifier != "")
            {
                Persons = new ViewFindPatientFactory(objectContext).Find("SocialSecurityNumber={0} and Inactive={1}", new object[] { SocialIdentifier, false });
            }
            else
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(ErrorType.GeneralError, "None of the ID found to find the Person while Processing the ADTA29", CommonValues.ADTA29, objectContext, HL7MessageUid));
                return;
            }

            Guid sPersonUID = Guid.Empty;
            // Exactly one match is required. Duplicates and no match are both logged against the
            // external ID, and nothing is deleted.
            if (Persons.Count == 1)
            {
                sPersonUID = Persons[0].PersonUid;
            }
            else if (Persons.Count > 0)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(ErrorType.DuplicatePatient, ExternalID, CommonValues.ADTA29, objectContext, message.HL7MessageUid));
                return;
            }
            else
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(ErrorType.FindPatientFailed, ExternalID, CommonValues.ADTA29, objectContext, message.HL7MessageUid));
                    return;
            }
            
            // The stored procedure receives the person uid from the view as @PatientUid, and its
            // changes are saved before the message status is touched.
            IEntityObjectList<Patient> DeleteExceptions = new PatientFactory(objectContext).FetchEntityList("HL7_DeletePatient", new object[] { "@PatientUid", sPersonUID });
            objectContext.SaveChanges(true, 30, null, null);

            // The message row is reloaded by uid and marked consumed in a second save, after the
            // deletion save.
            IEntityObjectList<HL7Message> HL7MesageList = new HL7MessageFactory(objectContext).Find("HL7MessageUid={0}", new object[] { message.HL7MessageUid });
            HL7MesageList[0].Status = HL7MessageStatus.Consumed;
            HL7MesageList[0].LastModifiedDate = DateTime.UtcNow;
            objectContext.SaveChanges(true, 30, null, null);

            // The HL7Message carried by the incoming item gets the same status. It is saved only
            // if an error row is found below.
            message.HL7Message.Status = HL7MessageStatus.Consumed;
            // Only the first error row for this message is deleted, and deleting it triggers a
            // third save.
            HL7MessageError hl7Error = new HL7MessageErrorFactory(objectContext).FindFirst("HL7MessageUid = {0}", new object[] { message.HL7MessageUid });
            if (hl7Error != null)
            {
                hl7Error.Delete();
                objectContext.SaveChanges(true, 30, null, null);
            }

        }

        /// <summary>
        /// Returns the mapping element's second attribute value, which is used as the XPath into
        /// the message, or an empty string when the field is unmapped.
        /// </summary>
        private string GetHL7AttValue(string sXPath, System.Xml.XmlDocument xDocument)
        {
            XmlElement XMLNode = (XmlElement)xDocument.SelectSingleNode(sXPath);
            String XMLValue = "";
            if (XMLNode != null)
            {
                XMLValue = XMLNode.Attributes[1].Value.ToString();
            }
            else
            {
                return "";
            }
            return XMLValue;
        }

        /// <summary>
        /// An empty path, as returned for an unmapped field, gives an empty string without querying
        /// the document. Otherwise the element's text is returned, and a path ending in ".1" that
        /// matches nothing is retried without that suffix when the shorter node's first child is
        /// text or CDATA.
        /// </summary>
        private string GetHL7FieldValue(string sXPath, System.Xml.XmlDocument xDocument)
        {
            if (sXPath != "")
            {
                XmlElement XMLNode = (XmlElement)xDocument.SelectSingleNode(sXPath);
                String XMLValue = "";
                if (XMLNode != null)
                {
                    XMLValue = XMLNode.InnerText;
                }
                else
                {
                    /**
                     * Need to implement a recursive call at start as by default we add a zero to the
                     * "Hl7MessageDefinitionXML" query xpaths and incase its a leaf node we should not
                     * have that "1" in the xpath, hence the recursive call to get the value.
                     * We remove the last "1" in the string and then try to see if the XPath 
                     * returns a relevant attribute value. If it does, then we get the Data value 
                     * by calling the method on the same Xpath recursively
                     */
                    int iIndex = sXPath.LastIndexOf(".");
                    if (iIndex > -1)
                    {
                        string sNode = sXPath.Substring(iIndex + 1);
                        if (sNode == "1")
                        {
                            sXPath = sXPath.Substring(0, iIndex);
                            XmlNode node = (XmlNode)xDocument.SelectSingleNode(sXPath);
                            if (node != null)
                            {
                                if (node.HasChildNodes)
                                {
                                    if (node.FirstChild.NodeType == XmlNodeType.Text || node.FirstChild.NodeType == XmlNodeType.CDATA)
                                    {
                                        XMLValue = GetHL7FieldValue(sXPath, xDocument);
                                    }
                                }
                            }
                        }
                    }
                }
                return XMLValue;
            }
            return "";
        }
    }
}
