/*
 * Lets callers use a possibly null HashSet by substituting a new empty set.
 */
using System.Collections.Generic;

namespace AppService.Frameworks.Core.Extensions
{
    public static class HashSetExtensions
    {
        public static HashSet<T> GetEmptyIfNull<T>(this HashSet<T> list)
        {
            return list ?? new HashSet<T>();
        }
    }
}
