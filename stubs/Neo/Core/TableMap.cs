// Stand-in for Neo's entity maps: how an entity class maps to its table, with the columns read from information_schema.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MySqlConnector;

namespace Neo.Core
{
	public class TableMap : IEntityMap
	{
		private readonly ConcurrentDictionary<string, string> columnOfProperty = new ConcurrentDictionary<string, string>();
		private readonly ConcurrentDictionary<string, PropertyInfo> properties = new ConcurrentDictionary<string, PropertyInfo>();
		private string keyColumn;

		internal TableMap(Type type)
		{
			ObjectType = type;
			var table = (EntityTableAttribute)Attribute.GetCustomAttribute(type, typeof(EntityTableAttribute), false);
			TableName = table != null ? table.Name : type.Name;
		}

		public Type ObjectType { get; private set; }

		public Type ConcreteObjectType { get { return ObjectType; } }

		public string TableName { get; private set; }

		internal TableSchema Schema { get { return TableSchema.Get(DefaultEntityMapFactory.ConnectionString, TableName); } }

		public string[] Columns { get { return Schema.Columns.Select(c => c.Name).ToArray(); } }

		public int GetPropertyMaxSize(string column)
		{
			TableSchema.Column c = Schema.Find(ColumnFor(column));
			return c != null && c.MaxLength.HasValue ? c.MaxLength.Value : int.MaxValue;
		}

		internal bool HasColumn(string column) { return Schema.Find(column) != null; }

		public string KeyColumn
		{
			get
			{
				if (keyColumn == null)
				{
					var key = (EntityKeyAttribute)Attribute.GetCustomAttribute(ObjectType, typeof(EntityKeyAttribute), true);
					TableSchema schema = Schema;
					if (key != null)
						keyColumn = key.Column;
					else if (schema.PrimaryKey != null)
						keyColumn = schema.PrimaryKey;
					else if (schema.Find(ObjectType.Name + "Uid") != null)
						keyColumn = ObjectType.Name + "Uid";
					else if (ObjectType.Name.StartsWith("List") && schema.Find(ObjectType.Name.Substring(4) + "Uid") != null)
						keyColumn = ObjectType.Name.Substring(4) + "Uid";
					else
						keyColumn = schema.Columns.Select(c => c.Name).FirstOrDefault(n => n.EndsWith("Uid", StringComparison.OrdinalIgnoreCase));
					if (keyColumn == null)
						throw new InvalidOperationException("No key column found for " + ObjectType.Name + " (table " + TableName + ")");
					keyColumn = schema.Find(keyColumn) != null ? schema.Find(keyColumn).Name : keyColumn;
				}
				return keyColumn;
			}
		}

		/// <summary>The column a property (or a column name) stands for: [EntityColumn], the same name, or Xxx for XxxNull.</summary>
		internal string ColumnFor(string property)
		{
			return columnOfProperty.GetOrAdd(property, p =>
			{
				EntityColumnAttribute attribute = ColumnAttribute(p);
				if (attribute != null)
					return attribute.Column;
				TableSchema.Column c = Schema.Find(p);
				if (c == null && p.EndsWith("Null") && p.Length > 4)
					c = Schema.Find(p.Substring(0, p.Length - 4));
				return c != null ? c.Name : p;
			});
		}

		/// <summary>The foreign-key column (in this table) behind a to-one relation property.</summary>
		internal string ForeignKeyFor(string property)
		{
			EntityColumnAttribute attribute = ColumnAttribute(property);
			string column = attribute != null ? attribute.Column : property + "Uid";
			TableSchema.Column c = Schema.Find(column);
			return c != null ? c.Name : column;
		}

		/// <summary>The foreign-key column (in the target's table) behind a to-many relation property named &lt;Target&gt;&lt;Role&gt;.</summary>
		internal string ChildForeignKeyFor(string property, Type target)
		{
			EntityColumnAttribute attribute = ColumnAttribute(property);
			if (attribute != null)
				return attribute.Column;
			if (!property.StartsWith(target.Name) || property.Length == target.Name.Length)
				throw new InvalidOperationException("Relation " + ObjectType.Name + "." + property + " needs [EntityColumn] naming the foreign key in " + target.Name);
			return property.Substring(target.Name.Length) + "Uid";
		}

		/// <summary>The relation a property stands for: its target entity type and whether it is to-many; null for a column.</summary>
		internal Type RelationTarget(string property, out bool toMany)
		{
			toMany = false;
			PropertyInfo info = Property(property);
			if (info == null)
				return null;
			Type type = info.PropertyType;
			if (typeof(GeneralObject).IsAssignableFrom(type))
				return type;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEntityObjectList<>))
			{
				toMany = true;
				return type.GetGenericArguments()[0];
			}
			return null;
		}

		/// <summary>The entity class's public property of that name (the most derived one), or null.</summary>
		internal PropertyInfo Property(string name)
		{
			return properties.GetOrAdd(name, n => ObjectType.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == n));
		}

		private EntityColumnAttribute ColumnAttribute(string property)
		{
			PropertyInfo info = Property(property);
			return info == null ? null : (EntityColumnAttribute)Attribute.GetCustomAttribute(info, typeof(EntityColumnAttribute));
		}

		public override string ToString() { return TableName; }
	}

	/// <summary>The columns of one table or view: names and CLR types (as MySqlConnector reads them), lengths, primary key.</summary>
	internal class TableSchema
	{
		private static readonly ConcurrentDictionary<string, TableSchema> cache = new ConcurrentDictionary<string, TableSchema>();

		internal class Column
		{
			public string Name;
			public Type Type;
			public int? MaxLength;
		}

		public List<Column> Columns = new List<Column>();
		public string PrimaryKey;

		public Column Find(string name)
		{
			return Columns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		internal static TableSchema Get(string connectionString, string table)
		{
			if (connectionString == null)
				throw new InvalidOperationException("No ObjectContext has been created yet, so the database of table " + table + " is not known");
			return cache.GetOrAdd(connectionString + "|" + table, k => Load(connectionString, table));
		}

		private static TableSchema Load(string connectionString, string table)
		{
			var schema = new TableSchema();
			using (var connection = new MySqlConnection(connectionString))
			{
				connection.Open();
				var keys = new List<string>();
				var lengths = new Dictionary<string, int?>(StringComparer.OrdinalIgnoreCase);
				using (var cmd = new MySqlCommand("SELECT COLUMN_NAME, CHARACTER_MAXIMUM_LENGTH, COLUMN_KEY FROM information_schema.COLUMNS " +
					"WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @table ORDER BY ORDINAL_POSITION", connection))
				{
					cmd.Parameters.AddWithValue("@table", table);
					using (var reader = cmd.ExecuteReader())
						while (reader.Read())
						{
							string name = reader.GetString(0);
							lengths[name] = reader.IsDBNull(1) ? (int?)null : (int)Math.Min(int.MaxValue, Convert.ToInt64(reader.GetValue(1)));
							if (!reader.IsDBNull(2) && reader.GetString(2) == "PRI")
								keys.Add(name);
						}
				}
				if (lengths.Count == 0)
					throw new InvalidOperationException("Table or view " + table + " does not exist in the database");
				using (var cmd = new MySqlCommand("SELECT * FROM `" + table + "` LIMIT 0", connection))
				using (var reader = cmd.ExecuteReader())
					for (int i = 0; i < reader.FieldCount; i++)
					{
						int? length;
						lengths.TryGetValue(reader.GetName(i), out length);
						schema.Columns.Add(new Column { Name = reader.GetName(i), Type = reader.GetFieldType(i), MaxLength = length });
					}
				if (keys.Count == 1)
					schema.PrimaryKey = keys[0];
			}
			return schema;
		}
	}

	/// <summary>Gives the map of an entity class, by type or by class/table name.</summary>
	public class DefaultEntityMapFactory
	{
		private static readonly DefaultEntityMapFactory shared = new DefaultEntityMapFactory();
		private readonly ConcurrentDictionary<Type, TableMap> maps = new ConcurrentDictionary<Type, TableMap>();

		/// <summary>The database the maps read their columns from: that of the last ObjectContext created.</summary>
		internal static string ConnectionString;

		public static DefaultEntityMapFactory SharedInstance { get { return shared; } }

		public IEntityMap GetMap(Type type) { return MapOf(type); }

		/// <summary>The bool's meaning is not visible from the callers; maps are shared either way.</summary>
		public IEntityMap GetMap(Type type, bool shareMap) { return MapOf(type); }

		public IEntityMap GetMap(string name)
		{
			Type type;
			EntityTypes().TryGetValue(name, out type);
			if (type == null)
				throw new ArgumentException("No entity class named " + name);
			return MapOf(type);
		}

		public IEntityObjectList<T> CreateEntityList<T>() where T : GeneralObject
		{
			return new EntityObjectList<T>();
		}

		internal TableMap MapOf(Type type)
		{
			return maps.GetOrAdd(type, t => new TableMap(t));
		}

		private static Dictionary<string, Type> entityTypes;
		private static int assembliesSeen;

		/// <summary>Every loaded entity class, by class name and by table name (looked for again when assemblies were loaded).</summary>
		internal static Dictionary<string, Type> EntityTypes()
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			lock (shared)
			{
				if (entityTypes == null || assemblies.Length != assembliesSeen)
				{
					entityTypes = FindEntityTypes(assemblies);
					assembliesSeen = assemblies.Length;
				}
				return entityTypes;
			}
		}

		private static Dictionary<string, Type> FindEntityTypes(Assembly[] assemblies)
		{
			var types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
			foreach (Assembly assembly in assemblies)
			{
				Type[] all;
				try { all = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in all)
					if (!t.IsAbstract && typeof(GeneralObject).IsAssignableFrom(t))
					{
						types[t.Name] = t;
						var table = (EntityTableAttribute)Attribute.GetCustomAttribute(t, typeof(EntityTableAttribute), false);
						if (table != null && !types.ContainsKey(table.Name))
							types[table.Name] = t;
					}
			}
			return types;
		}
	}
}
