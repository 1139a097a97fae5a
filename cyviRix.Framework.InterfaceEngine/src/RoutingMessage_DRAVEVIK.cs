/*
 * Supplies a result type for an incoming result message when none was given, taking it from the
 * procedure group of the result's CPT code. The CPT code is read from the first OBR using the OBR
 * field mapping named CPTCode in the inherited mapping XML. Active procedures with a procedure
 * group are searched by ExternalID, then by Code if ExternalID finds none. Exactly one match gives
 * its group name; no match or several matches append a message to the inherited errorMessage and
 * record it through logErrors with code 0, and the result type is returned still empty.
 */
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using System.Collections.Generic;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine
{
    public class RoutingMessage_DRAVEVIK : RoutingMessage
    {
        protected override string CheckProcedureGroupName(Neo.Core.ObjectContext objectContext, MessagesToConsume message, string sResultType)
        {
            // A result type that is already set is returned unchanged without any lookup.
            if (string.IsNullOrEmpty(sResultType))
            {
                XmlNode xResult = xMessage.SelectSingleNode("//OBR");
                string sCPTCode = CommonBase.GetHL7FieldValue(GetHL7SecondAttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'CPTCode']", xMapping), xResult);

                IEntityObjectList<ListProcedure> listProcedureList;
                listProcedureList = new ListProcedureFactory(objectContext).Find(
                                                             "ExternalID = {0} AND ProcedureGroupUid != NULL AND Inactive = 0", new object[] { sCPTCode });
                // The Code search runs only when ExternalID finds nothing; if ExternalID finds two
                // procedures, Code is never tried and the multiple-match error is raised.
                if (listProcedureList.Count == 0)
                    listProcedureList = new ListProcedureFactory(objectContext).Find(
                                                         "Code = {0} AND ProcedureGroupUid != NULL AND Inactive = 0", new object[] { sCPTCode });
                if (listProcedureList.Count == 0)
                {
                    errorMessage = errorMessage + string.Format("Invalid CPT Code '{0}' found in the Result, so could not create new order. Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT code '{0}' exists.", sCPTCode);
                    // Code 0 maps to an empty template without a placeholder, so LogErrorMessage
                    // uses errorMessage as the whole error text. Because errorMessage is appended
                    // to, any earlier text in it is recorded as well. LogErrorMessage also
                    // discards pending changes on objectContext before saving the error row.
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "ORUR01", objectContext, message.HL7MessageUid));
                }
                else if (listProcedureList.Count > 1)
                {
                    errorMessage = errorMessage + string.Format("Multiple CPT Codes Exist for ExternalID '{0}' found in the Result, so could not create new order. Please check in 'Desktop->Tools->List Editor->Clinical->Procedure Code' that the CPT code '{0}' has unique ExternalID.", sCPTCode);
                    logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, "ORUR01", objectContext, message.HL7MessageUid));
                }
                else
                {
                    // Exactly one active match: its procedure group's name becomes the result type
                    // returned to the caller.
                    sResultType = listProcedureList[0].ProcedureGroup.Name;
                }
            }
            return sResultType;
        }
    }
}
