using System;
using Neo.Core;

namespace cyviRix.Framework.Types
{
    /// <summary>
    /// The product's date-time value (missing framework type, written from its callers): made from a
    /// DateTime or a NeoDate, passed on wherever a DateTime is expected.
    /// </summary>
    [Serializable]
    public struct PrmDateTime
    {
        private readonly DateTime value;

        public PrmDateTime(DateTime dateTime)
        {
            value = dateTime;
        }

        public PrmDateTime(NeoDate date) : this(date.DateTime)
        {
        }

        public string ToString(string format)
        {
            return value.ToString(format);
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public static implicit operator PrmDateTime(DateTime dateTime)
        {
            return new PrmDateTime(dateTime);
        }

        public static implicit operator DateTime(PrmDateTime dateTime)
        {
            return dateTime.value;
        }
    }
}
