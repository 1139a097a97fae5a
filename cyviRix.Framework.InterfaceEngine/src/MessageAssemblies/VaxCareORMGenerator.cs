using System;
using System.Xml;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.Creator;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Writes the VaxCare vaccine order (ORM^O01) for one immunization record (lost 007 class, written
    /// from VaxCareORM): each segment the partner maps, MSH aside, built from the mapping with the
    /// patient (PID), the visit (PV1) or the immunization record (the order segments).
    /// </summary>
    public class VaxCareORMGenerator : SegmentGeneratorBase
    {
        private readonly ImmunizationHistory immunizationHistory;

        public VaxCareORMGenerator(ObjectContext objectContext, HL7PartnerMessage partnerMessage, ImmunizationHistory immunizationHistory)
        {
            this.objectContext = objectContext;
            this.immunizationHistory = immunizationHistory;
            _fieldMapping.LoadXml(partnerMessage.FieldMappingTable);
        }

        public string GenerateXmlSegments()
        {
            Visit visit = immunizationHistory.VisitUid == Guid.Empty ? null : new VisitFactory(objectContext).FindObject(immunizationHistory.VisitUid);
            string message = "<ORMO01>";
            foreach (XmlNode type in _fieldMapping.SelectNodes("//HL7Segment/@type"))
            {
                switch (type.Value.ToUpper())
                {
                    case "MSH":
                        break;
                    case "PID":
                        message += GenerateSegmentFromMapping(type.Value, immunizationHistory.Patient);
                        break;
                    case "PV1":
                        if (visit != null)
                            message += GenerateSegmentFromMapping(type.Value, visit);
                        break;
                    default:
                        message += GenerateSegmentFromMapping(type.Value, immunizationHistory);
                        break;
                }
            }
            return message + "</ORMO01>";
        }
    }
}
