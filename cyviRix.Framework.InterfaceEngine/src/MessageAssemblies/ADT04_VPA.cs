/*
 * Subclasses ADT04 without adding members; its constructor only calls the base constructor.
 */
using log4net;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    class ADT04_VPA : ADT04
    {
        public ADT04_VPA() : base()
        {
        }
    }
}
