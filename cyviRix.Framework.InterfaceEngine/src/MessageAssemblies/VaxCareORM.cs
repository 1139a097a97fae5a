/*
 * Builds an outbound VaxCare ORM XML message for an immunization history record. It runs only when
 * an HL7ActionTypeObject row exists with this object uid and action type VaxCareORM.
 * VaxCareORMGenerator then builds the segments from that row's partner message and the
 * immunization history. The action-type row is deleted before the result is checked. Any object
 * type other than ImmunizationHistory, a missing record or blank XML throws.
 */
using cyviRix.Prm.BusinessObject;
using System;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class VaxCareORM : ProcessorMessageBase, IInterfaceProcessor
    {
        public bool HandleErrors
        {
            get { return true; }
        }
        public void ConsumeMessage(Neo.Core.ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, cyviRix.Prm.BusinessObject.MessagesToConsume message)
        {

        }

        public override string GenerateMessage(Neo.Core.ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, Guid objectUid, string objectType, string actionType, string context, Guid HL7ActionTypeObjectUid)
        {
            Console.WriteLine("$$$$$$$$$$$$$$$--------------- VaxCare ORM GenerateMessage ---------------$$$$$$$$$$$$$$$");
            HL7ActionTypeObject hl7ActionTypeObject = new HL7ActionTypeObjectFactory(objectContext).FindFirst("ObjectUid = {0} AND ActionType = 'VaxCareORM'", objectUid);

            // With no pending action row there is nothing to send, so an empty string is returned
            // without error.
            if (hl7ActionTypeObject == null)
            {
                return string.Empty;
            }

            ImmunizationHistory immunizationHistory = null;
            Patient patient = null;
            if (objectType.Equals("ImmunizationHistory"))
            {
                immunizationHistory = new ImmunizationHistoryFactory(objectContext).FindUnique("ImmunizationHistoryUid = {0}", objectUid); ;
                if (immunizationHistory != null)
                {
                    patient = immunizationHistory.Patient;
                }
                else
                {
                    // {0} appears twice in the format, giving "Unable to locate
                    // ImmunizationHistory with ImmunizationHistoryUid = '…'" followed by the uid.
                    throw new Exception(string.Format("Unable to locate {0} with {0}Uid = '{1}'", objectType, objectUid));
                }
            }
            else
            {
                throw new Exception(string.Format("Unknown objectType = '{0}' found in VaxCareORM.cs", objectType));
            }

            string sError = "";
            string sXMLMessage = "";

            XmlDocument mappingDocument = new XmlDocument();
            mappingDocument.LoadXml(messageXmlDefintion.FieldMappingTable);

            if (objectType.Equals("ImmunizationHistory") && immunizationHistory != null)
            {
                VaxCareORMGenerator generatorClass = new VaxCareORMGenerator(objectContext, hl7ActionTypeObject.HL7PartnerMessage, immunizationHistory);
                sXMLMessage = generatorClass.GenerateXmlSegments();
            }
            else
            {
                throw new Exception("Invalid object type");
            }


            // Delete only marks the row on the context, since no SaveChanges is called in this
            // method. The deletion also happens before the blank-XML check can throw.
            hl7ActionTypeObject.Delete();
            Console.WriteLine("$$$$$$$$$$$$$$$ ActionType Deleted $$$$$$$$$$$$$$$");
            if (sError != "")
            {
                throw new Exception("Error while creating VaxCareORM Message => Missing Required Fields for the patient " + patient.Person.FullName + " " + sError);
            }

            if (sXMLMessage == "")
            {
                throw new Exception("Error while creating VaxCareORM Message => XML is blank for the VaxCareORM Message");
            }


            return sXMLMessage;
        }
    }
}
