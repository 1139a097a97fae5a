using System;
using cyviRix.Framework.Context;
using Neo.Core;

namespace cyviRix.Prm.BusinessObject.NonEntityObjects.Clinical
{
	/// <summary>
	/// Adds diseases to a patient's problem list, for a visit or for a patient at a record time (business object helper,
	/// written from its callers). The rows live in the given context; the caller saves it.
	/// </summary>
	public class ProblemDiagnosisUtility
	{
		private readonly Guid patientUid;
		private readonly Guid visitUid;
		private readonly DateTime recordDateTime;
		private readonly ObjectContext context;
		private readonly CurrentUserDto user;

		public ProblemDiagnosisUtility(Visit visit, CurrentUserDto user)
			: this(visit.PatientUid, visit.VisitUid, visit.VisitDate.DateTime, visit.Context, user)
		{
		}

		public ProblemDiagnosisUtility(Guid patientUid, Guid visitUid, DateTime recordDateTime, ObjectContext context, CurrentUserDto user)
		{
			this.patientUid = patientUid;
			this.visitUid = visitUid;
			this.recordDateTime = recordDateTime;
			this.context = context;
			this.user = user;
		}

		public PatientProblemDiagnosisHistory AddProblemDiagnosis(Guid diseaseUid)
		{
			PatientProblemDiagnosisHistory history = new PatientProblemDiagnosisHistoryFactory(context).CreateObject();
			history.PatientUid = patientUid;
			history.DiseaseUid = diseaseUid;
			history.VisitUid = visitUid;
			history.RecordDateTime = recordDateTime;
			history.LastModifiedByUid = user == null ? Guid.Empty : user.UserUid;
			history.LastModifiedDate = DateTime.Now;
			return history;
		}
	}
}
