/*
 * Blocking, session-bound WCF contract for server-side data access. It covers row and data-set
 * fetches from a fetch specification, single-row fetches by table name and key values, stored
 * procedure calls, saves of changed data, command execution, existence checks, a pivot query and a
 * round-trip test. Most fetches come in two forms: one returns a serializer object, and the PDS
 * form returns an IPrmDataStream read in chunks through GetData. GetPDS supplies such a stream,
 * and PDSSaveChangesInDataSet takes one back with its size.
 */
using System;
using System.ServiceModel;
using Neo.Core;
using Neo.Core.Util;
using System.Data;

namespace cyviRix.Framework.Interfaces.Server
{
	
	[ServiceContract(SessionMode=SessionMode.Required)]
	public interface ISqlDataService
	{
		[OperationContract]
		[NetDataContract]
		IPrmDataStream GetPDS();

		[OperationContract]
		[NetDataContract]
		IPrmDataSetSerializer FetchRows(IFetchSpecification fetchSpec, int timeout, IDataStoreContext ctx);

		[OperationContract]
		[NetDataContract]
		int CountRows(IFetchSpecification fetchSpec, int timeout, IDataStoreContext ctx);

		/// <summary>
		/// FetchRow returns a single-table serializer, which also exposes column metadata, rather
		/// than a data-set serializer.
		/// </summary>
		[OperationContract]
		[NetDataContract]
		IPrmDataTableSerializer FetchRow(string tableName,object[] eMapArgs, object[] pkvalues, IDataStoreContext ctx);


		[OperationContract]
		[NetDataContract]
		IPrmDataStream PDSFetchRows(IFetchSpecification fetchSpec, int timeout, IDataStoreContext ctx);

		[OperationContract]
		[NetDataContract]
		IPrmDataStream PDSFetchRow(string tableName,object[] eMapArgs, object[] pkvalues, IDataStoreContext ctx);

		/// <summary>
		/// The stored procedure calls take timeout after ctx, while the fetch calls take it before
		/// ctx.
		/// </summary>
		[OperationContract]
		[NetDataContract]
		IPrmDataStream PDSFetchStoredProcedure(
			bool useBusinessObjects,
			string storedProcedure,
			object[] args,
			IDataStoreContext ctx,
			int timeout);

		[OperationContract]
		[NetDataContract]
		IPrmDataSetSerializer FetchStoredProcedure(
			bool useBusinessObjects,
			string storedProcedure, 
			object[] args,
			IDataStoreContext ctx,
			int timeout);

		[OperationContract]
		[NetDataContract]
		Tuple<SyncRowData, DateTime> PDSSaveChangesInDataSet(
			IPrmDataStream pdstream,
			IDataStoreCommand[] dscs, 
			IDataStoreContext ctx,
			int prmDataStreamSize);

		/// <summary>
		/// The explicit Names keep the three SaveChangesInDataSet overloads distinct, since WCF
		/// needs unique operation names in a contract.
		/// </summary>
		[OperationContract (Name="SaveChangesInDataSetDS")]
		[NetDataContract]
		Tuple<SyncRowData, DateTime> SaveChangesInDataSet(
			DataSet dataset,
			IDataStoreCommand[] dscs, 
			IDataStoreContext ctx,
            int timeout);
		
        [OperationContract (Name="SaveChangesInDataSetByte")]
		[NetDataContract]
		Tuple<SyncRowData, DateTime> SaveChangesInDataSet(
			byte[] data, 
			IDataStoreCommand[] dscs,
			IDataStoreContext ctx);       	

		[OperationContract]
		[NetDataContract]
		Tuple<SyncRowData, DateTime> SaveChangesInDataSet(
			IPrmDataSetSerializer pdss,
			IDataStoreCommand[] dscs,
			IDataStoreContext ctx, int timeout);
        

		/// <summary>
		/// FetchDataSet has the same parameters and return type as FetchRows; only the operation
		/// name differs.
		/// </summary>
		[OperationContract]
		[NetDataContract]
		IPrmDataSetSerializer FetchDataSet(
			IFetchSpecification fetchSpec, 
			int timeout,
			IDataStoreContext ctx);

		/// <summary>
		/// ExecuteNonQuery accepts an array of commands, while ExecuteScalar and
		/// ExecuteWithMessages accept one.
		/// </summary>
		[OperationContract (Name="ExecuteNonQueryOCA")]
		[NetDataContract]
		Tuple<int, int> ExecuteNonQuery(IDataStoreCommand[] dsc, IDataStoreContext ctx);

		[OperationContract]
		[NetDataContract]
		Tuple<object, int> ExecuteScalar(IDataStoreCommand dsc, IDataStoreContext ctx);

		[OperationContract]
		[NetDataContract]
		object ExecuteWithMessages(IDataStoreCommand dsc, IDataStoreContext ctx);

		[OperationContract]
		[NetDataContract]
		bool VerifyDelete(string tableName, object[] primaryKeys, IDataStoreContext ctx);

		[OperationContract]
		[NetDataContract]
		bool Exists(string tableName, object[] primaryKeys, IDataStoreContext ctx);

		/// <summary>
		/// The pivot result comes back as a string, not as a serializer like the other fetches.
		/// </summary>
		[OperationContract]
		[NetDataContract]
		string FetchPivotDataSet(IFetchSpecification fetchSpec, string pivotColumn, string [] pivotValues, IDataStoreContext ctx);

		[OperationContract]
		[NetDataContract]
		Tuple<DateTime, double> SendReceiveTest(DateTime sendDateTime);
	}

	
}
