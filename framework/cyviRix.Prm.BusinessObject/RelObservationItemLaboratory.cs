using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelObservationItemLaboratory (business object, written from its callers).
	/// </summary>
	public class RelObservationItemLaboratory : GeneralObject
	{
		public ListLaboratory Laboratory { get { return GetRelated<ListLaboratory>(); } set { SetRelated(value); } }
		public Guid LaboratoryUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListObservationItem ObservationItem { get { return GetRelated<ListObservationItem>(); } set { SetRelated(value); } }
		public Guid ObservationItemUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid RelObservationItemLaboratoryUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Both bounds are kept as strings, so nothing here parses or compares them. A range such
		/// as "3.5" to "5.0" is stored as written, and any numeric check falls to the caller.
		/// </summary>
		public string StringMax { get { return Get<string>(); } set { Set(value); } }
		public string StringMin { get { return Get<string>(); } set { Set(value); } }
	}

	public class RelObservationItemLaboratoryFactory : ObjectFactoryView<RelObservationItemLaboratory>
	{
		public RelObservationItemLaboratoryFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
