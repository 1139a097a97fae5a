/*
 * Splits one incoming result message into two stored messages, according to the receiving partner
 * that each OBR segment maps to. The partner of the first OBR's result type is the reference. Each
 * OBR whose partner has the same external ID is removed from the inherited xMessage document, and
 * each other OBR is removed from a second copy loaded from the stored XML. The first OBR left in
 * each document then picks the partner for a new in-process message built from that document. The
 * original message is marked successful, and everything is saved in one SaveChanges call.
 */
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using System;
using System.Xml;


namespace cyviRix.Framework.InterfaceEngine
{
    public class RoutingMessage_Quaranor : RoutingMessage
    {
        #region Split Results

        protected override void SplitLabAndMicroResults(ObjectContext objectContext, MessagesToConsume message, string resultType, string messageType, string messageEvent)
        {
            HL7PartnerMessage hl7PartnerMessage = null;
            HL7PartnerMessage hl7PartnerMessageConcat = null;
            // This is a separate copy of the stored XML, so removals here do not touch xMessage
            // and each document can be trimmed on its own.
            XmlDocument xDocumentOtherResults = new XmlDocument();
            xDocumentOtherResults.LoadXml(message.HL7Message.XmlMessage);

            XmlNode patientNode = xMessage.SelectSingleNode("//PID");
            XmlNodeList obrNodes = xMessage.SelectNodes("//OBR");
            XmlNode patientNodeOtherResults = xDocumentOtherResults.SelectSingleNode("//PID");
            XmlNodeList obrNodesOtherResults = xDocumentOtherResults.SelectNodes("//OBR");

            // With no OBR segments, the loop is skipped and the reference partner stays null.
            if (obrNodes.Count > 0)
            {
                resultType = MessageAssemblies.CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ResultType']", xMapping), obrNodes[0]);
                hl7PartnerMessage = new HL7PartnerMessageFactory(objectContext).FindFirst("HL7Partner.ExternalId = {0} and MessageType = {1} and MessageEvent = {2} and Inactive=0 and Receive=1", resultType, messageType, messageEvent);
            }

            for (int iObrCount = 0; iObrCount < obrNodes.Count; iObrCount++)
            {
                if (iObrCount == 0)
                {
                    hl7PartnerMessageConcat = hl7PartnerMessage;
                }
                else
                {
                    resultType = MessageAssemblies.CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ResultType']", xMapping), obrNodes[iObrCount]);
                    hl7PartnerMessageConcat = new HL7PartnerMessageFactory(objectContext).FindFirst("HL7Partner.ExternalId = {0} and MessageType = {1} and MessageEvent = {2} and Inactive=0 and Receive=1", resultType, messageType, messageEvent);
                }

                // Partners are compared by external ID, ignoring case. When both lookups find
                // nothing, both sides are null and string.Compare returns 0, so the OBR counts as
                // matching the first one.
                if (string.Compare(hl7PartnerMessage == null ? null : hl7PartnerMessage.HL7Partner.ExternalId, hl7PartnerMessageConcat == null ? null : hl7PartnerMessageConcat.HL7Partner.ExternalId, true) == 0)
                {
                    // The // path searches the whole document, not just this PID, so the count
                    // covers every OBR still left in it.
                    XmlNodeList obrNode = patientNode.SelectNodes("//OBR");
                    int reverseCount = obrNodes.Count;
                    if (obrNode.Count <= obrNodes.Count) 
                    {
                        // RemoveChild needs each OBR to be a direct child of the PID node;
                        // otherwise it throws an ArgumentException.
                        patientNode.RemoveChild(obrNodes[iObrCount]);
                    }
                    else
                    {
                        patientNode.RemoveChild(obrNodes[reverseCount - obrNode.Count]);
                    }
                }
                else
                {
                    XmlNodeList obrNode = patientNodeOtherResults.SelectNodes("//OBR");
                    int reverseCount = obrNodesOtherResults.Count;
                    if (obrNode.Count <= obrNodesOtherResults.Count)
                    {
                        patientNodeOtherResults.RemoveChild(obrNodesOtherResults[iObrCount]);
                    }
                    else
                    {
                        patientNodeOtherResults.RemoveChild(obrNodesOtherResults[reverseCount - obrNode.Count]);
                    }
                }
            }

            // After the loop, the first OBR still in xMessage decides the partner of the message
            // built from xMessage.
            XmlNode obrResultTypeQuaranor = patientNode.SelectSingleNode("//OBR");

            resultType = MessageAssemblies.CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ResultType']", xMapping), obrResultTypeQuaranor);
            hl7PartnerMessage = new HL7PartnerMessageFactory(objectContext).FindFirst("HL7Partner.ExternalId = {0} and MessageType = {1} and MessageEvent = {2} and Inactive=0 and Receive=1", resultType, messageType, messageEvent);
            
            // If no active receiving partner message is found, no new message is created for this
            // part, but the original is still marked successful below.
            if (hl7PartnerMessage != null)
            {
                HL7Message hl7MessageQuaranor = new HL7MessageFactory(objectContext).CreateObject();
                hl7MessageQuaranor.HL7PartnerMessage = hl7PartnerMessage;
                hl7MessageQuaranor.XmlMessage = xMessage.OuterXml;
                // Both new messages keep the full original raw text; only their XML is split.
                hl7MessageQuaranor.RawMessage = message.HL7Message.RawMessage;
                hl7MessageQuaranor.Status = HL7MessageStatus.InProcess;
            }

            // The same lookup runs on the second copy, whose first remaining OBR chooses the
            // partner for the other new message.
            XmlNode obrResultTypeCommon = patientNodeOtherResults.SelectSingleNode("//OBR");

            resultType = MessageAssemblies.CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ORU/HL7Segment[@type = 'OBR']/HL7FieldMapping[@FieldName = 'ResultType']", xMapping), obrResultTypeCommon);
            hl7PartnerMessageConcat = new HL7PartnerMessageFactory(objectContext).FindFirst("HL7Partner.ExternalId = {0} and MessageType = {1} and MessageEvent = {2} and Inactive=0 and Receive=1", resultType, messageType, messageEvent);

            if (hl7PartnerMessageConcat != null)
            {
                HL7Message hl7MessageConcat = new HL7MessageFactory(objectContext).CreateObject();
                hl7MessageConcat.HL7PartnerMessage = hl7PartnerMessageConcat;
                hl7MessageConcat.XmlMessage = xDocumentOtherResults.OuterXml;
                hl7MessageConcat.RawMessage = message.HL7Message.RawMessage;
                hl7MessageConcat.Status = HL7MessageStatus.InProcess;
            }

            // The original message record must exist, because its Status is set directly on the
            // returned object.
            HL7Message hl7MessageSuccess = new HL7MessageFactory(objectContext).FindFirst("HL7MessageUid = {0}", message.HL7MessageUid);
            hl7MessageSuccess.Status = HL7MessageStatus.Success;

            // The new messages and the status change are persisted together here; nothing is saved
            // before this call.
            objectContext.SaveChanges();    
        }

        #endregion
    }
}
