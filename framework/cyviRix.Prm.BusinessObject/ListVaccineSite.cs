using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListVaccineSite (business object, written from its callers).
	/// </summary>
	public class ListVaccineSite : GeneralObject
	{
		/// <summary>
		/// Same shape as ListVaccineRoute: ExternalID is a string, so outside codes keep any
		/// leading zeros.
		/// </summary>
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListVaccineSiteFactory : ObjectFactoryView<ListVaccineSite>
	{
		public ListVaccineSiteFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
