/*
 * Cancels appointments named in inbound ADT messages. ConsumeMessage reads the appointment's
 * external id from the PV1 segment through the partner's field-mapping XML and sets that
 * appointment's status to the list entry named Cancelled or Canceled. It then records the outcome
 * on the stored HL7 message through changeStatus, which also saves the context. Failure text
 * builds up in errorMessage until changeStatus writes it to a new error row and resets it.
 * Outbound, the message is dropped for two named partners and otherwise built by ADTBase.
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
    public class ADT38_AIX : ADTBase, IInterfaceProcessor
    {
        /// <summary>
        /// Failure text for the current message; it starts null, gains text on each failure, and is
        /// emptied by every changeStatus call so nothing carries over to the next message.
        /// </summary>
        private string errorMessage;
        XmlDocument xMapping = new XmlDocument();
        public ADT38_AIX()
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
        /// Partners JMJ and OLYMPUS get null, meaning nothing is sent.
        /// </summary>
        public override string GenerateMessage(ObjectContext parentObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid)
        {

            Console.WriteLine("$$$$$$$$$$$$------------- ADT05 GenerateMessage $$$$$$$$$");

            HL7ActionTypeObjectFactory hl7ActionTypeObjectFactory = new HL7ActionTypeObjectFactory(parentObjectContext);
            System.Collections.IList hL7ActionTypeObject = hl7ActionTypeObjectFactory.Find("HL7ActionTypeObjectUid={0}", hL7ActionTypeObjectUid);
            HL7ActionTypeObject hl7ActionType = hL7ActionTypeObject.Count > 0 ? hL7ActionTypeObject[0] as HL7ActionTypeObject : null;

            string Message = null;
            // The partner match is an exact, case-sensitive comparison of ExternalId.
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

            // All other partners get whatever ADTBase builds for the same arguments.
            return base.GenerateMessage(parentObjectContext, messageXmlDefinition, objectUid, objectType, actionType, messageContextXML, hL7ActionTypeObjectUid);

        }

        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
        {
            XmlDocument xMessageMapping = new XmlDocument();
            XmlDocument xHL7Message = new XmlDocument();

            // Only the empty string counts as blank here; a blank message goes straight to the
            // Error status with a note saying so.
            if (message.XmlMessage != "")
            {
                // Carriage returns, line feeds, tabs and backslashes are removed from the mapping
                // text before parsing, so none of these characters reach the parsed mapping.
                xMessageMapping.LoadXml(messageXmlDefinition.FieldMappingTable.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\\", ""));
                xHL7Message.LoadXml(message.XmlMessage);

                // The PV1 mapping entry for Appointment.ExternalID supplies the path that is read
                // from the HL7 message to get the appointment's external id.
                string appointmentUid = GetHL7FieldValue(GetHL7SecondAttributeValue(@"//ADT/HL7Segment[@type = 'PV1']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", xMessageMapping), xHL7Message);
                
                // Looks the appointment up by ExternalID; no match is recorded as an error that
                // names the id.
                Appointment appointment = (Appointment)new AppointmentFactory(objectContext).FindUnique("ExternalID = {0}", new object[] { appointmentUid });

                if (appointment == null)
                {
                    errorMessage = errorMessage + "Appointment not found with Appointment ID = " + appointmentUid;
                    changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                    return;
                }
                else
                {
                    // Prefers the status spelled Cancelled and falls back to Canceled; when
                    // Cancelled exists, its lookup runs twice, once for the test and once for the
                    // value.
                    appointment.AppointmentStatus = new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'", null) == null ?
                        new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Canceled'", null) : new ListAppointmentStatusFactory(objectContext).FindUnique("Name like 'Cancelled'", null);

                    // If neither spelling exists the status is null, and this is reported as an
                    // error.
                    if (appointment.AppointmentStatus == null)
                    {
                        errorMessage = errorMessage + "Appointment Status with Name Cancelled not found in the PRM";
                        changeStatus(objectContext, message.HL7MessageUid, HL7MessageStatus.Error);
                        return;
                    }

                    // The appointment's new status is persisted by the SaveChanges inside
                    // changeStatus, because both use the same context.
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
        /// Sets the stored message's status, clears its existing error rows through Clear(true),
        /// adds one new error row when the status is Error, then saves in one SaveChanges and
        /// empties errorMessage whatever the status.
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
                // Each error written here carries the AppointmentStatusNameNotAvail code,
                // whichever step failed; only the Error text tells the cases apart.
                newMessageError.ErrorCode = (int)HL7Exceptions.AppointmentStatusNameNotAvail;
                newMessageError.ErrorStatus = (int)HL7MessageStatus.Error;
                newMessageError.LastModifiedDate = DateTime.Now;
            }
            objectContext.SaveChanges();
            errorMessage = "";

        }

        /// <summary>
        /// Turns a compact date string into a parseable one: the first 8 characters are read as
        /// yyyyMMdd, the next 4 as HHmm and any rest as seconds, so YYYYMMDDhhmmss becomes
        /// YYYY-MM-DD hh:mm:ss. Input needs at least 8 characters, and at least 12 once it is
        /// longer than 8, or Substring throws.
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
                // The second Insert uses index 7 because the first dash has already moved the
                // month one place to the right.
                date = date.Insert(4, "-").Insert(7, "-");
                dateToConvert = date + " " + time;
            }
            else
            {
                dateToConvert = dateToConvert.Insert(4, "-").Insert(7, "-");
            }

            // Convert.ToDateTime parses the rebuilt text using the current culture.
            return Convert.ToDateTime(dateToConvert);
        }
    }
}
