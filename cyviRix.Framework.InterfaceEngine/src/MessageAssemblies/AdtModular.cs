/*
 * Builds the outbound XML segment string for a visit-level action-type row whose ActionType is
 * SyndromicSurveillance. GenerateMessage finds that row and the visit, then reads the partner's
 * field mapping to choose a generator. A ModularADT mapping root goes to the modular ADT
 * generator. Any other root goes to the VXU segment generator, followed by removal of the
 * action-type row and its error records. Either path must produce a non-empty string, or an
 * exception is raised.
 */
using cyviRix.Framework.InterfaceEngine.Creator;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using System;
using System.Web.Services.Protocols;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class AdtModular : ProcessorMessageBase, IInterfaceProcessor
    {
        public bool HandleErrors
        {
            get { return true; }
        }

        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {

        }
        public override string GenerateMessage(
            ObjectContext objectContext,
            MessageXmlDefinition messageXmlDefintion,
            Guid objectUid,
            String objectType,
            String actionType,
            String context,
            Guid HL7ActionTypeObjectUid
        )
        {

            Console.WriteLine("$$$$$$$$$$$$$$$--- ADTModular GenerateMessage ---$$$$$$$$$$$$$$$");

            HL7ActionTypeObject hl7ActionTypeObject =
                new HL7ActionTypeObjectFactory(objectContext)
                    .FindFirst("ObjectUid = {0} AND ActionType = 'SyndromicSurveillance' and HL7ActionTypeObjectUid = {1}", objectUid, HL7ActionTypeObjectUid);
            // With no matching action-type row there is nothing to send, so the caller receives an
            // empty string rather than an exception.
            if (hl7ActionTypeObject == null)
            {
                return string.Empty;
            }

            Visit visit = null;
            Patient patient = null;
            // Only the Visit object type is accepted: any other type throws before the mapping is
            // read, and a Visit uid that matches no row throws just below.
            if (objectType.Equals("Visit"))
            {
                visit = new VisitFactory(objectContext).FindUnique("VisitUid = {0}", objectUid);
                if (visit != null)
                {
                    patient = visit.Patient;
                }
            }
            else
            {
                throw new Exception(string.Format("Unknown objectType = '{0}' found in AdtModular.cs", objectType));
            }
            if (visit == null)
            {
                throw new Exception(string.Format("Unable to locate {0} with {0}Uid = '{1}'", objectType, objectUid));
            }
            string missingValues = string.Empty;

            string tempMessageString = string.Empty;

            // load the field mapping table
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(messageXmlDefintion.FieldMappingTable);
            // The name of the mapping's root element chooses the generator, so no separate flag in
            // the partner configuration is consulted here.
            bool isModularMessage = doc.DocumentElement.Name.Equals("ModularADT");

            // generate the xml stirng
            if (isModularMessage)
            {
                AdtMessageGenerator g;
                if (objectType.Equals("Visit") && visit != null)
                {
                    g = new AdtMessageGenerator(objectContext, hl7ActionTypeObject.HL7PartnerMessage, visit);
                }
                else
                {
                    throw new Exception("Invalid object type");
                }
                tempMessageString = g.GenerateXmlSegments();

            }
            else
            {
                SegmentGenerator_VXU segmentGenerator = new SegmentGenerator_VXU(objectContext);
                // The VXU builder receives the partner message, patient person and visit uids as
                // strings, together with the fixed VXUVO4 message code.
                tempMessageString = segmentGenerator.GenerateXMLSegments(hl7ActionTypeObject.HL7PartnerMessage.HL7PartnerMessageUid.ToString(), visit.Patient.PersonUid.ToString(), objectUid.ToString(), "VXUVO4");

                // Each error row tied to this action-type object is deleted together with its HL7
                // message, and then the action-type object itself. A later call with the same uids
                // therefore finds no row and returns empty at the first lookup.
                IEntityObjectList<HL7MessageError> ListOfHL7MessageErrors = new HL7MessageErrorFactory(objectContext).Find("ActionTypeObjectUid = {0}", hl7ActionTypeObject.HL7ActionTypeObjectUid);

                if (ListOfHL7MessageErrors.Count > 0)
                {
                    for (int i = 0; i < ListOfHL7MessageErrors.Count; i++)
                    {
                        HL7Message hl7Message = ListOfHL7MessageErrors[i].HL7Message;
                        ListOfHL7MessageErrors[i].Delete();
                        hl7Message.Delete();
                    }
                }
                hl7ActionTypeObject.Delete();
                Console.WriteLine("$$$$$$$$$$$$$$$ ActionType Deleted $$$$$$$$$$$$$$$");
            }

            // Check for missing values (only for ADT)
            if (missingValues != "")
            {
                throw new Exception("Error while creating VXU Message => Missing Required Fields for the patient " + patient.Person.FullName + " " + missingValues);
            }
            // An empty result from either branch is treated as a failure instead of being returned
            // to the caller.
            if (tempMessageString == "")
            {
                throw new Exception("Error while creating VXU Message => XML is blank for the VXU Message");
            }

            return tempMessageString;
        }
    }
}
