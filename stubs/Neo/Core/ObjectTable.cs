// Stand-in for Neo's object table: the objects an ObjectContext holds, by table name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Neo.Core
{
	public class ObjectTable
	{
		private readonly ObjectContext context;

		internal ObjectTable(ObjectContext context) { this.context = context; }

		/// <summary>The objects of the table held by the context, or null when it holds none.</summary>
		public List<IEntityObject> GetObjects(string tableName)
		{
			List<IEntityObject> objects = context.Stores
				.Where(s => string.Equals(s.Map.TableName, tableName, StringComparison.OrdinalIgnoreCase))
				.SelectMany(s => s.Live).Cast<IEntityObject>().ToList();
			return objects.Count == 0 ? null : objects;
		}
	}
}
