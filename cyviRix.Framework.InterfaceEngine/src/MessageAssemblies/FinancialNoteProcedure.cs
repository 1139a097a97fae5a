/*
 * Builds the procedure and procedure modifier objects that go on a financial note, each read
 * mainly through its interface and each given a new Guid per instance. A procedure copies the
 * charge date, the units, the ListProcedure's uid and a text of its code and short description at
 * construction. Its diagnosis and modifier lists are plain settable properties keyed by int, left
 * null until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using cyviRix.Prm.BusinessObject.Interfaces;
using cyviRix.Prm.BusinessObject;

using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	public class FinancialNoteProcedure : IFinancialNoteProcedure		
	{
	
		private NeoDate _chargeDate;
		private int _units;

		Guid 		IFinancialNoteProcedure.ProcedureUid { get { return _procedureUid; } }
		NeoDate 		IFinancialNoteProcedure.ChargeDate  { get { return _chargeDate; } }
		int 			IFinancialNoteProcedure.Units  { get { return _units; } }

		private string  _fullDescription;
		string  IFinancialNoteProcedure.FullDescription  { get { return _fullDescription; } }
	
		/// <summary>
		/// The constructor always overwrites this with the procedure's uid.
		/// </summary>
		private Guid _procedureUid                = Guid.Empty;
		private Guid _financialNoteProcedureUid = Guid.NewGuid();

		
		Guid 		IFinancialNoteProcedure.FinancialNoteProcedureUid { get { return _financialNoteProcedureUid; } }
		

		/// <summary>
		/// SortedDictionary returns entries in ascending key order when enumerated; neither list is
		/// created here, so both are null until set.
		/// </summary>
		public SortedDictionary<int, IFinancialNoteDiagnosis> 				DiagnosisList {get; set;}	
		public SortedDictionary<int, IFinancialNoteProcedureModifier> 		ProcedureModifierList {get; set;}	
		
		
		public FinancialNoteProcedure(NeoDate chargeDate, ListProcedure procedure, int units)
		{
			_chargeDate  = chargeDate;
			// procedure must not be null; its uid and description are copied now, so later changes
			// to that object are not seen here.
			_procedureUid = procedure.ProcedureUid;
			_units = units;
			// For example, a Code of A1 and a ShortDescription of Visit give (A1) Visit.
			_fullDescription = $"({procedure.Code}) {procedure.ShortDescription}";
		}
	}


#region Modifier

	public class FinancialNoteProcedureModifier : IFinancialNoteProcedureModifier
	{

		private Guid _financialNoteProcedureModifierUid = Guid.NewGuid();
		Guid IFinancialNoteProcedureModifier.FinancialNoteProcedureModifierUid => _financialNoteProcedureModifierUid;

		private Guid _procedureModifierUid   = Guid.Empty;
		Guid IFinancialNoteProcedureModifier.ProcedureModifierUid { get { return _procedureModifierUid; } }



		/// <summary>
		/// Stores only the given modifier uid, with no check, so Guid.Empty is accepted as is.
		/// </summary>
		public FinancialNoteProcedureModifier(Guid procedureModifierUid)
		{
			_procedureModifierUid = procedureModifierUid;
		}
		
	}

#endregion
}
