using System;
using System.Xml;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    /// <summary>
    /// Base of the DFT P03 generators: loads the partner's field mapping and writes, in the mapping's
    /// HL7Segment order, the segments the derived class builds, inside one DFTP03 element.
    /// </summary>
    public abstract class DFTSegmentGeneratorBase : SegmentGeneratorBase
    {
        protected abstract string GenerateMSH(string VisitUid);
        protected abstract string GeneratePID(string PersonUid);
        protected abstract string GeneratePV1(string VisitUid);
        protected abstract string GeneratePR1(string VisitUid);
        protected abstract string GenerateDG1(string VisitUid);
        protected abstract string GenerateFT1(string VisitUid);
        protected abstract string GenerateROL(string VisitUid);
        protected abstract string GenerateDB1(string VisitUid);

        /// <summary>
        /// The uids are Guid text. Segment types of the mapping are matched without regard to case; others add
        /// nothing. Any failure is thrown again with its message and source.
        /// </summary>
        public string GenerateXMLSegments(string sPartnerMessageUid, string sPersonUid, string sVisitUid, string sHL7ActionTypeObjectUid)
        {
            try
            {
                HL7PartnerMessage hl7PM = new HL7PartnerMessageFactory(objectContext).FindUnique("HL7PartnerMessageUid = {0}", new Guid(sPartnerMessageUid));
                _fieldMapping = new XmlDocument();
                _fieldMapping.LoadXml(hl7PM.FieldMappingTable);
                _fieldMapping.PreserveWhitespace = false;

                string sSegmentList = "<DFTP03>";
                foreach (XmlNode type in _fieldMapping.DocumentElement.SelectNodes("//HL7Segment/@type"))
                {
                    switch (type.Value.ToUpper())
                    {
                        case "MSH": sSegmentList += GenerateMSH(sVisitUid); break;
                        case "PID": sSegmentList += GeneratePID(sPersonUid); break;
                        case "PV1": sSegmentList += GeneratePV1(sVisitUid); break;
                        case "PR1": sSegmentList += GeneratePR1(sVisitUid); break;
                        case "DG1": sSegmentList += GenerateDG1(sVisitUid); break;
                        case "FT1": sSegmentList += GenerateFT1(sVisitUid); break;
                        case "ROL": sSegmentList += GenerateROL(sVisitUid); break;
                        case "DB1": sSegmentList += GenerateDB1(sVisitUid); break;
                    }
                }
                return sSegmentList + "</DFTP03>";
            }
            catch (Exception ex)
            {
                throw GenerateException(ex.Message, ex.Source);
            }
        }
    }
}
