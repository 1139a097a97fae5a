using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Prm.BusinessObject;
using System;
using System.IO;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine.Transmission
{
    public class Transmitter_RAIM: GenericTransmitter
    {

        /// <summary>
        /// Builds "/cyviRix_", attending doctor id (PV1-7.1), patient id (PID-2), a new GUID, then
        /// the base name, each joined by "_". For example, "/cyviRix_D12_P34_&lt;guid&gt;_" +
        /// baseFilename.
        /// </summary>
        protected override string GenerateFtpFilename(MessagesToSend message, string baseFilename)
        {
            //Create a new XML Parser
            XmlDocument doc = new XmlDocument();
            //Load the Message in the Parser
            doc.LoadXml(message.HL7Message.XmlMessage);
            /*<VXU_V04.patientVisit.PV1 seqNo="1"> - PatientVisit
            * <VXU_V04.patientVisit.PV1.field seqNo="0">
                <VXU_V04.patientVisit.PV1.7 seqNo="0"> - AttendingDoctor
                    <VXU_V04.patientVisit.PV1.7.medicalOrderEnteredBy>-</VXU_V04.patientVisit.PV1.7.medicalOrderEnteredBy>
                    <VXU_V04.patientVisit.PV1.7.field seqNo="0">
                        <VXU_V04.patientVisit.PV1.7.1 seqNo="0"> - IDNumber
                            <VXU_V04.patientVisit.PV1.7.1.idNumberValue>
                                <value>...</value>
                            </VXU_V04.patientVisit.PV1.7.1.idNumberValue>
                        </VXU_V04.patientVisit.PV1.7.1>
                    </VXU_V04.patientVisit.PV1.7.field>
                </VXU_V04.patientVisit.PV1.7>
            </VXU_V04.patientVisit.PV1.field>
            </VXU_V04.patientVisit.PV1>
            */
            Guid newGuid;
            newGuid = Guid.NewGuid();
            string ftpFileName = "/cyviRix_";
            //Getting the AttendingDoctor id from the HL7 message
            string attendingDoctorId = CommonBase.GetHL7FieldValue("//PV1.7.1", doc);
            // An empty doctor id is skipped with its separator, giving "/cyviRix_P34_...".
            if (!string.IsNullOrEmpty(attendingDoctorId))
            {
                ftpFileName = ftpFileName + ToFileNamePart(attendingDoctorId) + "_";
            }
            //Getting the PatientID from the HL7 message
            string patientId = CommonBase.GetHL7FieldValue("//PID.2", doc);
            // An empty patient id is skipped the same way, so names still differ by the GUID
            // alone.
            if (!string.IsNullOrEmpty(patientId))
            {
                ftpFileName = ftpFileName + ToFileNamePart(patientId) + "_";
            }
            // The GUID keeps names distinct when the same doctor and patient are sent more than
            // once.
            ftpFileName = ftpFileName + newGuid.ToString() + "_" + baseFilename;
            return ftpFileName;
        }

        private static string ToFileNamePart(string value)
        {
            // Each invalid file name character becomes "_", for example "12/34" gives "12_34".
            return string.Join("_", value.Split(Path.GetInvalidFileNameChars()));
        }

    }
}
