using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelTypeofVaccineTypeofVaccineElement (business object, written from its callers).
	/// </summary>
	public class RelTypeofVaccineTypeofVaccineElement : GeneralObject
	{
		public ListTypeofVaccine TypeofVaccine { get { return GetRelated<ListTypeofVaccine>(); } set { SetRelated(value); } }
		/// <summary>
		/// Both ends are the same ListTypeofVaccine type, linking one vaccine type to another.
		/// Nothing here stops a row from joining a type to itself.
		/// </summary>
		public ListTypeofVaccine TypeofVaccineElement { get { return GetRelated<ListTypeofVaccine>(); } set { SetRelated(value); } }
		public Guid TypeofVaccineElementUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RelTypeofVaccineTypeofVaccineElementFactory : ObjectFactoryView<RelTypeofVaccineTypeofVaccineElement>
	{
		public RelTypeofVaccineTypeofVaccineElementFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
