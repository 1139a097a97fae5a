using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MapItem (business object, written from its callers).
	/// </summary>
	public class MapItem : GeneralObject
	{
		/// <summary>
		/// Target of the mapping. SetMappingItem rewrites it on every call, even for an item that
		/// already exists.
		/// </summary>
		public Guid FindTableToItemUid { get { return Get<Guid>(); } set { Set(value); } }
		public string MapItemToName { get { return Get<string>(); } set { Set(value); } }
		public string SubstitutionText { get { return Get<string>(); } set { Set(value); } }
		public Guid MapItemUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Together with FindTableFromItemUid and SubstitutionText, this is what GetMappingItem
		/// matches on.
		/// </summary>
		public Guid MapSourceUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid FindTableFromItemUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class MapItemFactory : ObjectFactoryView<MapItem>
	{
		public MapItemFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
