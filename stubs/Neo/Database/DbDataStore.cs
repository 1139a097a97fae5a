// Stand-in for Neo's SQL data store: stored procedures and SQL text run on MariaDB through MySqlConnector.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySqlConnector;
using Neo.Core;
using Neo.Core.Util;

namespace Neo.Database
{
	public class DbDataStore : IDbDataStore, ISqlDataStore
	{
		internal const int DefaultTimeout = 30;
		private static readonly ConcurrentDictionary<string, string[]> procedureParameters = new ConcurrentDictionary<string, string[]>();
		private readonly string connectionString;

		internal DbDataStore(string connectionString)
		{
			this.connectionString = connectionString;
		}

		public string DatabaseServer { get { return new MySqlConnectionStringBuilder(connectionString).Server; } }

		public string Database { get { return new MySqlConnectionStringBuilder(connectionString).Database; } }

		public DataSet FetchDataSet(string procedureName)
		{
			return FetchDataSet(procedureName, DefaultTimeout, new object[0]);
		}

		/// <summary>Runs a stored procedure with parameters given as name/value pairs ("@Name", value, ...); one DataTable per result set.</summary>
		public DataSet FetchDataSet(string procedureName, params object[] nameValuePairs)
		{
			return FetchDataSet(procedureName, DefaultTimeout, nameValuePairs);
		}

		public DataSet FetchDataSet(string procedureName, int timeoutSeconds, params object[] nameValuePairs)
		{
			return Fill(procedureName, CommandType.StoredProcedure, Pairs(nameValuePairs), timeoutSeconds);
		}

		internal MySqlConnection Open()
		{
			var connection = new MySqlConnection(connectionString);
			connection.Open();
			return connection;
		}

		internal DataSet Fill(string text, CommandType type, IList<KeyValuePair<string, object>> parameters, int timeoutSeconds)
		{
			var dataSet = new DataSet();
			using (MySqlConnection connection = Open())
			using (MySqlCommand command = Command(connection, text, type, parameters, timeoutSeconds))
			using (var adapter = new MySqlDataAdapter(command))
				adapter.Fill(dataSet);
			return dataSet;
		}

		/// <summary>"@A", a, "@B", b (or one object[] holding them) as pairs.</summary>
		internal static List<KeyValuePair<string, object>> Pairs(object[] nameValuePairs)
		{
			if (nameValuePairs == null)
				nameValuePairs = new object[0];
			if (nameValuePairs.Length == 1 && nameValuePairs[0] is object[])
				nameValuePairs = (object[])nameValuePairs[0];
			if (nameValuePairs.Length % 2 != 0)
				throw new ArgumentException("Parameters must be given as name/value pairs");
			var pairs = new List<KeyValuePair<string, object>>();
			for (int i = 0; i < nameValuePairs.Length; i += 2)
				pairs.Add(new KeyValuePair<string, object>((string)nameValuePairs[i], nameValuePairs[i + 1]));
			return pairs;
		}

		internal static List<KeyValuePair<string, object>> Pairs(IEnumerable<IDataParameter> parameters)
		{
			return parameters.Select(p => new KeyValuePair<string, object>(p.ParameterName, p.Value)).ToList();
		}

		/// <summary>The command for SQL text (mapped from T-SQL by SqlDialect) or for a stored procedure; a procedure's parameters
		/// are matched by name without regard to case or "@", those not given are NULL, and a pair without a name takes the
		/// next declared parameter.</summary>
		internal MySqlCommand Command(MySqlConnection connection, string text, CommandType type, IList<KeyValuePair<string, object>> parameters, int timeoutSeconds)
		{
			var command = new MySqlCommand { Connection = connection, CommandTimeout = timeoutSeconds, CommandType = type };
			if (type != CommandType.StoredProcedure)
			{
				command.CommandText = SqlDialect.ToMariaDb(text);
				foreach (var p in parameters)
					command.Parameters.AddWithValue(p.Key.StartsWith("@") ? p.Key : "@" + p.Key, ObjectHelper.ToParameterValue(p.Value));
				return command;
			}
			command.CommandText = SqlDialect.ToMariaDb(text);
			string[] declared = procedureParameters.GetOrAdd(connectionString + "|" + command.CommandText, k => DeclaredParameters(connection, command.CommandText));
			var given = new List<KeyValuePair<string, object>>(parameters);
			foreach (string name in declared)
			{
				int match = given.FindIndex(p => p.Key != null && string.Equals(p.Key.TrimStart('@'), name, StringComparison.OrdinalIgnoreCase));
				if (match < 0)
					match = given.FindIndex(p => p.Key == null);
				object value = match < 0 ? null : given[match].Value;
				if (match >= 0)
					given.RemoveAt(match);
				command.Parameters.AddWithValue("@" + name, ObjectHelper.ToParameterValue(value));
			}
			if (given.Count > 0)
				throw new ArgumentException("Procedure " + text + " has no parameter " + given[0].Key);
			return command;
		}

		private static string[] DeclaredParameters(MySqlConnection connection, string procedure)
		{
			var names = new List<string>();
			using (var command = new MySqlCommand("SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() " +
				"AND SPECIFIC_NAME = @name AND ROUTINE_TYPE = 'PROCEDURE' AND PARAMETER_NAME IS NOT NULL ORDER BY ORDINAL_POSITION", connection))
			{
				command.Parameters.AddWithValue("@name", procedure);
				using (var reader = command.ExecuteReader())
					while (reader.Read())
						names.Add(reader.GetString(0));
			}
			return names.ToArray();
		}
	}
}
