/*
 * Two disposable contracts for serialized query results, each reporting Length and Duration. The
 * data-set form loads its rows into an object store or a new DataSet. The table form adds row and
 * field counts, column metadata and reader-style lookups: GetName, GetOrdinal, GetFieldType and
 * GetSchemaTable, named as on IDataRecord.
 */
using System;
using System.Collections.Generic;
using Neo.Core;
using System.Data;

namespace cyviRix.Framework.Interfaces
{
	public interface IPrmDataSetSerializer : IDisposable
	{
		bool ChangesOnly { get; set; }
		
		/// <summary>
		/// The defaults apply only when the call is made through this interface type; both flags
		/// are false when omitted.
		/// </summary>
		Neo.Core.IEntityObjectList LoadIntoObjectStore(Neo.Core.IObjectStore os, bool removeRowsNotReturned = false, bool markAsLoaded = false);
		
		
		/// <summary>
		/// Same load as above, but any column mismatches are also reported through the out list.
		/// </summary>
		Neo.Core.IEntityObjectList LoadIntoObjectStore(Neo.Core.IObjectStore os, bool removeRowsNotReturned, bool markAsLoaded, out List<string> columnMismatches);
		
		
		DataSet LoadIntoNewDataSet();

		long Length{get;}
		int Duration { get; }
	}

	public interface IPrmDataTableSerializer : IDisposable
	{
		int RowCount { get; }
		string TableName { get; }
		string Schema { get; }
		bool MarkAsLoaded {get;set;}

		int FieldCount { get; }

		DataColumn[] DataColumns { get; }

		long Length { get; }
		int Duration { get; }

		/// <summary>
		/// Here the second flag is named returnResults, not removeRowsNotReturned as on the
		/// data-set form.
		/// </summary>
		IEntityObjectList LoadIntoObjectStore(Neo.Core.IObjectStore os, bool returnResults = false, bool markAsLoaded = false);

		DataTable LoadIntoDataTable();

		// for debugging
		object[] GetRowData(int index);

		string[] IgnoreLargeProperties { get; }

		string GetName(int i);
		int GetOrdinal(string name);

		Type GetFieldType(int i);

		System.Data.DataTable GetSchemaTable();
	}
}
