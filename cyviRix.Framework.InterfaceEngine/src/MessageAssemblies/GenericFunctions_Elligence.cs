using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// Insurance (IN1) processing for the Elligence feed (ADT04_Elligence): the GenericFunctions flow.
    /// </summary>
    public class GenericFunctions_Elligence : GenericFunctions
    {
        public GenericFunctions_Elligence(string messageType, ObjectContext objectContext)
            : base(messageType, objectContext)
        {
        }
    }
}
