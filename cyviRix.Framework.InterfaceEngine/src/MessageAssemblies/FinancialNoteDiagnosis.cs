/*
 * Wraps one diagnosis, given as an ICD-9 code, an ICD-10 code and a description, in an object that
 * is read-only through the IFinancialNoteDiagnosis and IDiagnosis interfaces. The constructor
 * needs at least one non-blank code. IMO_ICD_Helper works out the chosen code, its type and the
 * full description from the stored values on each read, and each instance gets its own new Guid.
 */
using System;
using cyviRix.Prm.BusinessObject.Interfaces;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies

{
	public class FinancialNoteDiagnosis : IFinancialNoteDiagnosis, IDiagnosis
	{	
		private readonly string _code9;
		private readonly string _code10;
		private readonly string _codeDescription;

		/// <summary>
		/// Computed on every read from both codes, not stored.
		/// </summary>
		string IDiagnosis.Code => IMO_ICD_Helper.Code(_code9, _code10);

		DiagnosisCodeType IDiagnosis.CodeType => IMO_ICD_Helper.CodeType(_code9, _code10);

		/// <summary>
		/// The fields are readonly, so every setter throws NotSupportedException and assigning
		/// through IDiagnosis fails at run time.
		/// </summary>
		string IDiagnosis.Code9 { 
			get { return _code9; }
			set { throw new NotSupportedException(); }
		}

		string IDiagnosis.Code10 {
			get { return _code10; }
			set { throw new NotSupportedException(); }
		}

		string IDiagnosis.CodeDescription { 
			get { return _codeDescription; }
			set { throw new NotSupportedException(); }
		}

		string IDiagnosis.FullDescription { get => IMO_ICD_Helper.BuildFullDescription(_code9, _code10, _codeDescription, true); }

		/// <summary>
		/// A new Guid per instance means two objects with the same codes still have different ids.
		/// </summary>
		private readonly Guid _financialNoteDiagnosisUid = Guid.NewGuid();	
		Guid IFinancialNoteDiagnosis.FinancialNoteDiagnosisUid => _financialNoteDiagnosisUid;

		 
		public FinancialNoteDiagnosis(string code9, string code10, string codeDescription)
		{
			// Only both codes blank fails: a null code9 with a set code10 is accepted, and the
			// description may be null or empty.
			if (string.IsNullOrWhiteSpace(code9) && string.IsNullOrWhiteSpace(code10))
			{
				throw new Exception("ICD9 and ICD10 code not defined ");
			}

			_code9 = code9;
			_code10 = code10;
			_codeDescription = codeDescription;
		}
	}
}
