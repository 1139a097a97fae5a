/*
 * Consumes an inbound ADT merge message. It reads the surviving patient's external id from the PID
 * segment and the other patient's id from the MRG segment, using XPaths taken from the partner's
 * field-mapping XML, and passes both PersonUids to the HL7MergePatient database procedure. Missing
 * input, an unmatched patient or a failing procedure is logged through logErrors and ends
 * processing early, before anything is saved. On success the stored HL7 message is marked
 * Processed and its first error row is deleted. Outbound generation yields only an empty string.
 */
using System;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using System.Xml;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using ApplicationServer.Interfaces;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.HL7FieldData;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.PV1;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.AL1;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.PR1;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.QPD;
using Neo.Framework.Interfaces;
using cyviRix.Framework.InterfaceEngine;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class ADT18 : CommonBase, IInterfaceProcessor
    {
        /// <summary>
        /// Error sink for the failure paths in ConsumeMessage; each failure is logged as an
        /// HL7InterfaceException tagged ADTA18 with the message's HL7MessageUid.
        /// </summary>
        LogError logErrors;
        public ADT18()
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

        /// <summary>
        /// This class builds no outbound text: the result is an empty string whatever the
        /// arguments.
        /// </summary>
        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, Guid ObjectUid, string ObjectType, string ActionType, string MessageContextXML, Guid HL7ActionTypeObjectUid)
        {
            return "";
        }

        private void UpdateDB()
        {

        }

        /// <summary>
        /// Order matters: both XML documents must load before any XPath lookup, and both patients
        /// must be found before the merge runs, so an early exit happens before anything is saved.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
        {
            PersonFactory personFactory = new PersonFactory(objectContext);


            XmlDocument xMessageMapping = new XmlDocument();
            XmlDocument xHL7Message = new XmlDocument();

            Guid HL7MessageUid = message.HL7MessageUid;

            // Without the partner's field-mapping table no XPath can be resolved, so processing
            // stops after logging.
            if (messageXmlDefinition.FieldMappingTable != null)
            {
                xMessageMapping.LoadXml(messageXmlDefinition.FieldMappingTable);
            }
            else
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "Xml mapping is not available", "ADTA18", objectContext, message.HL7MessageUid));
                return;
            }
            // Null and empty message text are both treated as no data.
            if (message.XmlMessage != null && message.XmlMessage != "")
            {
                xHL7Message.LoadXml(message.XmlMessage);
            } 
            else
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, "XML Message contains no data", "ADTA18", objectContext, message.HL7MessageUid));
                return;
            }

            Patient patient;

            string ActivePersonUid = "";
            // Two-step lookup: GetHL7AttValue finds the PID mapping entry for Person.ExternalID
            // and returns its second attribute, which is then used as an XPath into the HL7
            // message; a missing mapping entry gives an empty path and so an empty id.
            string MergedPersonID = GetHL7FieldValue(GetHL7AttValue(@"//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", xMessageMapping), xHL7Message);
            // Leading zeros are stripped so a padded id matches the stored ExternalID, e.g. 000457
            // becomes 457; an id made only of zeros becomes empty.
            MergedPersonID = MergedPersonID.TrimStart(new char[] { '0' });
            // Only active patients (Inactive=0) match; the patient found from PID becomes the
            // active side of the merge.
            patient = (Patient)new PatientFactory(objectContext).FindFirst("ExternalID = {0} and Inactive=0", new object[] { MergedPersonID });
            if (patient == null)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException((int)HL7Exceptions.NoExistingPatient, MergedPersonID, "ADTA18", objectContext, message.HL7MessageUid));
                return;
            }
            ActivePersonUid = patient.PersonUid.ToString();

            string InactivePersonUid = "";
            // Same lookup against the MRG segment; the patient found here supplies the inactive
            // side of the merge.
            string PersonID = GetHL7FieldValue(GetHL7AttValue(@"//ADT/HL7Segment[@type = 'MRG']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", xMessageMapping), xHL7Message);
            PersonID = PersonID.TrimStart(new char[] { '0' });
            patient = (Patient)new PatientFactory(objectContext).FindFirst("ExternalID ={0} and Inactive=0", new object[] { PersonID });
            if (patient == null)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException((int)HL7Exceptions.NoExistingPatient, PersonID, "ADTA18", objectContext, message.HL7MessageUid));
                return;
            }
            InactivePersonUid = patient.PersonUid.ToString();
            //Merging the two persons

            PatientFactory patFactory = new PatientFactory(objectContext);
            try
            {

                // The merge runs in the HL7MergePatient procedure, with parameters passed as
                // name/value pairs; the returned list is not used.
                patFactory.FetchEntityList("HL7MergePatient", new Object[] { "@ActivePersonUid", ActivePersonUid, "@InactivePersonUid", InactivePersonUid });

            }

            catch (Exception ex)
            {
                // When the failure wraps another exception, the inner message is logged instead of
                // the wrapper's.
                logErrors.LogErrorMessage(new HL7InterfaceException(0, (ex.InnerException != null ? ex.InnerException.Message : ex.Message), "ADTA18", objectContext, message.HL7MessageUid));
                return;
            }

            // FindUnique expects one HL7Message row for the uid; its status change is saved before
            // the error cleanup starts.
            HL7Message hl7Message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", message.HL7MessageUid);
            hl7Message.Status = HL7MessageStatus.Processed;
            hl7Message.LastModifiedDate = DateTime.UtcNow;
            objectContext.SaveChanges();
            // Also sets the HL7Message held by the MessagesToConsume passed in, so that object
            // reads Processed as well.
            message.HL7Message.Status = HL7MessageStatus.Processed;
            // Only the first error row for the message is removed, and a second SaveChanges
            // persists the deletion.
            HL7MessageError error = new HL7MessageErrorFactory(objectContext).FindFirst("HL7MessageUid = {0}", message.HL7MessageUid);
            if (error != null)
            {
                error.Delete();
                objectContext.SaveChanges();
            }
        }

        /// <summary>
        /// Gives an empty string for an empty path or when neither the path nor its fallback
        /// matches; the cast to XmlElement means a match must be an element.
        /// </summary>
        private string GetHL7FieldValue(string sXPath, XmlDocument xDocument)
        {
            if (sXPath != "")
            {
                XmlElement sNode = (XmlElement)xDocument.SelectSingleNode(sXPath);
                string sValue = "";
                if (sNode != null)
                {
                    sValue = sNode.InnerText.ToString();
                }
                else
                {
                    //**** It checks the last part of the xPath, if for a '.1' field,
                    //it will return the value of the Node without the '.1' at the end of the xPath. If it is still 
                    //not found, return an empty string back.
                    int nPos = sXPath.LastIndexOf(".");
                    if (nPos > -1)
                    {
                        string lastChar = sXPath.Substring(nPos + 1);
                        // Only a final component of exactly 1 qualifies: for a path ending in
                        // PID.3.1 the retry uses the path ending in PID.3, while a path ending in
                        // .2 gets no retry.
                        if (lastChar == "1")
                        {
                            sXPath = sXPath.Substring(0, nPos);
                            XmlNode xmlNode = xDocument.SelectSingleNode(sXPath);
                            if (xmlNode != null)
                                if (xmlNode.HasChildNodes)
                                {
                                    // The retry runs only if the shorter node's first child is
                                    // text or CDATA, so it holds a plain value rather than
                                    // component elements; the recursive call then matches that
                                    // node directly and returns its inner text.
                                    if ((xmlNode.FirstChild.NodeType == XmlNodeType.Text) || (xmlNode.FirstChild.NodeType == XmlNodeType.CDATA))
                                        sValue = GetHL7FieldValue(sXPath, xDocument);
                                }
                        }
                    }
                }
                return sValue;
            }
            return "";
        }
        /// <summary>
        /// Returns the value of the second attribute (index 1) of the element at sXPath, so
        /// attribute order in the mapping entry matters; no match gives an empty string.
        /// </summary>
        private string GetHL7AttValue(string sXPath, XmlDocument xDocument)
        {
            XmlElement xMessage = (XmlElement)xDocument.SelectSingleNode(sXPath);
            string sMessage = "";
            if (xMessage != null)
            {
                sMessage = xMessage.Attributes[1].Value.ToString();
            }
            else
            { return ""; };
            return sMessage;
        }
    }
}
