using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HospitalRound (business object, written from its callers).
	/// </summary>
	public class HospitalRound : GeneralObject
	{
		public DateTime AdmitDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// DateTime is not nullable, so a missing discharge cannot read as null, and this class
		/// does not check it against AdmitDate.
		/// </summary>
		public DateTime DischargeDate { get { return Get<DateTime>(); } set { Set(value); } }
		public Guid HospitalRoundUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid PatientUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListServiceSite ServiceSite { get { return GetRelated<ListServiceSite>(); } set { SetRelated(value); } }
	}

	public class HospitalRoundFactory : ObjectFactoryView<HospitalRound>
	{
		public HospitalRoundFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
