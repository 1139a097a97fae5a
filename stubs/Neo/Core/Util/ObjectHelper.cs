// Stand-in for Neo's ObjectHelper: value conversion between column values and property types.
using System;
using System.Globalization;

namespace Neo.Core.Util
{
	public static class ObjectHelper
	{
		/// <summary>Converts a value (DBNull and null alike) to the given type: strings to Guid/DateTime/numbers/bool/enums,
		/// numbers to enums and bool, DateTime to NeoDate, entities to their key; null gives default(type).</summary>
		public static object ConvertType(object value, Type type)
		{
			if (value == DBNull.Value)
				value = null;
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (value == null)
				return type.IsValueType && target == type ? Activator.CreateInstance(type) : null;
			if (target.IsInstanceOfType(value))
				return value;
			var entity = value as GeneralObject;
			if (entity != null)
				return ConvertType(entity.KeyValue, type);
			if (target == typeof(object))
				return value;
			if (target == typeof(string))
				return value is NeoDate ? ((NeoDate)value).DateTime.ToString(CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
			if (target == typeof(NeoDate))
			{
				object dateTime = ConvertType(value, typeof(DateTime?));
				return dateTime == null ? default(NeoDate) : new NeoDate((DateTime)dateTime);
			}
			if (value is NeoDate)
				return ((NeoDate)value).HasValue ? ConvertType(((NeoDate)value).DateTime, type) : ConvertType(null, type);
			string text = value as string;
			if (text != null)
			{
				text = text.Trim();
				if (text.Length == 0 && target != typeof(string))
					return ConvertType(null, type);
				if (target == typeof(Guid))
					return new Guid(text);
				if (target.IsEnum)
					return Enum.Parse(target, text, true);
				if (target == typeof(bool))
				{
					if (text == "1") return true;
					if (text == "0") return false;
					return bool.Parse(text);
				}
				if (target == typeof(DateTime))
					return DateTime.Parse(text, CultureInfo.CurrentCulture);
				if (target == typeof(byte[]))
					return Convert.FromBase64String(text);
			}
			if (value is Guid && target == typeof(byte[]))
				return ((Guid)value).ToByteArray();
			if (value is byte[] && target == typeof(Guid))
				return new Guid((byte[])value);
			if (target.IsEnum)
				return Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			if (value is Enum)
				value = Convert.ToInt64(value, CultureInfo.InvariantCulture);
			return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}

		/// <summary>The value to store in a DataRow column of the given type (DBNull for null or an empty NeoDate).</summary>
		internal static object ToColumnValue(object value, Type columnType)
		{
			if (value == null || value == DBNull.Value || (value is NeoDate && !((NeoDate)value).HasValue))
				return DBNull.Value;
			return ConvertType(value, columnType);
		}

		/// <summary>The value to send as a command parameter.</summary>
		internal static object ToParameterValue(object value)
		{
			if (value == null || (value is NeoDate && !((NeoDate)value).HasValue))
				return DBNull.Value;
			if (value is NeoDate)
				return ((NeoDate)value).DateTime;
			if (value is Enum)
				return Convert.ToInt32(value, CultureInfo.InvariantCulture);
			var entity = value as GeneralObject;
			if (entity != null)
				return entity.KeyValue;
			// A caller's own date type (e.g. a nullable date-time struct) goes as the DateTime it converts to.
			var toDateTime = value.GetType().GetMethod("op_Implicit", new[] { value.GetType() });
			if (toDateTime != null && toDateTime.ReturnType == typeof(DateTime))
				return toDateTime.Invoke(null, new[] { value });
			return value;
		}
	}
}
