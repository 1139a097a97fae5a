/*
 * Task-returning client contract layered over the blocking server ISqlDataServiceTask. Because it
 * inherits that contract, a channel offers both the blocking operations and these Async forms. Its
 * nineteen members match the client ISqlDataService member for member, including the explicit
 * operation Names. Fetches return a serializer object, or an IPrmDataStream in the PDS forms, and
 * saves send changed data plus commands back. The contract requires a session, so the binding must
 * support one.
 */
using System;
using System.ServiceModel;
using System.Data;
using Neo.Core;
using Neo.Core.EntityMap;
using Neo.Core.Util;
using System.Threading.Tasks;

namespace cyviRix.Framework.Interfaces.Client
{
	/// <summary>
	/// SessionMode.Required makes channel or host opening fail on a binding that has no session
	/// support.
	/// </summary>
	[ServiceContract(SessionMode=SessionMode.Required)]
	public interface ISqlDataServiceTask : cyviRix.Framework.Interfaces.Server.ISqlDataServiceTask
	{



		[OperationContract]
		Task<IPrmDataSetSerializer> FetchRowsAsync(IFetchSpecification fetchSpec, int timeout
	, IDataStoreContext ctx);

		
	[OperationContract]
	Task<int> CountRowsAsync(IFetchSpecification fetchSpec, int timeout, IDataStoreContext ctx);

		
	[OperationContract]
	Task<IPrmDataTableSerializer> FetchRowAsync(string tableName, object[] eMapArgs, object[] pkvalues, IDataStoreContext ctx);


		
	[OperationContract]
	Task<IPrmDataStream> PDSFetchRowsAsync(IFetchSpecification fetchSpec, int timeout, IDataStoreContext ctx);

		
	[OperationContract]
	Task<IPrmDataStream> PDSFetchRowAsync(string tableName, object[] eMapArgs, object[] pkvalues, IDataStoreContext ctx);

		

		/// <summary>
		/// Both stored procedure calls take timeout last, after ctx, while the fetch calls take it
		/// before ctx. Positional callers must keep each order.
		/// </summary>
		[OperationContract]
		Task<IPrmDataStream> PDSFetchStoredProcedureAsync(bool useBusinessObjects, string storedProcedure, object[] args, IDataStoreContext ctx, int timeout);

		
	[OperationContract]
	Task<IPrmDataSetSerializer> FetchStoredProcedureAsync(bool useBusinessObjects, string storedProcedure, object[] args, IDataStoreContext ctx, int timeout);

		
	[OperationContract]
	Task <Tuple<SyncRowData, DateTime>> PDSSaveChangesInDataSetAsync(IPrmDataStream pdstream, IDataStoreCommand[] dscs,  IDataStoreContext ctx, int prmDataStreamSize);

		
		/// <summary>
		/// The explicit Names keep the three SaveChangesInDataSetAsync overloads distinct, since
		/// WCF rejects two operations with one name in a contract.
		/// </summary>
		[OperationContract(Name="SaveChangesInDataSetDSAsync")]
		Task<Tuple<SyncRowData, DateTime>> SaveChangesInDataSetAsync(DataSet dataset,  IDataStoreCommand[] dscs,  IDataStoreContext ctx, int timeout);
        		
        /// <summary>
        /// This byte-array overload has no timeout parameter, unlike its siblings.
        /// </summary>
        [OperationContract(Name="SaveChangesInDataSetByteAsync")]
		Task<Tuple<SyncRowData, DateTime>> SaveChangesInDataSetAsync(byte[] data, IDataStoreCommand[] dscs,  IDataStoreContext ctx);    		
		
	[OperationContract]
	Task <Tuple<SyncRowData, DateTime>> SaveChangesInDataSetAsync(IPrmDataSetSerializer pdss,  IDataStoreCommand[] dscs, IDataStoreContext ctx, int timeout);

		
	[OperationContract]
	Task<IPrmDataSetSerializer> FetchDataSetAsync(IFetchSpecification fetchSpec, int timeout, IDataStoreContext ctx);

		
		/// <summary>
		/// ExecuteNonQueryAsync takes an array of commands, while ExecuteScalarAsync and
		/// ExecuteWithMessagesAsync take one command each.
		/// </summary>
		[OperationContract(Name="ExecuteNonQueryOCAAsync")]
		Task<Tuple<int, int>> ExecuteNonQueryAsync(IDataStoreCommand[] dsc,  IDataStoreContext ctx);

		
	[OperationContract]
	Task<Tuple<object, int>> ExecuteScalarAsync(IDataStoreCommand dsc, IDataStoreContext ctx);

		
	[OperationContract]
	Task<object> ExecuteWithMessagesAsync(IDataStoreCommand dsc,  IDataStoreContext ctx);

		
		[OperationContract]
		Task<bool> VerifyDeleteAsync(string tableName, object[] primaryKeys, IDataStoreContext ctx);
		
		[OperationContract]
		Task<bool> ExistsAsync(string tableName, object[] primaryKeys, IDataStoreContext ctx);

		
	[OperationContract]
	Task<string> FetchPivotDataSetAsync(IFetchSpecification fetchSpec,  string pivotColumn, string [] pivotValues, IDataStoreContext ctx);

		[OperationContract]
		Task<Tuple<DateTime, double>> SendReceiveTestAsync(DateTime sendDateTime);
	}
}
