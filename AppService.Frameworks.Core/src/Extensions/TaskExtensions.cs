/*
 * Awaits the task and calls the fallback factory only when the result equals default(T), such as
 * null, 0 or false.
 */
using System;
using System.Threading.Tasks;

namespace AppService.Frameworks.Core.Extensions
{
    public static class TaskExtensions
    {
        public static async Task<T> WithDefault<T>(this Task<T> task, Func<T> defaultValue)
        {
            var result = await task;

            return Equals(result, default(T)) ? defaultValue() : result;
        }
    }
}
