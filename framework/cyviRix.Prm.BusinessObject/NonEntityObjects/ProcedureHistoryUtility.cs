using System;
using cyviRix.Framework.Context;
using Neo.Core;

namespace cyviRix.Prm.BusinessObject.NonEntityObjects.PatientHistory
{
	/// <summary>
	/// Adds procedure history terms (surgical history ...) to a patient, for a visit or for a patient at a record time
	/// (business object helper, written from its callers). The rows live in the given context; the caller saves it.
	/// </summary>
	public class ProcedureHistoryUtility
	{
		private readonly Guid patientUid;
		private readonly Guid visitUid;
		private readonly DateTime recordDateTime;
		private readonly ObjectContext context;
		private readonly CurrentUserDto user;
		private readonly Guid historyGroupUid;

		public ProcedureHistoryUtility(Visit visit, CurrentUserDto user)
			: this(visit.PatientUid, visit.VisitUid, visit.VisitDate.DateTime, visit.Context, user, Guid.Empty)
		{
		}

		public ProcedureHistoryUtility(Guid patientUid, Guid visitUid, DateTime recordDateTime, ObjectContext context, CurrentUserDto user, Guid historyGroupUid)
		{
			this.patientUid = patientUid;
			this.visitUid = visitUid;
			this.recordDateTime = recordDateTime;
			this.context = context;
			this.user = user;
			this.historyGroupUid = historyGroupUid;
		}

		/// <summary>Adds the term as the patient's current history row, active from the record time.</summary>
		public PatientProcedureHistory AddPatientProcedureTerm(Guid procedureHistoryTermUid, Guid historyGroupUid)
		{
			ListProcedureHistoryTerm term = new ListProcedureHistoryTermFactory(context).FindObject(procedureHistoryTermUid);
			PatientProcedureHistory history = new PatientProcedureHistoryFactory(context).CreateObject();
			history.PatientUid = patientUid;
			history.VisitUid = visitUid;
			history.ProcedureHistoryTermUid = procedureHistoryTermUid;
			history.HistoryGroupUid = historyGroupUid != Guid.Empty ? historyGroupUid : this.historyGroupUid;
			history.TermName = term == null ? null : term.Name;
			history.ActiveDate = recordDateTime;
			history.IsCurrentHistoryRow = true;
			history.LastModifiedByUid = user == null ? Guid.Empty : user.UserUid;
			history.LastModifiedDate = DateTime.Now;
			return history;
		}
	}
}
