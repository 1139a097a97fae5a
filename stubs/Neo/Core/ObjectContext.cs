// Stand-in for Neo's ObjectContext: holds one entity object per row (identity map over DataTables), finds them by
// qualifier in the database and in memory, and writes the pending changes at SaveChanges as parameterized SQL.
// Created with a MySqlConnector connection string: new ObjectContext("Server=...;Port=...;Database=...;User ID=...;Password=...").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySqlConnector;
using Neo.Core.Util;
using Neo.Database;

namespace Neo.Core
{
	public class ObjectContext : IObjectStore, IDisposable
	{
		[Flags]
		public enum LoadRules
		{
			None = 0,
			ObjectFirst = 1,
			RelatedFullLoad = 2,
			ThrowException = 4,
			ReturnRecordRegardlessOfArchiveFlag = 8,
			All = ObjectFirst | RelatedFullLoad | ReturnRecordRegardlessOfArchiveFlag
		}

		/// <summary>The objects of one entity type in this context, over one DataTable.</summary>
		internal class Store
		{
			public readonly TableMap Map;
			public readonly DataTable Table;
			public readonly Dictionary<object, GeneralObject> ByKey = new Dictionary<object, GeneralObject>();
			public readonly List<GeneralObject> All = new List<GeneralObject>();

			public Store(TableMap map)
			{
				Map = map;
				Table = new DataTable(map.TableName);
				foreach (TableSchema.Column c in map.Schema.Columns)
					Table.Columns.Add(c.Name, c.Type);
			}

			public IEnumerable<GeneralObject> Live { get { return All.Where(o => !o.deleted); } }
		}

		private Dictionary<TableMap, Store> stores;
		private List<GeneralObject> created;
		private HashSet<Type> loaded;
		private readonly DbDataStore dataStore;

		/// <summary>Changes whenever an object is loaded, created, changed or deleted (relation lists cache on it).</summary>
		internal long Version;

		public ObjectContext(string connectionString)
		{
			DefaultEntityMapFactory.ConnectionString = connectionString;
			dataStore = new DbDataStore(connectionString);
			ObjectTable = new ObjectTable(this);
			Reset();
		}

		public static DefaultEntityMapFactory EntityMapFactory { get { return DefaultEntityMapFactory.SharedInstance; } }

		public DbDataStore DbDataStore { get { return dataStore; } }

		public ObjectTable ObjectTable { get; private set; }

		/// <summary>When set, every entity type counts as loaded: finds are answered from memory only.</summary>
		public bool MarkAllAsLoaded { get; set; }

		internal IEnumerable<Store> Stores { get { return stores.Values; } }

		private void Reset()
		{
			stores = new Dictionary<TableMap, Store>();
			created = new List<GeneralObject>();
			loaded = new HashSet<Type>();
			Version++;
		}

		internal TableMap MapOf(Type type) { return DefaultEntityMapFactory.SharedInstance.MapOf(type); }

		internal Store StoreOf(TableMap map)
		{
			Store store;
			if (!stores.TryGetValue(map, out store))
				stores[map] = store = new Store(map);
			return store;
		}

		private static object NormalizeKey(Store store, object key)
		{
			return ObjectHelper.ConvertType(key, store.Table.Columns[store.Map.KeyColumn].DataType);
		}

		// ---- loading ----

		/// <summary>The context's object for a row read from the database, made from the row when the context does not hold it yet.</summary>
		private GeneralObject Merge(Store store, DataRow source)
		{
			DataColumn keyColumn = source.Table.Columns[store.Map.KeyColumn];
			if (keyColumn == null)
				throw new ColumnMismatchException("The rows read for " + store.Map.TableName + " lack its key column " + store.Map.KeyColumn);
			object key = NormalizeKey(store, source[keyColumn]);
			GeneralObject entity;
			if (store.ByKey.TryGetValue(key, out entity))
				return entity;
			DataRow row = store.Table.NewRow();
			Copy(source, row);
			store.Table.Rows.Add(row);
			row.AcceptChanges();
			return Register(store, row, key);
		}

		/// <summary>Copies the values of a row read from the database into the same-named columns of an entity's row.</summary>
		private static void Copy(DataRow source, DataRow row)
		{
			foreach (DataColumn c in source.Table.Columns)
			{
				DataColumn column = row.Table.Columns[c.ColumnName];
				if (column != null)
					row[column] = ObjectHelper.ToColumnValue(source[c], column.DataType);
			}
		}

		private GeneralObject Register(Store store, DataRow row, object key, GeneralObject entity = null)
		{
			entity = entity ?? (GeneralObject)Activator.CreateInstance(store.Map.ObjectType, true);
			entity.map = store.Map;
			entity.context = this;
			entity.row = row;
			store.ByKey[key] = entity;
			store.All.Add(entity);
			Version++;
			return entity;
		}

		/// <summary>Files an object whose key is set after it was created under the new key.</summary>
		internal void Rekey(GeneralObject entity, object oldKey, object newKey)
		{
			Store store = StoreOf(entity.map);
			if (oldKey != DBNull.Value)
				store.ByKey.Remove(NormalizeKey(store, oldKey));
			if (newKey != DBNull.Value)
				store.ByKey[NormalizeKey(store, newKey)] = entity;
		}

		private DataTable Read(MySqlCommand command)
		{
			var table = new DataTable();
			using (MySqlConnection connection = dataStore.Open())
			using (var adapter = new MySqlDataAdapter(command))
			{
				command.Connection = connection;
				adapter.Fill(table);
			}
			return table;
		}

		private static MySqlCommand KeyCommand(TableMap map, object key)
		{
			var command = new MySqlCommand("SELECT * FROM `" + map.TableName + "` WHERE `" + map.KeyColumn + "` = @key");
			command.Parameters.AddWithValue("@key", key);
			return command;
		}

		private List<GeneralObject> MergeTable(Store store, DataTable table)
		{
			return table.Rows.Cast<DataRow>().Select(r => Merge(store, r)).ToList();
		}

		/// <summary>The entity type a result set of a procedure holds: one whose key is the first column and whose table has
		/// every column of the result set (the one with the fewest other columns); null when none fits.</summary>
		private TableMap MapOfResult(DataTable table)
		{
			if (table.Columns.Count == 0)
				return null;
			string signature = dataStore.Database + "|" + string.Join(",", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
			return resultMaps.GetOrAdd(signature, k => FindMapOfResult(table));
		}

		private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, TableMap> resultMaps = new System.Collections.Concurrent.ConcurrentDictionary<string, TableMap>();

		private TableMap FindMapOfResult(DataTable table)
		{
			string first = table.Columns[0].ColumnName;
			var tables = new List<string>();
			using (MySqlConnection connection = dataStore.Open())
			using (var command = new MySqlCommand("SELECT TABLE_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND COLUMN_NAME = @c", connection))
			{
				command.Parameters.AddWithValue("@c", first);
				using (var reader = command.ExecuteReader())
					while (reader.Read())
						tables.Add(reader.GetString(0));
			}
			Dictionary<string, Type> types = DefaultEntityMapFactory.EntityTypes();
			return types.Values.Distinct().Select(MapOf)
				.Where(m => tables.Contains(m.TableName, StringComparer.OrdinalIgnoreCase)
					&& string.Equals(m.KeyColumn, first, StringComparison.OrdinalIgnoreCase)
					&& table.Columns.Cast<DataColumn>().All(c => m.HasColumn(c.ColumnName)))
				.OrderBy(m => m.Schema.Columns.Count).FirstOrDefault();
		}

		/// <summary>Loads every result set of a procedure into the context: the first as type first (when given), the
		/// others by their columns. Returns the objects of the first result set.</summary>
		private IEntityObjectList LoadFromProcedure(Type first, string procedureName, List<KeyValuePair<string, object>> parameters)
		{
			DataSet dataSet = dataStore.Fill(procedureName, CommandType.StoredProcedure, parameters, DbDataStore.DefaultTimeout);
			IEntityObjectList result = null;
			foreach (DataTable table in dataSet.Tables)
			{
				TableMap map = result == null && first != null ? MapOf(first) : MapOfResult(table);
				if (map == null && result == null)
					throw new ColumnMismatchException("No entity type fits the first result set of " + procedureName);
				if (map == null)
					continue;
				List<GeneralObject> objects = MergeTable(StoreOf(map), table);
				if (result == null)
					result = EntityObjectList<GeneralObject>.Create(map.ObjectType, objects.Where(o => !o.deleted));
			}
			return result ?? EntityObjectList<GeneralObject>.Create(first ?? typeof(GeneralObject), new GeneralObject[0]);
		}

		// ---- finding ----

		/// <summary>The objects matching a specification: the database rows (unless the type is marked loaded) joined with
		/// the objects the context holds, filtered in memory, sorted and limited.</summary>
		internal List<GeneralObject> Fetch(FetchSpecification spec)
		{
			return Fetch((TableMap)spec.EntityMap, spec.Qualifier, spec.SortOrderings, spec.FetchLimit);
		}

		internal List<GeneralObject> Fetch(TableMap map, Qualifier qualifier, PropertyComparer[] sort, int limit)
		{
			Store store = StoreOf(map);
			List<GeneralObject> fetched = null;
			if (!IsLoaded(map))
			{
				var command = new MySqlCommand();
				string sql = "SELECT * FROM `" + map.TableName + "`";
				if (qualifier != null && qualifier.Root != null)
					sql += " WHERE " + qualifier.ToSql(map, command);
				bool sortInSql = sort != null && sort.Length > 0 && sort.All(s => map.HasColumn(map.ColumnFor(s.Property)));
				if (sortInSql)
					sql += " ORDER BY " + string.Join(", ", sort.Select(s => "`" + map.ColumnFor(s.Property) + "`" + (s.Direction == SortDirection.Descending ? " DESC" : "")));
				if (limit > 0 && (sortInSql || sort == null || sort.Length == 0))
					sql += " LIMIT " + limit;
				command.CommandText = sql;
				fetched = MergeTable(store, Read(command));
			}
			IEnumerable<GeneralObject> result;
			if (qualifier != null && qualifier.HasRawSql)
				result = (fetched ?? store.Live.ToList()).Where(o => !o.deleted);
			else
			{
				var first = fetched == null ? new List<GeneralObject>() : fetched.Distinct().ToList();
				var inFirst = new HashSet<GeneralObject>(first);
				result = first.Concat(store.Live.Where(o => !inFirst.Contains(o))).Where(o => !o.deleted && (qualifier == null || qualifier.Matches(o)));
			}
			if (sort != null && sort.Length > 0)
				result = PropertyComparer.Sort(result, sort);
			if (limit > 0)
				result = result.Take(limit);
			return result.ToList();
		}

		internal List<GeneralObject> Fetch(Type type, string format, object[] values)
		{
			return Fetch(MapOf(type), Qualifier.Format(format, values), null, 0);
		}

		/// <summary>The object with the key: the context's own, else read from the database; null when there is none (or it is deleted).</summary>
		internal GeneralObject FindByKey(TableMap map, object key)
		{
			if (key is object[])
				key = ((object[])key)[0];
			Store store = StoreOf(map);
			key = NormalizeKey(store, key);
			GeneralObject entity;
			if (store.ByKey.TryGetValue(key, out entity))
				return entity.deleted ? null : entity;
			if (IsLoaded(map))
				return null;
			return MergeTable(store, Read(KeyCommand(map, key))).FirstOrDefault();
		}

		internal static T Unique<T>(IEnumerable<T> found, string qualifier)
		{
			if (found.Take(2).Count() > 1)
				throw new InvalidOperationException("More than one object matches \"" + qualifier + "\"");
			return found.FirstOrDefault();
		}

		public T FindFirst<T>(string filterExpression, params object[] filterValues) where T : GeneralObject
		{
			return (T)Fetch(MapOf(typeof(T)), Qualifier.Format(filterExpression, filterValues), null, 1).FirstOrDefault();
		}

		public T FindUnique<T>(string filterExpression, params object[] filterValues) where T : GeneralObject
		{
			return (T)Unique(Fetch(typeof(T), filterExpression, filterValues), filterExpression);
		}

		public IEntityObjectList<T> Find<T>(string filterExpression, params object[] filterValues) where T : GeneralObject
		{
			return new EntityObjectList<T>(Fetch(typeof(T), filterExpression, filterValues).Cast<T>());
		}

		/// <summary>The bool's meaning is not visible from the caller (false); the objects are fetched either way.</summary>
		public IList GetObjects(FetchSpecification fetchSpecification, bool option)
		{
			return EntityObjectList<GeneralObject>.Create(fetchSpecification.EntityMap.ObjectType, Fetch(fetchSpecification));
		}

		/// <summary>The object of a table by key (Guid or object[]); rules: ThrowException throws when there is none.</summary>
		public IEntityObject GetObjectFromTable(string tableName, object primaryKey, object unused, LoadRules rules)
		{
			return GetObjectFromTable((TableMap)EntityMapFactory.GetMap(tableName), primaryKey, rules);
		}

		public T GetObjectFromTable<T>(object primaryKey, LoadRules rules = LoadRules.ObjectFirst) where T : GeneralObject
		{
			return (T)GetObjectFromTable(MapOf(typeof(T)), primaryKey, rules);
		}

		private GeneralObject GetObjectFromTable(TableMap map, object primaryKey, LoadRules rules)
		{
			GeneralObject entity = FindByKey(map, primaryKey);
			if (entity == null && (rules & LoadRules.ThrowException) != 0)
				throw new InvalidOperationException("No " + map.ObjectType.Name + " with key " + primaryKey);
			return entity;
		}

		/// <summary>Runs a procedure and loads every result set it returns; the list holds the first set's objects.</summary>
		public IEntityObjectList FetchEntityList(string procedureName, params object[] nameValuePairs)
		{
			return LoadFromProcedure(null, procedureName, DbDataStore.Pairs(nameValuePairs));
		}

		internal IEntityObjectList<T> FetchEntityList<T>(string procedureName, object[] nameValuePairs) where T : GeneralObject
		{
			return (IEntityObjectList<T>)LoadFromProcedure(typeof(T), procedureName, DbDataStore.Pairs(nameValuePairs));
		}

		/// <summary>Runs a procedure given the key as its (first) parameter, loading the T rows and the related rows it returns.</summary>
		public void FetchObjectGraph<T>(string procedureName, Guid key) where T : GeneralObject
		{
			LoadFromProcedure(typeof(T), procedureName, new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>(null, key) });
		}

		public void MarkAsLoaded(Type type) { loaded.Add(type); }

		public void UnMarkAsLoaded(Type type) { loaded.Remove(type); }

		public bool IsLoaded(IEntityMap map) { return MarkAllAsLoaded || loaded.Contains(map.ObjectType); }

		// ---- changing ----

		internal GeneralObject Create(TableMap map, object key, GeneralObject entity = null)
		{
			Store store = StoreOf(map);
			key = NormalizeKey(store, key ?? Guid.NewGuid());
			if (store.ByKey.ContainsKey(key) && !store.ByKey[key].deleted)
				throw new InvalidOperationException("The context already holds a " + map.TableName + " with key " + key);
			DataRow row = store.Table.NewRow();
			row[map.KeyColumn] = key;
			store.Table.Rows.Add(row);
			entity = Register(store, row, key, entity);
			created.Add(entity);
			return entity;
		}

		public T CreateObject<T>() where T : GeneralObject
		{
			return (T)Create(MapOf(typeof(T)), null);
		}

		public IEntityObject CreateObject(Type type)
		{
			return Create(MapOf(type), null);
		}

		internal void Delete(GeneralObject entity)
		{
			entity.deleted = true;
			Version++;
		}

		internal void Reload(GeneralObject entity)
		{
			DataTable table = Read(KeyCommand(entity.map, entity.KeyValue));
			if (table.Rows.Count > 0)
				Copy(table.Rows[0], entity.row);
			entity.row.AcceptChanges();
			entity.deleted = false;
			Version++;
		}

		public bool HasChanges
		{
			get { return stores.Values.Any(s => s.All.Any(o => o.deleted ? !o.IsNew : o.row.RowState != DataRowState.Unchanged)); }
		}

		/// <summary>Writes every pending insert, update and delete of the context in one transaction (when inTransaction).
		/// The audit description and patient are not recorded by the stand-in.</summary>
		public void SaveChanges(bool inTransaction = true, int timeoutSeconds = DbDataStore.DefaultTimeout, string auditDescription = null, Guid? auditPatientUid = null)
		{
			var inserts = created.Where(o => !o.deleted && o.IsNew && IsHeld(o)).ToList();
			var updates = stores.Values.SelectMany(s => s.All).Where(o => !o.deleted && o.row.RowState == DataRowState.Modified).ToList();
			var deletes = stores.Values.SelectMany(s => s.All).Where(o => o.deleted && !o.IsNew).Reverse().ToList();
			using (MySqlConnection connection = dataStore.Open())
			using (MySqlTransaction transaction = inTransaction ? connection.BeginTransaction() : null)
			{
				foreach (GeneralObject o in inserts)
					Execute(connection, transaction, timeoutSeconds, InsertSql(o));
				foreach (GeneralObject o in updates)
					Execute(connection, transaction, timeoutSeconds, UpdateSql(o));
				foreach (GeneralObject o in deletes)
					Execute(connection, transaction, timeoutSeconds, KeyedSql("DELETE FROM `" + o.map.TableName + "`", o));
				if (transaction != null)
					transaction.Commit();
			}
			foreach (Store store in stores.Values)
			{
				foreach (GeneralObject o in store.All.Where(o => o.deleted).ToList())
				{
					store.All.Remove(o);
					store.ByKey.Remove(NormalizeKey(store, o.KeyValue));
				}
				store.Table.AcceptChanges();
			}
			created.Clear();
			Version++;
		}

		private bool IsHeld(GeneralObject o)
		{
			Store store;
			return stores.TryGetValue(o.map, out store) && o.row.Table == store.Table;
		}

		private static void Execute(MySqlConnection connection, MySqlTransaction transaction, int timeoutSeconds, MySqlCommand command)
		{
			if (command == null)
				return;
			command.Connection = connection;
			command.Transaction = transaction;
			command.CommandTimeout = timeoutSeconds;
			command.ExecuteNonQuery();
		}

		private static MySqlCommand InsertSql(GeneralObject o)
		{
			var command = new MySqlCommand();
			var columns = o.row.Table.Columns.Cast<DataColumn>().Where(c => o.row[c] != DBNull.Value).ToList();
			for (int i = 0; i < columns.Count; i++)
				command.Parameters.AddWithValue("@v" + i, o.row[columns[i]]);
			command.CommandText = "INSERT INTO `" + o.map.TableName + "` (" + string.Join(", ", columns.Select(c => "`" + c.ColumnName + "`"))
				+ ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@v" + i)) + ")";
			return command;
		}

		private static MySqlCommand UpdateSql(GeneralObject o)
		{
			var columns = o.row.Table.Columns.Cast<DataColumn>()
				.Where(c => !Equals(o.row[c, DataRowVersion.Original], o.row[c, DataRowVersion.Current])).ToList();
			if (columns.Count == 0)
				return null;
			var command = new MySqlCommand();
			for (int i = 0; i < columns.Count; i++)
				command.Parameters.AddWithValue("@v" + i, o.row[columns[i]]);
			return KeyedSql("UPDATE `" + o.map.TableName + "` SET " + string.Join(", ", columns.Select((c, i) => "`" + c.ColumnName + "` = @v" + i)), o, command);
		}

		private static MySqlCommand KeyedSql(string statement, GeneralObject o, MySqlCommand command = null)
		{
			command = command ?? new MySqlCommand();
			command.Parameters.AddWithValue("@key", o.row[o.map.KeyColumn, o.row.HasVersion(DataRowVersion.Original) ? DataRowVersion.Original : DataRowVersion.Current]);
			command.CommandText = statement + " WHERE `" + o.map.KeyColumn + "` = @key";
			return command;
		}

		/// <summary>Drops every object and pending change; objects already handed out stay readable.</summary>
		public void Clear()
		{
			Reset();
		}

		/// <summary>Undoes every pending change: new objects are dropped, edits and deletions undone.</summary>
		public void RejectChanges()
		{
			foreach (Store store in stores.Values)
			{
				foreach (GeneralObject o in store.All.Where(o => o.IsNew).ToList())
				{
					store.All.Remove(o);
					store.ByKey.Remove(NormalizeKey(store, o.KeyValue));
				}
				store.Table.RejectChanges();
				foreach (GeneralObject o in store.All)
					o.deleted = false;
			}
			created.Clear();
			Version++;
		}

		/// <summary>Rows marked modified whose values all equal the stored ones count as unchanged again.</summary>
		public void RejectCleanTables()
		{
			foreach (DataRow row in stores.Values.SelectMany(s => s.Table.Rows.Cast<DataRow>()).Where(r => r.RowState == DataRowState.Modified).ToList())
				if (row.Table.Columns.Cast<DataColumn>().All(c => Equals(row[c, DataRowVersion.Original], row[c, DataRowVersion.Current])))
					row.RejectChanges();
		}

		/// <summary>Turns auditing off for this context; the stand-in writes no audit rows either way.</summary>
		public void NoAudit()
		{
		}

		// ---- commands ----

		public object ExecuteScalar(DataStoreCommand command)
		{
			using (MySqlConnection connection = dataStore.Open())
			using (MySqlCommand c = dataStore.Command(connection, command.CommandText, command.CommandType, DbDataStore.Pairs(command.Parameters), DbDataStore.DefaultTimeout))
				return c.ExecuteScalar();
		}

		/// <summary>Runs SQL text (T-SQL mapped to MariaDB) with parameters as name/value pairs, or null for none.</summary>
		public object ExecuteScalar(string sql, object[] nameValuePairs)
		{
			return ExecuteScalar(Command(sql, CommandType.Text, DbDataStore.Pairs(nameValuePairs)));
		}

		public void ExecuteNonQuery(DataStoreCommand command)
		{
			using (MySqlConnection connection = dataStore.Open())
			using (MySqlCommand c = dataStore.Command(connection, command.CommandText, command.CommandType, DbDataStore.Pairs(command.Parameters), DbDataStore.DefaultTimeout))
				c.ExecuteNonQuery();
		}

		public void ExecuteNonQuery(string procedureName, List<IDataParameter> parameters)
		{
			ExecuteNonQuery(Command(procedureName, CommandType.StoredProcedure, DbDataStore.Pairs(parameters)));
		}

		private static DataStoreCommand Command(string text, CommandType type, List<KeyValuePair<string, object>> parameters)
		{
			var command = new DataStoreCommand(text) { CommandType = type };
			foreach (var p in parameters)
				command.AddParameter(p.Key, p.Value);
			return command;
		}

		public void Dispose()
		{
			Reset();
		}
	}
}
