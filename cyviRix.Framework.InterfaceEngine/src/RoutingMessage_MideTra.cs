/*
 * Resolves the procedure group name to use as the result type when the caller supplies none. It
 * reads the CPT code from the first OBR segment through the partner field mapping. It then looks
 * up an active procedure code that has a procedure group and returns that group's name. When the
 * lookup fails, the error is logged against the message and the result type is left unchanged.
 */
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using System.Collections.Generic;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using System.Xml;
using Newtonsoft.Json;
using System.Security.AccessControl;
using Neo.Framework;


namespace cyviRix.Framework.InterfaceEngine
{
    public class RoutingMessage_MideTra : RoutingMessage
    {
        #region Validate OrderPlacer - Check Unique ProcedureGroup Name
        protected override string CheckProcedureGroupName(ObjectContext objectContext, MessagesToConsume message, string sResultType)
        {
            // A non-empty result type is returned as given, without any lookup.
            if (string.IsNullOrEmpty(sResultType))
            {
                XmlNode obrNode = xMessage.SelectSingleNode("//OBR");
                string externalId = MessageAssemblies.CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'CPTCode']", xMapping), obrNode);
                // The code is matched on ExternalID first, and against Code only when nothing
                // matches, so an ExternalID match always wins.
                IEntityObjectList<ListProcedure> lPdCode = new ListProcedureFactory(objectContext).Find("ExternalID = {0} AND ProcedureGroupUid != NULL AND Inactive = 0", externalId);
                
                if (lPdCode.Count == 0)
                {
                    lPdCode = new ListProcedureFactory(objectContext).Find("Code = {0} AND ProcedureGroupUid != NULL AND Inactive = 0", externalId);
                }

                if (lPdCode.Count == 0)
                {
                    // The text is appended to the inherited errorMessage, so earlier errors from
                    // the same run stay in the logged message.
                    errorMessage += string.Format("Invalid CPT Code '{0}' found in the Result, so could not create new order. Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT code '{0}' exists.", externalId);
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "ORUR01", objectContext, message.HL7MessageUid));
                }

                else if (lPdCode.Count > 1)
                {
                    errorMessage += string.Format("Multiple CPT Codes Exist for ExternalID '{0}' found in the Result, so could not create new order. Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT code '{0}' has unique ExternalID.", externalId);
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "ORUR01", objectContext, message.HL7MessageUid));
                }

                else
                {
                    sResultType = lPdCode[0].ProcedureGroup.Name;
                }
            }
            // After zero or several matches, this is still the null or empty value that was passed
            // in.
            return sResultType;
        }
        #endregion
    }
}
