using System;
using System.Text;
using System.Xml;
using Neo.Core;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// The radiology ORU^R01 processor (lost 007 class, written from its partner subclasses): each
    /// OBR's report text (OBX values and NTE notes) is filed as an RTF attachment of the order, in an
    /// attachment group of the report's type, for the ordering provider to approve.
    /// </summary>
    public class ORU_Rad : ORU
    {
        protected override void Special_Attachment(ObjectContext objectContext, ObservationOrder objOO, XmlNode obrNode, XmlDocument xMapping)
        {
            // This is set before any text is built, because every OBX and NTE value below is
            // formatted with it.
            isAttachment = true;
            string report = "";
            foreach (XmlNode obxNode in obrNode.SelectNodes(".//OBX"))
            {
                // Each OBX value becomes one RTF paragraph ending in "\par ". An OBR with no OBX
                // adds nothing here.
                report += FormatRawMessageSpecialCharacters(CommonBase.GetHL7FieldValueWithoutTrim(GetHL7SecondAttributeValue(
                    "//ORU/HL7Segment[@type = 'OBX']/HL7FieldMapping[@FieldName = 'ObservationValue.ObservationValue']", xMapping), obxNode), isAttachment) + "\\par ";
            }
            // Notes are appended after all OBX values, so they always come last in the report.
            report = setRadNteNodes(report, obrNode.SelectNodes(".//NTE"), isAttachment);

            string attachmentType = GetAttachmentType(objectContext, obrNode, hl7Message, xMessage);
            // The order is tagged with this type, which is found or created with the Document
            // display type.
            ListAttachmentType listAttachmentType = FindOrCreateAttachmentType(objectContext, attachmentType, ListAttachmentType.DisplayTypeIDs.Document);
            Guid listAttachmentTypeUid = listAttachmentType.AttachmentTypeUid;
            objOO.AttachmentTypeUid = listAttachmentTypeUid;
            string cptDescription;
            string cptCode = readCptfromXml(objectContext, xMapping, obrNode, labName, out cptDescription);
            AttachmentGroup group = null;
            // The group must be non-null on return, because group.Name is read on the next call.
            GetAttachmentGroup(objectContext, ref group, ref listAttachmentTypeUid, attachmentType, cptCode, objOO.LabAccessionNumber, cptDescription, objOO);

            RelAttachmentGroup relAttachmentGroup = null;
            // A single formatted OBX value V gives the bytes of "{\rtf1\ansi\deff0 V\par }".
            AttachGroup(objectContext, objOO, group, ref relAttachmentGroup, group.Name, ".rtf", Encoding.UTF8.GetBytes(@"{\rtf1\ansi\deff0 " + report + "}"));
            objOO.ElectronicResult = true;
            // AttachGroup must leave relAttachmentGroup set, because its uid links the order to
            // the attachment.
            insertAttachement(objectContext, objOO, relAttachmentGroup.RelAttachmentGroupUid, attachmentType);
        }

        /// <summary>The report's attachment type: the mapping root's AttachmentType, else "Radiology".</summary>
        protected virtual string GetAttachmentType(ObjectContext objectContext, XmlNode obrNode, HL7Message message, XmlDocument xMessage)
        {
            string attachmentType = ((XmlElement)xMapping.SelectSingleNode("ORU")).GetAttribute("AttachmentType");
            return attachmentType == "" ? "Radiology" : attachmentType;
        }

        /// <summary>The group "CPT code - accession number" (created when missing).</summary>
        protected virtual void GetAttachmentGroup(ObjectContext objectContext, ref AttachmentGroup objattachmentgroup, ref Guid listAttachmentTypeUid,
            string attachmentType, string objCPTCode, string labaccessionnumber, string strCPTDesc, ObservationOrder objOO)
        {
            // For example, CPT code "71020" with accession "A123" gives "71020 - A123". The lookup
            // is by name alone, so any order with the same pair reuses the group.
            string name = objCPTCode + " - " + labaccessionnumber;
            objattachmentgroup = new AttachmentGroupFactory(objectContext).FindFirst("Name = {0}", name);
            if (objattachmentgroup == null)
            {
                objattachmentgroup = new AttachmentGroupFactory(objectContext).CreateObject();
                // Only a new group takes the passed type uid. An existing group keeps its own
                // type.
                objattachmentgroup.AttachmentTypeUid = listAttachmentTypeUid;
                objattachmentgroup.Name = name;
            }
        }

        /// <summary>Appends each NTE note to the report as an RTF paragraph.</summary>
        protected virtual string setRadNteNodes(string sNotes, XmlNodeList RadNteNodes, bool isAttachment)
        {
            // An empty list returns sNotes unchanged.
            foreach (XmlNode nteNode in RadNteNodes)
            {
                sNotes += FormatRawMessageSpecialCharacters(CommonBase.GetHL7FieldValueWithoutTrim(GetHL7SecondAttributeValue(
                    "//ORU/HL7Segment[@type = 'NTE']/HL7FieldMapping[@FieldName = 'ObservationValue.Notes']", xMapping), nteNode), isAttachment) + "\\par ";
            }
            return sNotes;
        }
    }
}
