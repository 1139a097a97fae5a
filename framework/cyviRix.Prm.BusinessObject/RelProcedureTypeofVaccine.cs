using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelProcedureTypeofVaccine (business object, written from its callers).
	/// </summary>
	public class RelProcedureTypeofVaccine : GeneralObject
	{
		public ListProcedure Procedure { get { return GetRelated<ListProcedure>(); } set { SetRelated(value); } }
		public Guid ProcedureUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// The vaccine type end exposes only the related object, with no uid property, while the
		/// procedure end offers both.
		/// </summary>
		public ListTypeofVaccine TypeofVaccine { get { return GetRelated<ListTypeofVaccine>(); } set { SetRelated(value); } }
	}

	public class RelProcedureTypeofVaccineFactory : ObjectFactoryView<RelProcedureTypeofVaccine>
	{
		public RelProcedureTypeofVaccineFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
