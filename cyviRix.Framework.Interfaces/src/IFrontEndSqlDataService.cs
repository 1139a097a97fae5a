/*
 * Contract for database reads and writes issued against an IDataStoreContext: row counts,
 * single-row and multi-row fetches, pivot and stored procedure fetches, commands and dataset
 * saves. Most operations come as a synchronous method and a Task-returning Async twin with the
 * same arguments. Methods prefixed PDS return IPrmDataStream instead of a serializer type.
 */
using System;
using System.Threading.Tasks;
using Neo.Core;
using Neo.Core.Util;

namespace cyviRix.Framework.Interfaces
{
    public interface IFrontEndSqlDataService
    {
        /// <summary>
        /// Here and in FetchRows the timeout comes before the context, while the stored procedure
        /// fetches put the context before the timeout.
        /// </summary>
        int CountRows(IFetchSpecification fetchSpec, int timeout, IDataStoreContext ctx);
        Task<int> CountRowsAsync(IFetchSpecification fetchSpec, int timeout, IDataStoreContext ctx);
        /// <summary>
        /// Single-row fetches take a table name and primary key values instead of a fetch
        /// specification.
        /// </summary>
        IPrmDataTableSerializer FetchRow(string tableName, object[] eMapArgs, object[] pkvalues, IDataStoreContext ctx);
        Task<IPrmDataTableSerializer> FetchRowAsync(string tableName, object[] eMapArgs, object[] pkvalues, IDataStoreContext ctx);
        IPrmDataStream PDSFetchRow(string tableName, object[] eMapArgs, object[] pkvalues, IDataStoreContext ctx);
        Task<IPrmDataStream> PDSFetchRowAsync(string tableName, object[] eMapArgs, object[] pkvalues, IDataStoreContext ctx);
        IPrmDataSetSerializer FetchRows(IFetchSpecification fetchSpec, int timeout, IDataStoreContext ctx);
        Task<IPrmDataSetSerializer> FetchRowsAsync(IFetchSpecification fetchSpec, int timeout, IDataStoreContext ctx);
        IPrmDataStream PDSFetchRows(IFetchSpecification fetchSpec, int timeout, IDataStoreContext ctx);
        Task<IPrmDataStream> PDSFetchRowsAsync(IFetchSpecification fetchSpec, int timeout, IDataStoreContext ctx);
        /// <summary>
        /// FetchPivotDataSet, ExecuteWithMessages, Exists and VerifyDelete have no Async twin;
        /// FetchPivotDataSet returns a string rather than a serializer.
        /// </summary>
        string FetchPivotDataSet(IFetchSpecification fetchSpec, string pivotColumn, string[] pivotValues, IDataStoreContext ctx);
        IPrmDataSetSerializer FetchStoredProcedure(bool useBusinessObjects, string storedProcedure, object[] args, IDataStoreContext ctx, int timeout);
        Task<IPrmDataSetSerializer> FetchStoredProcedureAsync(bool useBusinessObjects, string storedProcedure, object[] args, IDataStoreContext ctx, int timeout);
        IPrmDataStream PDSFetchStoredProcedure(bool useBusinessObjects, string storedProcedure, object[] args, IDataStoreContext ctx, int timeout);
        Task<IPrmDataStream> PDSFetchStoredProcedureAsync(bool useBusinessObjects, string storedProcedure, object[] args, IDataStoreContext ctx, int timeout);

        #region Saves
        /// <summary>
        /// ExecuteNonQuery takes an array of commands and ExecuteScalar a single one; each returns
        /// its result paired with an int.
        /// </summary>
        Tuple<int, int> ExecuteNonQuery(IDataStoreCommand[] dsc, IDataStoreContext ctx);
        Task<Tuple<int, int>> ExecuteNonQueryAsync(IDataStoreCommand[] dsc, IDataStoreContext ctx);
        Tuple<object, int> ExecuteScalar(IDataStoreCommand dsc, IDataStoreContext ctx);
        Task<Tuple<object, int>> ExecuteScalarAsync(IDataStoreCommand dsc, IDataStoreContext ctx);
        object ExecuteWithMessages(IDataStoreCommand dsc, IDataStoreContext ctx);
        bool Exists(string tableName, object[] primaryKeys, IDataStoreContext ctx);
        // SaveChangesInDataSet: return modifies CurrentChangedRows, earliest modified UTC date/time
        Tuple<SyncRowData, System.DateTime> SaveChangesInDataSet(IPrmDataSetSerializer pdss, IDataStoreCommand[] dscs, IDataStoreContext ctx, int timeout);
        Task<Tuple<SyncRowData, System.DateTime>> SaveChangesInDataSetAsync(IPrmDataSetSerializer pdss, IDataStoreCommand[] dscs, IDataStoreContext ctx, int timeout);
        /// <summary>
        /// The PDS save takes no dataset serializer and no timeout but a stream size, and returns a
        /// third item, an IPrmDataStream.
        /// </summary>
        Tuple<SyncRowData, System.DateTime, IPrmDataStream> PDSSaveChangesInDataSet(IDataStoreCommand[] dscs, IDataStoreContext ctx, int prmDataStreamSize);
        Task<Tuple<SyncRowData, System.DateTime, IPrmDataStream>> PDSSaveChangesInDataSetAsync(IDataStoreCommand[] dscs, IDataStoreContext ctx, int prmDataStreamSize);
        // When exceptions are thrown for 'rows missing' caused by concurrency conflicts and the like, this method can be used to double check whether the row exists.
        bool VerifyDelete(string tableName, object[] primaryKeys, IDataStoreContext ctx);
        #endregion
    }
}
