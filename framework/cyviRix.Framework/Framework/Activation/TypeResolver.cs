using System;
using System.Linq;

namespace Framework.Activation
{
    /// <summary>
    /// Finds a type from an assembly-qualified name that may leave out version, culture and key, and
    /// creates instances of it (missing framework class, written from its callers).
    /// </summary>
    public static class TypeResolver
    {
        public static Type GetTypeWithPartialName(string typeName, bool throwOnError)
        {
            Type type = Type.GetType(typeName, false, true);
            if (type == null)
            {
                string fullName = typeName.Split(',')[0].Trim();
                type = AppDomain.CurrentDomain.GetAssemblies()
                   .Select(a => a.GetType(fullName, false, true))
                   .FirstOrDefault(t => t != null);
            }
            if (type == null && typeName.IndexOf('.') < 0)
            {
                // A bare class name, in any namespace (DBUtility asks for "<BusinessObject>factory").
                type = AppDomain.CurrentDomain.GetAssemblies()
                   .SelectMany(a => { try { return a.GetTypes(); } catch (Exception) { return Type.EmptyTypes; } })
                   .FirstOrDefault(t => string.Equals(t.Name, typeName.Trim(), StringComparison.OrdinalIgnoreCase));
            }
            if (type == null && throwOnError)
            {
                throw new TypeLoadException("Type not found: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// A non-public parameterless constructor is allowed. A type that can't be found gives null, which the
        /// callers report ("Could not create processor", "Unable to create an outbound queue generator").
        /// </summary>
        public static object CreateInstance(string typeName)
        {
            Type type = GetTypeWithPartialName(typeName, false);
            return type == null ? null : Activator.CreateInstance(type, true);
        }
    }
}
