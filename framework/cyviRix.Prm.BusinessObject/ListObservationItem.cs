using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListObservationItem (business object, written from its callers).
	/// </summary>
	public class ListObservationItem : GeneralObject
	{
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// LOINCUid points at a ListLOINC row by value; SnomedConceptID is a second, independent
		/// code.
		/// </summary>
		public Guid LOINCUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Measurement is free text; no unit or number format is enforced here.
		/// </summary>
		public string Measurement { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid ObservationItemUid { get { return Get<Guid>(); } set { Set(value); } }
		public string SnomedConceptID { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListObservationItemFactory : ObjectFactoryView<ListObservationItem>
	{
		public ListObservationItemFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
