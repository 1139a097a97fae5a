using System;
using System.Linq;
using System.Xml;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    /// <summary>
    /// A partner's response file to an outbound request (enrollment, demographics) downloaded from the Corepoint
    /// mailbox (base of the lost EnrollmentResponseFile and DemographicsResponseFile, written from their caller): the
    /// response names the patient by external ID (RequestID); it is recorded on that patient's latest request row of
    /// type TOutbound (TransmitStatusID, TransmitStatus, ResponseXML).
    /// </summary>
    public abstract class CorepointResponseFile<TOutbound> where TOutbound : GeneralObject
    {
        protected CorepointResponseFile(TransmissionData transData, string transmissionType, string content, string parsedContent, string dateTimeCreated, string filename, int status, string requestID)
        {
            TransmissionData = transData;
            TransmissionType = transmissionType;
            Content = content;
            ParsedContent = parsedContent;
            DateTimeCreated = dateTimeCreated;
            Filename = filename;
            Status = status;
            RequestID = requestID;
        }

        public TransmissionData TransmissionData { get; private set; }
        public string TransmissionType { get; private set; }
        public string Content { get; private set; }
        public string ParsedContent { get; private set; }
        public string DateTimeCreated { get; private set; }
        public string Filename { get; private set; }
        public int Status { get; private set; }
        public string RequestID { get; private set; }

        public void ProcessResponse(ObjectContext oc, XmlDocument doc)
        {
            Patient patient = new PatientFactory(oc).FindFirst(Patient.PropertyNames.ExternalID + " = {0}", RequestID);
            if (patient == null)
                throw new ProcessingException(string.Format("{0} response file {1}: no patient with external ID '{2}'.", TransmissionType, Filename, RequestID));

            TOutbound request = oc.Find<TOutbound>("PatientUid = {0}", patient.PatientUid)
                .OrderByDescending(o => (DateTime)o.GetProperty("TransmitDate")).FirstOrDefault();
            if (request == null)
                throw new ProcessingException(string.Format("{0} response file {1}: no request was sent for the patient with external ID '{2}'.", TransmissionType, Filename, RequestID));

            request.SetProperty("TransmitStatusID", Status);
            request.SetProperty("TransmitStatus", string.IsNullOrEmpty(ParsedContent) ? Content : ParsedContent);
            request.SetProperty("ResponseXML", doc.OuterXml);
        }
    }
}
