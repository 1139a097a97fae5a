/*
 * Exception that carries both a message and a caller-chosen Source value.
 */
using System;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public class NoDataFoundException : Exception
    {
        public NoDataFoundException(string message, string source) : base(message)
        {
            // Overrides the default Source, which would otherwise name the throwing assembly.
            Source = source;
        }
    }
}
