/*
 * Holds the HL7 encoding characters as strings, alongside a fixed segment terminator.
 */
namespace cyviRix.Framework.InterfaceEngine.Processor.Creator
{
    public class Delimiter
    {
        public string FieldSeparator;
        public string ComponentSeparator;
        public string SubComponentSeparator;
        public string RepeationSeparator;
        public string EscapeCharacter;
        /// <summary>
        /// Fixed to a carriage return and read-only, unlike the settable separators above.
        /// </summary>
        public readonly char SegmentTerminator = '\r';
    }
}
