/*
 * Handles radiology results for a partner that identifies the procedure by its description rather
 * than by a code, and gives attachment groups time-stamped names. readCptfromXml maps the OBR
 * description to a procedure list entry and returns that entry's ExternalID. When no entry
 * matches, it adds to the shared errorMessage. GetAttachmentGroup reuses a group with the same
 * name or creates one.
 */
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using Neo.Core.Util;
using System;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class ORU_RAD_HPF : ORU_Rad
    {
        protected override string readCptfromXml(ObjectContext objectContext, XmlDocument xMapping, XmlNode obrNode, string labName, out string cptCodeDescription)
        {
            string cptCode = string.Empty;
            // The description also goes back to the caller through the out parameter, in its
            // truncated form when it is too long.
            cptCodeDescription = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'Description']", xMapping), obrNode);
            IEntityMap entitymap = DefaultEntityMapFactory.SharedInstance.GetMap("ListProcedure");
            // Example: with a limit of 40, a 55-character description is cut to its first 40
            // characters before the lookup.
            int maxLength = entitymap.GetPropertyMaxSize("ShortDescription");
            // If the length of the lab description exceeds the entity map length, cut it off
            if (cptCodeDescription.Length > maxLength)
            {
                cptCodeDescription = cptCodeDescription.Substring(0, maxLength);
            }
            cyviRix.Prm.BusinessObject.ListProcedure objCPTCode = new ListProcedureFactory(objectContext).FindFirst("ShortDescription = {0}", cptCodeDescription);
            if (objCPTCode == null)
            {
                // The text is appended, so failures from several OBR segments accumulate in
                // errorMessage. An empty code is returned.
                errorMessage = errorMessage + " Invalid CPT Description '" + cptCodeDescription + "' found in the Result, so could not create new order. " + "Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT Description '" + cptCodeDescription + "' exists. ";
                return cptCode;
            }
            else
            {
                cptCode = objCPTCode.ExternalID;
            }
            return cptCode;
        }

        protected override void GetAttachmentGroup(ObjectContext objectContext, ref AttachmentGroup objattachmentgroup,
            ref Guid listAttachmentTypeUid, string attachmentType, string objCPTCode, string labaccessionnumber, string strCPTDesc, ObservationOrder objOO)
        {
            // Because the name carries DateTime.Now, the lookup finds a group only when one
            // already has the same timestamp text. Otherwise a new group is created and named.
            string name = $"{labaccessionnumber} - {strCPTDesc} - {DateTime.Now}";
            objattachmentgroup = new AttachmentGroupFactory(objectContext).FindFirst("Name={0}", name);

            if (objattachmentgroup == null)
            {
                objattachmentgroup = new AttachmentGroupFactory(objectContext).CreateObject();
                objattachmentgroup.AttachmentTypeUid = listAttachmentTypeUid;
                objattachmentgroup.Name = name;
            }
        }
    }
}
