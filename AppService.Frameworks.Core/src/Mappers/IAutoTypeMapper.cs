/*
 * Declares mapping from a source into a new or an existing target.
 */
namespace AppService.Frameworks.Core.Mappers
{
    public interface IAutoTypeMapper<in TSource, TTarget>
    {
        TTarget Map(TSource source);
        TTarget Map(TSource source, TTarget destination);
    }
}
