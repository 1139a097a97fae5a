using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MapSource (business object, written from its callers).
	/// </summary>
	public class MapSource : GeneralObject
	{
		public Guid MapSourceUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Notes { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
		public Guid FindTableFromUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid FindTableToUid { get { return Get<Guid>(); } set { Set(value); } }

		/// <summary>The map item of the source mapping table fromTable to toTable that maps the item with that text, or null.</summary>
		public static MapItem GetMappingItem(ObjectContext objectContext, Guid fromTableUid, Guid toTableUid, Guid fromItemUid, string substitutionText)
		{
			// FindFirst takes the first match, so if a table pair has several sources only one is
			// ever used.
			MapSource source = new MapSourceFactory(objectContext).FindFirst("FindTableFromUid = {0} AND FindTableToUid = {1}", fromTableUid, toTableUid);
			if (source == null)
				return null;
			// All three must match. A different substitutionText for the same from-item gives a
			// separate item.
			return new MapItemFactory(objectContext).FindFirst("MapSourceUid = {0} AND FindTableFromItemUid = {1} AND SubstitutionText = {2}",
				source.MapSourceUid, fromItemUid, substitutionText);
		}

		/// <summary>Maps the item with that text to toItemUid, creating the map source (named mapSourceName) and the item as needed.</summary>
		public static MapItem SetMappingItem(ObjectContext objectContext, Guid fromTableUid, Guid toTableUid, Guid fromItemUid, Guid toItemUid, string mapSourceName, string mapItemToName, string substitutionText)
		{
			// Same lookup as GetMappingItem, so both methods agree on which source a table pair
			// uses.
			MapSource source = new MapSourceFactory(objectContext).FindFirst("FindTableFromUid = {0} AND FindTableToUid = {1}", fromTableUid, toTableUid);
			if (source == null)
			{
				// The new source gets its own uid before the item below copies it into
				// MapSourceUid.
				source = new MapSourceFactory(objectContext).CreateObject();
				source.MapSourceUid = Guid.NewGuid();
				source.FindTableFromUid = fromTableUid;
				source.FindTableToUid = toTableUid;
				source.Name = mapSourceName;
			}
			// A match here is updated in place. Only a miss creates a new item.
			MapItem item = GetMappingItem(objectContext, fromTableUid, toTableUid, fromItemUid, substitutionText);
			if (item == null)
			{
				item = new MapItemFactory(objectContext).CreateObject();
				item.MapItemUid = Guid.NewGuid();
				item.MapSourceUid = source.MapSourceUid;
				item.FindTableFromItemUid = fromItemUid;
				item.SubstitutionText = substitutionText;
			}
			// Set on new and existing items alike, so a repeat call with another toItemUid
			// redirects the mapping.
			item.FindTableToItemUid = toItemUid;
			item.MapItemToName = mapItemToName;
			// Name mirrors substitutionText, not mapItemToName.
			item.Name = substitutionText;
			return item;
		}
	}

	public class MapSourceFactory : ObjectFactoryView<MapSource>
	{
		public MapSourceFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
