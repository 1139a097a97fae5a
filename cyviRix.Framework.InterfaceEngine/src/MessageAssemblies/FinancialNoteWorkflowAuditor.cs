/*
 * Records a financial note, with its diagnoses, procedures and procedure modifiers, as a tree of
 * nested workflow logs for auditing. Each method creates its own child log under the one it is
 * given and passes that child down, so the nesting follows the call chain: Audit, then
 * AuditFinancialNote, then AuditDiagnoses and AuditProcedures, and under each procedure
 * AuditProcedure with its own diagnoses and modifiers. AuditProcedureDto stands apart and is not
 * reached from Audit.
 */
using System.Collections.Generic;
using cyviRix.Framework.Reporting;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.Interfaces;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public static class FinancialNoteWorkflowAuditor
    {
        /// <summary>
        /// Entry point: wraps the whole audit in a "FinancialNoteWorkflowAuditor" node, so the
        /// caller's log gets a single child however many items the note has.
        /// </summary>
        public static void Audit(IFinancialNote financialNote, WorkflowLog workflowLog)
        {
            var financialNoteWorkflowLog = WorkflowLog.Create("FinancialNoteWorkflowAuditor", workflowLog);
            AuditFinancialNote(financialNote, financialNoteWorkflowLog);
        }

        public static void AuditFinancialNote(IFinancialNote financialNote, WorkflowLog workflowLog)
        {
            var financialNoteWorkflowLog = WorkflowLog.Create("AuditFinancialNote", workflowLog);

            // String concatenation turns a null value into an empty suffix, so a missing id logs
            // as just its label; a null financialNote throws NullReferenceException here.
            financialNoteWorkflowLog.Add("FinancialNoteUid: " + financialNote.FinancialNoteUid);
            financialNoteWorkflowLog.Add("ChargeDate: " + financialNote.ChargeDate);
            financialNoteWorkflowLog.Add("PatientUid: " + financialNote.PatientUid);
            financialNoteWorkflowLog.Add("AccountUid: " + financialNote.AccountUid);
            financialNoteWorkflowLog.Add("RenderingProviderUid: " + financialNote.RenderingProviderUid);
            financialNoteWorkflowLog.Add("ClaimingProviderUid: " + financialNote.ClaimingProviderUid);
            financialNoteWorkflowLog.Add("ReferredByProviderUid: " + financialNote.ReferredByProviderUid);
            financialNoteWorkflowLog.Add("ServiceSiteUid: " + financialNote.ServiceSiteUid);
            financialNoteWorkflowLog.Add("FinancialCenterUid: " + financialNote.FinancialCenterUid);
            financialNoteWorkflowLog.Add("AppointmentUid: " + financialNote.AppointmentUid);

            // Note-level diagnoses are logged before procedures, and procedure-level diagnoses are
            // logged again separately under each procedure.
            AuditDiagnoses(financialNote.DiagnosisList, financialNoteWorkflowLog);
            AuditProcedures(financialNote.ProcedureList, financialNoteWorkflowLog);
        }

        public static void AuditProcedures(SortedDictionary<int, IFinancialNoteProcedure> procedureList, WorkflowLog workflowLog)
        {
            var proceduresWorkflowLog = WorkflowLog.Create("AuditProcedures", workflowLog);

            // SortedDictionary yields keys in ascending order, so keys 2 and 1 log as "Procedure
            // 1: …" then "Procedure 2: …"; an empty list leaves just the "AuditProcedures" node.
            foreach (KeyValuePair<int, IFinancialNoteProcedure> keyValuePair in procedureList)
            {
                var individualProcedureWorkflowLog = WorkflowLog.Create($"Procedure {keyValuePair.Key}: {keyValuePair.Value.FullDescription}", proceduresWorkflowLog);
                AuditProcedure(keyValuePair.Value, individualProcedureWorkflowLog);
            }
        }

        public static void AuditProcedure(IFinancialNoteProcedure procedure, WorkflowLog workflowLog)
        {
            var procedureWorkflowLog = WorkflowLog.Create("AuditProcedure", workflowLog);

            AuditDiagnoses(procedure.DiagnosisList, procedureWorkflowLog);
            AuditProcedureModifiers(procedure.ProcedureModifierList, procedureWorkflowLog);
        }

        public static void AuditProcedureDto(DFTP03.ProcedureDto procedureDto, WorkflowLog workflowLog)
        {
            var procedureDtoWorkflowLog = WorkflowLog.Create("AuditProcedureDto", workflowLog);

            // Values are added without labels, in this fixed order, so a reader must rely on
            // position to tell them apart.
            procedureDtoWorkflowLog.Add(procedureDto.CodeTypeName);
            procedureDtoWorkflowLog.Add(procedureDto.ProcedureId);
            procedureDtoWorkflowLog.Add(procedureDto.ProcedureCode);
            procedureDtoWorkflowLog.Add(procedureDto.LaboratoryId);
            procedureDtoWorkflowLog.Add(procedureDto.ExceptionMessage);
        }

        public static void AuditDiagnoses(SortedDictionary<int, IFinancialNoteDiagnosis> diagnosisList, WorkflowLog workflowLog)
        {
            var diagnosesWorkflowLog = WorkflowLog.Create("AuditDiagnoses", workflowLog);

            foreach (KeyValuePair<int, IFinancialNoteDiagnosis> keyValuePair in diagnosisList)
            {
                // The created log is not kept, so each diagnosis shows up only as a named node
                // with no entries under it.
                WorkflowLog.Create($"Procedure {keyValuePair.Key}: {keyValuePair.Value.FullDescription}", diagnosesWorkflowLog);
            }
        }

        public static void AuditProcedureModifiers(SortedDictionary<int, IFinancialNoteProcedureModifier> modifierList, WorkflowLog workflowLog)
        {
            var procedureModifiersWorkflowLog = WorkflowLog.Create("AuditProcedureModifiers", workflowLog);

            foreach (KeyValuePair<int, IFinancialNoteProcedureModifier> keyValuePair in modifierList)
            {
                // Modifiers are identified only by key and uid, not by a description.
                WorkflowLog.Create($"Modifier {keyValuePair.Key}: {keyValuePair.Value.ProcedureModifierUid}", procedureModifiersWorkflowLog);

            }
        }
    }
}
