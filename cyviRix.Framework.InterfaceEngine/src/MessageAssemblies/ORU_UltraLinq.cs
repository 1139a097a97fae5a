/*
 * Handles diagnostics results whose OBX segments name a PDF in the partner's receive directory.
 * Special_Attachment resolves and checks that file path and lets the base class attach the file.
 * It then calls insertAttachement, which notifies the ordering provider through an approval
 * message linked to the attachment group. The labAccessionNumber field carries the current OBR's
 * accession from Special_Attachment into insertAttachement, where it decides whether an existing
 * message may be reused. SetObservationOrderAttachmentType files the order under a 'Diagnostics
 * Results' attachment type and creates that type on first use.
 */
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using Neo.Core.Util;
using System;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class ORU_UltraLinq : ORU
    {
        /// <summary>
        /// Holds the accession of the last OBR that Special_Attachment processed. It is empty until
        /// then and stays set for later messages handled by the same instance.
        /// </summary>
        private string labAccessionNumber = string.Empty;
        /// <summary>
        /// Builds a new message for the order's patient and visit, with Routine urgency, the given
        /// header and the order's result time as creation time. The incoming objMessage argument is
        /// discarded and replaced.
        /// </summary>
        private static Message CreateMessage(ObjectContext objectContext, ObservationOrder objObservationOrder, string resultString, Message objMessage)
        {
            objMessage = new MessageFactory(objectContext).CreateObject();
            objMessage.PersonUid = objObservationOrder.PatientUid;
            objMessage.MessageTypeUid = MessageAA.MessageType;
            objMessage.Header = resultString;
            objMessage.MessageUrgencyUid = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Routine'").MessageUrgencyUid;
            objMessage.VisitUid = objObservationOrder.VisitUid;
            objMessage.CreatedDateTime = (DateTime)objObservationOrder.ResultDateTime;
            return objMessage;

        }
        /// <summary>
        /// Acts only when the ordering provider has a UserPRM record. It reuses or creates a
        /// Message, links the provider through MessageUser, and points a MessageAA at the
        /// attachment group.
        /// </summary>
        protected override void insertAttachement(ObjectContext objectContext, ObservationOrder objObservationOrder, Guid objRelAttachmentGroupUid, string sResult)
        {
            UserPRM objUser = new UserPRMFactory(objectContext).FindFirst("PersonUid = {0}", objObservationOrder.OrderProviderUid);

            if (objUser != null)
            {
                // Example: with sResult 'Result received from Diagnostics' and laboratory 'X Lab',
                // the header reads 'Result received from Diagnostics received from X Lab'.
                string resultString = sResult + " received from " + objObservationOrder.Laboratory.Name;
                Guid objMessageUid = Guid.Empty;
                // A message is matched on patient, message type, exact header, visit and the
                // order's result time, so a repeat of the same result finds the earlier message.
                Message objMessage = new MessageFactory(objectContext).FindFirst("PersonUid = {0} And MessageTypeUid = {1} And Header = {2} and VisitUid={3} and CreatedDateTime={4}"
                    , objObservationOrder.PatientUid, MessageAA.MessageType, resultString, objObservationOrder.VisitUid, objObservationOrder.ResultDateTime);

                // When the order's accession differs from the stored one, ignoring case, a fresh
                // message replaces whatever the lookup found. objMessage is then non-null, so the
                // else branch below takes the new message's MessageUid.
                if (!string.Equals(objObservationOrder.LabAccessionNumber, labAccessionNumber, StringComparison.OrdinalIgnoreCase))
                {
                    objMessage = CreateMessage(objectContext, objObservationOrder, resultString, objMessage);
                }


                // objMessageUid stays Guid.Empty when the message is created here, so the
                // MessageUser and MessageAA lookups below search with Guid.Empty.
                if (objMessage == null)
                {
                    objMessage = CreateMessage(objectContext, objObservationOrder, resultString, objMessage);

                }
                else
                {
                    objMessageUid = objMessage.MessageUid;
                }

                // Links the provider to the message once. A new MessageUser references the Message
                // object rather than its uid.
                MessageUser objMessageUser = new MessageUserFactory(objectContext).FindFirst("UserUid = {0} And MessageUid = {1}", objObservationOrder.OrderProviderUid, objMessageUid);

                if (objMessageUser == null)
                {
                    objMessageUser = new MessageUserFactory(objectContext).CreateObject();
                    objMessageUser.UserUid = objObservationOrder.OrderProviderUid;
                    objMessageUser.Message = objMessage;
                }

                // An existing approval record is repointed at this attachment group, its Approved
                // and Rejected flags are cleared and its notes are replaced. Otherwise a new
                // record is created for the message.
                MessageAA objMessageAA = new MessageAAFactory(objectContext).FindFirst("MessageUid = {0}", objMessageUid);

                if (objMessageAA != null)
                {
                    objMessageAA.RelAttachmentGroupUid = objRelAttachmentGroupUid;
                    objMessageAA.Approved = false;
                    objMessageAA.Rejected = false;
                    objMessageAA.Notes = resultString;
                }
                else
                {
                    objMessageAA = new MessageAAFactory(objectContext).CreateObject();
                    objMessageAA.Message = objMessage;
                    objMessageAA.RelAttachmentGroupUid = objRelAttachmentGroupUid;
                    objMessageAA.Notes = resultString;
                }
            }
        }
        /// <summary>
        /// Sets isAttachment for the base class before anything else. The partner named by the
        /// mapping's PartnerName attribute supplies the receive directory that the file name is
        /// resolved against.
        /// </summary>
        protected override void Special_Attachment(ObjectContext objectContext, ObservationOrder objOO, XmlNode obrNode, XmlDocument xMapping)
        {
            System.IO.FileInfo objFileInfo = null;
            RelAttachmentGroup objRelAttachmentGroup = null;
            string HL7FreeText = string.Empty;
            string notes = string.Empty;
            isAttachment = true;
            XmlElement root = (XmlElement)xMapping.SelectSingleNode("ORU");
            string partnerName = root.GetAttribute("PartnerName");
            HL7Partner objHL7Partner = new HL7PartnerFactory(objectContext).FindFirst("ExternalId = {0}", partnerName);
            // The last OBX of this OBR with report type RP supplies the file name.
            XmlNodeList OBXNodes = obrNode.SelectNodes(".//OBX");

            foreach (XmlNode OBXNode in OBXNodes)
            {
                string reporttype = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ReportType']", xMapping), OBXNode);
                if (reporttype.Equals("RP", StringComparison.OrdinalIgnoreCase))
                {
                    HL7FreeText = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue']", xMapping), OBXNode);
                }
            }
            // The path is joined before the empty check. With no RP segment, HL7FreeText stays
            // empty and the method returns without attaching anything.
            string pdfPath = objHL7Partner.ReceiveMessageDirectory.ToString() + System.IO.Path.DirectorySeparatorChar + HL7FreeText;

            if (String.IsNullOrEmpty(HL7FreeText))
            {
                return;
            }
            // Returns when the resolved file lies outside the receive directory, for example for a
            // name such as ..\other\x.pdf.
            if (!IsWithinDirectory(objHL7Partner.ReceiveMessageDirectory.ToString(), pdfPath))
            {
                return;
            }
            if (!String.IsNullOrEmpty(pdfPath))
            {
                // Process_Attachment fills objFileInfo and objRelAttachmentGroup through its ref
                // parameters. The group's uid is what insertAttachement receives.
                Process_Attachment(objectContext, objOO, ref objFileInfo, ref objRelAttachmentGroup, HL7FreeText, pdfPath);
            }

            // Stored before insertAttachement runs, so its accession comparison sees this OBR's
            // accession.
            labAccessionNumber = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'LabAccessionNumber']", xMapping), obrNode);
            notes = "Result received from Diagnostics";
            // Ties the attachment group to the order's patient and visit.
            if (objRelAttachmentGroup != null)
            {
                objRelAttachmentGroup.PersonUid = objOO.PatientUid;
                objRelAttachmentGroup.Visit = objOO.Visit;
            }
            insertAttachement(objectContext, objOO, objRelAttachmentGroup.RelAttachmentGroupUid, notes);
        }
        /// <summary>
        /// Makes both paths absolute and requires the file path to start with the directory path
        /// plus a trailing separator and to be longer than it, ignoring case. Example: base C:\in
        /// and name a.pdf give C:\in\a.pdf, which is accepted. An empty name gives C:\in\, which
        /// has equal length and is rejected. The name ..\a.pdf resolves to C:\a.pdf, which is
        /// rejected.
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
        /// Uses the 'Diagnostics Results' attachment type. When no entry of that name exists, it
        /// creates one with the ViewOnlyCertainUser display setting.
        /// </summary>
        protected override void SetObservationOrderAttachmentType(ObjectContext objectContext, ObservationOrder objOO)
        {
            ListAttachmentType objLAT = new ListAttachmentTypeFactory(objectContext).FindFirst("Name  = {0}", "Diagnostics Results");
            if (objLAT == null)
            {
                objLAT = new ListAttachmentTypeFactory(objectContext).CreateObject();
                objLAT.Name = "Diagnostics Results";
                objLAT.DisplayTypeID = ListAttachmentType.DisplayTypeIDs.ViewOnlyCertainUser;
            }
            objOO.AttachmentType = objLAT;
        }
    }
}
