using System;

namespace cyviRix.Framework.CustomAttributes
{
    /// <summary>
    /// Marks a class that the job factories build through the composition root instead of by its
    /// parameterless constructor (missing framework class, written from its callers).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class JobDependencyInjectionAttribute : Attribute
    {
    }
}
