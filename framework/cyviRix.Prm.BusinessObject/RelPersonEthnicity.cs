using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelPersonEthnicity (business object, written from its callers).
	/// </summary>
	public class RelPersonEthnicity : GeneralObject
	{
		/// <summary>
		/// DisplayOrder ranks a person's ethnicities. Both ends are reached only through related
		/// objects, and no uid properties are exposed.
		/// </summary>
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public ListEthnicity Ethnicity { get { return GetRelated<ListEthnicity>(); } set { SetRelated(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public Person Person { get { return GetRelated<Person>(); } set { SetRelated(value); } }
	}

	public class RelPersonEthnicityFactory : ObjectFactoryView<RelPersonEthnicity>
	{
		public RelPersonEthnicityFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
