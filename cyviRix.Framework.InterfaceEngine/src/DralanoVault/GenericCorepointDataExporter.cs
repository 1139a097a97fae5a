using System;
using System.Xml.Linq;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    /// <summary>
    /// The default data exporter (lost with the rest of this folder; written from its callers): for an outbound row
    /// queued without a message, such as a document request, the message is the request itself as XML
    /// (TransmissionType, ForeignObjectUid, PatientUid, Description and the TransmissionControlXML).
    /// </summary>
    public class GenericCorepointDataExporter : ICorepointDataExporter
    {
        public virtual string GenerateExport(IDBContext dbContext, Guid transmissionOutboundUid, out bool populateMessageDataOutboundMessageTable)
        {
            populateMessageDataOutboundMessageTable = false;
            using (ObjectContext oc = dbContext.GetObjectContext("GenericCorepointDataExporter.GenerateExport", true))
            {
                TransmissionOutbound outbound = new TransmissionOutboundFactory(oc).FindObject(transmissionOutboundUid);
                if (outbound == null)
                    return null;

                XElement export = new XElement("TransmissionOutbound",
                    new XElement("TransmissionType", outbound.TransmissionType),
                    new XElement("ForeignObjectUid", outbound.ForeignObjectUid),
                    new XElement("PatientUid", outbound.PatientUid),
                    new XElement("Description", outbound.Description));
                if (!string.IsNullOrEmpty(outbound.TransmissionControlXML))
                    export.Add(XElement.Parse(outbound.TransmissionControlXML));
                return export.ToString();
            }
        }
    }
}
