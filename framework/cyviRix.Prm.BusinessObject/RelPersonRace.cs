using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelPersonRace (business object, written from its callers).
	/// </summary>
	public class RelPersonRace : GeneralObject
	{
		/// <summary>
		/// This has the same shape as the ethnicity link. DisplayOrder ranks a person's races, and
		/// both ends are related objects.
		/// </summary>
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public Person Person { get { return GetRelated<Person>(); } set { SetRelated(value); } }
		public ListRace Race { get { return GetRelated<ListRace>(); } set { SetRelated(value); } }
	}

	public class RelPersonRaceFactory : ObjectFactoryView<RelPersonRace>
	{
		public RelPersonRaceFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
