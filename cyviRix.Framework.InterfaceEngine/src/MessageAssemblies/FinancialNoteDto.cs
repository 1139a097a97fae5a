/*
 * Carries the fields of one financial note in memory and exposes them through IFinancialNote.
 * Header values are plain settable properties, while prior authorization codes, diagnoses and
 * procedures are kept in three sorted dictionaries filled by the Add methods. Each Add uses the
 * dictionary's current count as the key, so entries are numbered 0, 1, 2 in the order they were
 * added.
 */
using System;
using System.Collections.Generic;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.Outcomes;
using cyviRix.Prm.BusinessObject.CONSTANTS;
using cyviRix.Prm.BusinessObject.Interfaces;
using Neo.ApplicationFramework.DataAccess.DbPolicies;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class FinancialNoteDto : IFinancialNote
    {


        public Guid FinancialNoteUid { get; set; }

        public NeoDate ChargeDate { get; set; }

        public Guid PatientUid { get; set; }

        public Guid AccountUid { get; set; }

        public Guid AppointmentUid { get; set; }

        public Guid PatientCaseUid { get; set; }

        public Guid FinancialCenterUid { get; set; }

        public Guid ServiceSiteUid { get; set; }

        public Guid ClaimingProviderUid { get; set; }

        public Guid RenderingProviderUid { get; set; }

        public Guid ReferredByProviderUid { get; set; }

        /// <summary>
        /// Null means the flag was never set, as distinct from false.
        /// </summary>
        public bool? Emergency { get; set; }

        public bool? ABN { get; set; }

        public string Notes { get; set; }

        public Guid SupervisingProviderUid { get; set; }

        public NeoDate ReferringDate { get; set; }

        public NeoDate HospitalizationStartDate { get; set; }

        public NeoDate HospitalizationEndDate { get; set; }

        public NeoDate OnsetDate { get; set; }

        public NeoDate RelatedCauseDate { get; set; }

        public Guid RelatedCauseUid { get; set; }

        public string RelatedCauseState { get; set; }

        public Guid TargetSuperbillStatusUid { get; set; }

        public Guid ReferralSourceUid { get; set; }

        /// <summary>
        /// Explicit interface member that returns the live dictionary rather than a copy, so
        /// changes made through the interface are seen by the Add method.
        /// </summary>
        SortedDictionary<Int32, string> IFinancialNote.PriorAuthorizationCodeList
        {
            get { return _priorAuthorizationCodeList; }
        }

        public void AddPriorAuthorizationCode(string code)
        {
            // Count as key: the first code gets 0, the second 1. If a key equal to a later count
            // was already inserted through the interface, this Add throws, because
            // SortedDictionary.Add rejects duplicate keys.
            _priorAuthorizationCodeList.Add(_priorAuthorizationCodeList.Count, code);
        }
        /// <summary>
        /// Created once per instance; readonly fixes the reference, while the contents stay
        /// mutable.
        /// </summary>
        private readonly SortedDictionary<Int32, string> _priorAuthorizationCodeList = new SortedDictionary<Int32, string>();

        SortedDictionary<Int32, IFinancialNoteDiagnosis> IFinancialNote.DiagnosisList
        {
            get { return _diagnosisList; }
        }

        public void AddDiagnosis(IFinancialNoteDiagnosis diagnosis)
        {
            // Same counting key scheme as the codes, so diagnoses keep their order of addition.
            _diagnosisList.Add(_diagnosisList.Count, diagnosis);
        }
        private readonly SortedDictionary<Int32, IFinancialNoteDiagnosis> _diagnosisList = new SortedDictionary<Int32, IFinancialNoteDiagnosis>();

        SortedDictionary<Int32, IFinancialNoteProcedure> IFinancialNote.ProcedureList
        {
            get { return _procedureList; }
        }

        public void AddProcedure(IFinancialNoteProcedure procedure)
        {
            // Procedures are numbered the same way, starting at 0.
            _procedureList.Add(_procedureList.Count, procedure);
        }
        private readonly SortedDictionary<Int32, IFinancialNoteProcedure> _procedureList = new SortedDictionary<Int32, IFinancialNoteProcedure>();
    }
}
