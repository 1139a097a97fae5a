using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using cyviRix.Framework.Context;

namespace cyviRix.Framework.Service
{
    /// <summary>
    /// Runs a service method for the client and waits for its result (missing framework class, written from its
    /// callers). The application server's part is done in process: the named method of the service type is invoked
    /// with the parameters, and an exception it throws reaches the caller.
    /// </summary>
    public static class SyncTaskManagerClient
    {
        public static T StartSyncTaskWithMethod<T>(PRMServerContext serverContext, Type type, string methodName, params object[] parameters)
        {
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == parameters.Length);
            if (method == null)
            {
                throw new MissingMethodException(type.FullName, methodName);
            }
            object service = method.IsStatic ? null : Activator.CreateInstance(type, true);
            try
            {
                return (T)method.Invoke(service, parameters);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
