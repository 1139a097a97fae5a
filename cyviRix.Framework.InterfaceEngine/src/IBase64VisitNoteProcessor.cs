/*
 * Adds a second message-generation overload to the base processor contract. This overload also
 * takes a database context, an HL7 message uid and a single action type object uid.
 */
using System;
using Neo.Core;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine
{
    public interface IBase64VisitNoteProcessor : IInterfaceProcessor
    {
        string GenerateMessage(IDBContext dBContext, ObjectContext objectContext,
                               Guid hl7MessageUid, Guid hl7ActionTypeObjectUid, Guid uid,
                               MessageXmlDefinition messageXmlDefinition);
    }
}
