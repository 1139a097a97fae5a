// Stand-in for Neo's Qualifier: the query language of Find/FindFirst/Qualifier.Format ("Status = {0} AND Name LIKE {1}",
// relation paths, NULL, inline literals, the column-only form), evaluated as parameterized SQL and in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;
using Neo.Core.Util;
using Neo.Database;

namespace Neo.Core
{
	public class Qualifier
	{
		internal readonly Node Root;
		private readonly string text;

		internal Qualifier(Node root, string text)
		{
			Root = root;
			this.text = text;
		}

		/// <summary>Parses a format such as "Status={0} AND MessageType != {1}". A lone column name compares it with {0};
		/// a null value with = or != means IS NULL / IS NOT NULL; a null args array counts as one null value.</summary>
		public static Qualifier Format(string format, params object[] args)
		{
			if (args == null)
				args = new object[] { null };
			return new Parser(format, args).Parse();
		}

		public override string ToString() { return text; }

		internal bool HasRawSql { get { return Root != null && Root.HasRawSql; } }

		internal bool Matches(GeneralObject entity) { return Root == null || Root.Matches(entity); }

		internal string ToSql(TableMap map, MySqlCommand command) { return Root == null ? "1=1" : Root.ToSql(map, command); }

		// ---- the tree ----

		internal enum Op { Eq, Ne, Lt, Le, Gt, Ge, Like, IsNull }

		internal abstract class Node
		{
			internal abstract bool Matches(GeneralObject entity);
			internal abstract string ToSql(TableMap map, MySqlCommand command);
			internal abstract bool HasRawSql { get; }
		}

		internal class Group : Node
		{
			internal readonly bool Or;
			internal readonly List<Node> Items;

			internal Group(bool or, List<Node> items) { Or = or; Items = items; }

			internal override bool Matches(GeneralObject entity)
			{
				return Or ? Items.Any(i => i.Matches(entity)) : Items.All(i => i.Matches(entity));
			}

			internal override string ToSql(TableMap map, MySqlCommand command)
			{
				if (Items.Count == 0)
					return Or ? "1=0" : "1=1";
				return "(" + string.Join(Or ? " OR " : " AND ", Items.Select(i => i.ToSql(map, command))) + ")";
			}

			internal override bool HasRawSql { get { return Items.Any(i => i.HasRawSql); } }
		}

		internal class Comparison : Node
		{
			internal readonly string Path;
			internal readonly Op Op;
			internal readonly object Value;
			internal readonly bool Raw;

			/// <summary>raw: Path is an SQL expression (e.g. a function call) rather than a property path.</summary>
			internal Comparison(string path, Op op, object value, bool raw)
			{
				Path = path;
				Op = op;
				Value = value;
				Raw = raw;
			}

			internal override bool HasRawSql { get { return Raw; } }

			internal override bool Matches(GeneralObject entity)
			{
				return !Raw && Matches(entity, Path.Split('.'), 0);
			}

			private bool Matches(GeneralObject entity, string[] steps, int i)
			{
				string step = steps[i];
				bool toMany;
				Type target = entity.map.RelationTarget(step, out toMany);
				if (i == steps.Length - 1)
				{
					string column = target != null && !toMany ? entity.map.ForeignKeyFor(step) : entity.map.ColumnFor(step);
					return Compare(entity.map.HasColumn(column) ? entity.ReadColumn(column) : entity.GetProperty(step));
				}
				if (target == null)
					throw new ArgumentException(entity.map.ObjectType.Name + "." + step + " is not a relation");
				object next = entity.GetProperty(step);
				if (toMany)
					return ((System.Collections.IEnumerable)next).Cast<GeneralObject>().Any(o => Matches(o, steps, i + 1));
				return next != null ? Matches((GeneralObject)next, steps, i + 1) : Compare(null);
			}

			private bool Compare(object actual)
			{
				if (actual == DBNull.Value)
					actual = null;
				object expected = ObjectHelper.ToParameterValue(Value);
				if (Op == Op.IsNull || expected == DBNull.Value)
				{
					if (Op == Op.Eq || Op == Op.IsNull)
						return actual == null;
					return Op == Op.Ne && actual != null;
				}
				if (actual == null)
					return false;
				if (Op == Op.Like)
					return LikeRegex(Convert.ToString(expected, CultureInfo.InvariantCulture)).IsMatch(Convert.ToString(actual, CultureInfo.InvariantCulture));
				int result = PropertyComparer.CompareValues(actual, Coerce(expected, actual.GetType()));
				switch (Op)
				{
					case Op.Eq: return result == 0;
					case Op.Ne: return result != 0;
					case Op.Lt: return result < 0;
					case Op.Le: return result <= 0;
					case Op.Gt: return result > 0;
					default: return result >= 0;
				}
			}

			internal override string ToSql(TableMap map, MySqlCommand command)
			{
				if (Raw)
					return ColumnSql("(" + SqlDialect.ToMariaDb(Path) + ")", null, command);
				return ToSql(map, Path.Split('.'), 0, command);
			}

			private string ToSql(TableMap map, string[] steps, int i, MySqlCommand command)
			{
				string step = steps[i];
				bool toMany;
				Type target = map.RelationTarget(step, out toMany);
				if (i == steps.Length - 1)
				{
					string column = target != null && !toMany ? map.ForeignKeyFor(step) : map.ColumnFor(step);
					TableSchema.Column schema = map.Schema.Find(column);
					return ColumnSql("`" + column + "`", schema == null ? null : schema.Type, command);
				}
				if (target == null)
					throw new ArgumentException(map.ObjectType.Name + "." + step + " is not a relation");
				TableMap targetMap = DefaultEntityMapFactory.SharedInstance.MapOf(target);
				string inner = ToSql(targetMap, steps, i + 1, command);
				if (toMany)
					return "`" + map.KeyColumn + "` IN (SELECT `" + map.ChildForeignKeyFor(step, target) + "` FROM `" + targetMap.TableName + "` WHERE " + inner + ")";
				return "`" + map.ForeignKeyFor(step) + "` IN (SELECT `" + targetMap.KeyColumn + "` FROM `" + targetMap.TableName + "` WHERE " + inner + ")";
			}

			private string ColumnSql(string column, Type columnType, MySqlCommand command)
			{
				object value = ObjectHelper.ToParameterValue(Value);
				if (Op == Op.IsNull || value == DBNull.Value)
				{
					if (Op == Op.Eq || Op == Op.IsNull)
						return column + " IS NULL";
					return Op == Op.Ne ? column + " IS NOT NULL" : "1=0";
				}
				if (columnType != null && Op != Op.Like)
					value = Coerce(value, columnType);
				string name = "@q" + command.Parameters.Count;
				command.Parameters.AddWithValue(name, value);
				string[] ops = { "=", "<>", "<", "<=", ">", ">=", "LIKE" };
				return column + " " + ops[(int)Op] + " " + name;
			}

			/// <summary>The value in the type of the column it is compared with (string to Guid, 1 to bool ...), else as it is.</summary>
			private static object Coerce(object value, Type type)
			{
				try { return ObjectHelper.ConvertType(value, type); }
				catch (FormatException) { return value; }
				catch (InvalidCastException) { return value; }
				catch (OverflowException) { return value; }
				catch (ArgumentException) { return value; }
			}

			private static Regex LikeRegex(string pattern)
			{
				var regex = new StringBuilder("^");
				foreach (char c in pattern)
					regex.Append(c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()));
				return new Regex(regex.Append("\\s*$").ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
			}
		}

		// ---- the parser ----

		private class Parser
		{
			private static readonly Regex tokenRegex = new Regex(
				@"\s*(?:(?<p>\{\d+\})|(?<s>'(?:[^']|'')*')|(?<n>-?\d+(?:\.\d+)?)|(?<o>!=|<>|<=|>=|=|<|>)|(?<b>[()])|(?<w>[A-Za-z_@\[][\w.\[\]]*))",
				RegexOptions.Compiled);
			private readonly string format;
			private readonly object[] args;
			private readonly List<KeyValuePair<char, string>> tokens = new List<KeyValuePair<char, string>>();
			private int position;

			internal Parser(string format, object[] args)
			{
				this.format = format ?? string.Empty;
				this.args = args;
				int at = 0;
				string rest = this.format.TrimEnd();
				while (at < rest.Length)
				{
					Match m = tokenRegex.Match(rest, at);
					if (!m.Success || m.Index != at)
						throw new FormatException("Cannot read the qualifier \"" + format + "\" at position " + at);
					foreach (string kind in new[] { "p", "s", "n", "o", "b", "w" })
						if (m.Groups[kind].Success)
							tokens.Add(new KeyValuePair<char, string>(kind[0], m.Groups[kind].Value));
					at += m.Length;
				}
			}

			internal Qualifier Parse()
			{
				if (tokens.Count == 0)
					return new Qualifier(null, format);
				Node root = ParseOr();
				if (position < tokens.Count)
					throw new FormatException("Unexpected \"" + tokens[position].Value + "\" in qualifier \"" + format + "\"");
				return new Qualifier(root, Describe());
			}

			private bool IsWord(string word)
			{
				return position < tokens.Count && tokens[position].Key == 'w' && string.Equals(tokens[position].Value, word, StringComparison.OrdinalIgnoreCase);
			}

			private Node ParseOr()
			{
				var items = new List<Node> { ParseAnd() };
				while (IsWord("OR")) { position++; items.Add(ParseAnd()); }
				return items.Count == 1 ? items[0] : new Group(true, items);
			}

			private Node ParseAnd()
			{
				var items = new List<Node> { ParseFactor() };
				while (IsWord("AND")) { position++; items.Add(ParseFactor()); }
				return items.Count == 1 ? items[0] : new Group(false, items);
			}

			private Node ParseFactor()
			{
				if (position >= tokens.Count)
					throw new FormatException("Qualifier \"" + format + "\" ends too early");
				if (tokens[position].Value == "(")
				{
					position++;
					Node inner = ParseOr();
					if (position >= tokens.Count || tokens[position].Value != ")")
						throw new FormatException("Missing ) in qualifier \"" + format + "\"");
					position++;
					return inner;
				}
				if (tokens[position].Key != 'w')
					throw new FormatException("Expected a column name in qualifier \"" + format + "\"");
				string path = tokens[position++].Value;
				if (position >= tokens.Count || IsWord("AND") || IsWord("OR") || tokens[position].Value == ")")
					return new Comparison(path, Op.Eq, Argument(0), false);
				Op op;
				if (IsWord("LIKE"))
					op = Op.Like;
				else if (IsWord("IS"))
				{
					position++;
					bool not = IsWord("NOT");
					if (not) position++;
					if (!IsWord("NULL"))
						throw new FormatException("Expected NULL after IS in qualifier \"" + format + "\"");
					position++;
					return new Comparison(path, not ? Op.Ne : Op.Eq, null, false);
				}
				else if (tokens[position].Key == 'o')
				{
					string s = tokens[position].Value;
					op = s == "=" ? Op.Eq : s == "!=" || s == "<>" ? Op.Ne : s == "<" ? Op.Lt : s == "<=" ? Op.Le : s == ">" ? Op.Gt : Op.Ge;
				}
				else
					throw new FormatException("Expected an operator after " + path + " in qualifier \"" + format + "\"");
				position++;
				return new Comparison(path, op, Operand(), false);
			}

			private object Operand()
			{
				if (position >= tokens.Count)
					throw new FormatException("Qualifier \"" + format + "\" ends too early");
				KeyValuePair<char, string> token = tokens[position++];
				switch (token.Key)
				{
					case 'p': return Argument(int.Parse(token.Value.Trim('{', '}'), CultureInfo.InvariantCulture));
					case 's': return token.Value.Substring(1, token.Value.Length - 2).Replace("''", "'");
					case 'n': return decimal.Parse(token.Value, CultureInfo.InvariantCulture);
					case 'w':
						if (string.Equals(token.Value, "NULL", StringComparison.OrdinalIgnoreCase)) return null;
						if (string.Equals(token.Value, "true", StringComparison.OrdinalIgnoreCase)) return true;
						if (string.Equals(token.Value, "false", StringComparison.OrdinalIgnoreCase)) return false;
						break;
				}
				throw new FormatException("Unexpected \"" + token.Value + "\" in qualifier \"" + format + "\"");
			}

			private object Argument(int index)
			{
				if (index >= args.Length)
					throw new FormatException("Qualifier \"" + format + "\" uses {" + index + "} but has " + args.Length + " value(s)");
				return args[index];
			}

			private string Describe()
			{
				try { return string.Format(CultureInfo.InvariantCulture, format, args.Select(a => a ?? "NULL").ToArray()); }
				catch (FormatException) { return format; }
			}
		}
	}
}
