using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelVaccineTypeofVaccine (business object, written from its callers).
	/// </summary>
	public class RelVaccineTypeofVaccine : GeneralObject
	{
		/// <summary>
		/// Only the vaccine type uid is mapped. The vaccine end of this link is not exposed here.
		/// </summary>
		public Guid TypeofVaccineUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RelVaccineTypeofVaccineFactory : ObjectFactoryView<RelVaccineTypeofVaccine>
	{
		public RelVaccineTypeofVaccineFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
