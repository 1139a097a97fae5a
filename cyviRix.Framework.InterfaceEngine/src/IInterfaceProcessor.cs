/*
 * The base contract for processors that turn an object into an outbound message string and consume
 * inbound messages, both guided by a message XML definition. It also exposes a read-only
 * error-handling flag.
 */
using System;
using Neo.Core;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine
{
    public interface IInterfaceProcessor
    {
        string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, Guid uid,
                               string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid);

        void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message);

        bool HandleErrors { get; }
    }
}
