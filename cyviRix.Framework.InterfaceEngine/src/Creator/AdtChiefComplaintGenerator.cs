/*
 * Adds a chief-complaint segment to an HL7 XML message. It hands the visit's chief complaint and a
 * set ID to a separately supplied AdtChiefComplaints object, which appends the segment itself.
 * CommonCC must be assigned before GenerateCCSegments is called, or nothing is appended. Each call
 * overwrites that object's VisitCC and SegSetId, so one object serves every call.
 */
using System.Xml;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    public class AdtChiefComplaintGenerator
    {
        #region Member Variables

        readonly ObjectContext _objectContext;
        private AdtChiefComplaints _commonCC;

        #endregion

        #region Constructors

        public AdtChiefComplaintGenerator(ObjectContext objectContext)
        {
            _objectContext = objectContext;
        }
        #endregion

        #region Properties
        public AdtChiefComplaints CommonCC
        {
            // Write-only. Both private steps read the assigned object, so assign it before
            // generating.
            set { _commonCC = value; }
        }
        #endregion

        #region Public Methods

        public void GenerateCCSegments(ref XmlDocument hl7Message, VisitCC visitCC, int ObxCCSetId)
        {
            // A null complaint returns early. The message is left untouched and the shared object
            // keeps its previous VisitCC.
            if (visitCC == null)
                return;

            GenerateNewCCSegments(ref hl7Message, visitCC, ObxCCSetId);
        }

        #endregion

        #region Segment Element Generation In XMLElements and Setting Value Based on Hl7 Version

        private void GenerateNewCCSegments(ref XmlDocument hl7Message, VisitCC visitCC, int ObxCCSetId)
        {
            // The complaint is assigned first, because AppendSegment works from the same object.
            InitializePrimarySegments(visitCC);

            AppendPrimarySegments(ref hl7Message, ObxCCSetId);
        }

        private void InitializePrimarySegments(VisitCC visitCC)
        {
            if (_commonCC != null)
            {
                _commonCC.VisitCC = visitCC;
            }
        }

        private void AppendPrimarySegments(ref XmlDocument hl7Message, int ObxCCSetId)
        {
            if (_commonCC != null)
            {
                // The set ID is stored just before appending, replacing any value left by a
                // previous call.
                _commonCC.SegSetId = ObxCCSetId;
                _commonCC.AppendSegment(ref hl7Message);
            }
        }

        #endregion
    }
}
