using System;
using System.Xml;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// Processor of a received ORU that routes it, by the result type of its OBR, to the receiving
    /// partner whose ExternalId is that result type: the message is queued again for that partner
    /// and the received one is marked Success. Subclasses find a missing result type
    /// (CheckProcedureGroupName) or split the results between partners (SplitLabAndMicroResults).
    /// (Missing base class, written from its subclasses.)
    /// </summary>
    public class RoutingMessage : CommonBase, IInterfaceProcessor
    {
        protected const string RESULT_TYPE_XPATH = "//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ResultType']";
        protected XmlDocument xMessage;
        protected XmlDocument xMapping;
        protected string errorMessage = "";
        protected LogError logErrors = new LogError();

        public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, Guid uid,
                                      string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {
            throw new NotSupportedException("A routing processor only consumes received results.");
        }

        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
        {
            xMessage = new XmlDocument();
            xMessage.LoadXml(message.HL7Message.XmlMessage);
            xMapping = new XmlDocument();
            xMapping.LoadXml(messageXmlDefinition.FieldMappingTable);

            string resultType = GetHL7FieldValue(GetHL7AttributeValue(RESULT_TYPE_XPATH, xMapping), xMessage.SelectSingleNode("//OBR"));
            resultType = CheckProcedureGroupName(objectContext, message, resultType);
            if (errorMessage.Length == 0)
            {
                SplitLabAndMicroResults(objectContext, message, resultType, messageXmlDefinition.MessageType, messageXmlDefinition.MessageEvent);
            }
        }

        public bool HandleErrors
        {
            get { return true; }
        }

        /// <summary>
        /// The result type the message is routed by; this base takes the OBR's as it is.
        /// </summary>
        protected virtual string CheckProcedureGroupName(ObjectContext objectContext, MessagesToConsume message, string sResultType)
        {
            return sResultType;
        }

        /// <summary>
        /// Queues the whole message for the receiving partner of the result type.
        /// </summary>
        protected virtual void SplitLabAndMicroResults(ObjectContext objectContext, MessagesToConsume message, string resultType, string messageType, string messageEvent)
        {
            HL7PartnerMessage hl7PartnerMessage = new HL7PartnerMessageFactory(objectContext).FindFirst("HL7Partner.ExternalId = {0} and MessageType = {1} and MessageEvent = {2} and Inactive=0 and Receive=1", resultType, messageType, messageEvent);
            if (hl7PartnerMessage == null)
            {
                errorMessage += string.Format("No receiving partner for the result type '{0}' of the {1}^{2} result.", resultType, messageType, messageEvent);
                logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage, messageType + messageEvent, objectContext, message.HL7MessageUid));
                return;
            }
            HL7Message routed = new HL7MessageFactory(objectContext).CreateObject();
            routed.HL7PartnerMessage = hl7PartnerMessage;
            routed.XmlMessage = xMessage.OuterXml;
            routed.RawMessage = message.HL7Message.RawMessage;
            routed.Status = HL7MessageStatus.InProcess;

            new HL7MessageFactory(objectContext).FindFirst("HL7MessageUid = {0}", message.HL7MessageUid).Status = HL7MessageStatus.Success;
            objectContext.SaveChanges();
        }
    }
}
