using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using Neo.Core;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Writes statement view rows as a patient statement: &lt;Statement RPUid=".."&gt;&lt;Line Column=".." .../&gt;&lt;/Statement&gt;, one
	/// Line per row with an attribute per column (business object helper for the statement generators).
	/// </summary>
	internal static class StatementXml
	{
		public static XmlElement Create(Guid responsiblePartyUid, IEnumerable<GeneralObject> rows)
		{
			var doc = new XmlDocument();
			XmlElement statement = doc.CreateElement("Statement");
			statement.SetAttribute("RPUid", responsiblePartyUid.ToString());
			foreach (GeneralObject row in rows)
			{
				XmlElement line = doc.CreateElement("Line");
				foreach (DataColumn column in row.Row.Table.Columns)
				{
					object value = row.Row[column];
					line.SetAttribute(column.ColumnName, value == DBNull.Value ? "" : Convert.ToString(value));
				}
				statement.AppendChild(line);
			}
			doc.AppendChild(statement);
			return statement;
		}
	}
}
