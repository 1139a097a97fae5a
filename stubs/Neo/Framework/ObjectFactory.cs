// Stand-in for Neo's ObjectFactory: finds and creates the entities of one type in an ObjectContext.
using System;
using System.Collections;
using System.Linq;
using Neo.Core;

namespace Neo.Framework
{
	public abstract class ObjectFactory
	{
		private readonly TableMap map;

		protected ObjectFactory(ObjectContext context, Type objectType)
		{
			Context = context;
			map = DefaultEntityMapFactory.SharedInstance.MapOf(objectType);
		}

		public ObjectContext Context { get; private set; }

		public IEntityMap EntityMap { get { return map; } }

		public IEntityObject FindFirst(string filterExpression, params object[] filterValues)
		{
			return Context.Fetch(map, Qualifier.Format(filterExpression, filterValues), null, 1).FirstOrDefault();
		}

		public IList Find(string filterExpression, params object[] filterValues)
		{
			return EntityObjectList<GeneralObject>.Create(map.ObjectType, Context.Fetch(map.ObjectType, filterExpression, filterValues));
		}
	}

	/// <summary>The typed factory every XxxFactory derives from: public XxxFactory(ObjectContext c) : base(c) { }</summary>
	public class ObjectFactoryView<T> : ObjectFactory where T : GeneralObject
	{
		public ObjectFactoryView(ObjectContext context) : base(context, typeof(T)) { }

		private TableMap Map { get { return (TableMap)EntityMap; } }

		public new T FindFirst(string filterExpression, params object[] filterValues)
		{
			return (T)base.FindFirst(filterExpression, filterValues);
		}

		public T FindFirst(FetchSpecification<T> fetchSpecification)
		{
			return (T)Context.Fetch(Map, fetchSpecification.Qualifier, fetchSpecification.SortOrderings, 1).FirstOrDefault();
		}

		/// <summary>The one matching object or null; more than one throws.</summary>
		public T FindUnique(string filterExpression, params object[] filterValues)
		{
			return Context.FindUnique<T>(filterExpression, filterValues);
		}

		public new IEntityObjectList<T> Find(string filterExpression, params object[] filterValues)
		{
			return Context.Find<T>(filterExpression, filterValues);
		}

		public IEntityObjectList<T> Find(FetchSpecification fetchSpecification)
		{
			return new EntityObjectList<T>(Context.Fetch(Map, fetchSpecification.Qualifier, fetchSpecification.SortOrderings, fetchSpecification.FetchLimit).Cast<T>());
		}

		/// <summary>By key: a Guid (or its text) or an object[] holding it; null when there is none.</summary>
		public T FindObject(object primaryKey)
		{
			return (T)Context.FindByKey(Map, primaryKey);
		}

		public IEntityObjectList<T> FindAllObjects()
		{
			return new EntityObjectList<T>(Context.Fetch(Map, null, null, 0).Cast<T>());
		}

		/// <summary>A new object with a new Guid key, written at SaveChanges.</summary>
		public T CreateObject()
		{
			return (T)Context.Create(Map, null);
		}

		/// <summary>A new object with the given key (a parent's key for 1:1 tables); a value that is no key gets a new Guid.</summary>
		public T CreateObject(object primaryKey)
		{
			if (primaryKey is object[])
				primaryKey = ((object[])primaryKey)[0];
			bool isKey = primaryKey is Guid || (primaryKey is string && Guid.TryParse((string)primaryKey, out Guid unused));
			return (T)Context.Create(Map, isKey ? primaryKey : null);
		}

		/// <summary>Runs a procedure with name/value pairs and loads what it returns; the list holds the first result set as T.</summary>
		public IEntityObjectList<T> FetchEntityList(string procedureName, params object[] nameValuePairs)
		{
			return Context.FetchEntityList<T>(procedureName, nameValuePairs);
		}
	}

	/// <summary>Serializes entity objects for the product's sync services (named in their signatures only).</summary>
	public interface IEntityObjectSerializer
	{
	}
}
