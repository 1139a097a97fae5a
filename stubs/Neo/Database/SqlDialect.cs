// Stand-in for the SQL Server dialect of Neo's data store: the one place where the T-SQL texts the code passes
// (EXECUTE proc @a, @b; SELECT TOP n; dbo.; getdate()) are mapped onto MariaDB.
using System.Text.RegularExpressions;

namespace Neo.Database
{
	internal static class SqlDialect
	{
		private static readonly Regex execute = new Regex(@"^\s*EXEC(?:UTE)?\s+([\w.\[\]]+)\s*(.*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex top = new Regex(@"\bSELECT\s+TOP\s*\(?\s*(\d+)\s*\)?\s", RegexOptions.IgnoreCase);

		internal static string ToMariaDb(string sql)
		{
			sql = Regex.Replace(sql, @"\[?\bdbo\]?\.", "", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\bgetdate\s*\(\s*\)", "NOW()", RegexOptions.IgnoreCase);
			Match exec = execute.Match(sql);
			if (exec.Success)
				return "CALL " + exec.Groups[1].Value + "(" + exec.Groups[2].Value + ")";
			// SELECT TOP n ... becomes SELECT ... LIMIT n at the end of that SELECT (its closing parenthesis or the end),
			// innermost (rightmost) first.
			MatchCollection tops = top.Matches(sql);
			for (int m = tops.Count - 1; m >= 0; m--)
			{
				Match t = tops[m];
				int depth = 0, end = t.Index + t.Length;
				while (end < sql.Length && !(sql[end] == ')' && depth == 0))
				{
					if (sql[end] == '(') depth++;
					else if (sql[end] == ')') depth--;
					end++;
				}
				string body = sql.Substring(t.Index + t.Length, end - t.Index - t.Length).TrimEnd();
				bool semicolon = body.EndsWith(";");
				body = body.TrimEnd(';');
				sql = sql.Substring(0, t.Index) + "SELECT " + body + " LIMIT " + t.Groups[1].Value + (semicolon ? ";" : "")
					+ (end < sql.Length ? sql.Substring(end) : "");
			}
			return sql;
		}
	}
}
