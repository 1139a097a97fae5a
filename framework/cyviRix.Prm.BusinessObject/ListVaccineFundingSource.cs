using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListVaccineFundingSource (business object, written from its callers).
	/// </summary>
	public class ListVaccineFundingSource : GeneralObject
	{
		public Guid VaccineFundingSourceUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Notes is free text kept beside Name and ExternalID; no length or format is enforced
		/// here.
		/// </summary>
		public string Notes { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListVaccineFundingSourceFactory : ObjectFactoryView<ListVaccineFundingSource>
	{
		public ListVaccineFundingSourceFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
