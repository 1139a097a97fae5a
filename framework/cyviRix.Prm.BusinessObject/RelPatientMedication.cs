using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelPatientMedication (business object, written from its callers).
	/// </summary>
	public class RelPatientMedication : GeneralObject
	{
		/// <summary>
		/// Both dates are non-nullable DateTime, so no null is available to mark a medication that
		/// is still active.
		/// </summary>
		public DateTime ActiveDate { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime InactiveDate { get { return Get<DateTime>(); } set { Set(value); } }
		public Guid MedicationSIGUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RelPatientMedicationFactory : ObjectFactoryView<RelPatientMedication>
	{
		public RelPatientMedicationFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
