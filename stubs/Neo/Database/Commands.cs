// Stand-in for Neo's data-store commands and parameters: SQL text or a stored procedure with named parameters.
using System.Collections.Generic;
using System.Data;
using Neo.Core;

namespace Neo.Database
{
	public class DataStoreCommand : IDataStoreCommand
	{
		public DataStoreCommand(string commandText)
		{
			CommandText = commandText;
			CommandType = CommandType.Text;
			Parameters = new List<IDataParameter>();
		}

		public string CommandText { get; set; }

		public CommandType CommandType { get; set; }

		public IList<IDataParameter> Parameters { get; private set; }

		public void AddParameter(string name, object value)
		{
			Parameters.Add(new DbDataParameter(name, value));
		}
	}

	/// <summary>A command run through an ObjectContext (ExecuteScalar).</summary>
	public class DbObjectContextCommand : DataStoreCommand
	{
		public DbObjectContextCommand(string commandText) : base(commandText) { }
	}

	public class DbDataParameter : IDataParameter
	{
		public DbDataParameter(string parameterName, object value)
		{
			ParameterName = parameterName;
			Value = value;
			Direction = ParameterDirection.Input;
		}

		public string ParameterName { get; set; }
		public object Value { get; set; }
		public DbType DbType { get; set; }
		public ParameterDirection Direction { get; set; }
		public bool IsNullable { get { return true; } }
		public string SourceColumn { get; set; }
		public DataRowVersion SourceVersion { get; set; }
	}
}
