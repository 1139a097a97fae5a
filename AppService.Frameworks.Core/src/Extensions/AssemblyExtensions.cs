/*
 * Reflection helpers that scan an assembly's types for a given attribute type, returning the first
 * match, all matches, or matches paired with their attribute instances. A null assembly gives null
 * or an empty result instead of throwing. The overloads without an assembly argument search the
 * assembly that declares the attribute type itself. The filtering is lazy, so it runs again each
 * time a returned sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AppService.Frameworks.Core.Extensions
{
	public static class AssemblyExtensions
	{
		public static string GetDirectory(this Assembly assembly)
		{
			// A null assembly gives an empty string rather than null. Otherwise the folder is
			// taken from the assembly's Location.
			return assembly != null ? System.IO.Path.GetDirectoryName(assembly.Location) : string.Empty;
		}

		public static Type GetTypeWithAttribute<TAttribute>(this Assembly assembly, Func<TAttribute, bool> predicate, bool inherit)
			where TAttribute : Attribute
		{
			// The predicate runs against each attribute instance of a type, and a type matches if
			// any instance passes. The result is null both when no type matches and when the
			// assembly is null.
			return assembly?.GetTypes().FirstOrDefault(x => x.GetCustomAttributes(typeof(TAttribute), inherit).Cast<TAttribute>().Any(predicate));
		}

		public static IEnumerable<Type> GetTypesWithAttribute<TAttribute>(this Assembly assembly, bool inherit) where TAttribute : Attribute
		{
			// IsDefined only tests for presence, so no attribute instances are built here.
			return assembly?.GetTypes().Where(x => x.IsDefined(typeof(TAttribute), inherit)) ?? Enumerable.Empty<Type>();
		}

		public static IEnumerable<Type> GetTypesWithAttribute<TAttribute>(bool inherit) where TAttribute : Attribute
		{
			// Only the attribute's own assembly is scanned, so types in other assemblies that
			// carry the attribute are not found.
			return GetTypesWithAttribute<TAttribute>(typeof(TAttribute).Assembly, inherit);
		}

		public static IEnumerable<(Type type, IEnumerable<TAttribute> attributes)> GetTypesWithAttributeDetail<TAttribute>(this Assembly assembly, bool inherit) where TAttribute : Attribute
		{
			return assembly?.GetTypes()
				.Select(type =>
				{
					var attributes = type.GetCustomAttributes(typeof(TAttribute), inherit).Cast<TAttribute>();
					// Types with no matching attribute still produce a pair here, with an empty
					// attribute sequence. The Where below drops them.
					return (type, attributes);
				})
				.Where(x => x.attributes.Any()) ?? Enumerable.Empty<(Type type, IEnumerable<TAttribute> attributes)>();
		}

		public static IEnumerable<(Type type, IEnumerable<TAttribute> attributes)> GetTypesWithAttributeDetail<TAttribute>(bool inherit) where TAttribute : Attribute
		{
			return GetTypesWithAttributeDetail<TAttribute>(typeof(TAttribute).Assembly, inherit);
		}
	}
}
