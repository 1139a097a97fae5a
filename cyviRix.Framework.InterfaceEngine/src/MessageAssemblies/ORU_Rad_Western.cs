/*
 * Handles radiology results for a partner that groups attachments by code, accession, description
 * and attachment type. GetAttachmentGroup reuses a group with the same composed name or creates
 * and names a new one. GetAttachmentType falls back from a mapping attribute to an OBR field to a
 * fixed default.
 */
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using System;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class ORU_Rad_Western : ORU_Rad
    {
        protected override void GetAttachmentGroup(ObjectContext objectContext, ref AttachmentGroup objattachmentgroup,
            ref Guid listAttachmentTypeUid, string attachmentType, string objCPTCode, string labaccessionnumber, string strCPTDesc, ObservationOrder objOO)
        {
            // Example: code 71020, accession A12, description Chest and type Radiology give '71020
            // - A12 - Chest - Radiology'. A later result with the same four values reuses that
            // group.
            string name = $"{objCPTCode} - {labaccessionnumber} - {strCPTDesc} - {attachmentType}";
            objattachmentgroup = new AttachmentGroupFactory(objectContext).FindFirst("Name={0}", name);

            if (objattachmentgroup == null)
            {
                objattachmentgroup = new AttachmentGroupFactory(objectContext).CreateObject();
                objattachmentgroup.AttachmentTypeUid = listAttachmentTypeUid;
                objattachmentgroup.Name = name;
            }
        }

        protected override string GetAttachmentType(ObjectContext objectContext, XmlNode obrNode, cyviRix.Prm.BusinessObject.HL7Message message, XmlDocument xMessage)
        {
            // The ORU root's AttachmentType attribute wins. If it is empty, the OBR ProcedureGroup
            // field is used, and if that is empty too, 'Radiology' is used.
            XmlElement root = (XmlElement)xMapping.SelectSingleNode("ORU");
            string sAttachmentType = root.GetAttribute("AttachmentType");
            if (String.IsNullOrEmpty(sAttachmentType))
            {
                sAttachmentType = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ProcedureGroup']", xMapping), obrNode);
            }
            if(String.IsNullOrEmpty(sAttachmentType))
            {
                sAttachmentType = "Radiology";
            }

            return sAttachmentType;
        }

    }
}
