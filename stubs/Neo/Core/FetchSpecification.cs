// Stand-in for Neo's FetchSpecification: which entities to fetch (qualifier), in which order, how many.
using System.Collections.Generic;

namespace Neo.Core
{
	public class FetchSpecification : IFetchSpecification
	{
		private List<PropertyComparer> sortOrderings;

		public FetchSpecification() { ExtendedProperties = new Dictionary<string, object>(); }

		public FetchSpecification(IEntityMap entityMap) : this() { EntityMap = entityMap; }

		public IEntityMap EntityMap { get; set; }

		public Qualifier Qualifier { get; set; }

		public PropertyComparer[] SortOrderings
		{
			get { return sortOrderings == null ? null : sortOrderings.ToArray(); }
			set { sortOrderings = value == null ? null : new List<PropertyComparer>(value); }
		}

		/// <summary>At most this many objects; 0 or less for all.</summary>
		public int FetchLimit { get; set; }

		/// <summary>Large columns to read; the stand-in always reads every column.</summary>
		public string[] IncludeLargeProperties { get; set; }

		/// <summary>Extra values named by the caller; kept with the specification, not used in the query.</summary>
		public Dictionary<string, object> ExtendedProperties { get; private set; }

		public void AddSortOrdering(string property, SortDirection direction)
		{
			if (sortOrderings == null)
				sortOrderings = new List<PropertyComparer>();
			sortOrderings.Add(new PropertyComparer(property, direction));
		}
	}

	public class FetchSpecification<T> : FetchSpecification where T : GeneralObject
	{
		private readonly ObjectContext context;

		public FetchSpecification() : base(DefaultEntityMapFactory.SharedInstance.MapOf(typeof(T))) { }

		public FetchSpecification(ObjectContext context) : this() { this.context = context; }

		public IEntityObjectList<T> GetObjects()
		{
			return GetObjects(false);
		}

		/// <summary>The bool's meaning is not visible from the callers (always false); the objects are fetched either way.</summary>
		public IEntityObjectList<T> GetObjects(bool option)
		{
			return new EntityObjectList<T>(context.Fetch(this).ConvertAll(o => (T)o));
		}
	}
}
