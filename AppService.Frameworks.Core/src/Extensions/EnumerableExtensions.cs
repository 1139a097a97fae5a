/*
 * Sequence helpers of two kinds. The first is the MapType and MapAndAdd methods, marked obsolete,
 * which fetch an IMappingService from the static DependencyService and pass each item through
 * ObjectExtensions.Map. The second is small null-tolerant utilities: empty-if-null, a MinBy,
 * AddRange for IList, and null filtering. The MapType methods are iterators, so nothing runs until
 * enumeration, including the service lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using AppService.Frameworks.Core.Dependencies;
using AppService.Frameworks.Core.Mappers;

namespace AppService.Frameworks.Core.Extensions
{
	public static class EnumerableExtensions
	{
		[Obsolete("TLDR: Use IAutoTypeMapper instead.\r\n\r\nITypeMapper and its accompanying extension methods Map and MapType are obsolete. They rely on the static IContainer exposed through the DependencyService class. Getting dependencies from a static container defeats the purpose of dependency injection (for more information, google service locator anti-pattern).\r\n\r\nAll new code should inject an IAutoTypeMapper<TSource,TTarget> to do mapping. If an ITypeMapper<TSource, TTarget> already exists, ideally it should be converted to an IAutoTypeMapper.")]
		public static IEnumerable<TTarget> MapType<TTarget>(this IList source, params MappingParam[] parameters)
		{
			// Because this is an iterator, a null source yields an empty sequence rather than
			// throwing.
			if (source == null) yield break;

			// The service is resolved once per enumeration and shared by every item in that pass.
			// Enumerating the result again resolves it again.
			IMappingService mappingService = DependencyService.Get<IMappingService>();

			foreach (var item in source)
			{
				yield return ObjectExtensions.Map<TTarget>(item, mappingService, parameters);
			}
		}

		[Obsolete("TLDR: Use IAutoTypeMapper instead.\r\n\r\nITypeMapper and its accompanying extension methods Map and MapType are obsolete. They rely on the static IContainer exposed through the DependencyService class. Getting dependencies from a static container defeats the purpose of dependency injection (for more information, google service locator anti-pattern).\r\n\r\nAll new code should inject an IAutoTypeMapper<TSource,TTarget> to do mapping. If an ITypeMapper<TSource, TTarget> already exists, ideally it should be converted to an IAutoTypeMapper.")]
		public static IEnumerable<TTarget> MapType<TTarget, TSource>(this IEnumerable<TSource> source)
		{
			if (source == null) yield break;

			IMappingService mappingService = DependencyService.Get<IMappingService>();

			foreach (var item in source)
			{
				// This overload forwards no MappingParam values, unlike the non-generic ones.
				yield return ObjectExtensions.Map<TTarget, TSource>(item, mappingService);
			}
		}

		[Obsolete("TLDR: Use IAutoTypeMapper instead.\r\n\r\nITypeMapper and its accompanying extension methods Map and MapType are obsolete. They rely on the static IContainer exposed through the DependencyService class. Getting dependencies from a static container defeats the purpose of dependency injection (for more information, google service locator anti-pattern).\r\n\r\nAll new code should inject an IAutoTypeMapper<TSource,TTarget> to do mapping. If an ITypeMapper<TSource, TTarget> already exists, ideally it should be converted to an IAutoTypeMapper.")]
		public static IEnumerable<TTarget> MapType<TTarget>(this IEnumerable source, params MappingParam[] parameters)
		{
			if (source == null) yield break;

			IMappingService mappingService = DependencyService.Get<IMappingService>();

			foreach (var item in source)
			{
				yield return ObjectExtensions.Map<TTarget>(item, mappingService, parameters);
			}
		}

		[Obsolete("TLDR: Use IAutoTypeMapper instead.\r\n\r\nITypeMapper and its accompanying extension methods Map and MapType are obsolete. They rely on the static IContainer exposed through the DependencyService class. Getting dependencies from a static container defeats the purpose of dependency injection (for more information, google service locator anti-pattern).\r\n\r\nAll new code should inject an IAutoTypeMapper<TSource,TTarget> to do mapping. If an ITypeMapper<TSource, TTarget> already exists, ideally it should be converted to an IAutoTypeMapper.")]
		public static void MapAndAdd<TSource, TTarget>(this IList<TTarget> targetList, TSource source)
		{
			// The single item is mapped through the Map extension, which looks up its own mapping
			// service on each call.
			targetList.Add(source.Map<TTarget, TSource>());
		}

		public static IEnumerable<T> GetEmptyIfNull<T>(this IEnumerable<T> list)
		{
			return list ?? Enumerable.Empty<T>();
		}

		public static IEnumerable<T> GetEmptyIfNull<T>(this IEnumerable list)
		{
			// Cast is lazy, so an element that isn't a T throws InvalidCastException only when
			// enumeration reaches it.
			return list?.Cast<T>() ?? Enumerable.Empty<T>();
		}

		/// <summary>
		/// Empty input returns default(TSource). The first element is the seed, and a null one is
		/// replaced by the next. On equal keys the earlier element stays, because only a strictly
		/// smaller key replaces it.
		/// </summary>
		public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> list, Func<TSource, TKey> selector, IComparer<TKey> comparer = null)
		{
			// When no comparer is given, the key type's default ordering is used.
			comparer = comparer ?? Comparer<TKey>.Default;

			// DefaultIfEmpty turns an empty input into one default element, so Aggregate, which
			// has no seed here, returns that element instead of throwing. The selector runs on
			// both x and the current minimum at each step, so it is called about twice per
			// element.
			return list.DefaultIfEmpty().Aggregate(
				(agg, x) => agg == null || comparer.Compare(selector(x), selector(agg)) < 0 ? x : agg);
		}

		public static void AddRange<T>(this IList<T> collection, IEnumerable<T> items)
		{
			// Items are added one by one in source order. A null items argument throws when the
			// loop starts.
			foreach (var item in items)
			{
				collection.Add(item);
			}
		}

		public static IEnumerable<T> ExceptNulls<T>(this IEnumerable<T> source)
		{
			// The filter is lazy and runs each time the result is enumerated.
			return source.Where(x => x != null);
		}
	}
}
