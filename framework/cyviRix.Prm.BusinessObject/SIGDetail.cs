using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// SIGDetail (business object, written from its callers).
	/// </summary>
	public class SIGDetail : GeneralObject
	{
		/// <summary>
		/// Quantity and unit are free text, so no arithmetic is done on the dose here.
		/// </summary>
		public string DosageQuantity { get { return Get<string>(); } set { Set(value); } }
		public string DosageUnit { get { return Get<string>(); } set { Set(value); } }
		public string Frequency { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Start and stop dates are non-nullable DateTime. Nothing here checks that the stop date
		/// falls on or after the start.
		/// </summary>
		public DateTime ItemStartDate { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime ItemStopDate { get { return Get<DateTime>(); } set { Set(value); } }
		public Guid MedicationSIGUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid SIGDetailUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class SIGDetailFactory : ObjectFactoryView<SIGDetail>
	{
		public SIGDetailFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
