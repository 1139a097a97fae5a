/*
 * Sends objects through an IMappingService, either one passed in or one resolved from the static
 * DependencyService container, and wraps mapping arguments as MappingParam values that pair each
 * value with a Type. The overloads without a service only resolve one and pass it to the overloads
 * that take it, so they throw if no container is assigned. Two further helpers wrap an existing
 * value in a Lazy or DisposableLazy whose factory returns that same value.
 */
using AppService.Frameworks.Core.Dependencies;
using AppService.Frameworks.Core.Mappers;
using cyviRix.Framework.DisposableWrappers;
using System;
using System.Linq;

namespace AppService.Frameworks.Core.Extensions
{
    public static class ObjectExtensions
    {
        [Obsolete(DependencyService.ITypeMapperObsoleteMessage)]
        public static TTarget Map<TTarget>(this object source, params MappingParam[] parameters)
        {
            var mappingService = DependencyService.Get<IMappingService>();
            return source.Map<TTarget>(mappingService, parameters);
        }

        [Obsolete(DependencyService.ITypeMapperObsoleteMessage)]
        public static TTarget Map<TTarget>(this object source, IMappingService mappingService, params MappingParam[] parameters)
        {
            var paramsAsList = parameters.ToList();
            // The source goes first, ahead of the caller's extra parameters; with no extras, the
            // array holds only the source.
            paramsAsList.Insert(0, source.Param());
            return mappingService.Map<TTarget>(paramsAsList.ToArray());
        }

        [Obsolete(DependencyService.ITypeMapperObsoleteMessage)]
        public static TTarget Map<TTarget, TSource>(this TSource source)
        {
            var mappingService = DependencyService.Get<IMappingService>();
            return source.Map<TTarget, TSource>(mappingService);
        }

        [Obsolete(DependencyService.ITypeMapperObsoleteMessage)]
        public static TTarget Map<TTarget, TSource>(this TSource source, IMappingService mappingService)
        {
            // The type arguments are in reverse order here: this extension takes TTarget first,
            // while the service takes TSource first.
            return mappingService.Map<TSource, TTarget>(source);
        }

        [Obsolete(DependencyService.ITypeMapperObsoleteMessage)]
        public static MappingParam Param<T>(this T source)
        {
            return MappingParam.Create(source);
        }

        [Obsolete(DependencyService.ITypeMapperObsoleteMessage)]
        public static MappingParam Param(this object source)
        {
            return MappingParam.Create(source);
        }

        public static System.Lazy<T> ToStaticLazy<T>(this T source)
        {
            return new System.Lazy<T>(() => source);
        }

        public static DisposableLazy<T> ToStaticDisposableLazy<T>(this T source) where T : IDisposable
        {
            return DisposableLazy.Create(() => source, true);
        }
    }

    public class MappingParam
    {
        public Type Type { get; private set; }
        public object Value { get; private set; }

        public static MappingParam Create<T>(T value)
        {
            return new MappingParam
            {
                Type = typeof(T),
                Value = value
            };
        }

        public static MappingParam Create(object value)
        {
            // Records the runtime type, or object for null, whereas Create<T> records T, so
            // Create<object>("a") gives Object but this overload gives String.
            var type = value == null ? typeof(object) : value.GetType();
            return new MappingParam
            {
                Type = type,
                Value = value
            };
        }
    }
}
