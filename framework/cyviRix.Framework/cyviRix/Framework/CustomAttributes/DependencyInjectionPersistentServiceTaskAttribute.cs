using System;

namespace cyviRix.Framework.CustomAttributes
{
    /// <summary>
    /// Marks a service task that the application server builds through its container and keeps running for
    /// its whole life (missing framework class, written from its callers).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class DependencyInjectionPersistentServiceTaskAttribute : Attribute
    {
    }
}
