/*
 * Conversions between "empty" values and null. DateTime's default value, a default or valueless
 * NeoDate, and Guid.Empty all become null, and null converts back to the default or empty value.
 * The file also turns an int or a string into a Guid.
 */
using System;
using Neo.Core;

namespace AppService.Frameworks.Core.Extensions
{
	public static class DateTimeExtensions
	{
		public static DateTime? AsNullable(this DateTime dateTime)
		{
			// Only default(DateTime), which is DateTime.MinValue, becomes null. Every other date
			// is kept as it is.
			return dateTime == default(DateTime) ? new DateTime?() : dateTime;
		}

		public static DateTime? AsNullable(this NeoDate dateTime)
		{
			// Both an all-default NeoDate and one whose HasValue is false map to null.
			return dateTime == default(NeoDate) || dateTime.HasValue == false ? new DateTime?() : dateTime.DateTime;
		}

		public static NeoDate AsNeoDate(this DateTime? dateTime)
		{
			return dateTime == null ? default(NeoDate) : new NeoDate(dateTime.Value);
		}


		public static string AsShortDateOrDefault(this DateTime? dateTime, string defaultVal)
		{
			return dateTime == null ? defaultVal : dateTime.Value.ToShortDateString();
		}
	}

	public static class GuidExtensions
	{
		public static Guid? AsNullable(this Guid guid)
		{
			return guid == Guid.Empty ? new Guid?() : guid;
		}

		public static Guid AsNonNullable(this Guid? guid)
		{
			return guid ?? Guid.Empty;
		}

		public static Guid ToGuid(this int integer)
		{
			// The GUID is built as text: the empty GUID's 36-character string with its tail
			// overwritten by the decimal digits.
			var initialGuid = Guid.Empty.ToString();
			var integerString = integer.ToString();

			// Replace trailing 0's with given integer
			var resultString = initialGuid.Substring(0, initialGuid.Length - integerString.Length) + integerString;

			// For example, 42 gives 00000000-0000-0000-0000-000000000042. A negative number puts
			// its '-' among the digits, and the constructor then throws FormatException.
			return new Guid(resultString);
		}

		public static Guid? ToGuid(this string str)
		{
			Guid guid;
			// A null or unparsable string gives null instead of throwing.
			return (!Guid.TryParse(str, out guid)) ? (Guid?)null : guid;
		}
	}
}
