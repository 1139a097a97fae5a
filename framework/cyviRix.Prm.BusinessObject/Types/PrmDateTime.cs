using System;
using Neo.Core;

namespace cyviRix.Framework.Types
{
    /// <summary>
    /// The product's date-time value (missing framework type, written from its callers): a DateTime
    /// that may hold no value (the default), made from a DateTime or a NeoDate and passed on wherever
    /// a DateTime is expected.
    /// </summary>
    [Serializable]
    public struct PrmDateTime
    {
        private readonly DateTime value;
        private readonly bool hasValue;

        public PrmDateTime(DateTime dateTime)
        {
            value = dateTime;
            hasValue = true;
        }

        public PrmDateTime(NeoDate date) : this(date.DateTime)
        {
        }

        public bool HasValue { get { return hasValue; } }

        /// <summary>The date and time, DateTime.MinValue when there is none.</summary>
        public DateTime Value { get { return value; } }

        public DateTime Date { get { return value.Date; } }

        public string ToString(string format) { return hasValue ? value.ToString(format) : string.Empty; }

        public string ToLongDateString() { return hasValue ? value.ToLongDateString() : string.Empty; }

        public string ToShortDateString() { return hasValue ? value.ToShortDateString() : string.Empty; }

        public override string ToString() { return hasValue ? value.ToString() : string.Empty; }

        public override bool Equals(object obj) { return obj is PrmDateTime && ((PrmDateTime)obj).hasValue == hasValue && ((PrmDateTime)obj).value == value; }

        public override int GetHashCode() { return hasValue ? value.GetHashCode() : 0; }

        /// <summary>Compared with null, a PrmDateTime without a value is null.</summary>
        public static bool operator ==(PrmDateTime dateTime, object other) { return other == null ? !dateTime.hasValue : dateTime.Equals(other); }

        public static bool operator !=(PrmDateTime dateTime, object other) { return !(dateTime == other); }

        public static implicit operator PrmDateTime(DateTime dateTime) { return new PrmDateTime(dateTime); }

        public static implicit operator DateTime(PrmDateTime dateTime) { return dateTime.value; }
    }
}
