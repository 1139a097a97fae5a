/*
 * A contract for translators that supply the string that marks the start of a message.
 */
namespace cyviRix.Framework.InterfaceEngine
{
    public interface ICustomTranslator
    {
        string GetStartOfMessageString();
    }
}
