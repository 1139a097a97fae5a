/*
 * Two-way and one-way lookup tables between enum-like value types, held as dictionaries. A
 * bidirectional mapper can be built from explicit pairs, or, with the parameterless constructor,
 * by pairing members whose names are the same in both types. A cached instance of the name-matched
 * mapper is exposed statically. A value with no mapping maps to default, or to null for the
 * nullable overloads.
 */
using AppService.Frameworks.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AppService.Frameworks.Core.Mappers
{
	/// <summary>
	/// It is a conveneince class to set up two way mappings.
	/// </summary>
	/// <typeparam name="T1">The enum type being mapped</typeparam>
	/// <typeparam name="T2">The enum type being mapped to</typeparam>
	public class EnumMapper<T1, T2> where T1 : struct where T2 : struct
	{
		private readonly IDictionary<T1, T2> _mappingsFrom1To2;
		private readonly IDictionary<T2, T1> _mappingsFrom2To1;

		public EnumMapper(params Tuple<T1, T2>[] mappings)
		{
			// A params array already implements IList, so the cast succeeds unless the argument is
			// null. In that case the list is empty.
			IList<Tuple<T1, T2>> m = mappings as IList<Tuple<T1, T2>> ?? mappings.GetEmptyIfNull().ToList();

			// ToDictionary throws ArgumentException on a duplicate key, so every T1 and every T2
			// may appear in only one pair. The mapping has to be one-to-one.
			_mappingsFrom1To2 = m.ToDictionary(x => x.Item1, x => x.Item2);
			_mappingsFrom2To1 = m.ToDictionary(x => x.Item2, x => x.Item1);
		}

		public EnumMapper(IEnumerable<Tuple<T1, T2>> mappings)
		{
			// Unlike the params constructor, a null argument here throws when ToList is called.
			IList<Tuple<T1, T2>> m = mappings as IList<Tuple<T1, T2>> ?? mappings.ToList();

			_mappingsFrom1To2 = m.ToDictionary(x => x.Item1, x => x.Item2);
			_mappingsFrom2To1 = m.ToDictionary(x => x.Item2, x => x.Item1);
		}
		public EnumMapper()
		{
			var mappings = new List<Tuple<T1, T2>>();

			// The names of T1 are matched against T2 with a case-sensitive Enum.TryParse, and
			// names with no match are skipped. If two names in either type share a value, the
			// dictionaries get duplicate keys and construction throws.
			foreach (var name in Enum.GetNames(typeof(T1)))
			{
				var enumValueItem1 = (T1)Enum.Parse(typeof(T1), name);
				if (Enum.TryParse<T2>(name, out var enumValueItem2))
				{
					Tuple<T1, T2> mapping = new Tuple<T1, T2>(enumValueItem1, enumValueItem2);
					mappings.Add(mapping);
				}
			}

			_mappingsFrom1To2 = mappings.ToDictionary(x => x.Item1, x => x.Item2);
			_mappingsFrom2To1 = mappings.ToDictionary(x => x.Item2, x => x.Item1);
		}

		public T1 Map(T2 val)
		{
			// An unmapped value returns default(T1), the zero value, which can't be told apart
			// from a real mapping to zero.
			return !_mappingsFrom2To1.ContainsKey(val) ? default(T1) : _mappingsFrom2To1[val];
		}

		public T2 Map(T1 val)
		{
			return !_mappingsFrom1To2.ContainsKey(val) ? default(T2) : _mappingsFrom1To2[val];
		}

		public T1? MapNullable(T2? val)
		{
			// Both a null input and an unmapped value give null.
			return val.HasValue && _mappingsFrom2To1.ContainsKey(val.Value) ? _mappingsFrom2To1[val.Value] : new T1?();
		}

		public T2? MapNullable(T1? val)
		{
			return val.HasValue && _mappingsFrom1To2.ContainsKey(val.Value) ? _mappingsFrom1To2[val.Value] : new T2?();
		}

		/// <summary>
		/// This is cached separately for each T1/T2 pair. It is created on first access using the
		/// name-matching constructor.
		/// </summary>
		private static EnumMapper<T1, T2> mapper;
		public static EnumMapper<T1, T2> GetEnumMapper
		{
			get
			{
				if (mapper == null)
					mapper = new EnumMapper<T1, T2>();
				return mapper;
			}
		}
	}

	public class OneWayEnumMapper<T1, T2> where T1 : struct where T2 : struct
	{
		/// <summary>
		/// There is only one dictionary, so several T1 values may map to the same T2. Each T1 must
		/// still be unique.
		/// </summary>
		private readonly IDictionary<T1, T2> _mappingsFrom1To2;

		public OneWayEnumMapper(IEnumerable<Tuple<T1, T2>> mappings)
		{
			IList<Tuple<T1, T2>> m = mappings as IList<Tuple<T1, T2>> ?? mappings.ToList();

			_mappingsFrom1To2 = m.ToDictionary(x => x.Item1, x => x.Item2);
		}
		public T2 Map(T1 val)
		{
			return !_mappingsFrom1To2.ContainsKey(val) ? default : _mappingsFrom1To2[val];
		}

		public T2? MapNullable(T1? val)
		{
			return val.HasValue && _mappingsFrom1To2.ContainsKey(val.Value) ? _mappingsFrom1To2[val.Value] : new T2?();
		}
	}
}
