using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelVisitMedication (business object, written from its callers).
	/// </summary>
	public class RelVisitMedication : GeneralObject
	{
		public bool CallingFromServer { get { return Get<bool>(); } set { Set(value); } }
		public DateTime FulfillmentDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public int FulfillmentSequentialNumber { get { return Get<int>(); } set { Set(value); } }
		public MedicationSIG MedicationSIG { get { return GetRelated<MedicationSIG>(); } set { SetRelated(value); } }
		public Guid RelVisitMedicationUid { get { return Get<Guid>(); } set { Set(value); } }
		public Visit Visit { get { return GetRelated<Visit>(); } set { SetRelated(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
		public ePAStatuss ePAStatus { get { return Get<ePAStatuss>(); } set { Set(value); } }
		public string eRxStatus { get { return Get<string>(); } set { Set(value); } }
		public Guid eRxStatusUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ePAStatusNote { get { return Get<string>(); } set { Set(value); } }

		/// <summary>
		/// Statuss and ePAStatuss must keep the same members with the same values. SetStatus
		/// converts one to the other by number, so a mismatch stores the wrong status.
		/// </summary>
		public enum Statuss
		{
			ePASent = 1,
			ePAError = 2
		}
		public enum ePAStatuss
		{
			ePASent = 1,
			ePAError = 2
		}

		/// <summary>Records the ePA status of the prescription and its note.</summary>
		public void SetStatus(Statuss status, string note)
		{
			ePAStatus = (ePAStatuss)status;
			ePAStatusNote = note;
		}

		/// <summary>Gives the prescription the next fulfillment sequential number (one above the highest used).</summary>
		public void SetUniqueID()
		{
			// The maximum is taken over every row in the table, not only this visit's rows.
			object max = Context.ExecuteScalar("SELECT MAX(FulfillmentSequentialNumber) FROM RelVisitMedication", null);
			// A null or DBNull result (an empty table) counts as 0, so the first number is 1. If
			// the highest is 41, this row gets 42.
			FulfillmentSequentialNumber = (max == null || max == DBNull.Value ? 0 : Convert.ToInt32(max)) + 1;
		}
	}

	public class RelVisitMedicationFactory : ObjectFactoryView<RelVisitMedication>
	{
		public RelVisitMedicationFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
