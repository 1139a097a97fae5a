/*
 * Cancels appointments named in inbound ADT messages. The partner's field-mapping XML gives the
 * PV1 path to the appointment's external id, and the matching appointment gets the status named
 * Cancelled, or Canceled if that is the only spelling present. Every outcome goes through
 * changeStatus, which sets the stored HL7 message's status, replaces its error rows and saves the
 * context. Failure text is gathered in errorMessage and cleared after each write. Outbound, two
 * named partners get no message and all others get the ADTBase result.
 */
using System;
using System.Collections.Generic;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using System.Xml;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using ApplicationServer.Interfaces;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.HL7FieldData;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.PV1;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.AL1;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.PR1;

using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.QPD;
using Neo.Framework.Interfaces;
using cyviRix.Framework.InterfaceEngine;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class ADT38_WIN : ADTBase, IInterfaceProcessor
    {
        /// <summary>
        /// Holds failure text until changeStatus copies it into an error row; it starts null and is
        /// reset to empty after every status change.
        /// </summary>
        private string errorMessage;
        XmlDocument xMapping = new XmlDocument();
        public ADT38_WIN()
        {
            _myMessageType = HL7MessageType.ADT;
            logErrors = new LogError();
        }

        public bool HandleErrors
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Reads the action type row named by hL7ActionTypeObjectUid; if none exists, no partner is skipped.
        /// A null return for the two skipped partners means no message is sent.
        /// </summary>
        public override string GenerateMessage(ObjectContext parentObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
        {

            Console.WriteLine("$$$$$$$$$$$$------------- ADT05 GenerateMessage $$$$$$$$$");

            HL7ActionTypeObjectFactory hl7ActionTypeObjectFactory = new HL7ActionTypeObjectFactory(parentObjectContext);
            System.Collections.IList hL7ActionTypeObject = hl7ActionTypeObjectFactory.Find("HL7ActionTypeObjectUid={0}", hL7ActionTypeObjectUid);
            HL7ActionTypeObject hl7ActionType = hL7ActionTypeObject.Count > 0 ? hL7ActionTypeObject[0] as HL7ActionTypeObject : null;

            string Message = null;
            // ExternalId is compared exactly, so a partner id in other letter case is not skipped.
            if (hl7ActionType != null && hl7ActionType.HL7PartnerMessage.HL7Partner.ExternalId == "JMJ")
            {
                Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
                return Message;
            }

            if (hl7ActionType != null && hl7ActionType.HL7PartnerMessage.HL7Partner.ExternalId == "OLYMPUS")
            {
                Console.WriteLine("$$$$$$$$$$$$ ActionType deleted $$$$$$$$$");
                return Message;
            }

            Patient _patient = (Patient)new PatientFactory(parentObjectContext).FindFirst("PersonUid = {0}", objectUid);
            Person _person = (Person)new PersonFactory(parentObjectContext).FindFirst("PersonUid = {0}", objectUid);

            // For all other partners the outbound text comes from ADTBase unchanged.
            return base.GenerateMessage(parentObjectContext, messageXmlDefinition, objectUid, objectType, actionType, messageContextXML, hL7ActionTypeObjectUid);

        }

        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
        {
            XmlDocument xMessageMapping = new XmlDocument();
            XmlDocument xHL7Message = new XmlDocument();

            // An empty message is marked Error at once with a blank-message note; any other text
            // is parsed.
            if (message.XmlMessage != "")
            {
                // Line breaks, tabs and backslashes are removed from the mapping before LoadXml,
                // so none of these characters appear in the parsed mapping.
                xMessageMapping.LoadXml(messageXmlDefinition.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));
                xHL7Message.LoadXml(message.XmlMessage);

                // The mapping entry for Appointment.ExternalID under PV1 gives the path that is
                // read from the HL7 message.
                string appointmentUid = GetHL7FieldValue(GetHL7SecondAttributeValue(@"//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", xMessageMapping), xHL7Message);
                
                // An unmatched external id is recorded as an error that names the id.
                Appointment appointment = (Appointment)new AppointmentFactory(objectContext).FindUnique("ExternalID = {0}", new object[] { appointmentUid });

                if (appointment == null)
                {
                    errorMessage = errorMessage + "Appointment not found with Appointment ID = " + appointmentUid;
                    changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                    return;
                }
                else
                {
                    // Uses the status named Cancelled when it exists and Canceled otherwise; the
                    // Cancelled lookup runs a second time when it succeeds.
                    appointment.AppointmentStatus = new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'", null) == null ?
                        new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Canceled'", null) : new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'", null);

                    // A null status here means neither spelling exists, and it is reported as an
                    // error.
                    if (appointment.AppointmentStatus == null)
                    {
                        errorMessage = errorMessage + "Appointment Status with Name Cancelled not found in the PRM";
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                        return;
                    }

                    // The appointment change shares this context, so the SaveChanges in
                    // changeStatus persists it together with the status.
                    changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Processed);
                }
            }
            else
            {
                errorMessage = errorMessage + "XML Message is Blank. ";
                changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
            }
        }

        /// <summary>
        /// Sets the message status and clears its existing error rows through Clear(true). An Error
        /// status adds one error row built from errorMessage. A single SaveChanges then writes
        /// everything, and errorMessage is emptied for the next message.
        /// </summary>
        private void changeStatus(ObjectContext objectContext, Guid hl7MessageUid, HL7MessageStatus status)
        {
            HL7Message message = new HL7MessageFactory(objectContext).FindUnique("HL7MessageUid = {0}", hl7MessageUid);
            message.Status = status;
            IEntityObjectList<HL7MessageError> messageError = new HL7MessageErrorFactory(objectContext).Find("HL7MessageUid = {0}", hl7MessageUid);
            messageError.Clear(true);
            if (status == HL7MessageStatus.Error)
            {
                HL7MessageError newMessageError = new HL7MessageErrorFactory(objectContext).CreateObject();
                newMessageError.HL7MessageErrorUid = Guid.NewGuid();
                newMessageError.HL7MessageUid = hl7MessageUid;
                newMessageError.Error = "Error while processing MessageType :'ADT' => " + errorMessage;
                // The same AppointmentStatusNameNotAvail code marks every failure here; the Error
                // text shows which step failed.
                newMessageError.ErrorCode = (int)HL7Exceptions.AppointmentStatusNameNotAvail;
                newMessageError.ErrorStatus = (int)HL7MessageStatus.Error;
                newMessageError.LastModifiedDate = DateTime.Now;
            }
            objectContext.SaveChanges();
            errorMessage = "";

        }

        /// <summary>
        /// Splits a compact date string into yyyyMMdd, then HHmm, then any remaining seconds, e.g.
        /// YYYYMMDDhhmm becomes YYYY-MM-DD hh:mm. At least 8 characters are required, and at least
        /// 12 if there are more than 8, or Substring throws.
        /// </summary>
        private DateTime convertToDateTime(string dateToConvert)
        {
            string date = dateToConvert.Substring(0, 8).ToString();
            string time = "";
            if (dateToConvert.Length > 8)
            {
                time = dateToConvert.Substring(8, 2) + ":" + dateToConvert.Substring(10, 2);
                if (dateToConvert.Length > 12) // seconds are included in time
                {
                    time = time + ":" + dateToConvert.Substring(12);
                }
                // The month dash goes at index 7, not 6, because the year dash has already moved
                // the text one place.
                date = date.Insert(4, "-").Insert(7, "-");
                dateToConvert = date + " " + time;
            }
            else
            {
                dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
            }

            // Parsing follows the current culture's date rules.
            return Convert.ToDateTime(dateToConvert);
        }
    }
}
