using System;
using System.Globalization;
using Neo.Core;

namespace cyviRix.Prm.BusinessObject.NonEntityObjects.PatientHistory
{
	/// <summary>
	/// A history answer's time frame ("5 years ago", a calendar date, "at birth") and the date it works out to (business
	/// object helper, written from its callers).
	/// </summary>
	public class TimespanControlProperties
	{
		public TimespanControlProperties()
		{
			DateTimeProperties = new TimespanDateTimeProperties();
		}

		public Guid TimeFrameUid { get; set; }
		public string EditText { get; set; }
		public string Value { get; set; }
		public TimespanDateTimeProperties DateTimeProperties { get; private set; }

		/// <summary>The value with the time frame's text, e.g. "5 Years Ago".</summary>
		public string ResultText { get { return string.IsNullOrEmpty(Value) ? EditText : (Value + " " + EditText).Trim(); } }

		/// <summary>A date value as it is; a number counted in TimespanUnit from the birth date or the event date, added
		/// or taken away as AddToDate says; null when the value is neither or the base date is missing.</summary>
		public DateTime? CalculatedDateTime
		{
			get
			{
				DateTime date;
				if (DateTime.TryParse(Value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
					return date;
				int count;
				if (!int.TryParse(Value, out count))
					return null;
				DateTime? start = DateTimeProperties.UserBirthDate
					? (DateTimeProperties.BirthDate.HasValue && DateTimeProperties.BirthDate.Value.HasValue ? DateTimeProperties.BirthDate.Value.DateTime : (DateTime?)null)
					: DateTimeProperties.EventDate;
				if (!start.HasValue)
					return null;
				if (!DateTimeProperties.AddToDate)
					count = -count;
				string unit = (DateTimeProperties.TimespanUnit ?? "Day").ToLowerInvariant();
				if (unit.StartsWith("year")) return start.Value.AddYears(count);
				if (unit.StartsWith("month")) return start.Value.AddMonths(count);
				if (unit.StartsWith("week")) return start.Value.AddDays(7 * count);
				if (unit.StartsWith("hour")) return start.Value.AddHours(count);
				return start.Value.AddDays(count);
			}
		}
	}

	/// <summary>The base dates and the direction and unit a time frame counts in.</summary>
	public class TimespanDateTimeProperties
	{
		public bool AddToDate { get; set; }
		public bool UserBirthDate { get; set; }
		public string TimespanUnit { get; set; }
		public DateTime? EventDate { get; set; }
		public NeoDate? BirthDate { get; set; }
	}
}
