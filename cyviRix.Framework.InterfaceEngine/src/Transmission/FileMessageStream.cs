using System.Collections.Generic;

namespace cyviRix.Framework.InterfaceEngine.Extensions
{
    /// <summary>
    /// A batch of messages as text (lost class, written from its callers): read whole (Transmitter_Welvevio splits it
    /// at each MSH itself) or as its messages.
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

        /// <summary>
        /// The messages, each from one startOfMessage to the next or to the end; text before the first is dropped.
        /// </summary>
        public List<string> ReadMessages(string startOfMessage)
        {
            List<string> messages = new List<string>();
            for (int start = _messages.IndexOf(startOfMessage); start > -1; )
            {
                int next = _messages.IndexOf(startOfMessage, start + startOfMessage.Length);
                messages.Add(_messages.Substring(start, (next > -1 ? next : _messages.Length) - start));
                start = next;
            }
            return messages;
        }
    }
}
