using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// PatientProblemDiagnosisHistory (business object, written from its callers).
	/// </summary>
	public class PatientProblemDiagnosisHistory : GeneralObject
	{

	}

	public class PatientProblemDiagnosisHistoryFactory : ObjectFactoryView<PatientProblemDiagnosisHistory>
	{
		public PatientProblemDiagnosisHistoryFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
