// Stand-in for Neo's NeoDate: a date-only value that may hold no date (stored in DATE columns).
using System;

namespace Neo.Core
{
	[Serializable]
	public struct NeoDate : IComparable
	{
		private readonly DateTime date;
		private readonly bool hasValue;

		public NeoDate(DateTime dateTime)
		{
			date = dateTime.Date;
			hasValue = true;
		}

		public static NeoDate Today { get { return new NeoDate(DateTime.Today); } }

		public bool HasValue { get { return hasValue; } }

		/// <summary>The date at midnight, or DateTime.MinValue when there is no date.</summary>
		public DateTime DateTime { get { return hasValue ? date : DateTime.MinValue; } }

		public static int Compare(NeoDate a, NeoDate b)
		{
			if (a.hasValue != b.hasValue)
				return a.hasValue ? 1 : -1;
			return DateTime.Compare(a.date, b.date);
		}

		public int CompareTo(object obj)
		{
			return Compare(this, obj is NeoDate ? (NeoDate)obj : default(NeoDate));
		}

		public string ToShortDateString() { return hasValue ? date.ToShortDateString() : string.Empty; }

		public string ToString(string format) { return hasValue ? date.ToString(format) : string.Empty; }

		public override string ToString() { return ToShortDateString(); }

		public override bool Equals(object obj) { return obj is NeoDate && Compare(this, (NeoDate)obj) == 0; }

		public override int GetHashCode() { return hasValue ? date.GetHashCode() : 0; }

		public static bool operator ==(NeoDate a, NeoDate b) { return Compare(a, b) == 0; }
		public static bool operator !=(NeoDate a, NeoDate b) { return Compare(a, b) != 0; }
		public static bool operator <(NeoDate a, NeoDate b) { return Compare(a, b) < 0; }
		public static bool operator >(NeoDate a, NeoDate b) { return Compare(a, b) > 0; }
		public static bool operator <=(NeoDate a, NeoDate b) { return Compare(a, b) <= 0; }
		public static bool operator >=(NeoDate a, NeoDate b) { return Compare(a, b) >= 0; }

		public static implicit operator NeoDate(DateTime dateTime) { return new NeoDate(dateTime); }

		public static explicit operator NeoDate(DateTime? dateTime)
		{
			return dateTime.HasValue ? new NeoDate(dateTime.Value) : default(NeoDate);
		}

		public static explicit operator DateTime(NeoDate date) { return date.DateTime; }
	}
}
