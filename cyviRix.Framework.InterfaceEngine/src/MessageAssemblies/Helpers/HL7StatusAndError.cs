using System;
using Neo.Core;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Helpers
{
    /// <summary>
    /// Sets a consumed message's final status (lost 007 helper, written from its callers): an error
    /// code other than 0 adds an HL7MessageError row with the collected error text, which is then
    /// cleared; the change is saved at once.
    /// </summary>
    public static class HL7StatusAndError
    {
        public static void ChangeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status, string fieldName, int errorCode, int errorStatus, ref string errorMessage)
        {
            HL7Message hl7Message = new HL7MessageFactory(objectContext).FindObject(hl7MessageUid);
            if (hl7Message != null)
                hl7Message.Status = status;
            if (errorCode != 0)
            {
                HL7MessageError hl7MessageError = new HL7MessageErrorFactory(objectContext).CreateObject();
                hl7MessageError.HL7MessageUid = hl7MessageUid;
                hl7MessageError.Error = string.IsNullOrEmpty(fieldName) ? errorMessage : fieldName + ": " + errorMessage;
                hl7MessageError.ErrorCode = errorCode;
                hl7MessageError.ErrorStatus = errorStatus;
                hl7MessageError.LastModifiedDate = DateTime.Now;
            }
            objectContext.SaveChanges(true);
            errorMessage = string.Empty;
        }
    }
}
