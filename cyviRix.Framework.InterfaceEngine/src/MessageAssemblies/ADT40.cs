/*
 * Builds outbound ADT A40 messages and leaves inbound A40 messages unprocessed. Generation returns
 * null for the OLYMPUS partner, and returns DO_NOT_PROCESS for an inactive patient unless the
 * partner's field-mapping XML turns on SendInactivePatient; every other case gets the ADTBase
 * result.
 */
using System;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using Neo.Framework;
using ApplicationServer.Interfaces;

using System.Xml;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.HL7FieldData;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.PIDIN;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.PV1;


using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.PR1;

using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.QPD;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class ADT40 : ADTBase, IInterfaceProcessor
    {
        #region Constructor
        public ADT40()
        {
            logErrors = new LogError();

            _messageEvent = "ADT";
            _messageType = "A40";
        }
        #endregion
        protected bool DevelopersOnlyDebug = false;
        protected bool IgnoreProviderNotFoundError = false;
        #region IInterfaceProcessor functions

        /// <summary>
        /// Inbound A40 messages are accepted, but nothing is read or changed.
        /// </summary>
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {
        }

        public bool HandleErrors
        {
            get
            {
                return true;
            }
        }
        #endregion

        //This function generats the ADT outbound message 
        public override string GenerateMessage(ObjectContext parentObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
        {
            Console.WriteLine("$$$$$$$$$$$$------------- ADTA40 GenerateMessage $$$$$$$$$");

            string Message = null;

            HL7ActionTypeObjectFactory hL7ActionTypeObject = new HL7ActionTypeObjectFactory(parentObjectContext);
            // The action type row supplies both the partner and the ObjectUid whose patient is
            // checked below; the objectUid argument is only forwarded to ADTBase.
            HL7ActionTypeObject hl7AT = hL7ActionTypeObject.FindFirst("HL7ActionTypeObjectUid = {0}", hL7ActionTypeObjectUid);
            if (hl7AT.HL7PartnerMessage.HL7Partner.ExternalId == "OLYMPUS")
            {
                Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
                return Message;
            }

            Patient _patient = (Patient)new PatientFactory(parentObjectContext).FindFirst("PersonUid = {0}", hl7AT.ObjectUid);
            Person _person = (Person)new PersonFactory(parentObjectContext).FindFirst("PersonUid = {0}", hl7AT.ObjectUid);


            bool sendInactivePatient = false; // default false.

            // The option is read only when the partner message has a stored FieldMappingTable; a
            // database null keeps the default of false.
            if (hl7AT != null && !hl7AT.HL7PartnerMessage.IsDBNullValue("FieldMappingTable"))
            {
                XmlDocument xMapping = new XmlDocument();
                xMapping.LoadXml(hl7AT.HL7PartnerMessage.FieldMappingTable);
                sendInactivePatient = GetMessageOption(xMapping, "SendInactivePatient");
            }


            // Example: an inactive patient with SendInactivePatient off gets DO_NOT_PROCESS; the
            // same patient with the option on, or any active patient, gets the ADTBase text.
            if (!_patient.Inactive || sendInactivePatient)
            {
                return base.GenerateMessage(parentObjectContext, messageXmlDefinition, objectUid, objectType, actionType, messageContextXML, hL7ActionTypeObjectUid);

            }
            return DO_NOT_PROCESS;

        }


    }
}
