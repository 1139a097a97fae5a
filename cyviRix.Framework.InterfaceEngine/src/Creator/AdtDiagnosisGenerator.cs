/*
 * Adds a DG1 diagnosis segment to an HL7 XML message. It passes a visit diagnosis and a set ID to
 * a separately supplied ADTDiagnosis object, which performs the append. CommonDiagnosis must be
 * assigned first; while it is null, every call leaves the message unchanged. Each call overwrites
 * VisitDiagnosis and SegSetId on the shared object, so calls should run one at a time in set-ID
 * order.
 */
using System.Xml;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
    public class AdtDiagnosisGenerator
    {
        #region Member Variables

        readonly ObjectContext _objectContext;
        private ADTDiagnosis _commonDiagnosis;

        #endregion

        #region Constructors

        public AdtDiagnosisGenerator(ObjectContext objectContext)
        {
            _objectContext = objectContext;
        }
        #endregion

        #region Properties
        public ADTDiagnosis CommonDiagnosis
        {
            // Write-only. The assigned object is the shared state read by both private steps.
            set { _commonDiagnosis = value; }
        }
        #endregion

        #region Public Methods

        public void GenerateDiagnosisSegments(ref XmlDocument hl7Message, VisitDiagnosis visitDiagnosis, int Dg1SetId)
        {
            // A null diagnosis returns early. The message is untouched and the shared object's
            // previous VisitDiagnosis stays in place.
            if (visitDiagnosis == null)
                return;

            GenerateNewDiagnosisSegments(ref hl7Message, visitDiagnosis, Dg1SetId);
        }

        #endregion

        #region Segment Element Generation In XMLElements and Setting Value Based on Hl7 Version

        private void GenerateNewDiagnosisSegments(ref XmlDocument hl7Message, VisitDiagnosis visitDiagnosis, int Dg1SetId)
        {
            // The diagnosis must be assigned before appending, because AppendSegment reads it from
            // the same object.
            InitializePrimarySegments(visitDiagnosis);

            AppendPrimarySegments(ref hl7Message, Dg1SetId);
        }

        private void InitializePrimarySegments(VisitDiagnosis visitDiagnosis)
        {
            if (_commonDiagnosis != null)
            {
                _commonDiagnosis.VisitDiagnosis = visitDiagnosis;
            }
        }

        private void AppendPrimarySegments(ref XmlDocument hl7Message, int Dg1SetId)
        {
            if (_commonDiagnosis != null)
            {
                // The caller's set ID replaces the previous call's value on the reused object.
                _commonDiagnosis.SegSetId = Dg1SetId;
                _commonDiagnosis.AppendSegment(ref hl7Message);
            }
        }

        #endregion
    }
}
