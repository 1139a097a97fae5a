/*
 * Cancels an appointment from an inbound SIU message. It parses the mapping and the message into
 * the inherited xMapping and xMessage documents and finds exactly one appointment. It then sets an
 * active Cancelled or Canceled status and the NTE reason, marks the HL7 message Complete and
 * removes its error record. For outbound messages, GenerateMessage checks that the appointment and
 * patient exist and stores the patient's person uid on the HL7 message row for that appointment,
 * then defers to SIUBase. getUniqueAppointmentID is a virtual hook run between the lookup and the
 * count checks.
 */
using System;
using System.Net.NetworkInformation;
using System.Xml;
using Neo;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class SIUS17 : SIUBase, IInterfaceProcessor
    {
        public SIUS17()
        {
            logErrors = new LogError();
        }

        #region IInterfaceProcessor Members

        public bool HandleErrors
        {
            get { return true; }
        }

        /// <summary>
        /// Holds the mapping text between reading it from the definition and loading it into
        /// xMapping.
        /// </summary>
        string strTempXml;

        public override string GenerateMessage( Neo.Core.ObjectContext parentObjectContext, cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType, string messageContextXML, Guid hL7ActionTypeObjectUid )
        {
            Appointment appointment = new AppointmentFactory(parentObjectContext).FindFirst("AppointmentUid = {0}", objectUid);
            if(appointment == null)
            {
                return "";
            }

            Patient patient = appointment.Patient;
            if (patient == null)
            {
                return "";
            }

            Person person = appointment.Patient.Person;

            // The HL7 message row is found by OriginalObjectUid, the same uid used for the
            // appointment, and it receives the person uid before the base class builds the
            // message.
            HL7Message hl7Message =  new HL7MessageFactory(parentObjectContext).FindFirst("OriginalObjectUid={0}", objectUid);
            SetPatientUidInHL7Message(parentObjectContext, hl7Message.HL7MessageUid, person.PersonUid);

            if (appointment.AppointmentUid != Guid.Empty)
            {
                HL7IdMap map = new HL7IdMapFactory(parentObjectContext).FindFirst("InternalUid = {0}", appointment.AppointmentUid);
            }

            return base.GenerateMessage(parentObjectContext, messageXmlDefinition, objectUid, objectType, actionType, messageContextXML, hL7ActionTypeObjectUid);
        }

        public void ConsumeMessage(ObjectContext objectContext, cyviRix.Prm.BusinessObject.MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
        {

            // The context is stored in the inherited _objContext field ahead of every other step,
            // including FindPatient.
            _objContext = objectContext;

            // A message without XML logs error code 0 and returns before anything is changed or
            // saved.
            if (message.XmlMessage == null)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, @"XML Contains no data", "SIUS17", objectContext, message.HL7MessageUid));
                return;
            }

            strTempXml = messageXmlDefintion.FieldMappingTable.ToString();

            // Carriage returns and line feeds are stripped from the mapping text before it is
            // loaded.
            xMapping.LoadXml(strTempXml.Replace("\r", "").Replace("\n", ""));
            xMessage.LoadXml(message.XmlMessage.ToString());

            // A path taken from the mapping is read from the message by the local
            // GetHL7FieldValue, which returns an empty string for an empty path or a missing node.
            string sApptExternalId = GetHL7FieldValue(GetHL7SecondAttributeValue(@"//SIU/HL7Segment[@type = 'SCH']/HL7FieldMapping[@FieldName = 'Appointment.ExternalID']", xMapping), xMessage);
            string sApptUid = GetHL7FieldValue(GetHL7SecondAttributeValue(@"//SIU/HL7Segment[@type='SCH']/HL7FieldMapping[@FieldName='Appointment.AppointmentUid']", xMapping), xMessage);
            // An empty uid becomes null so the fallback below can tell that no uid was sent.
            if (string.IsNullOrEmpty(sApptUid))
            {
                sApptUid = null;
            }
            Appointment appointment = null;
            Patient patient = FindPatient();
            
            IEntityObjectList<Appointment> ApptCollection = new AppointmentFactory( objectContext ).Find("AppointmentUid={0}", sApptUid);

            // The patient's own appointments are searched by ExternalID only when no uid was sent
            // and nothing matched, so the external id is matched within that patient alone.
            if (ApptCollection.Count == 0 && sApptUid == null)
            {
                ApptCollection = patient.AppointmentPatient.Find("ExternalID", sApptExternalId);
            }

            // The hook receives the external id and the match list by ref and may replace both.
            // Here it leaves them unchanged, so subclasses decide how several matches are
            // narrowed.
            getUniqueAppointmentID( objectContext, xMapping, xMessage, ref sApptExternalId, ref ApptCollection );

            // Zero matches log code 14 and more than one logs code 15, each with the external id;
            // nothing is saved in either case.
            if( ApptCollection.Count == 0 )
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(14, sApptExternalId, "SIUS17", objectContext, message.HL7MessageUid));
                return;
            }

            if (ApptCollection.Count > 1)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(15, sApptExternalId, "SIUS17", objectContext, message.HL7MessageUid));
                return;
            }

            appointment = ApptCollection[0];

            // The row named Cancelled is preferred, with Canceled as the fallback, and each must
            // not be inactive. If neither exists the status becomes null, and code 16 is logged
            // below without saving.
            appointment.AppointmentStatus = 
                new ListAppointmentStatusFactory(objectContext).FindFirst("Name like'Cancelled' and Inactive != 1", null) ==null?
                new ListAppointmentStatusFactory(objectContext).FindFirst("Name like'Canceled' and Inactive != 1", null) :
                new ListAppointmentStatusFactory(objectContext).FindFirst("Name like'Cancelled' and Inactive != 1", null);

            if (appointment.AppointmentStatus == null)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(16, "Cancelled or Canceled", "SIUS17", objectContext, message.HL7MessageUid));
                return;
            }

            string sReasonNotesType = GetHL7FieldValue(GetHL7SecondAttributeValue(@"//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='NotesType']", xMapping), xMessage);

            string sApptReason = GetHL7FieldValueReason(GetHL7SecondAttributeValue(@"//SIU/HL7Segment[@type='NTE']/HL7FieldMapping[@FieldName='Appointment.Reason']", xMapping), xMessage, xMapping);
            // An empty reason is stored as null rather than as an empty string.
            if (sApptReason == "")
            {
                sApptReason = null;
            }
            appointment.Reason = sApptReason;

            HL7Message message1 = new HL7MessageFactory(objectContext).FindFirst("HL7MessageUid={0}", message.HL7MessageUid);
            message1.Status = HL7MessageStatus.Complete;
            message1.LastModifiedDate = DateTime.UtcNow;

            // One save commits the new status, the reason and the Complete message state together.
            // Only after that is a leftover error row deleted and saved.
            objectContext.SaveChanges();

            HL7MessageError messageError = new HL7MessageErrorFactory(objectContext).FindFirst("HL7MessageUid = {0}", message.HL7MessageUid);

            if (messageError != null)
            {
                messageError.Delete();
                objectContext.SaveChanges();
            }
        }

        protected virtual void getUniqueAppointmentID( ObjectContext objectContext, XmlDocument xField, XmlDocument xMessage, ref string sApptExternalId, ref IEntityObjectList<Appointment> ApptList )
        {

        }

        #endregion


        ///It cannot appended the nodes.
        private string GetHL7FieldValue(string sXPath, XmlDocument xDocument)
        {

            // Reads the text of the first node matching the path. If nothing matches and the path
            // ends in ".1", it is retried once without the suffix, for example NAMExGIVENNAME.1 as
            // NAMExGIVENNAME. That happens only when that node begins with text or CDATA, so the
            // recursive call finds it at once.
            if (sXPath == "")
            {
                return "";
            }

            XmlElement e = (XmlElement)xDocument.SelectSingleNode(sXPath);
            string strMessage = "";

            if (e != null)
            {
                strMessage = e.InnerText;
            }
            else
            {
                //Try to remove .1 at the end then see if the element exist
                //I did this because in the case where there were only 1 name.
                //The field mapping was appending .1 at the end of the attribute ex: NAMExGIVENNAME.1
                int nIndex = sXPath.LastIndexOf(".");
                if (nIndex > -1)
                {
                    string sIndex = sXPath.Substring((nIndex + 1));
                    if (sIndex == "1")
                    {
                        sXPath = sXPath.Substring(0, nIndex);
                        XmlNode eCheck = xDocument.SelectSingleNode(sXPath);
                        if (eCheck != null && eCheck.HasChildNodes)
                        {
                            if (eCheck.FirstChild.NodeType == XmlNodeType.Text || eCheck.FirstChild.NodeType == XmlNodeType.CDATA)
                            {
                                strMessage = GetHL7FieldValue(sXPath, xDocument);
                            }
                        }
                    }
                }
            }

            return strMessage;
        }
    }
}
