/*
 * Declares a general mapping service that the ObjectExtensions Map helpers call, plus one-way
 * mapper interfaces taking one to four sources. The service's params overload receives
 * MappingParam values that carry each argument's type. Because the inputs are contravariant and
 * the output covariant, a mapper that accepts a base source and returns a derived target can stand
 * in for one declared with a derived source and a base target.
 */
using System;
using AppService.Frameworks.Core.Dependencies;
using AppService.Frameworks.Core.Extensions;

namespace AppService.Frameworks.Core.Mappers
{
    [Obsolete]
    public interface IMappingService
    {
        void Map<TSource, TTarget>(TSource source, out TTarget target);
        TTarget Map<TSource, TTarget>(TSource source);
        TTarget Map<TTarget>(params MappingParam[] parameters);
    }

    [Obsolete(DependencyService.ITypeMapperObsoleteMessage)]
    public interface ITypeMapper<in TSource, out TTarget>
    {
        TTarget Map(TSource source);
    }

    [Obsolete(DependencyService.ITypeMapperObsoleteMessage)]
    public interface ITypeMapper<in TSource1, in TSource2, out TTarget>
    {
        TTarget Map(TSource1 source1, TSource2 source2);
    }

    [Obsolete(DependencyService.ITypeMapperObsoleteMessage)]
    public interface ITypeMapper<in TSource1, in TSource2, in TSource3, out TTarget>
    {
        TTarget Map(TSource1 source1, TSource2 source2, TSource3 source3);
    }

    [Obsolete(DependencyService.ITypeMapperObsoleteMessage)]
    public interface ITypeMapper<in TSource1, in TSource2, in TSource3, in TSource4, out TTarget>
    {
        TTarget Map(TSource1 source1, TSource2 source2, TSource3 source3, TSource4 source4);
    }
}
