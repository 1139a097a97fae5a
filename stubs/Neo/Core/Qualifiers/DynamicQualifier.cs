// Stand-in for Neo's DynamicQualifier: builds a Qualifier condition by condition, in nested AND/OR groups.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Neo.Core.Qualifiers
{
	public class DynamicQualifier
	{
		public enum ComparisonType
		{
			Equal,
			NotEqual,
			Less,
			LTE,
			ComparisonGreaterThanOrEqualTo,
			IsNull,
			ComparisonEqualTo = Equal,
			ComparisonLessThan = Less,
			LessThanEqualTo = LTE
		}

		public enum ConjunctorType
		{
			And,
			Or,
			AND = And,
			ConjunctorAnd = And,
			OR = Or,
			ConjunctorOr = Or
		}

		private class Group
		{
			public bool Or;
			public List<object> Items = new List<object>();
		}

		private class Condition
		{
			public string Column;
			public ComparisonType Type;
			public object Value;
		}

		private readonly Group top = new Group();
		private readonly Stack<Group> open = new Stack<Group>();

		public DynamicQualifier() { open.Push(top); }

		public void AppendCondition(string column, object value)
		{
			AppendCondition(column, ComparisonType.Equal, value);
		}

		public void AppendCondition(string column, ComparisonType comparison, object value)
		{
			open.Peek().Items.Add(new Condition { Column = column, Type = comparison, Value = value });
		}

		/// <summary>column compared with each value, joined by OR.</summary>
		public void AppendMultipleOrCondition(string column, ComparisonType comparison, string[] values)
		{
			var group = new Group { Or = true };
			foreach (string value in values)
				group.Items.Add(new Condition { Column = column, Type = comparison, Value = value });
			open.Peek().Items.Add(group);
		}

		public void BeginGroupCondition(ConjunctorType conjunctor)
		{
			var group = new Group { Or = conjunctor == ConjunctorType.Or };
			open.Peek().Items.Add(group);
			open.Push(group);
		}

		public void EndGroupCondition()
		{
			if (open.Count > 1)
				open.Pop();
		}

		/// <summary>The conditions appended so far, as a Qualifier (later conditions do not change it).</summary>
		public Qualifier Qualifer
		{
			get { return new Qualifier(Build(top), QualifierFormat); }
		}

		/// <summary>The conditions as qualifier text with the values written in.</summary>
		public string QualifierFormat
		{
			get { return Text(top, true); }
		}

		private static Qualifier.Node Build(object item)
		{
			var group = item as Group;
			if (group != null)
				return new Qualifier.Group(group.Or, group.Items.Select(Build).ToList());
			var c = (Condition)item;
			Qualifier.Op[] ops = { Qualifier.Op.Eq, Qualifier.Op.Ne, Qualifier.Op.Lt, Qualifier.Op.Le, Qualifier.Op.Ge, Qualifier.Op.IsNull };
			return new Qualifier.Comparison(c.Column, ops[(int)c.Type], c.Value, !IsPath(c.Column));
		}

		private static bool IsPath(string column)
		{
			return column.All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '.');
		}

		private static string Text(object item, bool outer)
		{
			var group = item as Group;
			if (group != null)
			{
				if (group.Items.Count == 0)
					return outer ? string.Empty : (group.Or ? "(1 = 0)" : "(1 = 1)");
				string joined = string.Join(group.Or ? " OR " : " AND ", group.Items.Select(i => Text(i, false)));
				return outer ? joined : "(" + joined + ")";
			}
			var c = (Condition)item;
			if (c.Type == ComparisonType.IsNull || c.Value == null)
				return c.Column + (c.Type == ComparisonType.NotEqual ? " != NULL" : " = NULL");
			string[] ops = { "=", "!=", "<", "<=", ">=" };
			return c.Column + " " + ops[(int)c.Type] + " " + Literal(c.Value);
		}

		private static string Literal(object value)
		{
			if (value is bool)
				return (bool)value ? "1" : "0";
			if (value is Enum)
				return Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
			if (value is DateTime)
				return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
			if (value is NeoDate)
				return "'" + ((NeoDate)value).ToString("yyyy-MM-dd") + "'";
			if (value is IConvertible && !(value is string) && !(value is char))
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			return "'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
		}
	}
}
