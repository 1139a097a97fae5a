// Stand-in for Neo's string extensions: comparing dotted version strings.
using System;

namespace Neo.Extensions
{
	public static class StringExtensions
	{
		/// <summary>Compares "11.0.0.0"-style versions part by part as numbers: &lt;0, 0 or &gt;0 (missing parts count as 0).</summary>
		public static int CompareVersions(this string version, string other)
		{
			string[] a = (version ?? string.Empty).Split('.');
			string[] b = (other ?? string.Empty).Split('.');
			for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
			{
				long x, y;
				long.TryParse(i < a.Length ? a[i] : "0", out x);
				long.TryParse(i < b.Length ? b[i] : "0", out y);
				if (x != y)
					return x.CompareTo(y);
			}
			return 0;
		}
	}
}
