/*
 * Handles pathology results whose OBR names a PDF delivered to the partner's receive directory.
 * Special_Attachment checks the file path, chooses the attachment type and hands the file to the
 * base class. It then notifies the ordering provider through insertAttachement and sets the
 * order's result status from the OBR. insertAttachement reuses a message only when it already
 * links to the same attachment group. Otherwise CreateDesktopMessage makes a new 'Attachment
 * Approval' message. IsWithinDirectory keeps the resolved file inside the receive directory.
 */
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using System;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class ORU_UnipathPDF : ORU
    {
        /// <summary>
        /// Sets isAttachment for the base class first. When the path check fails, the method
        /// returns before anything is attached and before any status changes.
        /// </summary>
        protected override void Special_Attachment(ObjectContext objectContext, ObservationOrder objOO, XmlNode obrNode, XmlDocument xMapping)
        {
            System.IO.FileInfo objFileInfo = null;
            RelAttachmentGroup objRelAttachmentGroup = null;

            isAttachment = true;
            XmlElement root = (XmlElement)xMapping.SelectSingleNode("ORU");
            string partnerName = root.GetAttribute("PartnerName");
            HL7Partner objHL7Partner = new HL7PartnerFactory(objectContext).FindFirst("ExternalId = {0}", partnerName);
            // Reads the file name from the OBR field mapped as FileName and joins it to the
            // partner's receive directory.
            string HL7FreeText = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'FileName']", xMapping), obrNode);
            string pdfPath = objHL7Partner.ReceiveMessageDirectory.ToString() + System.IO.Path.DirectorySeparatorChar + HL7FreeText;

            // An empty file name resolves to the directory itself, fails IsWithinDirectory and so
            // also takes the return branch.
            if (!String.IsNullOrEmpty(pdfPath) && IsWithinDirectory(objHL7Partner.ReceiveMessageDirectory.ToString(), pdfPath))
            {
                // The ORU root's AttachmentType attribute picks the type name, defaulting to
                // 'Pathology Results'. A missing type entry is created with the
                // ViewOnlyCertainUser display setting.
                string attachmentTypeName = root.GetAttribute("AttachmentType");
                if (String.IsNullOrEmpty(attachmentTypeName))
                {
                    attachmentTypeName = "Pathology Results";
                }
                ListAttachmentType objLAT = new ListAttachmentTypeFactory(objectContext).FindFirst("Name  = {0}", attachmentTypeName);
                if (objLAT == null)
                {
                    objLAT = new ListAttachmentTypeFactory(objectContext).CreateObject();
                    objLAT.Name = attachmentTypeName;
                    objLAT.DisplayTypeID = ListAttachmentType.DisplayTypeIDs.ViewOnlyCertainUser;
                }
                objOO.AttachmentTypeUid = objLAT.AttachmentTypeUid;
                // Process_Attachment returns the attachment group through its ref parameter, and
                // that group's uid feeds insertAttachement below.
                Process_Attachment(objectContext, objOO, ref objFileInfo, ref objRelAttachmentGroup, HL7FreeText, pdfPath);
            }
            else
            {
                return;
            }

            insertAttachement(objectContext, objOO, objRelAttachmentGroup.RelAttachmentGroupUid, "Pathology Results");
            // Sets ResultStatusID from the OBR status code. F raises it to 7 only when it is below
            // 7, C sets 7 unconditionally, P sets 2 and X sets 3. Any other code leaves it
            // unchanged. Example: a stored status of 9 with F stays 9.
            string sResultStatus = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ResultStatusCode']", xMapping), obrNode);
            if (sResultStatus == "F" && objOO.ResultStatusID < 7)
            {
                objOO.ResultStatusID = 7;
            }
            else if (sResultStatus == "P")
            {
                objOO.ResultStatusID = 2;
            }
            else if (sResultStatus == "C")
            {
                objOO.ResultStatusID = 7;
            }
            else
                if (sResultStatus == "X")
            {
                objOO.ResultStatusID = 3;
            }
            // Reached on every path that passed the file check, so each attached result is flagged
            // as electronic.
            objOO.ElectronicResult = true;

        }
        /// <summary>
        /// Returns early when the ordering provider has no UserPRM record. An existing message is
        /// kept only when both the message and an approval record linking it to this attachment
        /// group exist.
        /// </summary>
        protected override void insertAttachement(ObjectContext objectContext, ObservationOrder objObservationOrder, Guid objRelAttachmentGroupUid, string sResult)
        {
            UserPRM objUser = new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid);

            if (objUser == null)
            {
                return;
            }
            // The header is sResult, a space and the order's ExtractDateTime as a short date, so
            // results from different extract days get different headers.
            string resultString = sResult + " " + objObservationOrder.ExtractDateTime.ToShortDateString();

            Guid objMessageUid = Guid.Empty;
            // Matched on patient, message type, exact header and visit, with no timestamp.
            Message objMessage = new MessageFactory(objectContext).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2} and VisitUid={3}", objObservationOrder.PatientUid, MessageAA.MessageType, resultString, objObservationOrder.VisitUid);
            if (objMessage != null)
            {
                objMessageUid = objMessage.MessageUid;
            }
            MessageAA objMessageAA = new MessageAAFactory(objectContext).FindFirst("MessageUid = {0} and RelAttachmentGroupUid = {1}", objMessageUid, objRelAttachmentGroupUid);
            // When either record is missing, a new message is built and objMessageUid is reset to
            // Guid.Empty. The MessageUser and MessageAA lookups that follow then search with
            // Guid.Empty.
            if (objMessage == null || objMessageAA == null)
            {
                objMessageUid = Guid.Empty;
                objMessage = CreateDesktopMessage(objectContext, objObservationOrder, resultString, objMessage);

            }
            else
            {
                objMessageUid = objMessage.MessageUid;
            }
            // The 'Lab Results' subtype is looked up under the message's own type. When none
            // exists, MessageSubType receives the null lookup result.
            ListMessageSubType objMST = new ListMessageSubTypeFactory(objectContext).FindFirst("Name = 'Lab Results' AND MessageTypeUid = {0}", objMessage.MessageTypeUid);
            objMessage.MessageSubType = objMST;
            // Links the provider to the message once. A new MessageUser references the Message
            // object.
            MessageUser objMessageUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, objMessageUid);
            if (objMessageUser == null)
            {
                objMessageUser = new MessageUserFactory(objectContext).CreateObject();
                objMessageUser.UserUid = objObservationOrder.OrderProviderUid;
                objMessageUser.Message = objMessage;
            }
            // Looked up again by message only. An existing approval record is repointed at this
            // group with Approved and Rejected cleared. Otherwise one is created for the message.
            objMessageAA = new MessageAAFactory(objectContext).FindFirst("MessageUid = {0}", objMessageUid);
            if (objMessageAA != null)
            {
                objMessageAA.RelAttachmentGroupUid = objRelAttachmentGroupUid;
                objMessageAA.Approved = false;
                objMessageAA.Rejected = false;
            }
            else
            {
                objMessageAA = new MessageAAFactory(objectContext).CreateObject();
                objMessageAA.Message = objMessage;
                objMessageAA.RelAttachmentGroupUid = objRelAttachmentGroupUid;
            }
        }
        /// <summary>
        /// Makes both paths absolute and requires the file path to extend past the directory path
        /// plus a trailing separator, ignoring case. Example: base /in and name r.pdf give
        /// /in/r.pdf, which is accepted. The name ../r.pdf gives /r.pdf, which is rejected.
        /// </summary>
        private static bool IsWithinDirectory(string baseDirectory, string path)
        {
            string baseFullPath = System.IO.Path.GetFullPath(baseDirectory + System.IO.Path.DirectorySeparatorChar);
            if (!baseFullPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseFullPath += System.IO.Path.DirectorySeparatorChar;
            }
            string fullPath = System.IO.Path.GetFullPath(path);
            return fullPath.Length > baseFullPath.Length && fullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Creates a Routine 'Attachment Approval' message for the order's patient and visit, dated
        /// with the order's result time. The objMessage argument is replaced. Both list lookups are
        /// dereferenced directly, so those entries must exist.
        /// </summary>
        private static Message CreateDesktopMessage(ObjectContext objectContext, ObservationOrder objObservationOrder, string resultString, Message objMessage)
        {
            ListMessageType objMT = new ListMessageTypeFactory(objectContext).FindFirst("Name = 'Attachment Approval'");
            objMessage = new MessageFactory(objectContext).CreateObject();
            objMessage.PersonUid = objObservationOrder.PatientUid;
            objMessage.MessageTypeUid = objMT.MessageTypeUid;
            objMessage.Header = resultString;
            objMessage.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
            objMessage.VisitUid = objObservationOrder.VisitUid;
            objMessage.CreatedDateTime = (DateTime)objObservationOrder.ResultDateTime;
            return objMessage;

        }
    }
}
