using System;
using System.Collections.Generic;
using Neo.Core;

namespace cyviRix.Prm.BusinessObject.Interfaces
{
	// The financial note contracts (business object interfaces, written from their implementers and callers in the interface engine).

	public enum DiagnosisCodeType
	{
		/// <summary>
		/// Each value equals the ICD revision number, so (int)ICD10 is 10. None is 0, the enum's
		/// default.
		/// </summary>
		None = 0,
		ICD9 = 9,
		ICD10 = 10
	}

	public interface IDiagnosis
	{
		/// <summary>
		/// Code and CodeType are read-only. IMO_ICD_Helper gives the rule for deriving them from
		/// Code9 and Code10.
		/// </summary>
		string Code { get; }
		DiagnosisCodeType CodeType { get; }
		string Code9 { get; set; }
		string Code10 { get; set; }
		string CodeDescription { get; set; }
		string FullDescription { get; }
	}

	public interface IFinancialNote
	{
		Guid FinancialNoteUid { get; }
		NeoDate ChargeDate { get; }
		Guid PatientUid { get; }
		Guid AccountUid { get; }
		Guid AppointmentUid { get; }
		Guid FinancialCenterUid { get; }
		Guid ServiceSiteUid { get; }
		Guid ClaimingProviderUid { get; }
		Guid RenderingProviderUid { get; }
		Guid ReferredByProviderUid { get; }
		/// <summary>
		/// The int keys set the order, since a SortedDictionary enumerates by ascending key
		/// whatever the insertion order.
		/// </summary>
		SortedDictionary<int, string> PriorAuthorizationCodeList { get; }
		SortedDictionary<int, IFinancialNoteDiagnosis> DiagnosisList { get; }
		SortedDictionary<int, IFinancialNoteProcedure> ProcedureList { get; }
	}

	public interface IFinancialNoteDiagnosis : IDiagnosis
	{
		Guid FinancialNoteDiagnosisUid { get; }
	}

	public interface IFinancialNoteProcedure
	{
		Guid FinancialNoteProcedureUid { get; }
		Guid ProcedureUid { get; }
		NeoDate ChargeDate { get; }
		int Units { get; }
		string FullDescription { get; }
		SortedDictionary<int, IFinancialNoteDiagnosis> DiagnosisList { get; }
		SortedDictionary<int, IFinancialNoteProcedureModifier> ProcedureModifierList { get; }
	}

	public interface IFinancialNoteProcedureModifier
	{
		Guid FinancialNoteProcedureModifierUid { get; }
		Guid ProcedureModifierUid { get; }
	}

	/// <summary>Picks between a diagnosis' ICD-9 and ICD-10 codes: ICD-10 wins when present.</summary>
	public static class IMO_ICD_Helper
	{
		public static string Code(string code9, string code10)
		{
			// A whitespace-only code10 counts as missing. code9 is then returned as is, even when
			// it is null or blank.
			return string.IsNullOrWhiteSpace(code10) ? code9 : code10;
		}

		public static DiagnosisCodeType CodeType(string code9, string code10)
		{
			if (!string.IsNullOrWhiteSpace(code10))
				return DiagnosisCodeType.ICD10;
			// ("123", "X1") gives ICD10, ("123", " ") gives ICD9, and (null, null) gives None.
			return string.IsNullOrWhiteSpace(code9) ? DiagnosisCodeType.None : DiagnosisCodeType.ICD9;
		}

		/// <summary>"code - description", or the description alone when includeCode is false or there is no code.</summary>
		public static string BuildFullDescription(string code9, string code10, string description, bool includeCode)
		{
			string code = Code(code9, code10);
			// The result is never null: a null description becomes "". With code "X1" and
			// description "Flu" the result is "X1 - Flu", and a blank description gives just "X1".
			if (!includeCode || string.IsNullOrWhiteSpace(code))
				return description ?? string.Empty;
			return string.IsNullOrWhiteSpace(description) ? code : code + " - " + description;
		}
	}
}
