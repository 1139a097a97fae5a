using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelObservationObservationItem (business object, written from its callers).
	/// </summary>
	public class RelObservationObservationItem : GeneralObject
	{
		/// <summary>
		/// DisplayOrder sorts the items within one observation. This class neither renumbers nor
		/// checks for duplicates, so two items may share an order.
		/// </summary>
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public ListObservationItem ObservationItem { get { return GetRelated<ListObservationItem>(); } set { SetRelated(value); } }
		public Guid ObservationItemUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ObservationUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid RelObservationObservationItemUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RelObservationObservationItemFactory : ObjectFactoryView<RelObservationObservationItem>
	{
		public RelObservationObservationItemFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
