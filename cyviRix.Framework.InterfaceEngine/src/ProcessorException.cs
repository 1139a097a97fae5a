using System;

namespace cyviRix.Framework.InterfaceEngine
{
	class ProcessorException : ApplicationException
	{
        /// <summary>
        /// this guid is for when a mapping could not be found.
        /// The exception handler should catch this and add the row to the list of those that couldn't be mapped.
        /// </summary>
        private Guid findTableUid;
        /// <summary>
        /// Only the constructor that takes an xPath sets this value.
        /// </summary>
        public Guid FindTableUid
        {
            get { return findTableUid; }
        }

        private string message;
        public ProcessorException(string fieldName, string xPath, Guid findTableUid )
        {
            this.findTableUid = findTableUid;
            this.message = "The field " + fieldName + " could not be mapped for path " + xPath;
        }

        public ProcessorException(string message)
        {
            this.message = message;
        }

        /// <summary>
        /// The base receives a null message; the text comes only from the Message override below.
        /// </summary>
        public ProcessorException(string fieldName, Exception e) : base(null, e)
        {
            this.message = "The field name " + fieldName + " was invalid";
        }

        /// <summary>
        /// Always returns the text built by the constructor, never the base message.
        /// </summary>
        public override string Message
        {
            get { return message; }
        }
    }
}
