namespace cyviRix.Framework.InterfaceEngine.Extensions
{
    /// <summary>
    /// A batch of HL7 messages as text, read as one string for the caller to split at each MSH (lost class, written
    /// from Transmitter_Welvevio).
    /// </summary>
    public class FileMessageStream
    {
        private readonly string _messages;

        public FileMessageStream(string messages)
        {
            _messages = messages;
        }

        public string Read()
        {
            return _messages;
        }
    }
}
