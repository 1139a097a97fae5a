using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListRace (business object, written from its callers).
	/// </summary>
	public class ListRace : GeneralObject
	{
		public Guid RaceUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// ExternalID is kept as a string beside the RaceUid key.
		/// </summary>
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListRaceFactory : ObjectFactoryView<ListRace>
	{
		public ListRaceFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
