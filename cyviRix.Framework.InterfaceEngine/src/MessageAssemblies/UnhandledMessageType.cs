/*
 * Processes inbound message types that have no specific handler. Consuming one only marks its HL7
 * message row Complete and saves, with no parsing, and generating returns an empty string.
 */
using System;
using Neo;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class UnhandledMessageType : CommonBase, IInterfaceProcessor
    {
        public UnhandledMessageType()
        {
            logErrors = new LogError();
        }

        #region IInterfaceProcessor Members

        public bool HandleErrors
        {
            get { return true; }
        }

        LogError logErrors;

        public string GenerateMessage(Neo.Core.ObjectContext objectContext, cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefinition, Guid ObjectUid, string ObjectType, string ActionType, string MessageContextXML, Guid HL7ActionTypeObjectUid)
        {
            return "";
        }



        public void ConsumeMessage(Neo.Core.ObjectContext objectContext, cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
        {
             // The row is looked up by its uid with FindUnique. No error record is removed and no
             // modified date is set here, unlike the SIU processors.
             HL7Message message1 = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid={0}", message.HL7MessageUid);
             message1.Status = HL7MessageStatus.Complete;
              objectContext.SaveChanges();
        }

        #endregion
    }
}
