/*
 * Keeps one static StructureMap container that outside code assigns, lets code in this assembly
 * resolve instances from it, and disposes and clears it on request.
 */
using StructureMap;

namespace AppService.Frameworks.Core.Dependencies
{
    public static class DependencyService
    {
        public static IContainer IoCContainer { private get; set; }
        /// <summary>
        /// This is a const so that Obsolete attributes elsewhere can use it as their message.
        /// </summary>
        public const string ITypeMapperObsoleteMessage = "TLDR: Use IAutoTypeMapper instead.\r\n\r\n"
            + "ITypeMapper and its accompanying extension methods Map and MapType are obsolete. "
            + "They rely on the static IContainer exposed through the DependencyService class. "
            + "Getting dependencies from a static container defeats the purpose of dependency injection "
            + "(for more information, google service locator anti-pattern).\r\n\r\n"
            + "All new code should inject an IAutoTypeMapper<TSource,TTarget> to do mapping. "
            + "If an ITypeMapper<TSource, TTarget> already exists, ideally it should be converted to an IAutoTypeMapper.";

        internal static T Get<T>()
        {
            // This throws a NullReferenceException if no container has been assigned, or after
            // DeleteContainer has run.
            return IoCContainer.GetInstance<T>();
        }

        public static void DeleteContainer()
        {
            if (IoCContainer == null)
                return;

            IoCContainer.Dispose();
            IoCContainer = null;
        }
    }
}
