// Stand-in for Neo's GeneralObject: the base of every business object, one object per DataRow per ObjectContext.
//
// The entity convention (business objects in cyviRix.Prm.BusinessObject build on it):
//  - table = class name ([EntityTable("ViewX")] for another name), column = property name.
//  - key = the table's primary key, else <Entity>Uid, else the column named like the class without its "List" prefix plus
//    "Uid" (ListProcedure.ProcedureUid); [EntityKey("PersonUid")] where none of these fits (views). Keys are Guids in CHAR(36).
//  - columns are read from the database (information_schema), so a class declares only the properties the code uses:
//        public Guid JobHistoryUid { get { return Get<Guid>(); } set { Set(value); } }
//    Get<T>/Set name the column after the calling property. Guid, string, bool, int, decimal, DateTime, NeoDate (DATE
//    column), enums (INT column) and nullables map; NULL reads as default(T). A property XxxNull (a nullable mirror) maps to
//    column Xxx; [EntityColumn("Col")] maps any property to another column.
//  - to-one relation: public JobSchedule JobSchedule { get { return GetRelated<JobSchedule>(); } set { SetRelated(value); } }
//    backed by column JobScheduleUid (property name + "Uid", so PersonContact.ContactPerson uses ContactPersonUid);
//    setting it sets that column. [EntityColumn("FkColumn")] names another column.
//  - to-many relation, named <Target><Role>:
//        public IEntityObjectList<MessageUser> MessageUserMessage { get { return GetRelatedList<MessageUser>(); } }
//    the MessageUser rows whose MessageUid (Role + "Uid") holds this object's key; a live list over the context.
//  - factory: public class JobHistoryFactory : ObjectFactoryView<JobHistory> { public JobHistoryFactory(ObjectContext c) : base(c) { } }
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using Neo.Core.Util;

namespace Neo.Core
{
	public abstract class GeneralObject : IGeneralObject
	{
		internal TableMap map;
		internal ObjectContext context;
		internal DataRow row;
		internal bool deleted;
		private Dictionary<string, object> relationLists;

		protected GeneralObject()
		{
		}

		/// <summary>A new object of this class in the context, as CreateObject makes it (an entity constructed by the code).</summary>
		protected GeneralObject(ObjectContext context)
		{
			context.Create(context.MapOf(GetType()), null, this);
		}

		public ObjectContext Context { get { return context; } }

		public DataRow Row { get { return row; } }

		public DataRowState RowState { get { return deleted ? DataRowState.Deleted : row.RowState; } }

		public object PrimaryKeyValues { get { return new object[] { KeyValue }; } }

		internal object KeyValue { get { return row[map.KeyColumn]; } }

		internal bool IsNew { get { return row.RowState == DataRowState.Added; } }

		// ---- the entity convention ----

		protected T Get<T>([CallerMemberName] string property = null)
		{
			return (T)ObjectHelper.ConvertType(ReadColumn(map.ColumnFor(property)), typeof(T));
		}

		protected void Set<T>(T value, [CallerMemberName] string property = null)
		{
			WriteColumn(map.ColumnFor(property), value);
		}

		protected T GetRelated<T>([CallerMemberName] string property = null) where T : GeneralObject
		{
			object key = ReadColumn(map.ForeignKeyFor(property));
			if (key == DBNull.Value)
				return null;
			return (T)context.FindByKey(context.MapOf(typeof(T)), key);
		}

		protected void SetRelated<T>(T value, [CallerMemberName] string property = null) where T : GeneralObject
		{
			WriteColumn(map.ForeignKeyFor(property), value == null ? null : value.KeyValue);
		}

		protected IEntityObjectList<T> GetRelatedList<T>([CallerMemberName] string property = null) where T : GeneralObject
		{
			if (relationLists == null)
				relationLists = new Dictionary<string, object>();
			object list;
			if (!relationLists.TryGetValue(property, out list))
			{
				list = new RelationList<T>(this, map.ChildForeignKeyFor(property, typeof(T)));
				relationLists[property] = list;
			}
			return (IEntityObjectList<T>)list;
		}

		// ---- Neo's object members ----

		public object GetProperty(string name)
		{
			var property = map.Property(name);
			if (property != null)
				return property.GetValue(this, null);
			object value = ReadColumn(name);
			return value == DBNull.Value ? null : value;
		}

		/// <summary>Sets a column (null writes NULL, values are converted to the column's type) or else a property.</summary>
		public void SetProperty(string name, object value)
		{
			if (map.HasColumn(name))
			{
				WriteColumn(name, value);
				return;
			}
			var property = map.Property(name);
			if (property == null)
				throw new ArgumentException("Unknown property " + name + " on " + GetType().Name);
			property.SetValue(this, ObjectHelper.ConvertType(value, property.PropertyType), null);
		}

		public bool IsDBNullValue(string column)
		{
			return ReadColumn(map.ColumnFor(column)) == DBNull.Value;
		}

		public object GetPropertyPath(string path)
		{
			return GetPropertyPath(path, true);
		}

		/// <summary>Follows a dotted path of properties; a step may carry an xpath index into a list (PersonContactPerson[1],
		/// counted from 1). A null step or an index past the end gives null. An unknown name throws unless
		/// throwOnMissingProperty is false, when it gives null.</summary>
		public object GetPropertyPath(string path, bool throwOnMissingProperty)
		{
			object current = this;
			foreach (string part in path.Split('.'))
			{
				string step = part;
				int index = 0;
				int bracket = part.IndexOf('[');
				if (bracket > 0 && part.EndsWith("]"))
				{
					index = int.Parse(part.Substring(bracket + 1, part.Length - bracket - 2));
					step = part.Substring(0, bracket);
				}
				if (current == null)
					return null;
				var entity = current as GeneralObject;
				if (entity != null)
				{
					if (entity.map.Property(step) == null && !entity.map.HasColumn(step))
					{
						if (throwOnMissingProperty)
							throw new ArgumentException("Unknown property " + step + " on " + entity.GetType().Name);
						return null;
					}
					current = entity.GetProperty(step);
				}
				else
				{
					var property = current.GetType().GetProperty(step);
					if (property == null)
					{
						if (throwOnMissingProperty)
							throw new ArgumentException("Unknown property " + step + " on " + current.GetType().Name);
						return null;
					}
					current = property.GetValue(current, null);
				}
				if (index > 0 && current != null)
				{
					var list = (System.Collections.IList)current;
					current = index <= list.Count ? list[index - 1] : null;
				}
			}
			return current;
		}

		/// <summary>Marks the object for deletion at the next SaveChanges.</summary>
		public void Delete()
		{
			context.Delete(this);
		}

		public void Delete(bool cascade)
		{
			Delete();
		}

		/// <summary>Reads the row again from the database, dropping this object's unsaved edits.</summary>
		public void Reload()
		{
			context.Reload(this);
		}

		// ---- column access ----

		internal object ReadColumn(string column)
		{
			if (!row.Table.Columns.Contains(column))
				throw new ArgumentException("Table " + map.TableName + " has no column " + column);
			if (row.RowState == DataRowState.Detached || row.RowState == DataRowState.Deleted)
				return row.HasVersion(DataRowVersion.Original) ? row[column, DataRowVersion.Original] : DBNull.Value;
			return row[column];
		}

		internal void WriteColumn(string column, object value)
		{
			if (!row.Table.Columns.Contains(column))
				throw new ArgumentException("Table " + map.TableName + " has no column " + column);
			object converted = ObjectHelper.ToColumnValue(value, row.Table.Columns[column].DataType);
			if (!Equals(row[column], converted))
			{
				if (column == map.KeyColumn)
					context.Rekey(this, row[column], converted);
				row[column] = converted;
				context.Version++;
			}
		}
	}
}
