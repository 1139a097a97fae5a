// Stand-in for Neo's entity lists: a list of entity objects with in-memory find and sort, and the live relation lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Neo.Core
{
	public class EntityObjectList<T> : IEntityObjectList<T> where T : GeneralObject
	{
		private readonly List<T> items;

		public EntityObjectList() { items = new List<T>(); }

		public EntityObjectList(IEnumerable<T> objects) { items = new List<T>(objects); }

		/// <summary>The members; a relation list computes them from its context.</summary>
		protected virtual List<T> Items { get { return items; } }

		public T this[int index] { get { return Items[index]; } }

		object IList.this[int index] { get { return Items[index]; } set { throw new NotSupportedException(); } }

		public int Count { get { return Items.Count; } }

		public virtual void Add(T item) { items.Add(item); }

		public bool Contains(T item) { return item != null && Items.Contains(item); }

		public int IndexOf(T item) { return item == null ? -1 : Items.IndexOf(item); }

		public virtual void Clear(bool deleteObjects)
		{
			if (deleteObjects)
				foreach (T item in Items.ToList())
					item.Delete();
			items.Clear();
		}

		public T FindFirst(string filterExpression, params object[] filterValues)
		{
			Qualifier qualifier = Qualifier.Format(filterExpression, filterValues);
			return Items.FirstOrDefault(qualifier.Matches);
		}

		public T FindUnique(string filterExpression, params object[] filterValues)
		{
			return ObjectContext.Unique(Find(filterExpression, filterValues), filterExpression);
		}

		public IEntityObjectList<T> Find(string filterExpression, params object[] filterValues)
		{
			Qualifier qualifier = Qualifier.Format(filterExpression, filterValues);
			return new EntityObjectList<T>(Items.Where(qualifier.Matches));
		}

		public void Sort(string property) { Sort(new[] { property }, SortDirection.Ascending); }

		public void Sort(string property, SortDirection direction) { Sort(new[] { property }, direction); }

		public virtual void Sort(string[] properties, SortDirection direction)
		{
			List<T> sorted = PropertyComparer.Sort(Items, properties.Select(p => new PropertyComparer(p, direction)).ToList());
			items.Clear();
			items.AddRange(sorted);
		}

		public IEntityObjectList<T> GetSortedList(string property) { return GetSortedList(property, SortDirection.Ascending); }

		public IEntityObjectList<T> GetSortedList(string property, SortDirection direction)
		{
			return new EntityObjectList<T>(PropertyComparer.Sort(Items, new[] { new PropertyComparer(property, direction) }));
		}

		public IEnumerator<T> GetEnumerator() { return Items.ToList().GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		int IList.Add(object value) { Add((T)value); return Count - 1; }

		bool IList.Contains(object value) { return Contains(value as T); }

		int IList.IndexOf(object value) { return IndexOf(value as T); }

		void IList.Clear() { Clear(false); }

		void IList.Insert(int index, object value) { throw new NotSupportedException(); }

		void IList.Remove(object value) { items.Remove(value as T); }

		void IList.RemoveAt(int index) { items.RemoveAt(index); }

		bool IList.IsFixedSize { get { return false; } }

		bool IList.IsReadOnly { get { return false; } }

		void ICollection.CopyTo(Array array, int index) { ((ICollection)Items).CopyTo(array, index); }

		object ICollection.SyncRoot { get { return this; } }

		bool ICollection.IsSynchronized { get { return false; } }

		/// <summary>A list of the given entity type holding the given objects.</summary>
		internal static IEntityObjectList Create(Type type, IEnumerable<GeneralObject> objects)
		{
			var list = (IList)Activator.CreateInstance(typeof(EntityObjectList<>).MakeGenericType(type));
			foreach (GeneralObject o in objects)
				list.Add(o);
			return (IEntityObjectList)list;
		}
	}

	/// <summary>A to-many relation: the objects of T in the parent's context whose foreign key holds the parent's key.
	/// The database rows are read once; new, changed and deleted objects of the context show at once.</summary>
	internal class RelationList<T> : EntityObjectList<T> where T : GeneralObject
	{
		private readonly GeneralObject parent;
		private readonly string foreignKey;
		private bool fetched;
		private ObjectContext.Store fetchedStore;
		private List<T> cache;
		private long cacheVersion = -1;
		private List<PropertyComparer> order;

		internal RelationList(GeneralObject parent, string foreignKey)
		{
			this.parent = parent;
			this.foreignKey = foreignKey;
		}

		protected override List<T> Items
		{
			get
			{
				ObjectContext context = parent.context;
				TableMap map = context.MapOf(typeof(T));
				ObjectContext.Store store = context.StoreOf(map);
				if (!fetched || fetchedStore != store)
				{
					if (!parent.IsNew)
						context.Fetch(map, Qualifier.Format(foreignKey + " = {0}", parent.KeyValue), null, 0);
					fetched = true;
					fetchedStore = store;
					cacheVersion = -1;
				}
				if (cacheVersion != context.Version)
				{
					object key = parent.KeyValue;
					cache = store.Live.Where(o => Equals(o.ReadColumn(foreignKey), key)).Cast<T>().ToList();
					if (order != null)
						cache = PropertyComparer.Sort(cache, order);
					cacheVersion = context.Version;
				}
				return cache;
			}
		}

		/// <summary>Keeps the list in this order from now on.</summary>
		public override void Sort(string[] properties, SortDirection direction)
		{
			order = properties.Select(p => new PropertyComparer(p, direction)).ToList();
			cacheVersion = -1;
		}

		/// <summary>Sets the object's foreign key to the parent.</summary>
		public override void Add(T item)
		{
			item.WriteColumn(foreignKey, parent.KeyValue);
		}

		public override void Clear(bool deleteObjects)
		{
			foreach (T item in Items.ToList())
			{
				if (deleteObjects)
					item.Delete();
				else
					item.WriteColumn(foreignKey, null);
			}
		}
	}
}
