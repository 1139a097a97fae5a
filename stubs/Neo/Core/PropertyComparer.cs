// Stand-in for Neo's PropertyComparer and SortDirection: sort orderings by (dotted) property name.
using System;
using System.Collections.Generic;

namespace Neo.Core
{
	public enum SortDirection
	{
		Ascending,
		Descending,
		ASCENDING = Ascending,
		Asc = Ascending
	}

	public class PropertyComparer : IComparer<IEntityObject>
	{
		public PropertyComparer(string property, SortDirection direction)
		{
			Property = property;
			Direction = direction;
		}

		public string Property { get; private set; }

		public SortDirection Direction { get; private set; }

		/// <summary>Orders as the database does: NULL first, strings without regard to case.</summary>
		public int Compare(IEntityObject x, IEntityObject y)
		{
			int result = CompareValues(x.GetPropertyPath(Property), y.GetPropertyPath(Property));
			return Direction == SortDirection.Descending ? -result : result;
		}

		internal static int CompareValues(object a, object b)
		{
			if (a == DBNull.Value) a = null;
			if (b == DBNull.Value) b = null;
			if (a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			if (a is string || b is string)
				return string.Compare(a.ToString().TrimEnd(), b.ToString().TrimEnd(), StringComparison.OrdinalIgnoreCase);
			if (a is Enum) a = Convert.ToInt64(a);
			if (b is Enum) b = Convert.ToInt64(b);
			if (a is bool) a = (bool)a ? 1 : 0;
			if (b is bool) b = (bool)b ? 1 : 0;
			if (a is NeoDate) a = ((NeoDate)a).HasValue ? (object)((NeoDate)a).DateTime : null;
			if (b is NeoDate) b = ((NeoDate)b).HasValue ? (object)((NeoDate)b).DateTime : null;
			if (a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			if (a.GetType() != b.GetType() && a is IConvertible && b is IConvertible && !(a is DateTime) && !(b is DateTime))
				return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
			return ((IComparable)a).CompareTo(b);
		}

		/// <summary>Sorts stably by several orderings.</summary>
		internal static List<T> Sort<T>(IEnumerable<T> items, IList<PropertyComparer> orderings) where T : IEntityObject
		{
			var indexed = new List<KeyValuePair<int, T>>();
			foreach (T item in items)
				indexed.Add(new KeyValuePair<int, T>(indexed.Count, item));
			indexed.Sort((a, b) =>
			{
				foreach (PropertyComparer ordering in orderings)
				{
					int result = ordering.Compare(a.Value, b.Value);
					if (result != 0)
						return result;
				}
				return a.Key.CompareTo(b.Key);
			});
			return indexed.ConvertAll(p => p.Value);
		}
	}
}
