/*
 * A value type that bundles a message's type, event, input text and output text, and is copied
 * whenever it is assigned.
 */
namespace cyviRix.Framework.InterfaceEngine
{
    public struct TranslatorMessage
    {
        public string MessageType;
        public string MessageEvent;
        public string Input;
        public string Output;
    }
}
