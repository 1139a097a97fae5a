using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListVaccineRoute (business object, written from its callers).
	/// </summary>
	public class ListVaccineRoute : GeneralObject
	{
		/// <summary>
		/// ExternalID is a string rather than a Guid, so outside codes keep their own form and any
		/// leading zeros.
		/// </summary>
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListVaccineRouteFactory : ObjectFactoryView<ListVaccineRoute>
	{
		public ListVaccineRouteFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
